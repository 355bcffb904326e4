/*
 * Shows the end-of-stage result popup and settles the stage outcome. SetPopup is the entry point:
 * it loads the map data, switches between the success and fail layouts, fills the mission targets
 * on failure, and announces at most one stage-reward character unlock on success. It then either
 * reports the result to the server (canvas build, parseAfterPlay) or grants coins and saves the
 * score locally. GetRewardCoin and CalcRewardWithScore turn the mission score into a
 * bonus-adjusted score and a coin reward, using the last played character's passive skill and the
 * newly earned stars. ShowAnimations, run from SetPopup or MoveIn, rolls the score and reward
 * labels and reveals the stars one by one, while canGoOut holds the player on the popup in the
 * canvas build until the server accepts the result.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ResultPopup : PopupNormalBig
{
    public UISprite bg;
    public UILabel stageLabel;

    public GameObject successObject;
    public UILabel successScoreLabel;
    public UIButton successRetryButton;
    public UIButton successNextButton;
    public UISprite successCharacterDefaultSprite;

    public UISprite[] starSprites;
    public UISprite[] backStarSprites;

    public UISprite moneyBackSprite;
    public UILabel moneyLabel;

    public UIButton shareButton;
    public UISprite spriteShareCheck;

    public GameObject characterBonusObject;
    public UILabel characterBonusRate;

    public GameObject successCharacterPosObject;
    /// <summary>
    /// The character instantiated under successCharacterPosObject on success; ShowVictoryAnimation
    /// plays its victory animation only when this is set.
    /// </summary>
    private Character character;

    public UISprite failCharacterSprite;
    public GameObject failObject;
    public UILabel failTryLabel;

    public GameObject uiTagetSpriteGroup;
    public List<UISprite> uiMissionTargetSpriteList;
	public List<UISprite> uiMissionTargetResultSpriteList;

    /// <summary>
    /// Outcome of the stage; SetPopup assigns it, and SetViewMode, the reward paths and
    /// ShowAnimations read it.
    /// </summary>
    public bool isSucceeded = false;

    public UILabel scoreTitleLabelSuc;

    /// <summary>
    /// In the canvas build this is false while a parseAfterPlay request is pending or after it
    /// failed, and moveToMap then resends the result instead of leaving. Only a successful response
    /// or the local reward path sets it back to true.
    /// </summary>
    protected bool canGoOut = true;
    /// <summary>
    /// Guards the local (non-canvas) reward path in SetPopup, so coins are added and the score
    /// saved only once per popup.
    /// </summary>
    protected bool isCompleteCollectCoin = false;
    /// <summary>
    /// Lets CalcRewardWithScore post ResultPopup_CollectStar only on its first call that finds new
    /// stars.
    /// </summary>
    private bool isPostedCollectStar = false;

    /// <summary>
    /// Map data of the stage just played, looked up in SetPopup; CalcRewardWithScore and
    /// ShowStarAnimation need it set first.
    /// </summary>
    protected MapData mMapData;
    
    public UISprite spriteTitleBg;
    public UISprite spritePopupBg;

    /// <summary>
    /// Receives the bonus-adjusted score from GetRewardCoin in StartScoreNRewardAnimation.
    /// </summary>
    protected int passiveScore;
    protected int passiveRewardMoney;

    /// <summary>
    /// Runs the base setup, then allows leaving to the map until a server report clears canGoOut.
    /// </summary>
    protected void Start()
    {
        base.Start();
        this.canGoOut = true;
    }

    protected override void InitPopup()
    {
        // Non-star stages shift the popup panel up by 5 local units.
        if (UserDataManager.Instance.IsStarStage == false)
        {
            popupObject.transform.localPosition = new Vector3(popupObject.transform.localPosition.x, popupObject.transform.localPosition.y+5f, popupObject.transform.localPosition.z);
        }

        // The share checkbox mirrors the stored share preference.
        spriteShareCheck.gameObject.SetActive(UserDataManager.Instance.shareStageClearResult);
        
        // All stars start hidden so ShowStarAnimation can reveal the earned ones one at a time.
        for ( int idx = 0 ; idx < starSprites.Length ; ++idx )
        {
            starSprites[idx].gameObject.SetActive(false);
        }

        base.InitPopup();   
    }

    protected void SetViewMode(bool isSucceedMode)
    {
        // Branches on the isSucceeded field, which SetPopup assigns just before calling.
        if (isSucceeded == true)
        {
            // Each success display increments the clear count kept by UserDataManager.
            UserDataManager.Instance.StageClearCountByMaxChapter++;

            failObject.SetActive(false);
            successObject.SetActive(true);

            int lastPlayedCharacterIndex = CharacterManager.Instance.LastPlayedCharacterIndex;
            // -1 means no character was played, and the default sprite is shown instead.
            if (lastPlayedCharacterIndex != -1)
            {
                RawCharacterData rawCharacterData = CharacterManager.Instance.GetRawCharacterData(lastPlayedCharacterIndex);
                if (rawCharacterData != null)
                {
                    // Loads the character prefab from Resources by its prefabName and parents it
                    // at the success position with zero local position and unit scale.
                    string path = string.Format("Prefab/Character/{0}", rawCharacterData.prefabName);
                    GameObject obj = Resources.Load(path) as GameObject;
                    GameObject characterObject = GameObject.Instantiate(obj) as GameObject;
                    characterObject.transform.parent = successCharacterPosObject.transform;
                    characterObject.transform.localPosition = Vector3.zero;
                    characterObject.transform.localScale = Vector3.one;

                    Character characterScript = characterObject.GetComponent<Character>();
                    this.character = characterScript;

                    System.Action invokeSkillFunction = ShowVictoryAnimation;
                    // Invoke needs a method name string; the delegate supplies it, and the victory
                    // animation runs 0.1 seconds later.
                    Invoke(invokeSkillFunction.Method.Name, 0.1f);

                    if (successCharacterDefaultSprite != null)
                    {
                        successCharacterDefaultSprite.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (successCharacterDefaultSprite != null)
                    {
                        successCharacterDefaultSprite.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                if (successCharacterDefaultSprite != null)
                {
                    successCharacterDefaultSprite.gameObject.SetActive(true);
                }
            }

            // Sharing is offered only to logged-in Facebook users on non-star stages.
            if (FacebookManager.Instance.IsLogin() && !UserDataManager.Instance.IsStarStage)
            {
                shareButton.gameObject.SetActive(true);
            }
            else
            {
                shareButton.gameObject.SetActive(false);
            }
        }
        else
        {
            // Failure marks the game over in GameStatusManager before the fail layout is shown.
            GameStatusManager.Instance.SetGameOver();

            failObject.SetActive(true);
            successObject.SetActive(false);

            int lastPlayedCharacterIndex = CharacterManager.Instance.LastPlayedCharacterIndex;
            if (lastPlayedCharacterIndex != -1)
            {
                RawCharacterData rawCharacterData = CharacterManager.Instance.GetRawCharacterData(lastPlayedCharacterIndex);
                if (rawCharacterData != null)
                {
                    // The fail layout shows the full image of the last played character; without
                    // one the sprite keeps its current name.
                    failCharacterSprite.spriteName = rawCharacterData.full_image;
                }
            }

            bool isCollectAll = CharacterManager.Instance.IsCollectAllCharacter();
            bool hasUpgradeable = CharacterManager.Instance.HasUpgradeableCharacter();
            bool isAllCollectedMax = CharacterManager.Instance.IsAllCollectedCharacterLevelMax();

            string message = string.Empty;
            // Picks the fail hint: every character collected and all at max level gives
            // fail_character_max; all collected ones at max but not every character collected
            // gives fail_character_more; anything else gives fail_character_upgrade.
            if (isCollectAll && isAllCollectedMax)
            {
                message = Localization.Get("fail_character_max");
            }
            else if (isAllCollectedMax)
            {
                message = Localization.Get("fail_character_more");
            }
            else
            {
                message = Localization.Get("fail_character_upgrade");
            }

            failTryLabel.text = message;
        }
    }

    /// <summary>
    /// Called by Invoke from SetViewMode; does nothing if no character was instantiated.
    /// </summary>
    void ShowVictoryAnimation()
    {
        if (character != null)
        {
            character.VictoryAnimation();
        }
    }

    /// <summary>
    /// Canvas-build path: reports the result to the server through afterGame and applies the saves
    /// only when the response is accepted. canGoOut stays false until then, so moveToMap calls this
    /// again if the request fails.
    /// </summary>
    private void parseAfterPlay()
    {
        canGoOut = false;

        Debug.Log("AfterPlay");
        // The loading panel stays up until the callback hides it, whether the request succeeds or
        // fails.
        LoadingPanel.Show();
        LoadingPanel.Status(Localization.Get("loading"));
        
        // Fixed arguments for a normal stage result: no gem use and star stage index 1.
        bool isUseGem = false;
        int starStageIndex = 1;

        bool succeed = this.isSucceeded;
        bool playable = true;
        int score = SceneSingleton<MissionManager>.Instance.missionScore;
        
        int resultScore = score;
        // resultScore receives the score with the character's bonus, and the success callback
        // saves that score.
        int rewardCoin = GetRewardCoin(score, true, ref resultScore);
        
        SceneSingleton<NetworkHandler>.Instance.afterGame(
            succeed, 
            playable, 
            SceneSingleton<GameManager>.Instance.rawMapData.index, 
            resultScore,
            rewardCoin, 
            isUseGem, 
            starStageIndex,
            delegate(NetworkResult t)
            {
                LoadingPanel.Hide();

                // onAfterPlay decides whether the server accepted the result; on false nothing is
                // saved and canGoOut stays false.
                bool result = NetworkHandlerCallback.onAfterPlay(t);
                if (result == true)
                {
                    Debug.Log("After Play Success");

                    canGoOut = true;

                    UserDataManager userData = UserDataManager.Instance;

                    // Saves the bonus-adjusted score captured from GetRewardCoin before the
                    // request.
                    userData.SaveScore(SceneSingleton<GameManager>.Instance.rawMapData.index, resultScore);

                    // The leaderboard and the star achievement get the total star count after the
                    // save.
                    Singleton<LeaderboardManager>.Instance.SubmitStarCount(UserDataManager.Instance.TotalStarCount);
                    Singleton<AchievementExManager>.Instance.SetValue(AchievementExManager.ACHIV_CATEGORY_STAR, userData.TotalStarCount);
                    // The tutorial achievement is set to this stage number when it is beyond the
                    // farthest stage reached.
                    if (UserDataManager.Instance.MaxReachedStageNumber < SceneSingleton<GameManager>.Instance.rawMapData.index + 1)
                    {
                        Singleton<AchievementExManager>.Instance.SetValue(AchievementExManager.ACHIV_CATEGORY_TUTORIAL, SceneSingleton<GameManager>.Instance.rawMapData.index + 1);
                    }

                    // Recomputes the current chapter's star total, the sum of each map's stage
                    // star count, into currentChapterNewStarCount.
                    List<MapData> mapDataList = GameDataManager.Instance.GetMapDataListByChapter(userData.CurrentChapterNumber);

                    int currentChapterStarCount = 0;
                    foreach(MapData mapData in mapDataList)
                    {
                        int starCount = userData.StageStarCount(mapData.Index);
                        currentChapterStarCount += starCount;
                    }
                    userData.currentChapterNewStarCount = currentChapterStarCount;
                }
                else
                {
                    Debug.Log("After Play Fail!");
                }

                return;
            }
        );

    }

    /// <summary>
    /// Returns the coin reward for score and writes the score after the passive bonus to
    /// afterScore. A "score" passive raises the score by IncreaseValue, computes coins from the
    /// raised score, then raises the coins by the same rate; a "coin" passive raises only the
    /// coins. Example, score passive 0.1 and score 1000: the score becomes 1100, and if
    /// CalcRewardWithScore(1100) returns 55, the coins become 55 + 5 = 60.
    /// </summary>
    private int GetRewardCoin(int score, bool addPassiveSkill, ref int afterScore)
    {
        int coin = 0;

        if (addPassiveSkill)
        {
            // With no played character (-1), or with addPassiveSkill false, the score is unchanged
            // and the base reward is used.
            int lastPlayedCharacterIndex = CharacterManager.Instance.LastPlayedCharacterIndex;
            if (lastPlayedCharacterIndex != -1)
            {
                RawCharacterData rawCharacterData = CharacterManager.Instance.GetRawCharacterData(lastPlayedCharacterIndex);
                // Assumes that GetRawCharacterData returns non-null for a valid index and that
                // passiveSkillData is set. Other passive types get the base reward only.
                if (rawCharacterData.passiveSkillData.type.Equals("score"))
                {
                    // The (int) cast truncates, so fractions of the bonus are dropped.
                    float plusValue = (float)score * rawCharacterData.passiveSkillData.IncreaseValue;
                    score += (int)plusValue;

                    coin = CalcRewardWithScore(score);

                    float plusCoin = (float)coin * rawCharacterData.passiveSkillData.IncreaseValue;
                    coin += (int)plusCoin;
                }
                else if (rawCharacterData.passiveSkillData.type.Equals("coin"))
                {
                    coin = CalcRewardWithScore(score);

                    float plusCoin = (float)coin * rawCharacterData.passiveSkillData.IncreaseValue;
                    coin += (int)plusCoin;
                }
                else
                {
                    coin = CalcRewardWithScore(score);
                }
            }
            else
            {
                coin = CalcRewardWithScore(score);
            }
        }
        else
        {
            coin = CalcRewardWithScore(score);
        }

        afterScore = score;
        return coin;
    }

    /// <summary>
    /// The reward is the map's Success coins plus the star reward for each star newly earned over
    /// the stored best score. Example: the best score gave 1 star and this score gives 3, so
    /// GetStarReward(2) and GetStarReward(3) are added; equal or fewer stars add nothing.
    /// </summary>
    private int CalcRewardWithScore(int score)
    {
        int coin = SceneSingleton<GameManager>.Instance.rawMapData.rewardCoinData.Success;

        // 보상 계산
        int currentStarCount = mMapData.GetStarCount(score);
        // Compares against the stored best score, so replaying a stage pays only for stars above
        // its previous best.
        int prevPlayScore = UserDataManager.Instance.maxScore(mMapData.Index);
        int prevStarCount = mMapData.GetStarCount(prevPlayScore);

        if (currentStarCount > prevStarCount) // 첫 플레이이거나, 이전 플레이 스타 갯수보다 높을 경우
        {
            // 추가된 별만 더해준다.

            for (int index = prevStarCount + 1; index < currentStarCount + 1; ++index)
            {
                coin += SceneSingleton<GameManager>.Instance.rawMapData.rewardCoinData.GetStarReward(index);
            }

            // The notification carries the number of new stars under the key "star".
            int collectCount = currentStarCount - prevStarCount;
            var paramDict = new Dictionary<string, object>();
            paramDict.Add("star", collectCount);
            // Posted once per result, although GetRewardCoin can run several times for it.
            if (isPostedCollectStar == false)
            {
                isPostedCollectStar = true;
                SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.ResultPopup_CollectStar,  paramDict);
            }
        }

        return coin;
    }

    private void shallowDestroy(GameObject _go)
    {
        Vector3 temp = _go.transform.localPosition + new Vector3(0f, 2000f, 0f);
        _go.transform.localPosition = temp;
    }

    private void restoreRemovedObject(GameObject _go)
    {
        Vector3 temp = _go.transform.localPosition + new Vector3(0f, -2000f, 0f);
        _go.transform.localPosition = temp;
    }

    /// <summary>
    /// Entry point after a stage ends; _isSucceeded selects the success or fail path. mMapData is
    /// looked up first because the stage label and the reward code read it.
    /// </summary>
    public virtual void SetPopup(bool _isSucceeded)
    {
        mMapData = GameDataManager.Instance.GetMapData(SceneSingleton<GameManager>.Instance.rawMapData.index);
        this.isSucceeded = _isSucceeded;

        SetViewMode(this.isSucceeded);

        // Index is zero-based; the label shows Index + 1 in place of "##" in the localized text.
        int stageNumber = mMapData.Index + 1;
        string stageString = Localization.Get("stage");
        stageString = stageString.Replace("##", stageNumber.ToString());
        stageLabel.text = stageString;

        // MissionDataSet
        if (_isSucceeded == false)
        {
            // On failure the target row depends on missionType: boss shows the enemy's mission
            // blocks, match shows the match book, and any other type shows the mission objects
            // with clear checks.
            if (SceneSingleton<GameManager>.Instance.rawMapData.missionType == "boss")
            {
                SetEnemyData(SceneSingleton<GameManager>.Instance.rawMapData.enemyData);
            }
            else if(SceneSingleton<GameManager>.Instance.rawMapData.missionType == "match")
            {
                SetMissionMatchData(SceneSingleton<GameManager>.Instance.rawMapData.missionMatchDataList);
            }
            else
            {
                SetMissionData(SceneSingleton<GameManager>.Instance.rawMapData.missionObjectDataList);
            }
        }
        else // succeed 일 때
        {
            // 게임 캐릭터
            bool isFirstStageCharacterUnlock = false;
            List<CharacterData> characterDataList = CharacterManager.Instance.AllCharacterData;
            // Finds the first stage-reward character whose CollectionValue equals this stage
            // number and that is not collected yet, announces its unlock and stops, so at most one
            // unlock is sent.
            for ( int index = 0 ; index < characterDataList.Count ; ++index )
            {
                CharacterData characterData = characterDataList[index];
                if(characterData.CollectionType == CharacterData.ECharacterCollectionType.StageReward
                   && characterData.CollectionValue == SceneSingleton<GameManager>.Instance.rawMapData.index + 1 
                   && CharacterManager.Instance.IsCollectedCharacter(characterData.Index) == false)
                {
                    RawCharacterData rawCharacterData = CharacterManager.Instance.GetRawCharacterData(characterData.Index);
                    var paramDict = new Dictionary<string, object>();
                    paramDict.Add("rawCharacterData", rawCharacterData);
                    paramDict.Add("characterIndex", characterData.Index);

                    SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Unlocked,  paramDict);
                    
                    isFirstStageCharacterUnlock = true;
                    break;
                }
            }
            
            // Makes the reward label visible before it starts rolling.
            moneyLabel.alpha = 1f;
            
            // ShowAnimations also runs from MoveIn; here it is skipped when a character was
            // unlocked.
            if ( isFirstStageCharacterUnlock == false )
            {
                ShowAnimations();
            }
        }

        // The canvas build reports to the server; otherwise the reward is granted locally, and
        // only on success.
        if (Utility.IS_CANVAS_VERSION)
        {
            parseAfterPlay();
        }
        else
        {
            // isCompleteCollectCoin makes this block run at most once, even if SetPopup is called
            // again.
            if (this.isSucceeded == true && this.isCompleteCollectCoin == false)
            {
                this.isCompleteCollectCoin = true;

                int score = SceneSingleton<MissionManager>.Instance.missionScore;
                
                int resultScore = score;
                // Same reward computation as the server path; the bonus-adjusted score is what
                // gets saved.
                int rewardCoin = GetRewardCoin(score, true, ref resultScore);
                
                UserDataManager.Instance.AddMoney(ECurrencyType.Coin, rewardCoin, ELogPlace.Stage);

                canGoOut = true;

                // 점수 저장
                UserDataManager.Instance.SaveScore(SceneSingleton<GameManager>.Instance.rawMapData.index, resultScore);
                
                // 스타 개수 리더보드 갱신
                Singleton<LeaderboardManager>.Instance.SubmitStarCount(UserDataManager.Instance.TotalStarCount);
                Singleton<AchievementExManager>.Instance.SetValue(AchievementExManager.ACHIV_CATEGORY_STAR, UserDataManager.Instance.TotalStarCount);
                
                if (UserDataManager.Instance.MaxReachedStageNumber < SceneSingleton<GameManager>.Instance.rawMapData.index + 1)
                {
                    Singleton<AchievementExManager>.Instance.SetValue(AchievementExManager.ACHIV_CATEGORY_TUTORIAL, SceneSingleton<GameManager>.Instance.rawMapData.index + 1);
                }
                
                // 현재 챕터의 스타 카운트(새로 먹은 양)을 갱신한다.
                List<MapData> mapDataList = GameDataManager.Instance.GetMapDataListByChapter(UserDataManager.Instance.CurrentChapterNumber);

                int currentChapterStarCount = 0;
                UserDataManager userData = UserDataManager.Instance;
                foreach (MapData mapData in mapDataList)
                {
                    int starCount = userData.StageStarCount(mapData.Index);
                    currentChapterStarCount += starCount;
                }

                UserDataManager.Instance.currentChapterNewStarCount = currentChapterStarCount;

                // For logged-in Facebook users, the best score, the progress and the currency
                // balances are also sent to the server; each callback only hands the result to
                // NetworkHandlerCallback.
                if (FacebookManager.Instance.IsLogin() == true)
                {
                    // StageMobile 점수등록
                    List<Score> scoreDatas = new List<Score>();
                    // Sends the stored best score for this stage, not this play's score.
                    int maxScore = UserDataManager.Instance.maxScore(SceneSingleton<GameManager>.Instance.rawMapData.index);
                    Score scoreData = new Score(SceneSingleton<GameManager>.Instance.rawMapData.index, maxScore);
                    scoreDatas.Add(scoreData);

                    SceneSingleton<NetworkHandler>.Instance.updateStageScoreForMobile(
                        FacebookManager.Instance.fb_id,
                        scoreDatas,
                        delegate(NetworkResult t)
                        {
                            NetworkHandlerCallback.onUpdateStageScoreForMobile(t);
                            return;
                        }
                    );

                    // StageMobileProgress 현재 스테이지 넘버, 현재 챕터, 스타 갯수
                    if (UserDataManager.Instance.MaxReachedStageNumber - 1 == SceneSingleton<GameManager>.Instance.rawMapData.index)
                    {
                        int totalStarCount = UserDataManager.Instance.TotalStarCount;
                        SceneSingleton<NetworkHandler>.Instance.updateStageProgressForMobile(
                            FacebookManager.Instance.fb_id,
                            SceneSingleton<GameManager>.Instance.rawMapData.index,
                            SceneSingleton<GameManager>.Instance.rawMapData.chapter - 1,
                            totalStarCount,
                            delegate(NetworkResult t)
                            {
                                NetworkHandlerCallback.onUpdateStageProgressForMobile(t);
                                return;
                            }
                        );
                    }

                    // PropertyMobile 보유 화폐 수량
                    SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(
                        FacebookManager.Instance.fb_id,
                        UserDataManager.Instance.Gem,
                        UserDataManager.Instance.Coin,
                        UserDataManager.Instance.Token,
                        delegate(NetworkResult t)
                        {
                            NetworkHandlerCallback.onUpdatePropertyForMobile(t);
                            return;
                        }
                    );
                }
            }
        }
    }

    /// <summary>
    /// Rolls the score label to the raw mission score and the money label to the bonus-adjusted
    /// reward, each over one second, then shows the character's bonus rate. IncreaseValue is shown
    /// as a percentage, so 0.25 gives "+25%", and a coin bonus also moves the badge to (160, -30).
    /// Without a played character the badge is hidden; other passive types leave its text
    /// unchanged.
    /// </summary>
    protected void StartScoreNRewardAnimation()
    {
        int score = SceneSingleton<MissionManager>.Instance.missionScore;

        UIRollingNumberLabel scoreNumberText = successScoreLabel.GetComponent<UIRollingNumberLabel>();
        scoreNumberText.SetNumberWithTime(score, 1f);

        // Runs GetRewardCoin again; the collect-star notification is still posted only once.
        int reward = GetRewardCoin(score, true, ref passiveScore);

        UIRollingNumberLabel rewardNumberText = moneyLabel.GetComponent<UIRollingNumberLabel>();
        rewardNumberText.SetNumberWithTime(reward, 1f);

        int lastPlayedCharacterIndex = CharacterManager.Instance.LastPlayedCharacterIndex;
        if (lastPlayedCharacterIndex != -1)
        {
            RawCharacterData rawCharacterData = CharacterManager.Instance.GetRawCharacterData(lastPlayedCharacterIndex);
            if (rawCharacterData.passiveSkillData.type.Equals("score"))
            {
                characterBonusRate.text = "+" + (rawCharacterData.passiveSkillData.IncreaseValue * 100).ToString() + "%";
            }
            else if (rawCharacterData.passiveSkillData.type.Equals("coin"))
            {
                characterBonusRate.text = "+" + (rawCharacterData.passiveSkillData.IncreaseValue * 100).ToString() + "%";
                characterBonusObject.transform.localPosition = new Vector3(160, -30, 0);
            }
        }
        else
        {
            characterBonusObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs only once SetPopup has set mMapData, and only for success; the stars follow 0.3 seconds
    /// after the labels start rolling.
    /// </summary>
    void ShowAnimations()
    {
        if (mMapData != null && this.isSucceeded == true)
        {
            StartScoreNRewardAnimation();

            System.Action invokeSkillFunction = ShowStarAnimation;
            Invoke(invokeSkillFunction.Method.Name, 0.3f);
        }
    }

    /// <summary>
    /// Hides every star, then schedules one coroutine per earned star. Star i appears after 0.4 * i
    /// + 0.2 seconds, which is 0.2, 0.6 and 1.0 seconds for three stars, each with its own Star1 +
    /// i sound; stars beyond the earned count stay hidden.
    /// </summary>
    void ShowStarAnimation()
    {
        int currentStarCount = mMapData.GetStarCount(SceneSingleton<MissionManager>.Instance.missionScore);
        for (int i = 0; i < starSprites.Length; ++i)
        {
            if (i + 1 > currentStarCount)
            {
                starSprites[i].gameObject.SetActive(false);
            }
            else
            {
				starSprites[i].gameObject.SetActive(false);

                float delayTime = 0.4f * i + 0.2f;
                EMapSceneSound sound = EMapSceneSound.Star1 + i;
                StartCoroutine(DelayStarActiveCoroutine(starSprites[i].gameObject, delayTime, sound));
            }
        }
        
        // This sound plays at once, before any star appears.
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ResultStarAppear);
    }

    /// <summary>
    /// In the canvas build, leaving is blocked while canGoOut is false: the tap resends the result
    /// instead, and the player must tap again after it succeeds.
    /// </summary>
    void moveToMap()
    {
        if (Utility.IS_CANVAS_VERSION && canGoOut == false)
        {
            parseAfterPlay();
            return;
        }
        

        SceneTransformManager.MoveScene("Mobile_Map");
    }

    /// <summary>
    /// Shares a link only on normal stages, when the player is logged in to Facebook and the share
    /// checkbox is on. The star count comes from the raw mission score, not the bonus-adjusted one.
    /// </summary>
    private void ShareResult()
    {
        // 스타스테이지면 공유하지 않는다
        if(UserDataManager.Instance.IsStarStage == true)
        {
            return;
        }

        if (FacebookManager.Instance.IsLogin() == false)
        {
            return;
        }

        if ( UserDataManager.Instance.shareStageClearResult == true)
        {
            MapData mapData = GameStatusManager.Instance.CurrentMapData;

            string sendTitle = Localization.Get("stage");
            var stageNumber = mapData.Index + 1;
            int chapter = mapData.Chapter;
            sendTitle = sendTitle.Replace("##", stageNumber.ToString());
            int score = SceneSingleton<MissionManager>.Instance.missionScore;
            
            int star = mapData.GetStarCount(score);

            string title = (sendTitle);
            string desc = "Earned " + star + " stars with a score of " + score;
            string image = NetworkHandler.CDN_URL + "/fb_thumbnail/woz_share_default_v2.jpg";
            FacebookManager.Instance.ShareLink("complete", "stage", title, desc, image);
        }
    }

    /// <summary>
    /// Hides every target slot, then shows one icon per missionDict entry, 40 units apart, with a
    /// check or red check from MissionManager's current and max counts. The row is offset by
    /// -(count / 2) * 40 + 20 to center it: three missions give -40, putting the icons at -40, 0
    /// and 40. Both sprite lists need at least as many entries as missions.
    /// </summary>
    public void SetMissionData(List<MissionObjectData> missionObjectDataList)
    {
        Debug.Log("SetMissionData()");

        for (int i = 0; i < uiMissionTargetSpriteList.Count; i++)
        {
            uiMissionTargetSpriteList[i].gameObject.SetActive(false);
			uiMissionTargetResultSpriteList[i].gameObject.SetActive(false);
        }

        MissionData copiedData = new MissionData();
        for (int i = 0; i < missionObjectDataList.Count; i++)
        {
            MissionObjectData missionObjectData = missionObjectDataList[i];
            copiedData.Add(missionObjectData);
        }

        int index = 0;
        // The icon count follows missionDict of the copied data, not the length of the input list.
        foreach (MissionObjectData data in copiedData.missionDict.Values)
        {
            uiMissionTargetSpriteList[index].spriteName = MissionData.GetMissionSpriteName(data.uid);
            uiMissionTargetSpriteList[index].gameObject.SetActive(true);
			uiMissionTargetSpriteList[index].transform.localPosition = new Vector3(index * 40f, 0, 0);
			
			int clearCount = SceneSingleton<MissionManager>.Instance.GetMissionData().missionDict[data.uid].currentCount;
            int maxCount = SceneSingleton<MissionManager>.Instance.GetMissionData().missionDict[data.uid].maxCount;

			uiMissionTargetResultSpriteList[index].gameObject.SetActive(true);
			if( clearCount >= maxCount )
			{
				uiMissionTargetResultSpriteList[index].spriteName = "check";
			}
			else
			{
				uiMissionTargetResultSpriteList[index].spriteName = "check_red";
			}

            index++;
        }

        float start = 0f;
        uiTagetSpriteGroup.transform.localPosition = new Vector3(start + (copiedData.missionDict.Count / 2f) * -40f + 20f, uiTagetSpriteGroup.transform.localPosition.y, uiTagetSpriteGroup.transform.localPosition.z);
    }

    /// <summary>
    /// Shows one icon per enemy mission block with no result check, using the same 40-unit spacing
    /// and centering as SetMissionData.
    /// </summary>
    public void SetEnemyData(EnemyData enemyData)
    {
        int index = 0;

        for (int i = 0; i < uiMissionTargetSpriteList.Count; i++)
        {
            uiMissionTargetSpriteList[i].gameObject.SetActive(false);
			uiMissionTargetResultSpriteList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < enemyData.missionBlockList.Count; i++)
        {
            string blockName = enemyData.missionBlockList[i];
            
            uiMissionTargetSpriteList[index].spriteName = MissionData.GetMissionSpriteName(blockName);
            uiMissionTargetSpriteList[index].gameObject.SetActive(true);
            uiMissionTargetSpriteList[index].transform.localPosition = new Vector3(index * 40f, 0, 0);
			uiMissionTargetResultSpriteList[index].gameObject.SetActive(false);
            
            index++;
        }

        uiTagetSpriteGroup.transform.localPosition = new Vector3((enemyData.missionBlockList.Count / 2f) * -40f + 20f, uiTagetSpriteGroup.transform.localPosition.y, uiTagetSpriteGroup.transform.localPosition.z);
    }

    /// <summary>
    /// Match missions show a single book icon, whose check turns green once
    /// currentMissionMatchDataIndex reaches the number of match entries. With one icon the offset
    /// -0.5 * 70 + 35 is 0.
    /// </summary>
    public void SetMissionMatchData(List<MissionMatchData> missionMatchDataList)
    {
        Debug.Log("SetMissionMatchData()");

        for (int i = 0; i < uiMissionTargetSpriteList.Count; i++)
        {
            uiMissionTargetSpriteList[i].gameObject.SetActive(false);
            uiMissionTargetResultSpriteList[i].gameObject.SetActive(false);
        }

        int index = 0;
        float interval = 70f;
        uiMissionTargetSpriteList[index].spriteName = "book_0";
        uiMissionTargetSpriteList[index].gameObject.SetActive(true);
        uiMissionTargetSpriteList[index].MakePixelPerfect();
        uiMissionTargetSpriteList[index].transform.localPosition = new Vector3(index * interval, 0, 0);
        
        int clearCount = SceneSingleton<MissionMatchManager>.Instance.currentMissionMatchDataIndex;
        int maxCount = missionMatchDataList.Count;

        uiMissionTargetResultSpriteList[index].gameObject.SetActive(true);
        if( clearCount >= maxCount )
        {
            uiMissionTargetResultSpriteList[index].spriteName = "check";
        }
        else
        {
            uiMissionTargetResultSpriteList[index].spriteName = "check_red";
        }
        uiMissionTargetResultSpriteList[index].MakePixelPerfect();

        float start = 0f;
        uiTagetSpriteGroup.transform.localPosition = new Vector3(start + (0.5f) * -interval + 70f / 2f, uiTagetSpriteGroup.transform.localPosition.y, uiTagetSpriteGroup.transform.localPosition.z);
    }
    
    protected void parseAfterPlayForStarStage()
    {
        canGoOut = false;

        Debug.Log("AfterPlayForStarStage");
        LoadingPanel.Show();
        LoadingPanel.Status(Localization.Get("loading"));

        bool succeed = this.isSucceeded;
        int star = SceneSingleton<MissionManager>.Instance.collectedToken;
        if(this.isSucceeded == true)
        {
            star += UserDataManager.Instance.rawStarStageData.rewardValue;
        }
    }

    /// <summary>
    /// On success without an unlock, ShowAnimations runs both from SetPopup and here; each run
    /// recomputes the reward, but the collect-star notification is still posted only once.
    /// </summary>
    public override void MoveIn()
    {
        base.MoveIn();
        ShowAnimations();
    }

    /// <summary>
    /// The share is attempted before moveToMap, which may leave the scene.
    /// </summary>
    public void nextButtonTouched()
    {
        ShareResult();
        moveToMap();
        SoundManager.PlayMapSceneSound(EMapSceneSound.EndPopup_Button);
    }

    public void closeButtonTouched()
    {
        moveToMap();
        SoundManager.PlayMapSceneSound(EMapSceneSound.EndPopup_Button);
    }

    /// <summary>
    /// willBeDestroyed is set before the retry request is sent to the popup manager.
    /// </summary>
    public void retryWhenSuccessButtonTouched()
    {
        willBeDestroyed = true;
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameScenePopupManager_RetryStage);
        SoundManager.PlayMapSceneSound(EMapSceneSound.EndPopup_Button);
    }

    /// <summary>
    /// Failure retry goes through the same path as the success retry.
    /// </summary>
    public void retryWhenFailButtonTouched()
    {
        retryWhenSuccessButtonTouched();
        SoundManager.PlayMapSceneSound(EMapSceneSound.EndPopup_Button);
    }

    /// <summary>
    /// Toggles the stored share preference and mirrors it on the checkbox.
    /// </summary>
    public void ShareCheckButtonClicked()
    {
        UserDataManager.Instance.shareStageClearResult = !UserDataManager.Instance.shareStageClearResult;

        spriteShareCheck.gameObject.SetActive(UserDataManager.Instance.shareStageClearResult);
    }

    /// <summary>
    /// Activates the star after time seconds and plays its sound 0.2 seconds later.
    /// </summary>
    IEnumerator DelayStarActiveCoroutine(GameObject go, float time, EMapSceneSound sound)
    {
        yield return new WaitForSeconds(time);
        go.SetActive(true);
        yield return new WaitForSeconds(0.2f);

        SoundManager.PlayMapSceneSound(sound);
    }
}
