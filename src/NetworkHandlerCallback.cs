/*
 * Copies parsed server replies into client state. Each static on-handler takes a NetworkResult and
 * reads keys from result.data, or from its nested "profile" dictionary, into singletons such as
 * UserDataManager, CharacterManager, ItemManager, TicketManager, BuddyManager and
 * ServerTimeManager. When result.success is false, the bool handlers return false, the list
 * handlers return an empty list and onSelectDailyMission returns -1; most handlers also treat a
 * null result.data as failure. The class keeps no state of its own, so whichever reply is handled
 * last decides the values left in those managers. Numbers arrive boxed and pass through
 * System.Convert, and millisecond timestamps are divided by 1000 into seconds.
 * onSelectUserDataForMobile merges server values with local ones, and it can start a follow-up
 * request whose reply comes back through onUpdatePropertyForMobile.
 */
using UnityEngine;
using System.Collections.Generic;

// 원하는 결과물
// NetworkHandlerCallback.onVersion(result);  

// Callback으로 사용되는 부분은 함수 네임을 on으로 시작하게만 함수이름을 작성한다면 
// 그 함수는 NetworkHandlerCallback 안의 함수가 됨.
// 이래야 외부에서 해당함수로 접근할 수 있는 길이 생기게 된다.

// 만약, c++로 치자면 NetworkHandlerCallback.h이 생성되고 그 안에 이 함수들이 함수선언으로 들어가게 되는셈... (매크로 잡아준 셈)

// 네트워크로 인한 변경된 상태는 이 클래스내에서 다룬다.
public class NetworkHandlerCallback
{
    /// <summary>
    /// onVersion을 성공적으로 호출했을 때 수행하는 함수 포인터
    /// </summary>
    static OnNetworkResult onVersionSuccess;
    /// <summary>
    /// onSelectUserData을 성공적으로 호출했을 때 수행하는 함수 포인터
    /// </summary>
    static OnNetworkResult onSelectUserDataSuccess;
    /// <summary>
    /// onSelectFriends을 성공적으로 호출했을 때 수행하는 함수 포인터
    /// </summary>
    static OnNetworkResult onSelectFriendsSuccess;

    /// <summary>
    /// Every member is static, so an instance carries no state and callers can use the handlers
    /// without constructing one.
    /// </summary>
    public NetworkHandlerCallback()
    {
    }

    /// <summary>
    /// 버젼 선택
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public static bool onVersion(NetworkResult result, out bool existNewVersion)
    {
        // Returns true only for a successful result. existNewVersion is true only when the
        // server's version string compares greater than Config.CLIENT_VERSION under System.Version
        // ordering, and it is forced to false on failure so the out parameter is always assigned.
        Debug.Log("NetworkHandlerCallback::onVersion");
        if(result.success)
        {
            // result.data is indexed directly here, so a missing "version" or "time" key throws
            // KeyNotFoundException. The "version" value must be a string that System.Version can
            // parse, meaning two to four dot-separated integers, or the constructor throws.
            object appversion = result.data["version"];
            object servertime = result.data["time"];

            // Server time is taken from the whole data dictionary only in the canvas build; other
            // builds do not set it in this handler.
            if (Utility.IS_CANVAS_VERSION)
                Singleton<ServerTimeManager>.Instance.setServerTime(result.data);

            // 버전비교
            System.Version client_version = new System.Version(Config.CLIENT_VERSION);
            System.Version app_version = new System.Version(appversion as string);

            // Components compare numerically rather than as text, so "1.2.10" beats a client
            // "1.2.9". A version with fewer components ranks lower, so "1.1.0" counts as newer
            // than "1.1". Equal or older server versions leave existNewVersion false.
            if (app_version > client_version)
                existNewVersion = true;
            else
                existNewVersion = false;

            return true;
        }

        existNewVersion = false;
        return false;
    }

    /// <summary>
    /// access access
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public static bool onAccess(NetworkResult result)
    {
        // Success needs both a successful result and a "session_token" key. If the key is missing,
        // the method returns false and leaves the previously stored sessionToken unchanged.
        Debug.Log("onAccess : " + result.response);
        if (result.success)
        {
            Dictionary<string, System.Object> data = result.data;
            if (data == null)
                return false;

            if (data.ContainsKey("session_token"))
            {
                // A non-string token value becomes null through the as cast and is stored as null.
                string token = data["session_token"] as string;
                UserDataManager.Instance.sessionToken = token;
            }
            else
                return false;
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// onSelectUserData 호출에 대한 사후 처리
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public static bool onSelectUserData(NetworkResult result)
    {
        // Rebuilds the player's state from the server by overwriting local values, unlike
        // onSelectUserDataForMobile, which merges them. It expects profile, stages, inventory and
        // several profile keys (stage, clearstage, coin, gem, life, chapter, characterid,
        // liferecoverref) to be present; any of these missing throws KeyNotFoundException partway
        // through, leaving earlier assignments in place.
        Debug.Log("onSelectUserData : " + result.code + ":::" + result.success);
        
        if(result.success)
        {
            // Each "/" in the localized text becomes a line break, and the step marker (5/9) is
            // appended; onSelectFriends later shows step 9/9.
            LoadingPanel.Status(Localization.Get("connect_server2").Replace("/", "\n") + "\n(5/9)");

            // 성공했을 시 결과 parsing.
            Dictionary<string, System.Object> data = result.data;
            if (data == null)
                return false;
            
            // A missing "profile" key throws, and a value that is not a dictionary becomes null,
            // which fails at the next lookup.
            Dictionary<string, System.Object> profile = data["profile"] as Dictionary<string, System.Object>;
            
            // 사용자 정보 관리 로직
            string fb_id = profile["fbid"] as string;
            // The cached friend names and photos are cleared only when a previous uid exists and
            // differs from the incoming fbid. A first login with an empty uid, or the same account
            // again, keeps the cache.
            string localId = UserDataManager.Instance.uid;

            // 캐쉬한 이름/사진을 클리어해야하는 조건체크.
            if (!string.IsNullOrEmpty(localId) && !localId.Equals(fb_id))
            {
                UserDataManager.Instance.clearFbFriendCache();
            }

            UserDataManager.Instance.uid = fb_id;

            // stage and clearstage are held until all scores are saved, because
            // SetUserMapIndexFromServer must run after SaveScore.
            int stage       = System.Convert.ToInt32(profile["stage"]);
            int clearstage  = System.Convert.ToInt32(profile["clearstage"]);

            // All stage entries are parsed into a temporary list before anything is reset, so a
            // malformed entry throws while the existing local scores are still intact.
            List<Score> tempstages = new List<Score>();
            List<object> stages = data["stages"] as List<object>;
            // Each element of "stages" must be a Dictionary<string, object>; the foreach cast
            // throws InvalidCastException otherwise, and a null "stages" list throws on
            // enumeration.
            foreach (Dictionary<string,System.Object> item in stages)
            {
                int tempstage = System.Convert.ToInt32(item["stage"]);
                int tempscore = System.Convert.ToInt32(item["score"]);

                tempstages.Add(new Score(tempstage, tempscore));
            }

            // The played-stage number and the scores are reset first, so after the saves the local
            // records hold exactly the server's list and keep no stale local stages.
            UserDataManager.Instance.ResetPlayedStageNumber();
            UserDataManager.Instance.ResetScore();
            
            foreach (Score item in tempstages)
            {
                // 마지막 스테이지와 스코어가 동시에 불리는 문제점.
                // 다른 스코어를 먼저 불러오게 순번을 바꿨다.
                UserDataManager.Instance.SaveScore(item.stage, item.score);
            }

            // This runs only after every score is saved, which keeps the last stage's score from
            // being handled at the same time as the map position.
            UserDataManager.Instance.SetUserMapIndexFromServer(stage, clearstage);
            
            UserDataManager.Instance.Coin   = System.Convert.ToInt32(profile["coin"]);
            UserDataManager.Instance.Gem    = System.Convert.ToInt32(profile["gem"]);
            
            // A missing token key means zero tokens here. Several other handlers, such as
            // onDailybonus and onBuyItem, leave Token unchanged when the key is absent.
            if(profile.ContainsKey("token"))
               UserDataManager.Instance.Token = System.Convert.ToInt32(profile["token"]);
            else
               UserDataManager.Instance.Token = 0;
            
            UserDataManager.Instance.CurrentLife = System.Convert.ToInt32(profile["life"]);

            int chapter = System.Convert.ToInt32(profile["chapter"]);
            // Ticket state is derived from the server's chapter together with clearstage.
            TicketManager.Instance.SetCurrentTicketFromParse(chapter, clearstage);

            /* Mark : 구매 사용자 정보 파악 */
            if (profile.ContainsKey("coinpurchased"))
            {
                // coinpurchased works as a flag: exactly 1 sets GemPurchasedUser, while any other
                // number or a missing key clears it.
                int bGemPurchasedUser = System.Convert.ToInt32(profile["coinpurchased"]);
                UserDataManager.Instance.GemPurchasedUser = bGemPurchasedUser == 1 ? true : false;
            }
            else
            {
                UserDataManager.Instance.GemPurchasedUser = false;
            }

            if (profile.ContainsKey("lastroulettetime"))
            {
                // lastroulettetime arrives in milliseconds and is stored as float seconds; for
                // example, 1500 becomes 1.5. A missing key stores -1.0.
                long lastRouletteServerMilliTime = System.Convert.ToInt64(profile["lastroulettetime"]);

                UserDataManager.Instance.lastRouletteTime = (float)lastRouletteServerMilliTime / 1000.0f;
            }
            else
            {
                UserDataManager.Instance.lastRouletteTime = -1.0f;
            }
            
            // 캐릭터 저장
            CharacterManager.Instance.LastPlayedCharacterIndex = System.Convert.ToInt32(profile["characterid"]);
           
            //서버로부터 수집된 캐릭터 받음.
            if(data.ContainsKey("characters"))
            {
                List<object> characters = data["characters"] as List<object>;
                CharacterManager.Instance.SetCollectedCharacterListFromServer(characters);
            }

            // Mark : Stage 일때는 자기자신만 Setting][각각 아이템이 아닌 아이템들 전체릴스트임]
            List<object> items = data["inventory"] as List<object>;

            // Mark : All Scene에서 이 코드를 사용할때는 자기 자신만 세팅
            SceneSingleton<ItemManager>.Instance.SetInventoryFromServer(items);
            

            // 생명복귀 기준시간 장착.
            double liferecoveryref = System.Convert.ToInt64(profile["liferecoverref"]) / 1000;
            // liferecoveryref came from dividing a long by the integer 1000, so the fraction is
            // dropped before the value widens to double; 12345 ms gives 12.0 seconds, not 12.345.
            UserDataManager.Instance.setLifeRecoveryRefFromServer(liferecoveryref);

            // 서버시간 장착.
            ServerTimeManager.Instance.setServerTime(data);

            // UserDataManager reads the daily bonus fields from the same profile dictionary.
            UserDataManager.Instance.loadDailyBonusRelatedData(profile);

            // Achievement phases and message box items are applied only when their keys exist;
            // otherwise the previous state stays.
            if (data.ContainsKey("achievementLog"))
            {
                var achievementLog = data["achievementLog"] as List<object>;
                AchievementExManager.Instance.setAchievementPhaseFromServer(achievementLog);
            }
            


            if(data.ContainsKey("messages"))
            {
                var m_ExpiredMailIds = data["messages"] as List<object>;
                SceneSingleton<MessageBoxManager>.Instance.SetMessageBoxItemsFromServer(m_ExpiredMailIds);   // 만료된 우편물 처리.
            }

            // The unlimited-life state changes only when the key exists. Without it, both
            // UnlimitedLifeExpiredAt and IsUsedUnlimitedLife keep their values.
            if(profile.ContainsKey("unlimitedLifeExpiredAt"))
            {
                // The expiry is cut from milliseconds to whole seconds and then compared with
                // serverTime in the same unit. For example, 1000500 ms gives 1000 s; with
                // serverTime 900 the remainder of 100 is positive, so the date is stored and the
                // flag set. With serverTime 1000 or later only the flag is cleared, and the old
                // date stays.
                long unlimitedLifeExpiredAtSec = System.Convert.ToInt64(profile["unlimitedLifeExpiredAt"]) / 1000;
                double afterLifeEndTime = unlimitedLifeExpiredAtSec - ServerTimeManager.Instance.serverTime;
                
                if (afterLifeEndTime > 0) // Still remain time unlimited life item.
                {
                    System.DateTime expiredAt = ServerTimeManager.FromUnixTime(unlimitedLifeExpiredAtSec);
                    
                    UserDataManager.Instance.UnlimitedLifeExpiredAt = expiredAt;
                    UserDataManager.Instance.IsUsedUnlimitedLife    = true;
                }
                else
                {
                    UserDataManager.Instance.IsUsedUnlimitedLife = false;
                }
            }
            
            // json 데이터라 get set했을 때 적용 안됨.
            Buddy me = SceneSingleton<BuddyManager>.Instance.Me();
            // Me() can return null before the player's buddy exists, in which case the star count
            // is not copied. Otherwise TotalStarCount is written straight onto the buddy object.
            if (me != null)
            {
                me.total_star_count = UserDataManager.Instance.TotalStarCount;
            }
            
            return true;
        }

        // 실패했을 때
        return false;
    }

    /// <summary>
    /// onSelectFriends 호출에 대한 사후 처리
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public static bool onSelectFriends(NetworkResult result)
    {
        // Adds the server's friend list to BuddyManager. It skips the player's own id and any id
        // BuddyManager already holds, so handling the same reply twice adds no duplicates.
        if(result.success)
        {
            // This is the last step marker (9/9), following the (5/9) shown by onSelectUserData.
            LoadingPanel.Status(Localization.Get("save_friends").Replace("/", "\n") + "\n(9/9)");

            Dictionary<string, System.Object> data = result.data;
            if (data == null)
                return false;

            // 친구들 파싱하기
            if(data.ContainsKey("friends"))
            {
                List<object> friends = data["friends"] as List<object>;
                Buddy me = SceneSingleton<BuddyManager>.Instance.Me();
                // Each friend entry must be a Dictionary<string, object>; the foreach cast throws
                // otherwise.
                foreach (Dictionary<string,System.Object> item in friends)
                {
                    string fbFriendId = item["friendfbid"] as string;

                    string fbFriendName = string.Empty;
                    string fbFriendPhoto = string.Empty;

                    // Name and photo come only from the local cache; uncached friends are added
                    // with empty strings.
                    var friendCacheData = FacebookManager.Instance.getCacheData(fbFriendId);

                    // MARK : 따로 가지고 있던 명단 채우기.
                    if (friendCacheData != null)
                    {
                        fbFriendName = friendCacheData.fbname;
                        fbFriendPhoto = friendCacheData.fbphoto;
                    }

                    // friendstage is passed in the best-score position of AddBuddy and friendstar
                    // in the star position. Both conversions happen before the skip checks below,
                    // so a malformed entry throws even when it would have been skipped.
                    int bestscore = System.Convert.ToInt32(item["friendstage"]);
                    int star = System.Convert.ToInt32(item["friendstar"]);
                    
                    // lifesenddt is in milliseconds and is divided by 1000.0f when added, which
                    // keeps the fraction: 2500 becomes 2.5.
                    double last_send_dt = System.Convert.ToDouble(item["lifesenddt"]);

                    // friendcharacter is optional; without it the buddy gets -1 as its character
                    // id.
                    int characterId = -1;
                    object ret;
                    if (item.TryGetValue("friendcharacter", out ret)) {
                        characterId = System.Convert.ToInt32(ret);
                    }
                    
                    // Comparing me.id with each friend id keeps the player out of their own buddy
                    // list. The check is skipped when Me() returned null.
                    if (me != null && me.id.Equals(fbFriendId))
                        continue ;

                    Buddy source = SceneSingleton<BuddyManager>.Instance.FindBuddy(fbFriendId);
                    if (null != source)
                        continue ;

                    BuddyManager.Instance.AddBuddy(Buddy.BuddyType.TYPE_FACEBOOK, fbFriendId, fbFriendName, fbFriendPhoto, star, bestscore, false, last_send_dt / 1000.0f, characterId);
                }
            }

            // BuddyListUpdated is posted after the whole list is processed. It is posted even when
            // the "friends" key was missing and nothing was added.
            Notification notification = new Notification();
            notification.message = Message.BuddyListUpdated;
            SceneSingleton<NotificationCenter>.Instance.PostNotification(notification, 0.1f);

            return true;
        }

        // 실패했을 때.
        return false;
    }

    /// <summary>
    /// Applies the profile returned by the daily bonus request. coin and gem are required, token
    /// updates only when present, and the same profile then goes to loadDailyBonusRelatedData, as
    /// in the full load.
    /// </summary>
    public static bool onDailybonus(NetworkResult result)
    {
        Debug.Log("onDailybonus : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            // It's because no check existing key. always boolean return true.
            var profile = data["profile"] as Dictionary<string, System.Object>;

            UserDataManager.Instance.Coin   = System.Convert.ToInt32(profile["coin"]);
            UserDataManager.Instance.Gem    = System.Convert.ToInt32(profile["gem"]);
            if (profile.ContainsKey("token"))
                UserDataManager.Instance.Token = System.Convert.ToInt32(profile["token"]);
            
            UserDataManager.Instance.loadDailyBonusRelatedData(profile);
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true only when the reply carries a gametoken. The life recovery reference and server
    /// time are applied first, so they still update when gametoken is missing and false is
    /// returned.
    /// </summary>
    public static bool onBeforePlay(NetworkResult result)
    {
        Debug.Log("onBeforePlay : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;
            
            if (data.ContainsKey("liferecoverytime"))
            {
                // Milliseconds are divided as a long by the integer 1000, so 61999 becomes 61
                // seconds before widening to double.
                double liferecoverytime = System.Convert.ToInt64(data["liferecoverytime"]) / 1000;
                UserDataManager.Instance.setLifeRecoveryRefFromServer(liferecoverytime);
            }

            // setServerTime receives the whole data dictionary, but only when a "servertime" key
            // is present.
            if(data.ContainsKey("servertime"))
                ServerTimeManager.Instance.setServerTime(data);

            if (data.ContainsKey("gametoken"))
            {
                string gametoken = data["gametoken"] as string;
                UserDataManager.Instance.gametoken = gametoken;
                return true;
            }
            else
            {
                return false;
            }
        }
        
        return false;
    }

    /// <summary>
    /// coin and life are required top-level keys in this reply, while the life recovery time and
    /// server time are optional.
    /// </summary>
    public static bool onAfterPlay(NetworkResult result)
    {
        Debug.Log("onAfterPlay : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;
            
            int coin    = System.Convert.ToInt32(data["coin"]);
            int life    = System.Convert.ToInt32(data["life"]);

            if (data.ContainsKey("liferecoverytime"))
            {
                double liferecoverytime = System.Convert.ToInt64(data["liferecoverytime"]) / 1000;
                UserDataManager.Instance.setLifeRecoveryRefFromServer(liferecoverytime);
            }

            if(data.ContainsKey("servertime"))
                ServerTimeManager.Instance.setServerTime(data);

            UserDataManager.Instance.CurrentLife = life;

            // The recovery reference is zeroed after CurrentLife is set, and only at full life.
            // For example, with MaxLife 5, a life of 5 zeroes it, while a life of 4 keeps the
            // value just received from liferecoverytime.
            if(life == UserDataManager.Instance.MaxLife)
                UserDataManager.Instance.setLifeRecoveryRef2Zero();
            
            UserDataManager.Instance.Coin = coin;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a fresh list of Buddy objects for stage scores without touching BuddyManager. The
    /// list is never null: it is empty on failure, on null data or without a "stages" key.
    /// </summary>
    public static List<Buddy> onSelectStageScores(NetworkResult result)
    {
        List<Buddy> buddyReal = new List<Buddy>();

        Debug.Log("onSelectStageScore : " + result.code + ":::" + result.success);
        
        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return buddyReal;
            
            if(data.ContainsKey("stages"))
            {
                List<object> stages = data["stages"] as List<object>;
                foreach (Dictionary<string,object> item in stages) 
                {
                    var fbid    = item["fbid"] as string;
                    Debug.Log(fbid + ":" + System.Convert.ToInt32(item["score"]));
                    
                    // An entry is kept only when its fbid is in the FacebookManager cache, or when
                    // it equals FacebookManager.fb_id, which uses fb_name and fb_photo_url; any
                    // other id is dropped from the list.
                    var fbFriendInfo = FacebookManager.Instance.getCacheData(fbid);
                    if (fbFriendInfo != null)
                    {
                        var name    = fbFriendInfo.fbname;
                        var photo   = fbFriendInfo.fbphoto;
                        var score   = System.Convert.ToInt32(item["score"]);

                        // Only the id, name, photo and score come from the reply; the other
                        // constructor arguments are fixed at null, -1, false, 0 and -1.
                        Buddy buddy = new Buddy(Buddy.BuddyType.TYPE_FACEBOOK, fbid, name, photo, null, score, -1, false, 0, -1);
                        buddyReal.Add(buddy);
                        
                    }
                    else if(fbid == FacebookManager.Instance.fb_id)
                    {
                        var score = System.Convert.ToInt32(item["score"]);
                        Buddy buddy = new Buddy(Buddy.BuddyType.TYPE_FACEBOOK, fbid, FacebookManager.Instance.fb_name, FacebookManager.Instance.fb_photo_url, null, score, -1, false, 0, -1);
                        buddyReal.Add(buddy);
                    }
                }
            }

            return buddyReal;
        }

        return buddyReal;
    }
    
    /// <summary>
    /// "characters" is read without a key check, and the list replaces the collected characters
    /// through CharacterManager.
    /// </summary>
    public static bool onCollectCharacter(NetworkResult result)
    {
        Debug.Log("onCollectCharacter : " + result.code + ":::" + result.success);
        
        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            List<object> characters = data["characters"] as List<object>;
            CharacterManager.Instance.SetCollectedCharacterListFromServer(characters);
            
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// The character list is replaced before the profile is read, so a malformed profile throws
    /// after the characters have already been updated.
    /// </summary>
    public static bool onUpgradeCharacter(NetworkResult result)
    {
        Debug.Log("onUpgradeCharacter : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;
            
            List<object> characters = data["characters"] as List<object>;
            CharacterManager.Instance.SetCollectedCharacterListFromServer(characters);

            var profile = data["profile"] as Dictionary<string, System.Object>;
            
            UserDataManager.Instance.Coin   = System.Convert.ToInt32(profile["coin"]);
            UserDataManager.Instance.Gem    = System.Convert.ToInt32(profile["gem"]);
            
            // For select_user_data
            if (profile.ContainsKey("token"))
                UserDataManager.Instance.Token   = System.Convert.ToInt32(profile["token"]);
            
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// coin, gem and chapter are required in the profile, and token is optional.
    /// </summary>
    public static bool onUnlockChapter(NetworkResult result)
    {
        Debug.Log("onUnlock Chapter : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            var profile = data["profile"] as Dictionary<string, System.Object>;
            
            UserDataManager.Instance.Coin = System.Convert.ToInt32(profile["coin"]);
            UserDataManager.Instance.Gem  = System.Convert.ToInt32(profile["gem"]);

            // For select_user_data
            if (profile.ContainsKey("token"))
                UserDataManager.Instance.Token = System.Convert.ToInt32(profile["token"]);
            
            // The server's chapter value is shifted down by one before SetTicketUnlocked; for
            // example, chapter 3 is passed as 2.
            TicketManager.Instance.SetTicketUnlocked(System.Convert.ToInt32(profile["chapter"]) -1);
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// Applies life, the unlimited-life expiry, currencies and inventory from the purchase reply,
    /// in that order.
    /// </summary>
    public static bool onBuyItem(NetworkResult result)
    {
        Debug.Log("onBuyItem : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data    = result.data;
            if (data == null)
                return false;

            var profile = data["profile"] as Dictionary<string, System.Object>;
            var life    = System.Convert.ToInt32(profile["life"]);
        
            UserDataManager.Instance.CurrentLife = life;

            // Same expiry rule as in onSelectUserData: milliseconds cut to whole seconds, then
            // compared with serverTime. A missing key leaves both the expiry and the flag
            // untouched.
            if(profile.ContainsKey("unlimitedLifeExpiredAt"))
            {
                long unlimitedLifeExpiredAtSec = System.Convert.ToInt64(profile["unlimitedLifeExpiredAt"]) / 1000;
                double afterLifeEndTime = unlimitedLifeExpiredAtSec - ServerTimeManager.Instance.serverTime;
                
                if (afterLifeEndTime > 0) // Still remain time unlimited life item.
                {
                    System.DateTime expiredAt = ServerTimeManager.FromUnixTime(unlimitedLifeExpiredAtSec);
                    
                    UserDataManager.Instance.UnlimitedLifeExpiredAt = expiredAt;
                    UserDataManager.Instance.IsUsedUnlimitedLife    = true;
                }
                else
                {
                    UserDataManager.Instance.IsUsedUnlimitedLife = false;
                }
            }

            var coin    = System.Convert.ToInt32(profile["coin"]);
            var gem     = System.Convert.ToInt32(profile["gem"]);
            
            UserDataManager.Instance.Coin = coin;
            UserDataManager.Instance.Gem  = gem;

            // For select_user_data
            if (profile.ContainsKey("token"))
                UserDataManager.Instance.Token = System.Convert.ToInt32(profile["token"]);
            
            // Mark : Stage 일때는 자기자신만 Setting][각각 아이템이 아닌 아이템들 전체릴스트임]
            var items = data["inventory"] as List<object>;

            // Mark : All Scene에서 이 코드를 사용할때는 자기 자신만 세팅
            SceneSingleton<ItemManager>.Instance.SetInventoryFromServer(items);

            // Adds 1 to the item achievement category. This runs only when every earlier step
            // parsed without throwing.
            AchievementExManager.Instance.AddValue(AchievementExManager.ACHIV_CATEGORY_ITEM, 1);
            return true;
        }
        
        return false;
    }

    // Called after after using an item in the game play
    public static bool onUseItem(NetworkResult result)
    {
        // The log line prints result.value rather than result.success.
        Debug.Log("onUseItem : " + result.code + ":::" + result.value);

        if (result.success)
        {
            // Mark : Stage 일때는 자기자신만 Setting][각각 아이템이 아닌 아이템들 전체릴스트임]
            var data    = result.data;
            if (data == null)
                return false;

            // "inventory" is required; a missing key throws before the error check.
            var items   = data["inventory"] as List<object>;

            // Mark : All Scene에서 이 코드를 사용할때는 자기 자신만 세팅
            SceneSingleton<ItemManager>.Instance.SetInventoryFromServer(items);
            
            // The inventory is applied before this check, so a reply that carries an "error"
            // dictionary still updates the items and then returns false.
            if(data.ContainsKey("error"))
            {
                var error = data["error"] as Dictionary<string, System.Object>;
                Debug.Log(error["code"]);
                Debug.Log(error["message"]);
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Converts each iaplist entry into an IAPItem. The result is an empty list, never null, on
    /// failure, on null data or without the key.
    /// </summary>
    public static List<IAPItem> onSelectIapList(NetworkResult result)
    {
        List<IAPItem> iapItems = new List<IAPItem>();

        Debug.Log("onSelectIapList : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return iapItems;

            if (data.ContainsKey("iaplist"))
            {
                List<object> iaplist = data["iaplist"] as List<object>;
                // Every listed key is required in each entry; a missing one throws and abandons
                // the entries not yet added.
                foreach (Dictionary<string, object> item in iaplist)
                {
                    var title           = item["title"]         as string;
                    var desc            = item["desc"]          as string;

                    var skuid           = item["skuid"]         as string;
                    var price           = item["price"]         as string;
                    var currency        = item["currency"]      as string;
                    var value           = System.Convert.ToInt32(item["value"]);
                    var extraValue      = System.Convert.ToInt32(item["extravalue"]);
                    var saleprice       = item["saleprice"]     as string;

                    // Mark : 갹기 구입하는 당사자 아이템들 이기 때문에 수정할필요 없음.
                    IAPItem iapitem = new IAPItem(desc, currency + " " + price, skuid, title, (float)System.Convert.ToDouble(price), currency, currency + " " + saleprice, (float)System.Convert.ToDouble(saleprice), value, extraValue);
                    iapItems.Add(iapitem);
                }
            }

            return iapItems;
        }

        return iapItems;
    }

    // This function is being called after the purchase has been validated by the server.
    public static bool onPurchaseCashItem(NetworkResult result)
    {
        // coin, gem and life are required in the profile. token and coinpurchased update only when
        // present, so unlike onSelectUserData, a missing coinpurchased leaves GemPurchasedUser as
        // it was.
        Debug.Log("onPurchaseCashItem : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            var profile     = data["profile"]       as Dictionary<string, System.Object>;

            // 개별게임 재화는 변경이벤트가 필요함 아래 코드요.
            var coin        = System.Convert.ToInt32(profile["coin"]);
            // 갹기 구입하는 당사자 아이템들 이기 때문에 수정할필요 없음. profile triger 및 set set서 처리.
            UserDataManager.Instance.Coin     = coin;
            Debug.Log("after coin : " + UserDataManager.Instance.Coin);

            var gem         = System.Convert.ToInt32(profile["gem"]);
            UserDataManager.Instance.Gem      = gem;
            Debug.Log("after gem : " + UserDataManager.Instance.Gem);

            // For select_user_data
            if (profile.ContainsKey("token"))
                UserDataManager.Instance.Token = System.Convert.ToInt32(profile["token"]);
            
            if(profile.ContainsKey("coinpurchased"))
            {
                // Exactly 1 sets GemPurchasedUser; any other number clears it.
                var bGemPurchasedUser = System.Convert.ToInt32(profile["coinpurchased"]);
                UserDataManager.Instance.GemPurchasedUser = bGemPurchasedUser == 1 ? true : false;
            }

            var life        = System.Convert.ToInt32(profile["life"]);

            UserDataManager.Instance.CurrentLife = life;

            // Same unlimited-life rule as the other handlers: whole seconds are compared with
            // serverTime, and nothing changes when the key is absent.
            if(profile.ContainsKey("unlimitedLifeExpiredAt"))
            {
                long unlimitedLifeExpiredAtSec = System.Convert.ToInt64(profile["unlimitedLifeExpiredAt"]) / 1000;
                double afterLifeEndTime = unlimitedLifeExpiredAtSec - ServerTimeManager.Instance.serverTime;
                
                if (afterLifeEndTime > 0) // Still remain time unlimited life item.
                {
                    System.DateTime expiredAt = ServerTimeManager.FromUnixTime(unlimitedLifeExpiredAtSec);
                    
                    UserDataManager.Instance.UnlimitedLifeExpiredAt = expiredAt;
                    UserDataManager.Instance.IsUsedUnlimitedLife    = true;
                }
                else
                {
                    UserDataManager.Instance.IsUsedUnlimitedLife = false;
                }
            }

            // Mark : All Scene에서 이 코드를 사용할때는 자기 자신만 세팅
            var items   = data["inventory"] as List<object>;
            // "inventory" is required; its absence throws after the currencies and life are
            // already applied.
            SceneSingleton<ItemManager>.Instance.SetInventoryFromServer(items);
            return true;
        }
        
        return false;
    }

    public static bool onSelectMailBox(NetworkResult result)
    {
        // Returns true for any successful result, even one with null data or no "mailbox" key. The
        // mailbox list is applied only when both are present.
        Debug.Log("onSelectMailBox : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;

            if (data != null && data.ContainsKey("mailbox"))
            {
                var m_ExpiredMailIds = data["mailbox"] as List<object>;

                SceneSingleton<MessageBoxManager>.Instance.SetMessageBoxItemsFromServer(m_ExpiredMailIds);
            }

            return true;
        }

        return false;
    }

    // Communication receives mail and deletes box.
    public static bool onReceiveMail(NetworkResult result)
    {
        // The profile and the inventory are each optional, and each is applied only when its key
        // exists.
        Debug.Log("onReceiveMail : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            if (data.ContainsKey("profile"))
            {
                var profile = data["profile"] as Dictionary<string, System.Object>;

                var coin    = System.Convert.ToInt32(profile["coin"]);
                // 게임내에서 사용하고 있는 coin
                UserDataManager.Instance.Coin = coin;
                Debug.Log("after coin : " + UserDataManager.Instance.Coin);
                UserDataManager.Instance.Gem = System.Convert.ToInt32(profile["gem"]);

                // For select_user_data
                if (profile.ContainsKey("token"))
                    UserDataManager.Instance.Token = System.Convert.ToInt32(profile["token"]);
                
                // Life is taken from this reply only in the canvas build.
                if (Utility.IS_CANVAS_VERSION)
                    UserDataManager.Instance.CurrentLife = System.Convert.ToInt32(profile["life"]);
            }

            if (data.ContainsKey("inventory"))
            {
                var items = data["inventory"] as List<object>;
                
                SceneSingleton<ItemManager>.Instance.SetInventoryFromServer(items);
            }

            return true;
        }

        return false;
    }

    // 'Email amount by request' is called after it has been initialized.
    public static bool onSendMail(NetworkResult result)
    {
        // Refreshes last_send_dt on buddies that BuddyManager already holds. Unlike
        // onSelectFriends, it never adds a buddy.
        Debug.Log("onSendMail : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            // 우편물의 Id값입니다.
            if (data.ContainsKey("messageid"))
            {
                string messageid = data["messageid"] as string;
            }

            // Email message type is indicated.
            if(data.ContainsKey("messagetype"))
            {
                string messagetype = data["messagetype"] as string;
            }

            // 보내지는 Send Ids.
            if (data.ContainsKey("targetfbid"))
            {
                var targetfbid = data["targetfbid"] as List<string>;
            }
            if (data.ContainsKey("friends"))
            {
                var friends = data["friends"] as List<object>;

                Buddy me = SceneSingleton<BuddyManager>.Instance.Me();
                // Each friends entry must be a Dictionary<string, object>; otherwise the foreach
                // cast throws.
                foreach (Dictionary<string, System.Object> item in friends)
                {
                    string friendfbid = item["friendfbid"] as string;

                    string fbFriendName = string.Empty;
                    string fbFriendPhoto = string.Empty;

                    FacebookUserDataForCache friendCacheData = FacebookManager.Instance.getCacheData(friendfbid);

                    if (null != friendCacheData)
                    {
                        fbFriendName = friendCacheData.fbname;
                        fbFriendPhoto = friendCacheData.fbphoto;
                    }

                    double lifesenddt = System.Convert.ToDouble(item["lifesenddt"]);

                    // The player's own id and ids not found in BuddyManager are skipped, so only
                    // existing buddies change.
                    if (me != null && me.id.Equals(friendfbid))
                        continue;

                    Buddy buddy = SceneSingleton<BuddyManager>.Instance.FindBuddy(friendfbid);
                    if (null == buddy)
                        continue;

                    // In the canvas build, the server's lifesenddt is converted from milliseconds,
                    // so 3000 becomes 3.0. Other builds store the current serverTime instead.
                    if (Utility.IS_CANVAS_VERSION)
                        buddy.last_send_dt = lifesenddt / 1000.0f;
                    else
                        buddy.last_send_dt = ServerTimeManager.Instance.serverTime;
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// profile, coin and gem are required. The roulette time follows the same millisecond-to-float
    /// rule as onSelectUserData, with -1.0 when the key is absent.
    /// </summary>
    public static bool onGetRouletteItem(NetworkResult result)
    {
        Debug.Log("onGetRouletteItem : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            var profile = data["profile"] as Dictionary<string, System.Object>;

            if (profile.ContainsKey("lastroulettetime"))
            {
                long lastRouletteServerMilliTime = System.Convert.ToInt64(profile["lastroulettetime"]);

                UserDataManager.Instance.lastRouletteTime = (float)lastRouletteServerMilliTime / 1000.0f;
            }
            else
            {
                UserDataManager.Instance.lastRouletteTime = -1.0f;
            }
            
            UserDataManager.Instance.Coin = System.Convert.ToInt32(profile["coin"]);
            UserDataManager.Instance.Gem  = System.Convert.ToInt32(profile["gem"]);
            // A missing token resets Token to 0 here, as in onSelectUserData.
            if (profile.ContainsKey("token"))
                UserDataManager.Instance.Token = System.Convert.ToInt32(profile["token"]);
            else
                UserDataManager.Instance.Token = 0;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Updates only the roulette time; currencies are not read from this reply.
    /// </summary>
    public static bool onResetRoulette(NetworkResult result)
    {
        Debug.Log("onResetRoulette : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            var profile = data["profile"] as Dictionary<string, System.Object>;

            if (profile.ContainsKey("lastroulettetime"))
            {
                long lastRouletteServerMilliTime = System.Convert.ToInt64(profile["lastroulettetime"]);

                UserDataManager.Instance.lastRouletteTime = (float)lastRouletteServerMilliTime / 1000.0f;
            }
            else
            {
                UserDataManager.Instance.lastRouletteTime = -1.0f;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// onSelectDailyMission 호출에 대한 사후 처리
    /// </summary>
    /// <param name="result">-1: NetworkError, 0: Not Exist, 1: Exist</param>
    /// <returns></returns>
    public static int onSelectDailyMission(NetworkResult result)
    {
        // Null data logs a warning and counts as not existing rather than as a network failure.
        // Only the presence of the "dailyMissionLog" key is checked; its value is neither typed
        // nor read.
        Debug.Log("onSelectDailyMission : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
            {
                Debug.LogWarning("data is null");
                return 0;
            }
              
            if (!data.ContainsKey("dailyMissionLog"))
                return 0;

            return 1;
        }

        return -1;
    }

    /// <summary>
    /// onUpdateDailyMission 호출에 대한 사후 처리
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public static bool onUpdateDailyMission(NetworkResult result)
    {
        // Succeeds only when dailyMissionLog is a dictionary. A missing key throws
        // KeyNotFoundException, while a value of another type returns false. The log content
        // itself is not applied.
        Debug.Log("onUpdateDailyMission : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;
            
            var dailyMissionLog = data["dailyMissionLog"] as Dictionary<string, System.Object>;
            
            if (dailyMissionLog == null)
                return false;

            return true;
        }
        
        return false;
    }

    /// <summary>
    /// onCollectDailyMission 호출에 대한 사후 처리
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public static bool onCollectDailyMission(NetworkResult result)
    {
        // The mission log must be a dictionary before anything is applied. Currencies then change
        // only when a profile is present, and a missing token resets Token to 0.
        Debug.Log("onCollectDailyMission : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;
            
            var dailyMissionLog = data["dailyMissionLog"] as Dictionary<string, System.Object>;
            
            if (dailyMissionLog == null)
                return false;

            if (data.ContainsKey("profile"))
            {
                var profile = data["profile"] as Dictionary<string, System.Object>;

                UserDataManager.Instance.Coin = System.Convert.ToInt32(profile["coin"]);
                UserDataManager.Instance.Gem  = System.Convert.ToInt32(profile["gem"]);
                if (profile.ContainsKey("token"))
                    UserDataManager.Instance.Token = System.Convert.ToInt32(profile["token"]);
                else
                    UserDataManager.Instance.Token = 0;
            }

            return true;
        }

        return false;
    }
    
    public static bool onSelectChapterTicket(NetworkResult result)
    {
        // Reports only result.success; the reply data is not read.
        Debug.Log("onSelectChapterTicket : " + result.code + ":::" + result.success);

        if (result.success)
        {
            return true;
        }

        return false;
    }

    public static bool onSelectChapterUnlockTime(NetworkResult result)
    {
        // Reports only result.success; the reply data is not read.
        Debug.Log("onSelectChapterUnlockTime : " + result.code + ":::" + result.success);

        if (result.success)
        {
            return true;
        }

        return false;
    }
    
    public static bool onSelectUserDataForMobile(NetworkResult result)
    {
        // Merges server values with local ones instead of overwriting them. Scores go through
        // MergeStageScore, stage progress keeps the larger index from each side, and characters
        // merge rather than being replaced. Currencies depend on propertySyncUser: before the
        // first sync the larger value wins; afterwards the side updated more recently wins.
        Debug.Log("onSelectUserDataForMobile : " + result.code + ":::" + result.success);
        
        if (result.success)
        {
            LoadingPanel.Status(Localization.Get("connect_server2").Replace("/", "\n") + "\n(5/9)");

            // 성공했을 시 결과 parsing.
            Dictionary<string, System.Object> data = result.data;
            if (data == null)
                return false;
            
            Dictionary<string, System.Object> profile = data["profile"] as Dictionary<string, System.Object>;
            
            // 사용자 정보 관리 로직
            string fb_id = profile["fbid"] as string;
            string localId = UserDataManager.Instance.uid;

            // 캐쉬한 이름/사진을 클리어해야하는 조건체크.
            if (!string.IsNullOrEmpty(localId) && !localId.Equals(fb_id))
            {
                UserDataManager.Instance.clearFbFriendCache();
            }

            UserDataManager.Instance.uid = fb_id;

            // 서버로부터 파싱하기.
            List<Score> serverStages = new List<Score>();
            List<object> stages = data["stages"] as List<object>;
            foreach (Dictionary<string, System.Object> item in stages)
            {
                int tempstage = System.Convert.ToInt32(item["stage"]);
                int tempscore = System.Convert.ToInt32(item["score"]);

                serverStages.Add(new Score(tempstage, tempscore));
            }
            
            // Unlike the full load, local scores are not reset; the parsed server list is handed
            // to MergeStageScore.
            UserDataManager.Instance.MergeStageScore(serverStages);


            // 골드 다이아 토큰 체크  ( 비교후 큰쪽으로 맞춘후 다시 업데이트날림 )
            int profileCoin = System.Convert.ToInt32(profile["coin"]);
            int localCoin = UserDataManager.Instance.Coin;

            int profileGem = System.Convert.ToInt32(profile["gem"]);
            int localGem = UserDataManager.Instance.Gem;

            int profileToken = 0;

            // A missing server token counts as 0 in the comparisons below.
            if (profile.ContainsKey("token"))
                profileToken = System.Convert.ToInt32(profile["token"]);
            
            int localToken = UserDataManager.Instance.Token;

            // 동기화를 못했다면 동기화를 이전에 한것으로 함.
            if (!UserDataManager.Instance.propertySyncUser)
            {
                // 큰 수치를 우선한다.
                int syncCoin = Mathf.Max(profileCoin, localCoin);
                // Each currency keeps the larger of the server and local values; for example,
                // server coin 100 and local coin 150 keep 150. The chosen values are then written
                // locally and sent back to the server.
                int syncGem = Mathf.Max(profileGem, localGem);
                int syncToken = Mathf.Max(profileToken, localToken);

                // 우선한 것은 SDK와 서버에도 동시에 반영함.
                UserDataManager.Instance.Gem = syncGem;
                UserDataManager.Instance.Coin = syncCoin;
                UserDataManager.Instance.Token = syncToken;
                
                // propertySyncUser becomes true inside the callback, before
                // onUpdatePropertyForMobile inspects the reply. It is therefore set whenever the
                // callback runs, whatever the update result.
                SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(FacebookManager.Instance.fb_id, syncGem, syncCoin, syncToken, delegate (NetworkResult t) {
                    UserDataManager.Instance.propertySyncUser = true;
                    onUpdatePropertyForMobile(t);
                });
            }
            // 이전에 동기화를 했다면 업데이트 시점을 비교해봐야함.
            else
            {
                // Decides which side is newer by comparing how long ago each was updated.
                if (profile.ContainsKey("propertyUpdatedAt"))
                {
                    long propertyUpdatedAtMilliSeconds = System.Convert.ToInt64(profile["propertyUpdatedAt"]);
                    long propertyUpdatedAtSec = propertyUpdatedAtMilliSeconds / 1000;

                    System.DateTime propertyUpdatedAt = ServerTimeManager.FromUnixTime(propertyUpdatedAtSec);

                    // data["time"] is read without a key check, so the reply must carry it
                    // whenever propertyUpdatedAt is present.
                    long currentTimeMilliSeconds = System.Convert.ToInt64(data["time"]);
                    long currentTimeSec = currentTimeMilliSeconds / 1000;

                    System.DateTime currentTime = ServerTimeManager.FromUnixTime(currentTimeSec);

                    System.TimeSpan timeCalcPropertyTable = currentTime - propertyUpdatedAt;
                    System.TimeSpan timeCalcLocalSave = System.DateTime.UtcNow - UserDataManager.Instance.propertyUpdatedAt;

                    // The two ages are compared: the server's age comes from the reply's own time,
                    // and the local age from UtcNow. If the server was updated 600 s ago and the
                    // local save was 60 s ago, then 600 > 60 and the local values are pushed to
                    // the server unchanged. When the server is equally recent or newer, its values
                    // replace the local ones and no request is sent.
                    if (timeCalcPropertyTable > timeCalcLocalSave)
                    {
                        SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(FacebookManager.Instance.fb_id, localGem, localCoin, localToken, delegate (NetworkResult t) {
                            onUpdatePropertyForMobile(t);                        
                        });
                    }
                    else
                    {
                        UserDataManager.Instance.Gem = profileGem;
                        UserDataManager.Instance.Coin = profileCoin;
                        UserDataManager.Instance.Token = profileToken;
                    }
                }
                else
                {
                    // Without propertyUpdatedAt, the local currencies are sent to the server and
                    // the server's values are not applied.
                    SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(FacebookManager.Instance.fb_id, localGem, localCoin, localToken, delegate (NetworkResult t) {
                        onUpdatePropertyForMobile(t);
                    });
                }
            }

            int profileStage        = System.Convert.ToInt32(profile["stage"]);
            int profileClearStage   = System.Convert.ToInt32(profile["clearstage"]);
            int profileChapter      = System.Convert.ToInt32(profile["chapter"]);

            // The local stage numbers are reduced by one before comparison with the server's stage
            // and clearstage. For example, a local LastPlayedStageNumber of 12 becomes 11, and
            // against a server stage of 9 the merge keeps 11.
            int localLastStage = UserDataManager.Instance.LastPlayedStageNumber - 1;
            int localClearStage = UserDataManager.Instance.MaxReachedStageNumber - 1;

            // 큰값이랑 동기화하기.
            TicketManager.Instance.MergeUnlockTickData(profileChapter, profileClearStage);

            int contact_stage = UnityEngine.Mathf.Max(profileStage, localLastStage);
            int contact_clearstage = UnityEngine.Mathf.Max(profileClearStage, localClearStage);

            UserDataManager.Instance.SetUserMapIndexFromServer(contact_stage, contact_clearstage);


            // 최근 진행 캐릭터랑 동기화하기
            if(data.ContainsKey("characters"))
            {
                List<object> characters = data["characters"] as List<object>;
                // Characters merge rather than being replaced as in onSelectUserData, and only
                // when "characters" is present.
                CharacterManager.Instance.MergeCollectedCharacterListFromServer(characters);
            }


            // 우편물 처리.
            if(data.ContainsKey("messages"))
            {
                var mailBoxItems = data["messages"] as List<object>;

                SceneSingleton<MessageBoxManager>.Instance.SetMessageBoxItemsFromServer(mailBoxItems);
            }
            
            // A missing key counts as the reward already accepted. A value of exactly 1 also means
            // accepted, and any other value means it is still pending.
            if(profile.ContainsKey("facebookloginreward"))
            {
                var bReward = System.Convert.ToInt32(profile["facebookloginreward"]);
                UserDataManager.Instance.IsAcceptFacebookLoginReward = bReward == 1 ? true : false;
            }
            else
            {
                UserDataManager.Instance.IsAcceptFacebookLoginReward = true;
            }

            // A pending reward adds Config.FACEBOOK_REWARD_GEM to Gem and marks it accepted within
            // this call. This happens after the currency sync above has already chosen and
            // possibly sent its values.
            if (!UserDataManager.Instance.IsAcceptFacebookLoginReward)
            {
                UserDataManager.Instance.Gem += Config.FACEBOOK_REWARD_GEM;
                UserDataManager.Instance.IsAcceptFacebookLoginReward = true;
            }

            // Set true whenever the merge reaches its end.
            UserDataManager.Instance.AlreadyFacebookLoginUser = true;
            
            return true;
        }

        return false;
    }

    public static bool onUpdateCharactersForMobile(NetworkResult result)
    {
        // Only confirms a successful result with non-null data; the reply contents are not
        // applied.
        Debug.Log("onUpdateCharactersForMobile : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            return true;
        }

        return false;
    }

    public static bool onUpdateStageScoreForMobile(NetworkResult result)
    {
        // Only confirms a successful result with non-null data; the reply contents are not
        // applied.
        Debug.Log("onUpdateStageScoreForMobile : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            return true;
        }

        return false;
    }

    public static bool onUpdateStageProgressForMobile(NetworkResult result)
    {
        // Only confirms a successful result with non-null data; the reply contents are not
        // applied.
        Debug.Log("onUpdateStageProgressForMobile : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            return true;
        }

        return false;
    }

    public static bool onUpdatePropertyForMobile(NetworkResult result)
    {
        // This is also the completion callback that onSelectUserDataForMobile passes to
        // updatePropertyForMobile, where its return value is discarded. It applies nothing from
        // the reply.
        Debug.Log("onUpdatePropertyForMobile : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            return true;
        }

        return false;
    }

    public static bool onSelectAchievement(NetworkResult result)
    {
        // achievementLog must be a list. A missing key throws, while a value of another type
        // returns false without changing achievement state.
        Debug.Log("onSelectAchievement : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            var achievementLog = data["achievementLog"] as List<object>;
            if (achievementLog == null)
                return false;

            AchievementExManager.Instance.setAchievementPhaseFromServer(achievementLog);

            return true;
        }

        return false;
    }

    public static bool onCollectAchievement(NetworkResult result)
    {
        // Applies currencies, inventory and achievement phases in that order. profile, inventory
        // and achievementLog are all read without key checks, so a missing one throws after the
        // earlier steps have been applied.
        Debug.Log("onCollectAchievement : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            var profile = data["profile"] as Dictionary<string, System.Object>;

            UserDataManager.Instance.Coin = System.Convert.ToInt32(profile["coin"]);
            UserDataManager.Instance.Gem  = System.Convert.ToInt32(profile["gem"]);

            if (profile.ContainsKey("token"))
                UserDataManager.Instance.Token = System.Convert.ToInt32(profile["token"]);

            // Mark : All Scene에서 이 코드를 사용할때는 자기 자신만 세팅
            var items   = data["inventory"] as List<object>;

            // Mark : All Scene에서 이 코드를 사용할때는 자기 자신만 세팅
            SceneSingleton<ItemManager>.Instance.SetInventoryFromServer(items);

            var achievementLog = data["achievementLog"] as List<object>;
            AchievementExManager.Instance.setAchievementPhaseFromServer(achievementLog);
            
            return true;
        }

        return false;
    }

    public static bool onUpdateAchievement(NetworkResult result)
    {
        // Checks that achievementLog is a list but does not pass it to AchievementExManager, so
        // achievement state is unchanged whatever the reply holds.
        Debug.Log("onUpdateAchievement : " + result.code + ":::" + result.success);

        if (result.success)
        {
            var data = result.data;
            if (data == null)
                return false;

            var achievementLog = data["achievementLog"] as List<object>;
            if (achievementLog == null)
                return false;

            return true;
        }

        return false;
    }
}
