/*
 * Keeps the player's persistent state (hearts and their recharge clock, coin, gem and token
 * balances, stage progress, best scores, daily bonus, and assorted flags) in memory and mirrors
 * each change into key-value storage through Utility.saveValue and loadValue. The constructor
 * loads every value once. Later reads come from fields, and the property setters write back
 * straight away. Heart recharge runs on stored "seconds since beginDateTime" reference points:
 * LoadTimeNHeart converts the time since the last reference into whole hearts, and updateLoop
 * keeps doing so while the game runs. Changes to hearts and currencies are broadcast to the
 * registered IUserDataManager receivers. When Utility.IS_CANVAS_VERSION is set, several loaders
 * are skipped and server-supplied values drive hearts and the daily bonus instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Facebook.Unity;

/// <summary>
/// A single shared instance is reached through Instance. Most fields are backed by a storage key
/// named in the string fields below.
/// </summary>
public class UserDataManager
{
	private static UserDataManager __instance = null;
	
	// stage
	private string currentStageFileName;
	private string maxStageFileName;
	
	// memory file names
	private string heartFileName ;
	private string secondsFileName ;
	private string backgroundTimeFileName ;
	private string unlimitedHeartExpiredTimeFileName;
	private string coinFileName = "coin_file_name";
	private string gemFileName = "gem_file_name";
	private string tokenFileName = "token_file_name";
	private string mUID = string.Empty;
	private string scoreDicFileName = "fgnjfgsnmbnhkjfghjjbjjvjvjvj";
	private string freeUnlimitLifeFileName = "free_unlimit_life";
	
	private string dailyBonusDayName = "afbvadsgdhjjjjjjDaiFFGlyBdgionUS!!q";
	private string dailyBonusPhaseName = "GNBISDVBFVFBFGBJSJJJJJJJJJAAAAAq";
	private string dailyBonusCountName = "FFFFFVIINGKFKFKVBIsfgBBq";
	private string uidFileName = "dnltkdghks@1dnlgustjdnltldkstkfkdgudy";
	
	private string fbFriendsCacheName = "kfjl;asjweopiqurpoiweufcsdjaklnvclkas";
	private string confirmEventPopupFileName = "324erjfsjsdhflsdfsdfsdfsdfsd23fdsssfsoiuoi";

	private string heartLocalPushIdsFileName = "heartlocalpushidhistoryfile";
	private string retentionLocalPushFlagFileName = "retentionlocalpushflagfile";

	private string lastRouletteTimeFileName = "roulettetime_file_name";
	private string propertyUpdatedTimeFileName;
	private string gemPurchasedLogFileName;
	private string chapterStatTicketUsedCountFileName;
	private string facebookLoginHistoryFileName;
	private string propertySyncUserFileName;
	
	private DateTime beginDateTime;
	// data
	private int mCurLife;
	private int mCoin;
	private int mGem;
	private int mToken;
	// 스테이지 진행
	public int currentChapterNumber = -1; // chapter의 시작 index
	private int mLastPlayedStageNumber;
	private int mMaxReachedStageNumber;
	private float mSeconds; // 이 시간이 무한목숨 시간안에 있으면, 생명력이 차기 시작. 0초 위치는, 생명력이 다 찬 시점. 
	private float mLifeChargeTimeSec; // 몇분마다 생명력이 차는지
	public int currentChapterStarTicketUsedCount = 0;
	public int currentChapterPrevStarCount = 0;
	public int currentChapterNewStarCount = 0;
	public int successCountByVersion = 0;
	
	private bool mInvitePopupFlag = true;
	private bool mShareStageClearResult = true;
	private bool mGemPurchasedUser = true;
	private bool mFirstPurchasePopupFlag = true;
	private bool mPackageItemEventPopupFlag = true;
	
	private float backgroundSavedTime; // 게임이 background상태에서 유지된 시간
	private float timer; // delta를 점점 더해가다가 1초가 되면 0초로 리셋되는 변수
	
	// multi mode
	private List<IUserDataManager> messageReceiverList;
	
	private Dictionary<int, int> maxScoreDic;
	public bool isTestVersion = false;
	
	// for daily bonus
	private DateTime dailyBonusGetTime;
	private DateTime lastDailyBonusGetTime;
	private int mDailyBonusPhase;
	private int mDailyBonusCount;
	
	/// <summary>
	/// A value of -1 means no roulette time is stored.
	/// </summary>
	private double mLastRouletteTime = -1;

	private List<int> confirmedEventPopupIndexList;
	
	/// <summary>
	/// Kept in memory only and never written to storage, so it is empty again after each start.
	/// </summary>
	private Dictionary<int, List<Buddy>> dicStageRankHistory;
	
	private DateTime mPropertyUpdatedAt;
	
	private bool mPropertySyncUser;
	
	// for server operation
	private string mGametoken;
	/// <summary>
	/// Reference moment on the server clock, used by lifeRecoveryLogicWithParseServer; 0 turns that
	/// recovery off.
	/// </summary>
	private double mLifeRecoveryTimeRef;

	// free life related
	private DateTime mUnlimitedLifeExpiredAt;
	/// <summary>
	/// Held in memory only; LoadUnlimitedExpiredTime rebuilds it at start from the stored expiry.
	/// </summary>
	private bool mUseUnlimitedLife;
	
	public int starStageIndex = -1;
	public RawStarStageData rawStarStageData = null;
	
	private bool mAlreadyFacebookLoginUser = true;
	private bool mAcceptFacebookLoginReward = true;
	
	/// <summary>
	/// Remains null on the canvas build, since its loader is skipped there;
	/// UseChapterTicketUsedCount creates it on demand.
	/// </summary>
	private Dictionary<int, int> chapterStatTicketUsedCountDic;
	public string sessionToken;

	#region CONSTRUCTOR
	public UserDataManager()
	{
		// Config has to be initialised before mLifeChargeTimeSec is read below.
		Config.Init();
		messageReceiverList = new List<IUserDataManager>();
		
		heartFileName = "$%^&)(@(#%^ysdgfgsdfgasfg";
		secondsFileName = "afB()E%(^TYdfh3a547tuyjSFHGHADf";
		backgroundTimeFileName = "8y9tgbfdvSFFGAZZZ";
		unlimitedHeartExpiredTimeFileName = "unlimitedHeartExpiredTimeFileName";
		coinFileName = "coin_file_name";
		gemFileName = "gem_file_name";
		tokenFileName = "token_file_name";
		scoreDicFileName = "fgnjfgsnmbnhkjfghjjbjjvjvjvj";
		dailyBonusDayName = "afbvadsgdhjjjjjjDaiFFGlyBdgionUS!!q";
		dailyBonusPhaseName = "GNBISDVBFVFBFGBJSJJJJJJJJJAAAAAq";
		dailyBonusCountName = "FFFFFVIINGKFKFKVBIsfgBBq";
		uidFileName = "dnltkdghks@1dnlgustjdnltldkstkfkdgudy";
		fbFriendsCacheName = "kfjl;asjweopiqurpoiweufcsdjaklnvclkas";
		confirmEventPopupFileName = "324erjfsjsdhflsdfsdfsdfsdfsd23fdsssfsoiuoi";
		freeUnlimitLifeFileName = "free_unlimit_life";
		heartLocalPushIdsFileName = "heartlocalpushidhistoryfile";
		retentionLocalPushFlagFileName = "retentionlocalpushflagfile";
		lastRouletteTimeFileName = "roulettetime_file_name";
		propertyUpdatedTimeFileName = "propertyupdatetime_file_name";
		gemPurchasedLogFileName = "gemPurchasedLogFileName";
		chapterStatTicketUsedCountFileName = "chapterStatTicketUsedCountFileName";
		facebookLoginHistoryFileName = "facebook_login_history_file_name";
		
		propertySyncUserFileName = "property_sync_user_file_name";

		
		beginDateTime = new DateTime(2013, 1, 1);

		if (Config.IS_TEST_MODE == true) {
			 // In test mode one heart charges every 180 seconds, whatever the configured value.
			 mLifeChargeTimeSec = 1*60*3;
		} else {
			 mLifeChargeTimeSec = 60.0f*Config.LIFE_CHARGE_TIME_MIN;
		}

		confirmedEventPopupIndexList = new List<int>();

		dicStageRankHistory = new Dictionary<int, List<Buddy>>();
		
		// Order matters here: mLifeChargeTimeSec must already be set before LoadTimeNHeart runs.
		// On a first run, LoadCoin, LoadGem and LoadToken go through the property setters, which
		// stamp propertyUpdatedAt. LoadPropertyUpdatedTime then replaces that stamp with the value
		// the setter has just stored.
		LoadScoreDic();
		LoadTimeNHeart();
		LoadCoin();
		LoadGem();
		LoadToken();
		LoadDailyBonusTime();
		LoadConfirmEventPopupCache();
		LoadPlayedStageNumber();
		LoadLastRouletteTime();
		LoadUnlimitedExpiredTime();
		LoadPropertyUpdatedTime();
		LoadGemPurchasedLog();
		LoadChapterStatTicketUsedCount();
		LoadFacebookLoginHistory();
		LoadPropertySyncUser();
	}	
	#endregion
	
	#region PROPERTIES
	public int CurrentLife {
		get {
			return mCurLife;
		}
		// Stores the value and notifies every receiver. Loading code writes mCurLife directly
		// instead, to avoid this side effect.
		set {
			mCurLife = value;
			saveHeart(value);
			foreach (IUserDataManager member in messageReceiverList)
			{
				member.heartChanged(mCurLife);
			}
		}
	}
	public int MaxLife
	{
		get {
			return 5;
		}
	}
	
	public int Coin  {
		get {
			return mCoin;
		}
		// Each currency setter saves its own key, notifies receivers and stamps propertyUpdatedAt
		// with the current UTC time. Coin, Gem and Token follow this same pattern.
		set {
			mCoin = value;
			SaveMoney(ECurrencyType.Coin);
			foreach (IUserDataManager member in messageReceiverList)
			{
				member.coinChanged(mCoin);
			}
			propertyUpdatedAt = DateTime.UtcNow;
		}
	}
	
	public int Gem {
		get {
			return mGem;
		}
		set {
			mGem = value;
			SaveMoney(ECurrencyType.Gem);
			foreach (IUserDataManager member in messageReceiverList)
			{
				member.gemChanged(mGem);
			}
			propertyUpdatedAt = DateTime.UtcNow;
		}
	}
	
	public int Token {
		get {
			return mToken;
		}
		set {
			mToken = value;
			SaveMoney(ECurrencyType.Token);
			foreach (IUserDataManager member in messageReceiverList)
			{
				member.tokenChanged(mToken);
			}
			propertyUpdatedAt = DateTime.UtcNow;
		}
	}
	public DateTime propertyUpdatedAt {
		get {
			return mPropertyUpdatedAt;
		}
		// Stored as seconds since DateTime.MinValue: ticks / 10,000 gives milliseconds, then /1000
		// gives seconds. LoadPropertyUpdatedTime reverses this by multiplying by 1000 and
		// converting back to ticks.
		set {
			mPropertyUpdatedAt = value;
			TimeSpan sp = new TimeSpan(mPropertyUpdatedAt.Ticks);
			double dTime = sp.TotalMilliseconds / 1000f;
			Utility.saveValue<double>(propertyUpdatedTimeFileName, dTime);
		}
	}
	
	public bool propertySyncUser {
		get {
			return mPropertySyncUser;
		}
		set {
			mPropertySyncUser = value;
			Utility.saveValue<bool>(propertySyncUserFileName, mPropertySyncUser);
		}
	}
	
	public int LastPlayedStageNumber { // stage button에 출력되는 수
		get {
			return mLastPlayedStageNumber;
		}
	}
	
	public int MaxReachedStageNumber {
		get {
			return mMaxReachedStageNumber;
		}
	}
	
	public string gametoken
	{
		get {return mGametoken;}
		set {mGametoken = value;}
	}
	
	public double lifeRecoveryTimeRef{
		get {return mLifeRecoveryTimeRef;}
	}
	
	public bool canShowInviteFriendsPopup
	{
		get { return mInvitePopupFlag;}
		set { mInvitePopupFlag = value; }
	}

	public bool shareStageClearResult
	{
		get { return mShareStageClearResult;}
		set { mShareStageClearResult = value; }
	}
	
	public bool GemPurchasedUser
	{
		get { return mGemPurchasedUser;}
		set { 
			mGemPurchasedUser = value; 
			Utility.saveValue<bool>(gemPurchasedLogFileName, mGemPurchasedUser);
		}
	}

	public bool canShowFirstPurchasePopup
	{
		get { return mFirstPurchasePopupFlag;}
		set { mFirstPurchasePopupFlag = value; }
	}
	public bool canShowPackageItemEventPopup
	{
		get { return mPackageItemEventPopupFlag;}
		set { mPackageItemEventPopupFlag = value; }
	}

	public double lastRouletteTime{
		get {return mLastRouletteTime;}
		set {
			mLastRouletteTime = value;
			Utility.saveValue<double>(lastRouletteTimeFileName, mLastRouletteTime);
		}
	}

	public DateTime UnlimitedLifeExpiredAt {
		get { return mUnlimitedLifeExpiredAt; }
		// Uses the same seconds-since-DateTime.MinValue encoding as propertyUpdatedAt.
		// LoadUnlimitedExpiredTime decodes it again at start.
		set{
			mUnlimitedLifeExpiredAt = value;
			TimeSpan sp = new TimeSpan(UnlimitedLifeExpiredAt.Ticks);
			double dTime = sp.TotalMilliseconds / 1000f;
			Utility.saveValue<double>(unlimitedHeartExpiredTimeFileName, dTime);
		}
	}
	
	public bool IsUsedUnlimitedLife
	{
		get { return mUseUnlimitedLife; }
		set {
			mUseUnlimitedLife = value;
		}
	}

	public int CurrentChapterNumber
	{
		// Derived once, from the highest stage reached: stage 12 becomes map index 11, and stages
		// 0 or below clamp to index 0. If the ticket for that map's chapter is unlocked, the next
		// chapter counts as current. Setting a negative value forces this calculation again on the
		// next read.
		get {
			if (currentChapterNumber < 0) {
				int playedStage = mLastPlayedStageNumber;
				int reachedStage = mMaxReachedStageNumber;
				int playedInd = playedStage - 1;
				int reachedInd = reachedStage - 1;
				if (playedInd < 0) playedInd = 0;
				if (reachedInd < 0) reachedInd = 0;
				MapData mapData = Singleton<GameDataManager>.Instance.GetMapData(reachedInd);
				int chapter = mapData.Chapter;
				TicketData ticketData = Singleton<TicketManager>.Instance.GetTicketDataByChapterNumber(chapter);
				if ( Singleton<TicketManager>.Instance.IsTicketUnlocked(ticketData) ) {
					currentChapterNumber = mapData.Chapter + 1;
				} else {
					currentChapterNumber = mapData.Chapter;
				}
			}
			return currentChapterNumber;
		}
		set {
			currentChapterNumber = value;
		}
	}

	public bool AlreadyFacebookLoginUser {
		get { 
			return mAlreadyFacebookLoginUser; 
		}
		set { 
			mAlreadyFacebookLoginUser = value; 
			Utility.saveValue<bool>(facebookLoginHistoryFileName, mAlreadyFacebookLoginUser);
		}
	}
	
	public bool IsAcceptFacebookLoginReward {
		get { 
			return mAcceptFacebookLoginReward; 
		}
		set { 
			mAcceptFacebookLoginReward = value; 
		}
	}
	#endregion PROPERTIES
	#region SINGLETON
	public static UserDataManager Instance {
		get {
			// The first access runs the constructor, which loads every stored value.
			if( __instance == null ) {
				__instance = new UserDataManager();
				if( __instance == null )
					Debug.Log("GameManager make FAIL.");
			}
			return __instance;
		}
	}	
	#endregion SINGLETON
	
	#region PROPERTIES
	public int TotalStarCount {
		get {
			int totalStars = 0;
			if ( maxScoreDic != null ) {
				// Stage indexes that have no map data are skipped. A map that reports zero or
				// negative stars adds nothing.
				foreach (int key in maxScoreDic.Keys) {
					MapData mapData = Singleton<GameDataManager>.Instance.GetMapData(key);
					if ( mapData == null ) continue;
					int max_score = maxScoreDic[key];
					int count = mapData.GetStarCount(max_score);
					if (count > 0) totalStars += count;
				}
			}
			return totalStars;
		}
	}
	
	public float aimReadyTime {
		get {
			return 0.04f;
		}
	}
	
	// daily bonus
	public int dailyBonusPhase {
		get {return mDailyBonusPhase;}
	}
	
	public int dailyBonusCount {
		get {return mDailyBonusCount;}
	}
	
	/// <summary>
	/// True once the stored next-available time is strictly earlier than local now.
	/// </summary>
	public bool canDailyBonusGet {
		get {
			DateTime dt = DateTime.Now; 
			int result = DateTime.Compare(dailyBonusGetTime, dt);
			if (result < 0) {
				return true;
			}
			return false;
		}
	}
	
	// deltaSeconds
	public float deltaSeconds {
		get {
			DateTime dt = DateTime.Now;
			// Ticks divided by 10^7 give whole seconds until the bonus opens. The result is
			// negative once that moment has passed.
			long delta = dailyBonusGetTime.Ticks - dt.Ticks;
			return delta / (10000000);
		}
	}
	
	public bool isFirstDailyBonus {
		get{
			// Counts as first only while the player has no coins and no daily bonus time has ever
			// been stored.
			if (Coin > 0) {
				return false;
			}
			if (Utility.isValueStored(dailyBonusDayName)) {
				return false;
			}
			return true;
		}
	}
	
	public string uid {
		get {
			// Each read goes back to storage. If nothing is stored yet, an empty uid is written so
			// that later reads find a value.
			if (!Utility.isValueStored(uidFileName)) {
				mUID = string.Empty;
				Utility.saveValue(uidFileName, string.Empty);
			}
			else {
				mUID = Utility.loadValue<string>(uidFileName);
			}
			
			return mUID;
		}
		set{
			mUID = value;
			Utility.saveValue(uidFileName, mUID);
		}
	}
	
	public bool IsStarStage {
		get {
			// Both values are cleared together by SaveStageNumber, which ends a star stage
			// selection.
			if (starStageIndex > -1 && rawStarStageData != null) {
				return true;
			}
			return false;
		}
	}
	
	public float Seconds {
		get {
			// seconds of life charging process
			return mSeconds;
		}
	}
	
	public float LifeChargeTime // 한개의 생명력이 차는데 걸리는 시간
	{
		get {
			return mLifeChargeTimeSec;
		}
	}
	
	public int StageClearCountByMaxChapter {
		set {
			// A stored chapter marker guards this count. While the marker is below
			// MAX_CHAPTER_COUNT, the setter stores 1 instead of the given value. The first read
			// raises the marker to the max and returns 0. After that, both directions pass the
			// real count through. If MAX_CHAPTER_COUNT grows, the next read starts over at 0.
			string key = "stage_clear_count_by_max_chapter";
			string chapterKey = "stage_clear_max_chapter";
			int maxChapter = Config.MAX_CHAPTER_COUNT;
			int chapterNum = Utility.loadValue<int>(chapterKey);
			if (chapterNum < maxChapter) {
				Utility.saveValue<int>(key, 1);
			} else {
				Utility.saveValue<int>(key, value);
			}
		}
		get {
			string key = "stage_clear_count_by_max_chapter";
			string chapterKey = "stage_clear_max_chapter";
			int maxChapter = Config.MAX_CHAPTER_COUNT;
			int chapterNum = Utility.loadValue<int>(chapterKey);
			if (chapterNum < maxChapter) {
				Utility.saveValue<int>(chapterKey, maxChapter);
				return 0;
			}
			return Utility.loadValue<int>(key);         
		}
	}
	
	private double TotalSecondsFromBeginning
	{
		get {
			// Seconds elapsed from beginDateTime to the current UTC time. Heart reference points
			// stored under secondsFileName use this scale.
			TimeSpan ts = new TimeSpan(DateTime.UtcNow.Ticks - beginDateTime.Ticks);
			double seconds = ts.TotalSeconds;
			return seconds;
		}
	}
	
	public int FreeUnlimitLifeCount {
		get {
			// Defaults to 0 when nothing is stored.
			if (!Utility.isValueStored(freeUnlimitLifeFileName) ) {
				return 0;
			}
			return Utility.loadValue<int>(freeUnlimitLifeFileName);
		}
		set {
			Utility.saveValue<int>(freeUnlimitLifeFileName, value);
		}
	}
	
	#endregion
	
	#region PUBLIC_FUNCTIONS
	public void addMessageReceiver(IUserDataManager _listener)
	{
		// Duplicates are ignored, so each receiver is notified at most once per change.
		if (messageReceiverList.Contains(_listener)) {
			return;
		}
		
		messageReceiverList.Add(_listener);
	}
	public void removeMessageReceiver(IUserDataManager _listener)
	{
		if (!messageReceiverList.Contains(_listener)) {
			return;
		}
		
		messageReceiverList.Remove(_listener);
	}
	
	public void resetMessageReceiver()	{
		messageReceiverList.Clear();
	}
	
	public void resetHeartData()
	{
		// The setter saves the heart and the key is then removed again, so the next LoadTimeNHeart
		// finds no stored heart and starts full.
		CurrentLife = MaxLife;
		mSeconds = 0.0f;
		Utility.resetSavedData(heartFileName);
		Utility.resetSavedData(secondsFileName);
	}
	
	
	// game mechanism
	private void LoadTimeNHeart()
	{
		int lastSavedHeartCount = -1;
		// With no stored heart, this is treated as a first run and hearts are refilled. Since
		// mCurLife is still 0 at this point, RefillHeart sets it to MaxLife.
		if ( !Utility.isValueStored(heartFileName) ) {
			lastSavedHeartCount = MaxLife;
			RefillHeart();
		}
		else {
			lastSavedHeartCount = Utility.loadValue<int>(heartFileName);
		}
		
		timer = 0;
		backgroundSavedTime = 0;
		// Any background timestamp left over from a previous session is dropped, so that it cannot
		// be applied on top of this offline catch-up.
		Utility.resetSavedData(backgroundTimeFileName); 
		
		
		double lastSavedSecondsFromBeginning = Utility.loadValue<double>(secondsFileName);
		
		// A missing or non-positive reference is replaced by now, which makes the elapsed time
		// zero.
		if (lastSavedSecondsFromBeginning <= 0.0)
			lastSavedSecondsFromBeginning = TotalSecondsFromBeginning;
		
		double currentSecondsFromBeginning = TotalSecondsFromBeginning - lastSavedSecondsFromBeginning;
		// On the canvas build the heart count is left as it is here; recovery there goes through
		// lifeRecoveryLogicWithParseServer.
		if (Utility.IS_CANVAS_VERSION) {
			// NOTHING TO DO
		} else {
			Debug.Log("NowSec:" + currentSecondsFromBeginning 
			          + ", sfb:" + TotalSecondsFromBeginning 
			          + ", sd:" + lastSavedSecondsFromBeginning 
			          + ", charge:" + mLifeChargeTimeSec);
			// Example with a 180 s charge: reference 1000, now 1500. Elapsed time is 500, which
			// gives 2 whole hearts. Stored hearts 2 become 4, the reference moves to 1000 + 360 =
			// 1360, and mSeconds becomes 500 - 360 = 140 seconds into the next charge.
			int addHeartCountBySecondDiff = (int)(currentSecondsFromBeginning / mLifeChargeTimeSec);
			// Counts above MaxLife (from rewards, for example) are kept as they are and get no
			// offline refill.
			if (lastSavedHeartCount <= MaxLife) {
				mCurLife = lastSavedHeartCount + addHeartCountBySecondDiff;
				
				if (mCurLife > MaxLife) {
					mCurLife = MaxLife;
					saveHeart(mCurLife);
				}
			} else {
				mCurLife = lastSavedHeartCount;
			}
			
			saveHeart(mCurLife);
			
			// The reference advances only by whole charge periods, so the partial progress toward
			// the next heart carries over to the next load.
			if (addHeartCountBySecondDiff > 0) {
				double diff = addHeartCountBySecondDiff * mLifeChargeTimeSec;
				double resultLastSeconds = lastSavedSecondsFromBeginning + diff;
				SaveTime(resultLastSeconds);
			}
			
			float resultSeconds = (float)currentSecondsFromBeginning;
			if (addHeartCountBySecondDiff > 0) {
				resultSeconds -= (addHeartCountBySecondDiff * mLifeChargeTimeSec);
			}
			mSeconds = resultSeconds;
		}
	}
	
	public void ReloadTimeNHeart()
	{
		// LoadTimeNHeart writes mCurLife without notifying anyone, so receivers are told here.
		LoadTimeNHeart();
		foreach (IUserDataManager member in messageReceiverList)
		{
			member.heartChanged(mCurLife);
		}
	}
	
	
	/// <summary>
	/// Pair this with loadSavedTimeOnForeground: call it on pause and call the other on resume.
	/// </summary>
	public void saveTimeForBackground()
	{
		Utility.saveValue<double>(backgroundTimeFileName, TotalSecondsFromBeginning);
	}
	
	public void loadSavedTimeOnForeground()
	{
		if (!Utility.isValueStored(backgroundTimeFileName))
			return;
		double lastSavedSeconds = Utility.loadValue<double>(backgroundTimeFileName);
		
		// The elapsed background seconds are fed into updateLoop, which turns them into hearts.
		// The key is cleared first so that a second resume does not apply the same interval again.
		float diff = (float)(TotalSecondsFromBeginning - lastSavedSeconds);
		Utility.resetSavedData(backgroundTimeFileName);
		updateLoop(diff);
	}
	
	public void RefillHeart()
	{
		if (CurrentLife < MaxLife) {
			CurrentLife = MaxLife;
			// At full hearts, updateLoop stops advancing, so this marker value is not counted as
			// charge progress.
			mSeconds = -1.0f;
		}
	}
	
	private bool SaveTime(double _value)
	{
		return Utility.saveValue<double>(secondsFileName, _value);
	}
	
	private bool saveHeart(int _heart)
	{
		return Utility.saveValue<int>(heartFileName, _heart);
	}

	public void AddLife(int _added)
	{
		// This goes through the CurrentLife setter, so the total is saved and broadcast. It is not
		// capped at MaxLife.
		CurrentLife += _added;
	}
	
	public bool UseLife(int _amount) {
		// While unlimited life is active, the call succeeds without spending anything.
		if (IsUsedUnlimitedLife) {
			return true;
		}
		if (mCurLife < _amount) {
			return false;
		}
		
		// The current moment becomes the new recharge reference.
		SaveTime(TotalSecondsFromBeginning);
		
		// If hearts were full, the charge clock starts from zero at this spend. Otherwise the
		// charge already in progress continues.
		if (CurrentLife == MaxLife) {
			mSeconds = 0.0f;
		}
		CurrentLife -= _amount;
		
		return true;
	}
	
	// load - save money
	private void LoadCoin()
	{
		// On a first run, these loaders set the configured starting amount through the setter, so
		// it is saved and a timestamp is taken.
		if (!Utility.isValueStored(coinFileName))
			Coin = Config.USER_START_COIN;
		else
			mCoin = Utility.loadValue<int>(coinFileName);
	}
	
	private void LoadGem()
	{
		if (!Utility.isValueStored(gemFileName))
			Gem = Config.USER_START_GEM;
		else
			mGem = Utility.loadValue<int>(gemFileName);
	}
	
	private void LoadToken()
	{
		if (!Utility.isValueStored(tokenFileName))
			Token = 0;
		else
			mToken = Utility.loadValue<int>(tokenFileName);
	}
	
	// money logic
	// _value => + 60, _value => -50
	public bool AddMoney(ECurrencyType type, int value, ELogPlace place)
	{
		bool result = AddMoney(type, value);
		return result;
	}
	
	public bool AddMoney(ECurrencyType type, int _value)
	{
		// On the canvas build, balances are not changed here and the call always reports success.
		if (Utility.IS_CANVAS_VERSION)
		{
			return true;
		}
		// Example: 100 coins and a value of -50 give 50. A value of -150 would give -50, so it
		// returns false and the balance stays unchanged. A type not covered here leaves the total
		// at 0, changes nothing and returns true.
		int totalValue = 0;
		if (type == ECurrencyType.Coin) {
			totalValue = mCoin + _value;
		}
		else if (type == ECurrencyType.Gem) {
			totalValue = mGem + _value;
		}
		else if (type == ECurrencyType.Token) {
			totalValue = mToken + _value;
		}
		if (totalValue < 0) {
			return false;
		}
		if (type == ECurrencyType.Coin) {
			Coin = totalValue;
		}
		else if (type == ECurrencyType.Gem) {
			Gem = totalValue;
		}
		else if (type == ECurrencyType.Token) {
			Token = totalValue;
		}
		return true;
	}
	
	public bool CanUseMoney(ECurrencyType type, int value, ELogPlace place)
	{
		// coin 사용가능 여부
		bool result = CanUseMoney(type, value);
		return result;
	}
	
	public bool CanUseMoney(ECurrencyType type, int _value)
	{
		// Only checks the balance without changing it. A type not listed here yields 0, which
		// counts as affordable.
		int totalValue = 0;
		if (type == ECurrencyType.Coin) {
			totalValue = mCoin - _value;
		}
		else if (type == ECurrencyType.Gem) {
			totalValue = mGem - _value;
		}
		else if (type == ECurrencyType.Token) {
			totalValue = mToken - _value;
		}
		return totalValue >= 0;
	}
	
	/// <summary>
	/// Returns false for a type that has no storage key here.
	/// </summary>
	private bool SaveMoney(ECurrencyType type)
	{
		if (type == ECurrencyType.Coin) {
			return Utility.saveValue<int>(coinFileName, mCoin);
		}
		else if (type == ECurrencyType.Gem) {
			return Utility.saveValue<int>(gemFileName, mGem);
		}
		else if (type == ECurrencyType.Token) {
			return Utility.saveValue<int>(tokenFileName, mToken);
		}
		return false;
	}
	
	public void resetMoney()
	{
		Coin = 0;
		Gem = 0;
		Token = 0;
	}
	
	// score
	private void LoadScoreDic()
	{
		maxScoreDic = Utility.loadDictionary<int, int>(scoreDicFileName);
	}
	
	public bool SaveScore(int _index, int _score)
	{
		bool isNewScore = false;
		
		// Only a first score or a higher one replaces the stored best; the return value tells the
		// caller which happened. The whole dictionary is saved on every call, even when nothing
		// changed.
		if ( !maxScoreDic.ContainsKey(_index) ) {
			maxScoreDic.Add(_index, _score);
			isNewScore = true;
		}
		else {
			int oldScore = maxScoreDic[_index];
			if (oldScore < _score) {
				maxScoreDic[_index] = _score;
				isNewScore = true;
			}
		}
		
		Utility.saveDictionary<int, int>(scoreDicFileName, maxScoreDic);
		
		return isNewScore;
	}
	
	public void ResetScore()
	{
		maxScoreDic.Clear();
		Utility.resetSavedData(scoreDicFileName);
	}

	public int maxScore(int _mapIndex)
	{
		// Stages without a stored score report 0.
		int maxScore = 0;
	
		if ( maxScoreDic.ContainsKey(_mapIndex) ) {
			maxScore = maxScoreDic[_mapIndex];
		}

		return maxScore;
	}
	
	
	public Dictionary<int, int> GetMaxScoreDic()
	{
		// Reloads from storage if the dictionary has been cleared to null.
		if (maxScoreDic == null) {
			LoadScoreDic();
		}
		return maxScoreDic;
	}
	
	public int StageStarCount(int _mapIndex)
	{
		int max_score = maxScore(_mapIndex);
		
		MapData mapData = Singleton<GameDataManager>.Instance.GetMapData(_mapIndex);
		
		// A missing map counts as 0 stars, even when a score is stored for it.
		if (mapData == null) {
			return 0;
		}
		
		int result = mapData.GetStarCount(max_score);

		return result;
	}

	public bool updateLoop(float _delta)
	{
		
		// if it is max heart, infinite heart, nothing is changed
		if (mCurLife >= MaxLife)
			return false;
		
		bool result = false;
		
		timer += _delta;
		
		// Only whole seconds move into mSeconds, and the fraction stays in timer. Example: timer
		// 0.7 plus a delta of 0.5 gives 1.2, so mSeconds gains 1 and timer keeps 0.2.
		if (timer > 1.0f) {
			result = true;
			mSeconds += (int)timer;
			timer -= (int)timer;
		}
		
		if (Utility.IS_CANVAS_VERSION) {
			// 하트 리필 처리를 lifeRecoveryLogicWithParseServer 에서 한다.
			lifeRecoveryLogicWithParseServer();
		} else {
			if (mSeconds >= mLifeChargeTimeSec) {
				// Adds one heart per full charge period, capped at MaxLife. The subtraction still
				// continues after the cap, so mSeconds always ends below one period. Example with
				// 180 s: mSeconds 400 adds two hearts and leaves 40.
				while(true)
				{
					if (mCurLife < MaxLife)
						CurrentLife += 1;
					
					mSeconds -= mLifeChargeTimeSec;
					if (mSeconds < mLifeChargeTimeSec)
						break;
				}
				
				// After a refill, the current moment is stored as the new reference for the next
				// LoadTimeNHeart.
				SaveTime(TotalSecondsFromBeginning);
			}
		}
		return result;
	}
	
	// daily bonus system
	private void LoadDailyBonusTime()
	{
		// On the canvas build, these values come from the server through
		// loadDailyBonusRelatedData.
		if (Utility.IS_CANVAS_VERSION) {
			// NOTHING TO DO
		} else  {
			dailyBonusGetTime = FindDailyBonusGetTime();
			LoadDailyBonusPhaseAndCount();
		}
	}
	
	// daily bonus system
	private void LoadDailyBonusPhaseAndCount()
	{
		// A missing phase or count starts at 0 and is written at once, so later loads find it
		// stored.
		if (!Utility.isValueStored(dailyBonusPhaseName)) {
			mDailyBonusPhase = 0;
			Utility.saveValue<int>(dailyBonusPhaseName, mDailyBonusPhase);
		}else {
			mDailyBonusPhase = Utility.loadValue<int>(dailyBonusPhaseName);
		}
		
		if (!Utility.isValueStored(dailyBonusCountName)) {
			mDailyBonusCount = 0;
			Utility.saveValue<int>(dailyBonusCountName, mDailyBonusCount);
		} else {
			mDailyBonusCount = Utility.loadValue<int>(dailyBonusCountName);
		}
	}
	
	/// <summary>
	/// Parses the "year/month/day/hour/minute/second" string written by dateString. With no stored
	/// value, a far-past date is returned, so the bonus is available. If parsing fails, including
	/// when there are too few parts, the current moment is returned instead.
	/// </summary>
	private DateTime FindDailyBonusGetTime()
	{	
		if (!Utility.isValueStored(dailyBonusDayName)) {
			return new DateTime(2000, 1, 1);
		}
		string dateStr = Utility.loadValue<string>(dailyBonusDayName);
		
		string[] dates = dateStr.Split('/');
		
		try {
			int year = int.Parse(dates[0]);
			int month = int.Parse(dates[1]);
			int day = int.Parse(dates[2]);
			int hour = int.Parse(dates[3]);
			int minute = int.Parse(dates[4]);
			int second = int.Parse(dates[5]);
			
			DateTime result = new DateTime(year, month, day, hour, minute, second);
			return result;
		}
		catch(Exception ex) {
			Debug.LogWarning("CANNOT PARSE BECAUSE " + ex);
		}
		return DateTime.Now;
	}
	
	
	private DateTime FindNextDailyBonusTime()
	{
		DateTime dt = DateTime.Now;
		// The next local midnight. Collecting at 23:50 makes the bonus available again ten minutes
		// later.
		DateTime result = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0).AddDays(1);

		return result;
	}
	
	public void refreshDailyBonusCount()
	{
		// Canvas build: measured from the server-supplied day of the last claim. During phase 0,
		// or within two days (172,800 s), the count advances and wraps to 0 at 5; otherwise it
		// resets.
		if (Utility.IS_CANVAS_VERSION) {
			DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
			long delta = (now.Ticks - lastDailyBonusGetTime.Ticks)/(10000000);	
			if(mDailyBonusPhase == 0 || delta < 60*60*24*2)
			{
				mDailyBonusCount++;
				if(mDailyBonusCount >= 5)
				{
					mDailyBonusCount = 0;
				}
			}
			else
			{
				mDailyBonusCount = 0;
			}
		} else {
			// Phase 0 keeps its sequence regardless of gaps.
			if (mDailyBonusPhase == 0) {
				return;
			}
			
			
			// The stored time is the next-available midnight, so the two-day gap is counted from
			// that moment. The reset is made in memory only and is not saved here.
			DateTime lastGotBonus = FindDailyBonusGetTime();
			
			
			DateTime now = DateTime.Now;
			long delta = (now.Ticks - lastGotBonus.Ticks)/(10000000);
			if (delta > (60*60*24*2)) {
				mDailyBonusCount = 0;
			}	
		}
		
	}
	
	public void CollectDailyBonus()
	{
		// 뽑기가 끝나면, 다음 날 뽑기 가능 처리를 한다.
		DateTime nextDailyDrawTime = FindNextDailyBonusTime();
		
		// The next-available time is stored and held in memory, which closes the bonus until that
		// midnight.
		string dailyBonusDay = dateString(nextDailyDrawTime);
		Utility.saveValue<string>(dailyBonusDayName, dailyBonusDay);
		dailyBonusGetTime = nextDailyDrawTime;
		
		List<DailyBonusData> curPhaseList = Singleton<GameDataManager>.Instance.GetDailyBonusDataListWithPhase(mDailyBonusPhase);
		// The sequence advances. When it reaches the length of the current phase's list, it
		// restarts at 0 in phase 1. Example: with a 7-entry list, count 6 becomes 7, so it goes
		// back to 0 and phase becomes 1.
		if (++mDailyBonusCount >= curPhaseList.Count) {
			mDailyBonusCount = 0;
			mDailyBonusPhase = 1;
			Utility.saveValue(dailyBonusPhaseName, mDailyBonusPhase);
		}
		
		Utility.saveValue<int>(dailyBonusCountName, mDailyBonusCount);
	}
	
	/// <summary>
	/// The format here must match what FindDailyBonusGetTime splits and parses.
	/// </summary>
	private string dateString(DateTime _time)
	{
		string result = string.Empty;
		result += _time.Year.ToString() + "/";
		result += _time.Month.ToString() + "/";
		result += _time.Day.ToString() + "/";
		result += _time.Hour.ToString() + "/";
		result += _time.Minute.ToString() + "/";
		result += _time.Second.ToString();
		
		return result;
	}
	
	public Dictionary<string, string> loadFbFriendCache() 
	{
		Dictionary<string, string> fbFriendsCacheDic = Utility.loadDictionary<string, string>(fbFriendsCacheName);
		return fbFriendsCacheDic;
	}
	
	public void saveFbFriendCache(List<Buddy> listFriend) 
	{
		Dictionary<string, string> fbFriendsCacheDic = new Dictionary<string, string>();
		// Each entry joins name and photo URL into one string with no separator. A friend id that
		// appears twice makes Dictionary.Add throw before anything is saved.
		foreach(Buddy f in listFriend){
			string value=f.name + f.photo_url;
			fbFriendsCacheDic.Add( f.id, value);
		}
		
		Utility.saveDictionary<string, string>(fbFriendsCacheName, fbFriendsCacheDic);
	}
	
	public void clearFbFriendCache() 
	{
		Utility.resetSavedData(fbFriendsCacheName);
	}
	
	public bool isNotShowReview()
	{
		// Any stored value other than the -1 default means the review prompt is not shown.
		int reviewState = PlayerPrefs.GetInt("REVIEW-STATE", -1);
		if(reviewState != -1) {
			return true;
		}
		return false;
	}
	
	public void setNotShowReview()
	{
		PlayerPrefs.SetInt("REVIEW-STATE", 1);
	}
	
	// confirm event popup
	public bool IsConfirmedEventPopup(int eventIndex)
	{
		if (confirmedEventPopupIndexList.Contains(eventIndex)) {
			return true;
		}
		return false;
	}
	
	public void LoadConfirmEventPopupCache()
	{
		confirmedEventPopupIndexList = Utility.loadList<int>(confirmEventPopupFileName);
	}
	
	public void AddConfirmEventPopupCache(int stageEventIndex)
	{
		// Indexes are kept unique, and the list is saved only when a new index is added.
		if (confirmedEventPopupIndexList.Contains(stageEventIndex)) {
			return;
		}
		confirmedEventPopupIndexList.Add(stageEventIndex);
		
		Utility.saveList<int>(confirmEventPopupFileName, confirmedEventPopupIndexList);
	}
	
	public void ResetConfirmEventPopupCache()
	{
		// Reloading after the reset swaps the in-memory list for whatever storage now returns.
		Utility.resetSavedData(confirmEventPopupFileName);
		LoadConfirmEventPopupCache();
	}
	
	public List<Buddy> getStageRankCache(int mapIndex) 
	{
		if (dicStageRankHistory == null) {
			// Returns null both when the cache is missing and when the map has no entry.
			return null;
		}
		
		if (!dicStageRankHistory.ContainsKey(mapIndex)) {
			return null;
		}
		
		return dicStageRankHistory[mapIndex];
	}
	
	public void setStageRankCache(int mapIndex, List<Buddy> rankList)
	{
		if (dicStageRankHistory == null) {
			return;
		}
		
		// Empty lists are ignored, so an earlier non-empty ranking stays in place. A non-empty
		// list replaces any existing entry.
		if (rankList.Count == 0) {
			return;
		}
		
		if (dicStageRankHistory.ContainsKey(mapIndex)) {
			dicStageRankHistory.Remove(mapIndex);
		}
		
		dicStageRankHistory.Add(mapIndex, rankList);
	}
	
	public void setConfirmPopup(int stageEventIndex)
	{
	}
	
	public void scheduleRetentionPushNotification()
	{
		string retentionLocalPushFlag = Utility.loadValue<string>(retentionLocalPushFlagFileName);
		// Once the flag is set to "Y", later calls do nothing.
		if (retentionLocalPushFlag == null || !retentionLocalPushFlag.Equals("Y")) {
			int seconds_for_one_day = 60*60*24; // one day
			int seconds_for_three_days = 60*60*24 * 3; // three days
			int seconds_for_one_week = 60*60*24 * 7; // one week
			string prev_notification = Localization.Get("first_local_notification");
			string prev_notification2 = Localization.Get("second_local_notification");
			string prev_notification3 = Localization.Get("third_local_notification");
			
			Utility.saveValue<string>(retentionLocalPushFlagFileName, "Y");
		}
	}

	public void setLifeRecoveryRefFromServer(double liferecoverytime)
	{
		mLifeRecoveryTimeRef = liferecoverytime;
	}
	
	public void setLifeRecoveryRefFromParse(double liferecoverytime)
	{
		mLifeRecoveryTimeRef = liferecoverytime;
	}
	
	public void setLifeRecoveryRef2Zero()
	{
		mLifeRecoveryTimeRef = 0;
	}
	
	//server life recovery logic
	public void lifeRecoveryLogicWithParseServer()
	{
		// Uses a fixed 1800 server-time units per heart, not mLifeChargeTimeSec. Example:
		// reference 10000 and server time 13700 give 2 hearts. Life 2 becomes 4, and the reference
		// moves to 13600, keeping the 100 left over. Reaching MaxLife caps the count and zeroes
		// the reference, which stops recovery until a new reference is set.
		if(mLifeRecoveryTimeRef > 0)
		{
			double currTime = Singleton<ServerTimeManager>.Instance.serverTime;
			int recoveryLifeCount = Mathf.FloorToInt((float)((currTime - mLifeRecoveryTimeRef)/1800d));
			if( recoveryLifeCount >0 ) {
				int recoveriedLifeCount = mCurLife + recoveryLifeCount;
				if(recoveriedLifeCount >= MaxLife)
				{
					recoveriedLifeCount = MaxLife;
					setLifeRecoveryRef2Zero();
				}else{
					mLifeRecoveryTimeRef = mLifeRecoveryTimeRef + recoveryLifeCount * 1800d;
				}
				
				CurrentLife = recoveriedLifeCount;
			}
		}
	}
	
	public void loadDailyBonusRelatedData(Dictionary<string, object> obj)
	{
		// Only the canvas build takes the daily bonus state from the server. The indexer throws if
		// any of the three keys is missing.
		if(!Utility.IS_CANVAS_VERSION) return;
		
		int lastdailybonusseq = Convert.ToInt32(obj["lastdailybonusseq"]);
		int lastdailybonusphase = Convert.ToInt32(obj["lastdailybonusphase"]);
		long canclaimtimestamp = Convert.ToInt64(obj["lastdailybonuslocaltime"]);
		 
		mDailyBonusCount = lastdailybonusseq;
		mDailyBonusPhase = lastdailybonusphase;
		lastDailyBonusGetTime = ServerTimeManager.FromUnixTime(canclaimtimestamp);
		// Cut to midnight so that the comparison below counts whole days.
		lastDailyBonusGetTime = new DateTime(lastDailyBonusGetTime.Year, lastDailyBonusGetTime.Month, lastDailyBonusGetTime.Day, 0, 0, 0);
		Debug.Log("LoadDailyBonusRelatedData");
		Debug.Log(lastDailyBonusGetTime);
		Debug.Log(DateTime.Now);
		DateTime now = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 0, 0, 0);
		long delta = (now.Ticks - lastDailyBonusGetTime.Ticks)/(10000000);
		
		// If a full day has passed since the last claim, today's midnight is used, which already
		// lies in the past, so canDailyBonusGet is true. Otherwise the bonus opens at tomorrow's
		// midnight.
		if(delta >= 60*60*24)
		{
			dailyBonusGetTime = now;
			
		}
		else
		{
			dailyBonusGetTime = now.AddDays(1);	
			
		}
		Debug.Log("DailyBonusTime" + dailyBonusGetTime.ToString());
		
	}
	
	private void LoadPlayedStageNumber()
	{
		currentStageFileName = "current_stage";
		maxStageFileName = "max_stage";
		
		mLastPlayedStageNumber = Utility.loadValue<int>(currentStageFileName);
		mMaxReachedStageNumber = Utility.loadValue<int>(maxStageFileName);
		// If either value is missing or not positive, the last-played stage resets to 0. The max
		// becomes 0 only when it was also 0 or below.
		if (mLastPlayedStageNumber <= 0 || mMaxReachedStageNumber <= 0) {
			SaveStageNumber(0, true);
		}
	}
	
	public void ResetPlayedStageNumber()
	{
		// Max is cleared first, so SaveStageNumber(0, true) is allowed to write 0 for it.
		Utility.resetSavedData(maxStageFileName);
		mMaxReachedStageNumber = 0;
		SaveStageNumber(0, true);
	}
	
	
	public void SetUserMapIndexFromServer(int _index, int _clearStage)
	{
		
			MapData lastMapData = null;
			List<MapData> allMapData = Singleton<GameDataManager>.Instance.GetAllMapDataList();
			// Finds the map with the highest Index. An empty list leaves lastMapData null, and the
			// line that reads its Index then throws.
			foreach(MapData map in allMapData){
				if(lastMapData == null){
					lastMapData = map;
				} else if (lastMapData.Index < map.Index){
					lastMapData = map;
				}
			}
			
			// Server values are shifted by one into this class's stage numbering. The max is
			// capped at the highest map index + 1. Example: highest index 99 and clearStage 120
			// give 121, which is capped to 100.
			mMaxReachedStageNumber = _clearStage + 1;
			int maxStageIndex		=	lastMapData.Index; // 제한(ceil)
			
			mLastPlayedStageNumber = _index+1;
			
			
			if(mMaxReachedStageNumber >= maxStageIndex){
				mMaxReachedStageNumber = maxStageIndex+1;
			}
		
			Utility.saveValue<int>(maxStageFileName, mMaxReachedStageNumber);
			Utility.saveValue<int>(currentStageFileName, mLastPlayedStageNumber);
	}
	
	public void SaveStageNumber(int _stageNumber, bool _isCleared)		
	{
		// Any pending star stage selection ends whenever a stage number is saved.
		rawStarStageData = null;
		starStageIndex = -1;
		
		// Max only rises, and only on a clear. Example: max 7, clearing 8 sets 8, while playing 5
		// changes only the last-played stage.
		if (mMaxReachedStageNumber <= _stageNumber && _isCleared) {
			mMaxReachedStageNumber = _stageNumber;
			Utility.saveValue<int>(maxStageFileName, mMaxReachedStageNumber);
		}
		
		mLastPlayedStageNumber = _stageNumber;
		Utility.saveValue<int>(currentStageFileName, mLastPlayedStageNumber);
	}

	private void LoadLastRouletteTime()
	{
		if (Utility.IS_CANVAS_VERSION) {
			// NOTHING TO DO
		} 
		else {
			if (Utility.isValueStored(lastRouletteTimeFileName)){
				// Goes through the setter, so the loaded or default value is written back to
				// storage.
				lastRouletteTime = Utility.loadValue<double>(lastRouletteTimeFileName);
			}
			else {
				lastRouletteTime = -1;
			}
		}
	}
	
	private void LoadUnlimitedExpiredTime()
	{
		if (Utility.IS_CANVAS_VERSION) {
			// NOTHING TO DO
		} 
		else {
			if (Utility.isValueStored(unlimitedHeartExpiredTimeFileName)){
				double expiredTime = Utility.loadValue<double>(unlimitedHeartExpiredTimeFileName);
				// A stored expiry still ahead of the server time turns unlimited life on. The
				// setter below rewrites the same encoded value.
				double expireDeltaTime = expiredTime - Singleton<ServerTimeManager>.Instance.serverTime;
				if (expireDeltaTime > 0) {
					IsUsedUnlimitedLife = true;
					// Reverses the seconds-since-DateTime.MinValue encoding used by the
					// UnlimitedLifeExpiredAt setter.
					double doubleTime = expiredTime * 1000f;
					TimeSpan sp = TimeSpan.FromMilliseconds(doubleTime);
					System.DateTime dateTime = new DateTime(sp.Ticks);
					UnlimitedLifeExpiredAt = dateTime;
				}
				else {
					IsUsedUnlimitedLife = false;
				}
			}
			else {
				IsUsedUnlimitedLife = false;
			}
		}
	}
	
	private void LoadPropertyUpdatedTime()
	{
		if (Utility.IS_CANVAS_VERSION) {
			// NOTHING TO DO
		} 
		else {
			if (Utility.isValueStored(propertyUpdatedTimeFileName)){
				double dTime = Utility.loadValue<double>(propertyUpdatedTimeFileName);
				double doubleTime = dTime * 1000f;
				TimeSpan sp = TimeSpan.FromMilliseconds(doubleTime);
				System.DateTime dateTime = new DateTime(sp.Ticks);
				mPropertyUpdatedAt = dateTime;
			}
			else {
				// With no stored time, the Unix epoch is used as the starting point.
				mPropertyUpdatedAt = new DateTime(1970, 1, 1);
			}
		}
	}
	
	private void LoadGemPurchasedLog()
	{
		if (Utility.IS_CANVAS_VERSION) {
			// NOTHING TO DO
		} 
		else {
			if (Utility.isValueStored(propertyUpdatedTimeFileName)) {
				bool purchasedUser = Utility.loadValue<bool>(gemPurchasedLogFileName);
				// Goes through the setter, so the value is written back to its own key.
				GemPurchasedUser = purchasedUser;
			}
			else {
				GemPurchasedUser = false;
			}
		}
	}
	
	private void LoadChapterStatTicketUsedCount()
	{
		if (Utility.IS_CANVAS_VERSION) {
			// NOTHING TO DO
		} 
		else {
			chapterStatTicketUsedCountDic = Utility.loadDictionary<int, int>(chapterStatTicketUsedCountFileName);
		}
	}
	
	private void LoadFacebookLoginHistory()
	{
		if (Utility.IS_CANVAS_VERSION) {
			// On the canvas build, the player always counts as having logged in, and that value is
			// stored.
			AlreadyFacebookLoginUser = true;
		} 
		else {
			if (Utility.isValueStored(facebookLoginHistoryFileName)) {
				bool isLoggedUser = Utility.loadValue<bool>(facebookLoginHistoryFileName);
				AlreadyFacebookLoginUser = isLoggedUser;
			}
			else {
				AlreadyFacebookLoginUser = false;
			}
		}
	}
	
	private void LoadPropertySyncUser()
	{
		if (Utility.IS_CANVAS_VERSION) {
			// NOTHING TO DO
		} 
		else {
			if (Utility.isValueStored(propertySyncUserFileName)) {
				bool propertySyncUser = Utility.loadValue<bool>(propertySyncUserFileName);
				mPropertySyncUser = propertySyncUser;
			}
			else {
				mPropertySyncUser = false;
			}
		}
	}
	
	public void UseChapterTicketUsedCount(int chapter)
	{
		if (chapterStatTicketUsedCountDic == null) {
			chapterStatTicketUsedCountDic = new Dictionary<int, int>();
		}
		// Each call adds one use for the chapter and saves the whole dictionary.
		if (chapterStatTicketUsedCountDic.ContainsKey(chapter)) {
			int usedCount = chapterStatTicketUsedCountDic[chapter];
			chapterStatTicketUsedCountDic[chapter] = usedCount + 1;
		}
		else {
			chapterStatTicketUsedCountDic[chapter] = 1;
		}
		Utility.saveDictionary<int, int>(chapterStatTicketUsedCountFileName, chapterStatTicketUsedCountDic);
	}
	
	public int GetChapterTicketUsedCount(int chapter)
	{
		// Returns 0 both before the dictionary exists and for chapters with no recorded use.
		if (chapterStatTicketUsedCountDic == null) {
			return 0;
		}
		if (chapterStatTicketUsedCountDic.ContainsKey(chapter)) {
			int usedCount = chapterStatTicketUsedCountDic[chapter];
			return usedCount;
		}
		
		return 0;
	}
	
	public void MergeStageScore(List<Score> serverScoreList)
	{
		bool isUpdated = false;
		Dictionary<int, Score> dicServerScoreList = new Dictionary<int, Score>();
		// Starts with every local stage as a candidate to send. Stages where the server's score is
		// equal or higher are removed below, so what remains are local-only stages and those where
		// the server is lower. Stages added from the server were never in the list.
		List<int> noSendStageList = maxScoreDic.Keys.ToList();
		foreach (Score score in serverScoreList) { // local에 스테이지 스코어가 없거나, 더 낮은 경우
			if ( !maxScoreDic.ContainsKey(score.stage) ) {
				maxScoreDic.Add(score.stage, score.score);
				isUpdated = true;
			}
			else {
				int oldScore = maxScoreDic[score.stage];
				if (oldScore < score.score) {
					maxScoreDic[score.stage] = score.score;
					isUpdated = true;
					noSendStageList.Remove(score.stage);
				}
				else if (oldScore == score.score) {
					noSendStageList.Remove(score.stage);
				}
			}
			// A stage that appears twice in serverScoreList makes Dictionary.Add throw.
			dicServerScoreList.Add(score.stage, score);
		}

		// Storage is written only when a server score was added or raised a local best.
		if (isUpdated) {
			Utility.saveDictionary<int, int>(scoreDicFileName, maxScoreDic);
		}
		
		if (noSendStageList.Count > 0) { // local이 더 높으면 서버에 업데이트
			List<Score> mergeList = new List<Score>();
			foreach (int stage in noSendStageList) {
				// Sends the local best for each remaining stage, read after the merge.
				int score = maxScore(stage);
				Score item = new Score(stage, score);
				mergeList.Add(item);
			}
			
			SceneSingleton<NetworkHandler>.Instance.updateStageScoreForMobile(
			FacebookManager.Instance.fb_id,
			mergeList,
			delegate(NetworkResult t) {
					NetworkHandlerCallback.onUpdateStageScoreForMobile(t);
			});
		}
	}
	
	public void ScheduleHeartPushNotification()
	{
		int count = MaxLife - CurrentLife;
		if (count > 0) {
			// Time until all hearts are full. The partial charge finishes first, then one full
			// period per missing heart after it. Example with 180 s: life 3 and mSeconds 40 give
			// 180 + 140 + 5 = 325 seconds.
			long seconds = (count-1)*(int)mLifeChargeTimeSec + (int)(mLifeChargeTimeSec - mSeconds) + 5; // +5 for build overhead
			DateTime nextTime = System.DateTime.Now.AddSeconds((double)seconds);
			Debug.Log("[HEART NOTIFICATION CAHRGE TIME] ::"+seconds+"         "+nextTime.Ticks);
			LocalNotification.AddPushNotification(nextTime, "Wicked OZ", "refill_local_notification");
		}
	}
	
	public void CancelScheduleHeartPushNotification()
	{
		// Removes by the same identifier that ScheduleHeartPushNotification uses when adding.
		LocalNotification.RemovePushNotification("refill_local_notification");
	}
	#endregion
}
