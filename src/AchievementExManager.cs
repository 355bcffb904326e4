/*
 * Tracks achievement progress per category for a Unity game. Achievement tiers are read from a CSV
 * into lookup tables. Player progress is kept per category and saved as JSON, and the lists of
 * cleared and rewarded indices are loaded from saved storage. Game events from the scene's
 * notification center are mapped to category keys and passed to AddValue/SetValue or their delayed
 * forms, which update the value, compare it to the tier at the player's reward count, report
 * percentage progress to the social platform and save. LoadAchievementDataFromCSV has to run
 * before the value methods, because the progress dictionary is only created there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;


public class AchievementExManager : Singleton<AchievementExManager>
{

	/// <summary>
	/// These keys must match the Category column of the CSV rows. AddValue and SetValue return
	/// false, and change nothing, for a key with no loaded rows.
	/// </summary>
	public static string ACHIV_CATEGORY_DECAY = "decay";
	public static string ACHIV_CATEGORY_STAR = "star";
	public static string ACHIV_CATEGORY_DWARF = "dwarf";
	public static string ACHIV_CATEGORY_TUTORIAL = "tutorial";
	public static string ACHIV_CATEGORY_CAULDRON = "cauldron";
	public static string ACHIV_CATEGORY_VIRUS = "virus";
	public static string ACHIV_CATEGORY_ROCK = "rock";
	public static string ACHIV_CATEGORY_SWAMP = "swamp";
	public static string ACHIV_CATEGORY_ROULETTE = "roulette";
	public static string ACHIV_CATEGORY_LOGIN = "login";

	public static string ACHIV_CATEGORY_WICKED = "wicked";
	public static string ACHIV_CATEGORY_ITEM = "item";
	public static string ACHIV_CATEGORY_COIN = "coin";

	public static string ACHIV_CATEGORY_BLOCK_CREATE_NUCLEAR = "block_create_nuclear";
	public static string ACHIV_CATEGORY_BLOCK_NORMAL = "block_normal";
	public static string ACHIV_CATEGORY_BLOCK_CARPET = "block_carpet";
	public static string ACHIV_CATEGORY_BLOCK_ROCK = "block_rock";
	public static string ACHIV_CATEGORY_BLOCK_BARREL = "block_barrel";
	public static string ACHIV_CATEGORY_BLOCK_BALLOON = "block_balloon";
	public static string ACHIV_CATEGORY_BLOCK_MIRROR = "block_mirror";
	public static string ACHIV_CATEGORY_BLOCK_GARGOYLE = "block_gargoyle";
	public static string ACHIV_CATEGORY_STAGE_CLEAR = "stage_clear";
	public static string ACHIV_CATEGORY_STAGE_CLEAR_HARD = "stage_hard_clear";
	public static string ACHIV_CATEGORY_STAGE_FAIL = "stage_fail";
	public static string ACHIV_CATEGORY_USE_CHARACTER_SKILL = "use_character_skill";
	public static string ACHIV_CATEGORY_CHARACTER_LEVELUP = "character_levelup";
	public static string ACHIV_CATEGORY_DAILYMISSION_REWARD = "dailymission_reward";
	public static string ACHIV_CATEGORY_CHARACTER_COUNT = "character_count";
	public static string ACHIV_CATEGORY_USE_INGAME_ITEM = "use_ingameitem";
	public static string ACHIV_CATEGORY_AD_COUNT = "ad_count";

	/// <summary>
	/// Keyed by the CSV Index column and holding only rows whose Config is not -1.
	/// </summary>
	Dictionary<int, RawAchievementData> rawAchievementDataDict;
	/// <summary>
	/// After loading, each list is sorted by Step in ascending order, so position i is the tier to
	/// reach after i rewards and the last element is the highest tier.
	/// </summary>
	Dictionary<string, List<RawAchievementData>> rawAchievementDataListByCategory;
	/// <summary>
	/// Progress keyed by category. It stays null until LoadAchievementDataFromCSV runs, and it is
	/// saved as a whole under storeDataPath.
	/// </summary>
	Dictionary<string, UserAchievementData> userAchievementDataDict;
	/// <summary>
	/// Categories in the order they first appear in the CSV, rebuilt on each load.
	/// </summary>
	List<string> categoryList;

	/// <summary>
	/// Storage key for the progress JSON. Every save and the one load use this same key, so
	/// changing it leaves earlier saved progress unread.
	/// </summary>
	string storeDataPath = "23u4o2[3u4oeir8772324erejhwr";

	/// <summary>
	/// Cached so AddObserver can tell when the scene-level notification center has been replaced.
	/// </summary>
	NotificationCenter center;

	List<int> clearedAchieveIndexList;					// 달성한 업적목록 - 보상타입 상관없이 달성했으면 들어감
	string clearedAchievementPath;

	/// <summary>
	/// Only loaded, reset and counted here. isExistUnconfirmedAchievement compares its size with
	/// clearedAchieveIndexList.
	/// </summary>
	List<int> acceptRewardAchieveIndexList;				// 보상 받은 업적목록
	string acceptRewardAchievementPath;

	/// <summary>
	/// Looked up by the exact runtime type, so a block subclass missing from this table is not
	/// counted even if its base type is listed.
	/// </summary>
	Dictionary<Type, string> blockCategoryDict = new Dictionary<Type, string>();		// 블럭 달성과제 카테고리 정보



	/// <summary>
	/// The progress dictionary is not built here, so calling AddValue, SetValue or GetValue before
	/// LoadAchievementDataFromCSV fails on a null dictionary.
	/// </summary>
	void Awake ()
	{
		Init ();
		InitBlockCategoryDict ();
	}

	/// <summary>
	/// Unity calls this after each level load. Observers are attached here because the notification
	/// center is a per-scene singleton and can be a new object after a load.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		AddObserver ();
	}
	
	void Init ()
	{
		rawAchievementDataDict = new Dictionary<int, RawAchievementData> ();		
		rawAchievementDataListByCategory = new Dictionary<string, List<RawAchievementData>> ();

		clearedAchievementPath = "3246fgyhdg7786yh345s3dfds";
		clearedAchieveIndexList = Utility.loadList<int> (clearedAchievementPath);

		acceptRewardAchievementPath = "46tegfdsg8989234323rfsgh34323";
		acceptRewardAchieveIndexList = Utility.loadList<int> (acceptRewardAchievementPath);
	}

	void AddObserver()
	{
		// A reference comparison. If the instance is the same one, registration is skipped, so
		// handlers are not added twice to one center.
		if(this.center != SceneSingleton<NotificationCenter>.Instance)
		{
			this.center = SceneSingleton<NotificationCenter>.Instance;	
			
			center.AddObserver(On_Block_Damaged, Message.Block_Damaged);
			center.AddObserver(On_Block_Merge_Finish, Message.Block_Merge_Finish);
			center.AddObserver(On_Character_Selected, Message.Character_Selected);
			center.AddObserver(On_Character_Unlocked, Message.Character_Unlocked);
			center.AddObserver(On_Character_Upgraded, Message.Character_Upgraded);
			center.AddObserver(On_CharacterActor_Skill_Ready, Message.CharacterActor_Skill_Ready);
			center.AddObserver(On_DailyMissionManager_Reward_Complete, Message.DailyMissionManager_Reward_Complete);
			center.AddObserver(On_GameManager_State_Changed, Message.GameManager_State_Changed);
			center.AddObserver(On_AdsManager_Ads_WatchFinished, Message.AdsManager_Ads_WatchFinished);
			center.AddObserver(On_InGameItem_Use, Message.InGameItem_Use);

		}
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so listing a type twice fails at startup. All
	/// carpet variants share one category, so their destructions add up in one counter.
	/// </summary>
	void InitBlockCategoryDict()
	{
		blockCategoryDict.Add(typeof(NormalBlock), ACHIV_CATEGORY_BLOCK_NORMAL);
		blockCategoryDict.Add(typeof(CarpetBlock), ACHIV_CATEGORY_BLOCK_CARPET);
		blockCategoryDict.Add(typeof(HorizontalCarpetBlock), ACHIV_CATEGORY_BLOCK_CARPET);
		blockCategoryDict.Add(typeof(VerticalCarpetBlock), ACHIV_CATEGORY_BLOCK_CARPET);
		blockCategoryDict.Add(typeof(CrossCarpetBlock), ACHIV_CATEGORY_BLOCK_CARPET);
		blockCategoryDict.Add(typeof(DiagonalCarpetBlock), ACHIV_CATEGORY_BLOCK_CARPET);
		blockCategoryDict.Add(typeof(AllSidesCarpetBlock), ACHIV_CATEGORY_BLOCK_CARPET);
		blockCategoryDict.Add(typeof(MatchClearCarpetBlock), ACHIV_CATEGORY_BLOCK_CARPET);
		blockCategoryDict.Add(typeof(AllClearCarpetBlock), ACHIV_CATEGORY_BLOCK_CARPET);
		blockCategoryDict.Add(typeof(RockBlock), ACHIV_CATEGORY_BLOCK_ROCK);
		blockCategoryDict.Add(typeof(GargoyleBlock), ACHIV_CATEGORY_BLOCK_GARGOYLE);
		blockCategoryDict.Add(typeof(BarrelBlock), ACHIV_CATEGORY_BLOCK_BARREL);
		blockCategoryDict.Add(typeof(MirrorBlock), ACHIV_CATEGORY_BLOCK_MIRROR);
		blockCategoryDict.Add(typeof(BalloonBlock), ACHIV_CATEGORY_BLOCK_BALLOON);
	}

	public void ShowAchievementsUI ()
	{
		Singleton<SocialPlatformManager>.Instance.ShowAchievementUI();
	}
	
	/// <summary>
	/// Adds the delta to the stored value, or starts from the delta if there is no entry, and then
	/// overwrites through SetValue. Example: stored 7, _value 1, so SetValue(category, 8).
	/// </summary>
	public bool AddValue (string _category, int _value)
	{
		if (!rawAchievementDataListByCategory.ContainsKey (_category)) {
			return false;
		}

		int _cachedValue = _value;
		if (userAchievementDataDict.ContainsKey (_category)) {
			_cachedValue = userAchievementDataDict [_category].value + _value;
		}
		return SetValue (_category, _cachedValue);
	}

	/// <summary>
	/// Same sum as AddValue, but routed through SetValueWithDelay so that frequent events such as
	/// block destruction cause one batched save.
	/// </summary>
	public bool AddValueWithDelay (string _category, int _value)
	{
		if (!rawAchievementDataListByCategory.ContainsKey (_category)) {
			return false;
		}

		int _cachedValue = _value;
		if (userAchievementDataDict.ContainsKey (_category)) {
			_cachedValue = userAchievementDataDict [_category].value + _value;
		}
		return SetValueWithDelay (_category, _cachedValue);
	}

	/// <summary>
	/// Returns 0 both for an unknown category and for one that has never been set.
	/// </summary>
	public int GetValue (string _category)
	{
		if (!userAchievementDataDict.ContainsKey (_category)) {
			return 0;
		}
		return userAchievementDataDict [_category].value;
	}

	/// <summary>
	/// Relies on the Step sort from loading. For tiers with values 10, 50 and 100, this returns
	/// 100.
	/// </summary>
	public int GetMaxValue (string _category)
	{
		if (rawAchievementDataListByCategory.ContainsKey (_category)) {
			List<RawAchievementData> list = rawAchievementDataListByCategory [_category];
			RawAchievementData data = list [list.Count -1]; // MAX Data
			return data.Value;
		}

		return 0;
	}

	/// <summary>
	/// Overwrites the value rather than adding to it. The tier to compare against is chosen by
	/// using rewardCount as an index: with rewardCount 1 and tiers 10, 50, 100, the target is 50,
	/// and a value of 60 returns true. Once rewardCount reaches the tier count, no tier is checked
	/// and false is returned, but the value is still stored and saved.
	/// </summary>
	public bool SetValue (string _category, int _value)
	{
		if (!rawAchievementDataListByCategory.ContainsKey (_category)) {
			return false;
		}

		bool _returnCompleteState = false;
		UserAchievementData _userAchievementData = null;

		if (!userAchievementDataDict.ContainsKey (_category)) {
			_userAchievementData = new UserAchievementData (_category);
			_userAchievementData.value = _value;
			userAchievementDataDict.Add (_category, _userAchievementData);
		} else {
			_userAchievementData = userAchievementDataDict [_category];
			_userAchievementData.value = _value;
		}

		// This tier list is rebuilt by filtering rawAchievementDataDict, not taken from
		// rawAchievementDataListByCategory.
		List<RawAchievementData> _rawAchievementDataList = GetRawAchievemenDataList (_category);
		if (_userAchievementData.rewardCount < _rawAchievementDataList.Count) 
		{
			RawAchievementData _cachedCategoryRawAchievementData = _rawAchievementDataList [_userAchievementData.rewardCount];
			if (_userAchievementData.value >= _cachedCategoryRawAchievementData.Value) {
				_returnCompleteState = true;
			}
			// Progress toward the current tier is reported whether or not that tier is complete.
			ProcessAchievementToSocialPlatform (_cachedCategoryRawAchievementData, _userAchievementData.value);
		}
		
		// Writes every category on each call, not only the changed one.
		Utility.SaveDataToJSON (storeDataPath, userAchievementDataDict);

		// 서버 업데이트
		if( Utility.IS_CANVAS_VERSION ) {
			// On canvas builds, the full list of all categories is serialized and sent, and the
			// response is passed to NetworkHandlerCallback.
			List<UserAchievementData> updateAchievementList = userAchievementDataDict.Values.ToList();
			string sendAchievementData = RenlavioJSON.Json.Serialize(updateAchievementList);
			SceneSingleton<NetworkHandler>.Instance.updateAchievement(sendAchievementData, delegate (NetworkResult t) {
				NetworkHandlerCallback.onUpdateAchievement(t);
			});
		}

		return _returnCompleteState;
	}
	
	/// <summary>
	/// Updates memory exactly as SetValue does, but moves the local save and the server push to
	/// DelaySaveCoroutine.
	/// </summary>
	public bool SetValueWithDelay (string _category, int _value)
	{
		if (!rawAchievementDataListByCategory.ContainsKey (_category)) {
			return false;
		}

		bool _returnCompleteState = false;
		UserAchievementData _userAchievementData = null;

		if (!userAchievementDataDict.ContainsKey (_category)) {
			_userAchievementData = new UserAchievementData (_category);
			_userAchievementData.value = _value;
			userAchievementDataDict.Add (_category, _userAchievementData);
		} else {
			_userAchievementData = userAchievementDataDict [_category];
			_userAchievementData.value = _value;
		}

		List<RawAchievementData> _rawAchievementDataList = GetRawAchievemenDataList (_category);
		if (_userAchievementData.rewardCount < _rawAchievementDataList.Count) 
		{
			RawAchievementData _cachedCategoryRawAchievementData = _rawAchievementDataList [_userAchievementData.rewardCount];
			if (_userAchievementData.value >= _cachedCategoryRawAchievementData.Value) {
				_returnCompleteState = true;			
			}
			ProcessAchievementToSocialPlatform(_cachedCategoryRawAchievementData, _userAchievementData.value);
		}

		Func<IEnumerator> _func = DelaySaveCoroutine;
		// Stopping and restarting by method name resets the one-second timer. Example: three block
		// kills 0.3 s apart lead to a single save about 1 s after the third. The string overload
		// of StopCoroutine only stops coroutines started by name, so both calls use the name.
		StopCoroutine(_func.Method.Name);
		StartCoroutine(_func.Method.Name);
		return _returnCompleteState;
	}
	
	/// <summary>
	/// Removes the entry from memory only, so the saved copy stays as it is until the next save. A
	/// later SetValue recreates the entry with a new UserAchievementData.
	/// </summary>
	public void resetValue (string _category)
	{
		if (userAchievementDataDict.ContainsKey (_category)) {
			userAchievementDataDict.Remove (_category);
		}
	}

	/*<summary> 보상을 받습니다. </summary>*/
	public void AcceptReward (int _index, Vector3 positionW)
	{
		// Unknown indices, and categories with no progress entry, do nothing. Otherwise the reward
		// is granted, progress is saved and AchievementAcceptReward is posted.
		RawAchievementData _rawData = GetRawAchievementData (_index);
		if (_rawData != null) {
			if (userAchievementDataDict.ContainsKey (_rawData.Category)) {
				UserAchievementData _userData = userAchievementDataDict [_rawData.Category];

				ProcessReward (_rawData, positionW);

				Utility.SaveDataToJSON (storeDataPath, userAchievementDataDict);

				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.AchievementAcceptReward);
			}
		}
	}

	void ProcessReward (RawAchievementData _data, Vector3 positionW)
	{
		// Coin and Gem rewards with a RewardValue of zero or below play no sound and add no
		// animation.
		if (_data.RewardType == EAchievementRewardType.Invalid) {
			return;
		}

		if (_data.RewardType == EAchievementRewardType.Coin) {

			if (_data.RewardValue > 0) {
				SoundManager.PlayCoinSound ();

				if (Utility.IS_CANVAS_VERSION) {
					MoneyAniManager.Instance.ShowMoneyAnimation (positionW, ECurrencyType.Coin, _data.RewardValue);
				} else {
					MoneyAniManager.Instance.AddMoneyWithAnimation (positionW, ECurrencyType.Coin, _data.RewardValue, true);
				}
			}
			
		} else if (_data.RewardType == EAchievementRewardType.Gem) {
			if (_data.RewardValue > 0) {
				SoundManager.PlayGemSound ();

				if (Utility.IS_CANVAS_VERSION) {
					MoneyAniManager.Instance.ShowMoneyAnimation (positionW, ECurrencyType.Gem, _data.RewardValue);
				} else {
					MoneyAniManager.Instance.AddMoneyWithAnimation (positionW, ECurrencyType.Gem, _data.RewardValue, true);
				}
			}
			
		} else if (_data.RewardType == EAchievementRewardType.Live) {
			if (_data.RewardValue > 0) {
			}

		} else if (_data.RewardType == EAchievementRewardType.Roulette) {
			Debug.LogWarning ("code here!!!");

		} else if (_data.RewardType == EAchievementRewardType.Character) {
			// RewardValue is read as a character index here. The Character_Unlocked notification
			// sent below also reaches On_Character_Unlocked in this class, which refreshes the
			// character-count category.
			RawCharacterData _rawCharacterData = Singleton<CharacterManager>.Instance.GetRawCharacterData (_data.RewardValue);

			Dictionary<string, object> _userInfo = new Dictionary<string, object> ();
			_userInfo.Add ("rawCharacterData", _rawCharacterData);
			_userInfo.Add ("characterIndex", _rawCharacterData.index);


			SceneSingleton<NotificationCenter>.Instance.SendNotification (Message.Character_Unlocked, _userInfo);
		} else {
		}
	}
	
	void ProcessAchievementToSocialPlatform (RawAchievementData _data, int _value)
	{
		if (_data != null && _data.Value > 0) {
			// Percent is value divided by the tier target, times 100, raised to at least 1.
			// Example: 3 of 400 gives 0.75, which becomes 1; 30 of 50 gives 60; 80 of 50 gives
			// 160, which is not capped here. Tiers with a Value of 0 or below, or with no store
			// ID, are not reported.
			float _percentValue = (float)_value / (float)_data.Value * 100;
			if (_percentValue < 1f) 
			{
				_percentValue = 1f;
			}

			string _achievementStoreID = _data.AchievementStoreID;
			if (!string.IsNullOrEmpty (_achievementStoreID)) {
				Debug.Log (string.Format("ReportProgress {0} {1}", _data.AchievementID, _data.AchievementStoreID));
				Singleton<SocialPlatformManager>.Instance.ReportProgress (_achievementStoreID, _percentValue);
			}

		}
	}

	void achievementUpdateSucceeded(string _data)
	{
		Debug.Log("UPDATE SUCCESS: " + _data );
	}

	void achievementUpdateFailed(string _data, string _error)
	{
		Debug.Log("UPDATE FAIL: " + _error + " / " + _data );
	}

	#region 노티 관련

	public bool isClearAchievement(int _index)
	{
		// Membership in the cleared list as loaded from storage, or as reloaded by
		// resetAchievementCache.
		return clearedAchieveIndexList.Contains(_index);
	}

	public bool isAcceptRewardAchievement(int _index)
	{
		return acceptRewardAchieveIndexList.Contains (_index);
	}

	/**
	 * 업적 캐쉬 리셋
	 */
	public void resetAchievementCache()
	{
		// Clears the three stored entries and then reloads the two index lists from the cleared
		// storage. The in-memory userAchievementDataDict is left as it is, so the next save writes
		// it back under storeDataPath.
		Utility.resetSavedData (storeDataPath);
		Utility.resetSavedData (clearedAchievementPath);
		Utility.resetSavedData (acceptRewardAchievementPath);
		
		clearedAchieveIndexList = Utility.loadList<int> (clearedAchievementPath);
		acceptRewardAchieveIndexList = Utility.loadList<int> (acceptRewardAchievementPath);
	}

	public int getClearCount()
	{
		// Counts rewarded indices, not cleared ones.
		return acceptRewardAchieveIndexList.Count;
	}

	/**
	 * 확인하지 않은 보상 존재 체크 (보상은 받았지만 보상목록에 없는(upper category 에서) 경우 체크하기 위해)
	 */
	public bool isExistUnconfirmedAchievement()
	{
		// Compares counts only. Example: 5 cleared and 3 rewarded gives true, even if the indices
		// in the two lists differ.
		if (clearedAchieveIndexList.Count > acceptRewardAchieveIndexList.Count) {
			return true;
		} 

		return false;
	}
	#endregion

	public void setAchievementPhaseFromServer(List<object> achievementlog)
	{
		Debug.Log ("setAchievementPhaseFromServer : ");

		// Each element must be a Dictionary<string, object> holding category, rewardcount and
		// value. A missing key throws. Convert.ToInt32 accepts the boxed long or double values a
		// JSON parser produces.
		foreach (Dictionary<string, object> json in achievementlog) {

			string category = json["category"] as string;
			int rewardcount = System.Convert.ToInt32 (json["rewardcount"]);
			int value = System.Convert.ToInt32 (json["value"]);

			// Gets the entry or creates it, so categories unknown locally are added to the
			// progress dictionary. Server values overwrite the local ones rather than being
			// merged.
			UserAchievementData userAchievementData = GetUserAchievementData(category);
			
			if (userAchievementData != null) {
				userAchievementData.category = category;
				userAchievementData.rewardCount = rewardcount;
				userAchievementData.value = value;
			}
		}

		// Saved only when the server sent at least one entry, so an empty log leaves storage
		// untouched.
		if( achievementlog.Count > 0 ) {
			Utility.SaveDataToJSON (storeDataPath, userAchievementDataDict);
		}
	}


	#region 업적 정보 로딩 (CSV파일 이용)
	/// <summary>
	/// Loads the tier rows, drops disabled rows, groups the rest by category, sorts each group by
	/// Step and then loads or creates player progress. A duplicate Index in the CSV makes
	/// Dictionary.Add throw.
	/// </summary>
	public void LoadAchievementDataFromCSV()
	{
		List<RawAchievementData> _rawAchievementList = CSVReader.Read<RawAchievementData> ("CSV/rawAchievementDataList");
		
		if (rawAchievementDataDict == null) {
			rawAchievementDataDict = new Dictionary<int, RawAchievementData> ();
		} else {
			rawAchievementDataDict.Clear ();
		}
		
		categoryList = new List<string> ();

		for (int i = 0; i < _rawAchievementList.Count; ++i) {
			RawAchievementData _tempAchievementData = _rawAchievementList [i];
			if( _tempAchievementData.Config == -1 ) {
				_rawAchievementList.RemoveAt (i);
				// Stepping i back after RemoveAt keeps the row that shifted into slot i from being
				// skipped.
				--i;
				
				continue;
			}

			rawAchievementDataDict.Add (_tempAchievementData.Index, _tempAchievementData);
			
			if (!rawAchievementDataListByCategory.ContainsKey (_tempAchievementData.Category)) {
				List<RawAchievementData> _tempList = new List<RawAchievementData> ();
				_tempList.Add (_tempAchievementData);
				
				rawAchievementDataListByCategory.Add (_tempAchievementData.Category, _tempList);
			} else {
				List<RawAchievementData> _tempList = rawAchievementDataListByCategory [_tempAchievementData.Category];
				_tempList.Add (_tempAchievementData);
			}
			
			if (!categoryList.Contains (_tempAchievementData.Category)) {
				categoryList.Add (_tempAchievementData.Category);
			}
		}
		
		for (int i = 0; i < categoryList.Count; ++i) {
			string _tempCategory = categoryList [i];
			List<RawAchievementData> _tempCategoryList = rawAchievementDataListByCategory [_tempCategory];
			// Sorting by Step is what lets rewardCount index the current tier in SetValue and
			// GetNotifyRewardTypeStringList.
			_tempCategoryList.Sort (RawAchievementDataComparer);
		}
		
		//유저 데이터 생성.
		userAchievementDataDict = Utility.LoadDataFromJSON<Dictionary<string, UserAchievementData>> (storeDataPath);
		// Null means nothing was saved before. A fresh entry is then made for each category. When
		// saved data exists, categories new to the CSV are only created later by SetValue or
		// GetUserAchievementData.
		if (userAchievementDataDict == null) {
			userAchievementDataDict = new Dictionary<string, UserAchievementData> ();
			foreach (string _category in rawAchievementDataListByCategory.Keys) {
				UserAchievementData _tempUserAchievementData = new UserAchievementData (_category);
				userAchievementDataDict.Add (_category, _tempUserAchievementData);
			}
		}
	}
	#endregion

	public int GetAchievementExCount()
	{
		// Returns 0 before any load.
		if (rawAchievementDataDict == null) {
			return 0;
		}

		return rawAchievementDataDict.Count;		
	}

	public RawAchievementData GetRawAchievementData (int _index)
	{
		if (!rawAchievementDataDict.ContainsKey (_index)) {
			return null;
		}

		return rawAchievementDataDict [_index];
	}

	/// <summary>
	/// Linear search by Step. Returns null when no row has that step or the category is unknown.
	/// </summary>
	public RawAchievementData GetRawAchievementData (string _category, int _step)
	{
		List<RawAchievementData> _dataList = GetRawAchievemenDataList (_category);
		foreach (RawAchievementData _data in _dataList) {
			if (_data.Step == _step) {
				return _data;
			}
		}

		return null;
	}

	/// <summary>
	/// Scans every row on each call and returns a new list, which is empty for an unknown category.
	/// </summary>
	public List<RawAchievementData> GetRawAchievemenDataList (string _category)
	{
		List<RawAchievementData> _list = new List<RawAchievementData> ();

		foreach (RawAchievementData _data in rawAchievementDataDict.Values) {
			if (_data.Category == _category) {
				_list.Add (_data);
			}
		}

		return _list;
	}

	/// <summary>
	/// Get-or-create. A created entry is added to memory but not saved here.
	/// </summary>
	public UserAchievementData GetUserAchievementData(string category)
	{
		if( userAchievementDataDict.ContainsKey(category) ) {
			return userAchievementDataDict[category];
		}

		UserAchievementData data = new UserAchievementData(category);
		
		userAchievementDataDict.Add(category, data);
		return data;
	}

	/// <summary>
	/// Returns null until LoadAchievementDataFromCSV has run.
	/// </summary>
	public List<string> GetAchievementCategoryList ()
	{
		return categoryList;
	}

	/// <summary>
	/// Ascending by Step. List.Sort is not stable, so rows with equal Step values can end up in any
	/// order.
	/// </summary>
	int RawAchievementDataComparer (RawAchievementData a, RawAchievementData b)
	{
		if (a.Step > b.Step) {
			return 1;
		} else if (a.Step < b.Step) {
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Loads data on first use if needed. Each category adds at most one entry: the RewardType name
	/// of its next tier, if the value has reached it. Example: rewardCount 2, tiers 10, 50, 100 and
	/// value 120, so the tier-100 reward type is added. Several categories can add the same name.
	/// </summary>
	public List<string> GetNotifyRewardTypeStringList()
	{
		if (userAchievementDataDict == null) {
			LoadAchievementDataFromCSV();
		}

		List<string> assetTypeList = new List<string>();

		foreach (UserAchievementData _userData in userAchievementDataDict.Values) {
			string _category = _userData.category;
			int _rewardCount = _userData.rewardCount;

			if (rawAchievementDataListByCategory.ContainsKey(_category)) {
				List<RawAchievementData> _category2AchievementDataList = rawAchievementDataListByCategory[_category];
				if (_rewardCount < _category2AchievementDataList.Count) {
					RawAchievementData _canReceiveRewardData = _category2AchievementDataList[_rewardCount];
					if (_userData.value >= _canReceiveRewardData.Value) {	// can receive Reward
						assetTypeList.Add(_canReceiveRewardData.RewardType.ToString());
					}
				}
			}
		}

		return assetTypeList;
	}

	#region MonoBehavior Methods
	IEnumerator DelaySaveCoroutine ()
	{
		// What gets saved is the state when the wait ends, so all changes made during the wait are
		// included.
		yield return new WaitForSeconds (1f);
		
		Utility.SaveDataToJSON (storeDataPath, userAchievementDataDict);

		// 서버 업데이트
		if( Utility.IS_CANVAS_VERSION ) {
			List<UserAchievementData> updateAchievementList = userAchievementDataDict.Values.ToList();
			string sendAchievementData = RenlavioJSON.Json.Serialize(updateAchievementList);
			SceneSingleton<NetworkHandler>.Instance.updateAchievement(sendAchievementData, delegate (NetworkResult t) {
				NetworkHandlerCallback.onUpdateAchievement(t);
			});
		}
	}

	#endregion
	#region NotificationCenter 콜백 관련

	// 블럭 삭제시는 블럭 HP가 0이된 경우에 수행
	void On_Block_Damaged (Notification notification)
	{
		// The block is counted only when its HP has dropped to 0 or below.
		Block block = (Block)notification.userInfo [(object)"block"];

		if (block.HP <= 0) {

			// Block Type에 따른 카테고리 값 리턴
			Type blockType = block.GetType ();

			if (blockCategoryDict.ContainsKey (blockType)) {
				string blockCategory = blockCategoryDict [blockType];
				AddValueWithDelay (blockCategory, 1);
			}

		}
		
	}

	void On_Block_Merge_Finish (Notification notification)
	{
		// Only merges that produce an AllClearCarpetBlock are counted.
		Block _block = (Block)notification.userInfo [(object)"block"];
		if (_block != null) {
			if( _block is AllClearCarpetBlock ) {
				AddValue (ACHIV_CATEGORY_BLOCK_CREATE_NUCLEAR, 1);
			}
		}
	}

	void On_Character_Selected(Notification notification)
	{
		// Sets the absolute collected count, so selecting characters again does not inflate this
		// counter.
		SetValue (ACHIV_CATEGORY_CHARACTER_COUNT, Singleton<CharacterManager>.Instance.GetCollectedCharacterCount());
	}

	void On_Character_Unlocked(Notification notification)
	{
		SetValue (ACHIV_CATEGORY_CHARACTER_COUNT, Singleton<CharacterManager>.Instance.GetCollectedCharacterCount());
	}

	void On_Character_Upgraded (Notification notification)
	{
		AddValue (ACHIV_CATEGORY_CHARACTER_LEVELUP, 1);
	}

	void On_CharacterActor_Skill_Ready (Notification notification)
	{
		RawCharacterData _rawCharacterData = (RawCharacterData)notification.userInfo [(object)"rawCharacterData"];
		// Each skill-ready event adds one use.
		AddValue (ACHIV_CATEGORY_USE_CHARACTER_SKILL, 1);
	}

	void On_DailyMissionManager_Reward_Complete (Notification notification)
	{
		RawDailyMissionData _rawDailyMissionData = (RawDailyMissionData)notification.userInfo [(object)"rawDailyMissionData"];
		if (_rawDailyMissionData != null) {
			
			int _characterIndex = _rawDailyMissionData.characterIndex;
			
			AddValue(ACHIV_CATEGORY_DAILYMISSION_REWARD, 1);
			// The category name is built from the character index, so index 3 gives
			// "character_daily_mission_3". If the CSV has no such category, AddValue returns false
			// and nothing changes.
			AddValue(string.Format("character_daily_mission_{0}", _characterIndex), 1);
		}
	}

	void On_GameManager_State_Changed (Notification notification)
	{
		// The unboxing casts throw if the current or last entry is missing from userInfo.
		GameManager.GameState _currentState = (GameManager.GameState)notification.userInfo [(object)"current"];
		GameManager.GameState _lastState = (GameManager.GameState)notification.userInfo [(object)"last"];
		RawMapData _rawMapData = (RawMapData)notification.userInfo [(object)"rawMapData"];
		MapData _mapData = (MapData)notification.userInfo [(object)"mapData"];
		
		if (_currentState == GameManager.GameState.GameSuccess) {
			if (_rawMapData != null) {
				string _category = ACHIV_CATEGORY_STAGE_CLEAR;
				int _cachedValue = GetValue (_category);
				// Stores the highest stage cleared as index + 1, so replaying an earlier stage
				// cannot lower it. Example: stored 12; clearing index 7 gives 8, which is skipped;
				// clearing index 12 gives 13, which is stored.
				if (_cachedValue < _rawMapData.index + 1) {
					SetValueWithDelay (_category, (_rawMapData.index + 1));
				}

				if( _mapData != null ) {
					// Each successful clear with HardLevel 1 adds one to the hard-clear count.
					if (_mapData.HardLevel == 1) {
						AddValueWithDelay(ACHIV_CATEGORY_STAGE_CLEAR_HARD, 1);
					}
				}
				
			}
			
		} else if (_currentState == GameManager.GameState.GameFailPopup) {
			// Each fail popup adds one failure.
			AddValue(ACHIV_CATEGORY_STAGE_FAIL, 1);
		}
	}

	void On_InGameItem_Use (Notification notification)
	{
		AddValue(ACHIV_CATEGORY_USE_INGAME_ITEM, 1);
	}

	void On_AdsManager_Ads_WatchFinished (Notification notification)
	{
		EAdsResult _result = (EAdsResult)notification.userInfo ["result"];
		string _zoneId = (string)notification.userInfo ["zoneId"];
		Dictionary<string, int> _watchCountDict = (Dictionary<string, int>)notification.userInfo ["watchCountDict"];

		// Only ads that report Finished are counted. Any other result adds nothing.
		if (_result == EAdsResult.Finished) {
			AddValue(ACHIV_CATEGORY_AD_COUNT, 1);
		}
	}
	#endregion
}
