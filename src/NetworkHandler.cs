/*
 * Builds requests to the game server, sends them as HTTP POSTs and routes each reply back to the
 * callback the caller passed in. Each public request method first fills a parameter dictionary
 * with the shared fields from getDefaultParam and then adds its own values. It logs a masked copy
 * made by getLogToken, serializes the real dictionary to JSON in a form field named "token", and
 * registers the callback under a new transaction id. coroutineNetworkHandler posts the form to
 * SERVER_IP plus an endpoint name, waits for the reply, gives a NetworkResult to the stored
 * callback and then drops it. The static id counter and the instance callback dictionary are the
 * only state shared between requests, and dicTransaction is created in Awake, so Awake must run
 * before any request is made.
 */
using Facebook.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Request methods start Unity coroutines on this component, so the replies only arrive while its
/// GameObject stays active; a deactivated object stops its coroutines and the stored callbacks are
/// never called.
/// </summary>
public class NetworkHandler : SceneSingleton<NetworkHandler> {

	/// <summary>
	/// Public, static and not readonly, so any code can read or reassign this base address at
	/// runtime.
	/// </summary>
	public static string CDN_URL = "https://s3-us-west-1.amazonaws.com/wickedoz";
	/// <summary>
	/// coroutineNetworkHandler joins this prefix directly to an endpoint name such as "version.jsp"
	/// with no separator, so the value must keep its trailing slash.
	/// </summary>
	public static string SERVER_IP = "https://game-api.example/wickedoz/api/";

	/// <summary>
	/// Static, so ids keep counting across every instance and scene load. Each request reads the
	/// value and then increments it, so the first request gets id 0, the next gets 1, and so on.
	/// </summary>
	protected static int _transation_id = 0;
	/// <summary>
	/// Maps each in-flight transaction id to the callback waiting for it. An entry is added when a
	/// request is sent and removed after its reply is delivered.
	/// </summary>
	protected Dictionary<int, OnNetworkResult> dicTransaction;

	// Use this for initialization
	void Awake () {
		// Every request method calls Add on this dictionary, so any request made before Awake has
		// run would find it null.
		this.dicTransaction = new Dictionary<int, OnNetworkResult>();
	}

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}

	/// <summary>
	/// Adds the fields that every request carries. Because callers use Dictionary.Add afterwards,
	/// they must not add these same keys again; the methods that need a different value remove the
	/// key first.
	/// </summary>
	private void getDefaultParam(Dictionary<string, object> dicParam) {
		// Chooses one of two platform codes: the first when the Android platform type is
		// PlayGames, the second for every other value.
		if(SocialPlatformManager.androidPlatformType == AndroidPlatformType.PlayGames) {
			dicParam.Add("platform", "GL");
		} else {
			dicParam.Add("platform", "AZ");
		}

		// The "fbid" field is left out entirely when the stored uid is null or empty, so the
		// server receives no such key at all rather than a blank value.
		string uid = UserDataManager.Instance.uid;
		if(!string.IsNullOrEmpty(uid)) {
			dicParam.Add("fbid", uid);
		}
		// Carries the client build version by default; LoadStore replaces it with a version
		// supplied by its caller.
		dicParam.Add("version", Config.CLIENT_VERSION);
		// The session token is only sent once the user data holds a non-empty one, so requests
		// made before a session exists go out without it.
		if(!string.IsNullOrEmpty(UserDataManager.Instance.sessionToken)) {
			dicParam.Add("session_token", UserDataManager.Instance.sessionToken);
		}
	}

	/// <summary>
	/// Returns the JSON used only for the log line. The dictionary is copied first, so the masking
	/// below never reaches dicParam, and the request itself still carries the real values.
	/// </summary>
	private string getLogToken(Dictionary<string, object> dicParam) {
		Dictionary<string, object> dicLog = new Dictionary<string, object>(dicParam);
		// Masks the value, not the key, so the log still shows that a session token was present.
		if(dicLog.ContainsKey("session_token")) {
			dicLog["session_token"] = "***";
		}
		// The "token" key holds the game token in afterGame and a token count in
		// updatePropertyForMobile, and both are masked the same way here.
		if(dicLog.ContainsKey("token")) {
			dicLog["token"] = "***";
		}
		return Json.Serialize(dicLog);
	}

	/// <summary>
	/// Sends the client's version together with its language to "version.jsp". This method has no
	/// reachability check, so when the device is offline the post still goes out and the result
	/// comes from coroutineNetworkHandler.
	/// </summary>
	public void version(OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::version()");
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);

		// Maps the device language to a three-letter code; for example, Korean gives "KOR", while
		// any language not listed, such as Spanish, gives "ETC". Each branch overwrites the
		// initial "ENG".
		string language = "ENG";
		if(Application.systemLanguage == SystemLanguage.English) {
			language = "ENG";
		} else if(Application.systemLanguage == SystemLanguage.Russian) {
			language = "RUS";
		} else if(Application.systemLanguage == SystemLanguage.Korean) {
			language = "KOR";
		} else if(Application.systemLanguage == SystemLanguage.Japanese) {
			language = "JPN";
		} else if(Application.systemLanguage == SystemLanguage.Chinese) {
			language = "CHN";
		} else if(Application.systemLanguage == SystemLanguage.German) {
			language = "GER";
		} else if(Application.systemLanguage == SystemLanguage.French) {
			language = "FRA";
		} else {
			language = "ETC";
		}

		dicParam.Add("language", language);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);

		// The whole parameter set travels as one JSON string in the "token" field, next to a fixed
		// second field, "d".
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		// The callback is stored before the coroutine starts, so the reply handler can find it by
		// this id.
		this.dicTransaction.Add(tid, responseCallback);

		// Returns right away; the callback runs later, when the coroutine finishes the request.
		StartCoroutine(this.coroutineNetworkHandler(tid, "version.jsp", wwwForm));
	}

	/// <summary>
	/// Registers the device's push token and its notification id with the server.
	/// </summary>
	public void push_token(string push_token, string onesignal_id, OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::push_token()");
		// When the device is offline, the callback is called at once with code "999" and success
		// false. No transaction id is used up and no coroutine is started.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Please check network connection!!");
			NetworkResult networkResultFail = new NetworkResult();
			networkResultFail._code = "999";
			networkResultFail._success = false;
			responseCallback(networkResultFail);
			return;
		}

		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);
		dicParam.Add("onesignalid",onesignal_id);
		dicParam.Add("push_token",push_token);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);

		StartCoroutine(this.coroutineNetworkHandler(tid, "insertPushToken.jsp", wwwForm));
	}

	/// <summary>
	/// Logs the user in with the given social account details. Any "fbid" taken from the stored uid
	/// is replaced by fb_id.
	/// </summary>
	public void access(string access_token, string fb_id, string fb_name, string fb_photo, OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::access()");
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Please check network connection!!");
			NetworkResult networkResultFail = new NetworkResult();
			networkResultFail._code = "999";
			networkResultFail._success = false;
			responseCallback(networkResultFail);
			return;
		}

		Dictionary<string,object> dicParam = new Dictionary<string,object>();
			
		this.getDefaultParam(dicParam);
		// getDefaultParam may already have added "fbid", and calling Dictionary.Add with a key
		// that already exists throws, so the old entry is removed first.
		if(dicParam.ContainsKey("fbid")) {
			dicParam.Remove("fbid");
		}
		dicParam.Add("fbid", fb_id);
		dicParam.Add("fbname", fb_name);
		dicParam.Add("fbphoto", fb_photo);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "access.jsp", wwwForm));
	}

	/// <summary>
	/// Asks for the user's stored data, keyed by the social id from FacebookManager rather than by
	/// the stored uid.
	/// </summary>
	public void selectUserData(OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::selectUserData()");
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Please check network connection!!");
			NetworkResult networkResultFail = new NetworkResult();
			networkResultFail._code = "999";
			networkResultFail._success = false;
			responseCallback(networkResultFail);
			return;
		}

		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);
		// This uses the same remove-then-add step as access, so the id from FacebookManager always
		// wins over the default one.
		if(dicParam.ContainsKey("fbid")) {
			dicParam.Remove("fbid");
		}
		dicParam.Add("fbid", FacebookManager.Instance.fb_id);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "selectUserData.jsp", wwwForm));
	}

	/// <summary>
	/// Sends the ids of the user's social friends to "selectFriends.jsp".
	/// </summary>
	public void selectFriends(List<Buddy> friends, OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::selectFriends()");
		// The flag is set before the reachability check, so it stays true even when the request
		// fails at once because the device is offline.
		BuddyManager.requestSelectFriends = true;
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Please check network connection!!");
			NetworkResult networkResultFail = new NetworkResult();
			networkResultFail._code = "999";
			networkResultFail._success = false;
			responseCallback(networkResultFail);
			return;
		}

		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);

		List<string> listFbids = new List<string>();

		// Only TYPE_FACEBOOK buddies are kept. If the list has none, "ffbids" is sent as an empty
		// JSON array and the request is still made.
		foreach(Buddy friend in friends) {
			if(friend.buddy_type == Buddy.BuddyType.TYPE_FACEBOOK) {
				listFbids.Add(friend.id);
			}
		}
		dicParam.Add("ffbids", listFbids);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "selectFriends.jsp", wwwForm));
	}

	/// <summary>
	/// Asks for the daily bonus and sends the device's clock so the server can compare times.
	/// </summary>
	public void dailybonus(OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::dailybonus()");
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Please check network connection!!");
			NetworkResult networkResultFail = new NetworkResult();
			networkResultFail._code = "999";
			networkResultFail._success = false;
			responseCallback(networkResultFail);
			return;
		}

		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);

		// DateTime.Now is the device's local time, converted by ServerTimeManager.ToUnixTime
		// before sending.
		DateTime dt = System.DateTime.Now;
		dicParam.Add("localtime", ServerTimeManager.ToUnixTime(dt));

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "getDailyBonus.jsp", wwwForm));
	}

	/// <summary>
	/// Reports the start of a stage: the hearts spent, the chosen pre-game items and the last
	/// played character.
	/// </summary>
	public void beforeGame(int useHeartCnt, int stageIndex, OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::beforeGame");
		int stage = stageIndex + 1;

		int character = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;

		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		dicParam.Add("useheartcnt", useHeartCnt);
		// The zero-based stageIndex is sent unchanged under "stage".
		dicParam.Add("stage", stageIndex);

		// These two keys are added before the defaults, but since they differ from every default
		// key, the order causes no duplicate.
		this.getDefaultParam(dicParam);


		// Item ids from the inventory are turned into numeric indexes in the BeforeGame category.
		// The list sent keeps the inventory's order and is empty when no pre-game items are held.
		List<EItemUID> beforeItems = SceneSingleton<ItemManager>.Instance.GetBeforeItemFromInventory();
		List<int> beforetemIndex = new List<int>();
		foreach(EItemUID itemUid in beforeItems) {
			int itemIndex = Utility.FindItemIndex(EItemCategory.BeforeGame, itemUid);
			beforetemIndex.Add(itemIndex);
		}
		dicParam.Add("beforeGameItems", beforetemIndex);

		dicParam.Add("character", character);


		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "beforeGame.jsp", wwwForm));
	}

	/// <summary>
	/// Reports how a stage ended, along with the game token and the reward.
	/// </summary>
	public void afterGame(bool clear, bool gameplayed, int stageIndex, int score, int rewardmoney, bool wickedstage, int useHeartCnt, OnNetworkResult responseCallback) {
		int stage = stageIndex + 1;

		int character = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;

		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);

		// The game token is stored under "token", so getLogToken masks it in the log even though
		// it is a separate field inside the JSON payload.
		dicParam.Add("token",UserDataManager.Instance.gametoken);
		dicParam.Add("clear",clear);
		dicParam.Add("gameplayed",gameplayed);
		// As in beforeGame, the zero-based index is sent unchanged.
		dicParam.Add("stage",stageIndex);
		dicParam.Add("score",score);
		dicParam.Add("rewardmoney",rewardmoney);
		dicParam.Add("useheartcnt",useHeartCnt);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "afterGame.jsp", wwwForm));
	}

	/// <summary>
	/// Asks for the scores on one stage. Like the methods up to selectAchievement below, apart from
	/// selectUserDataForMobile, it has no offline check.
	/// </summary>
	public void selectStageScores(int stage, OnNetworkResult responseCallback) {

		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);

		dicParam.Add("stage", stage);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);

		StartCoroutine(this.coroutineNetworkHandler(tid, "selectStageScores.jsp", wwwForm));
	}

	/// <summary>
	/// Records that a character was collected at the given level.
	/// </summary>
	public void collectCharacter(int index, int level, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);

		dicParam.Add("index", index);
		dicParam.Add("level", level);
	
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "collectCharacter.jsp", wwwForm));
	}

	/// <summary>
	/// Sends the character's index, its new level and the price paid for the upgrade.
	/// </summary>
	public void upgradeCharacter(int index, int level, int price, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);

		dicParam.Add("index", index);
		dicParam.Add("level", level);
		dicParam.Add("price", price);
	
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "upgradeCharacter.jsp", wwwForm));
	}

	/// <summary>
	/// Sends only the default fields; the server decides which chapter to unlock.
	/// </summary>
	public void unlockChapter(OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "unlockChapter.jsp", wwwForm));
	}

	public void buyItem(EItemCategory itemtype, int itemindex, bool free, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		// The item category is turned into a number by ItemMetaData before it is sent as "kind".
		dicParam.Add("kind", ItemMetaData.GetItemCategoryIndexForParse(itemtype));
		dicParam.Add("itemindex", itemindex);
		dicParam.Add("free", free);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "buyItem.jsp", wwwForm));
	}

	/// <summary>
	/// Reports the use of one item, named by its category and index.
	/// </summary>
	public void useItem(EItemCategory itemtype, int itemindex, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);
		dicParam.Add("kind", ItemMetaData.GetItemCategoryIndexForParse(itemtype));
		dicParam.Add("itemindex", itemindex);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);

		StartCoroutine(this.coroutineNetworkHandler(tid, "useItem.jsp", wwwForm));
	}

	public void purchaseCashItem(PurchaseType purchaseType, string skuid, string paymentid, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);
		// The purchase type enum is sent as its underlying integer value.
		dicParam.Add("purchaseType", ((int) purchaseType));
		dicParam.Add("skuid", skuid);
		dicParam.Add("paymentid", paymentid);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);

		StartCoroutine(this.coroutineNetworkHandler(tid, "purchaseCashItem.jsp", wwwForm));
	}

	/// <summary>
	/// Asks for the list of in-app purchase products, sending only the default fields.
	/// </summary>
	public void selectIapList(OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);


		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);

		StartCoroutine(this.coroutineNetworkHandler(tid, "selectIapList.jsp", wwwForm));
	}

	/// <summary>
	/// Asks for the user's mailbox, sending only the default fields.
	/// </summary>
	public void selectMailBox(OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);

		// This logs the form object's ToString result, not the JSON payload, which has already
		// been logged above.
		Debug.Log(wwwForm.ToString());

		StartCoroutine(this.coroutineNetworkHandler(tid, "selectMailBox.jsp", wwwForm));
	}

	/// <summary>
	/// Claims one mailbox message, named by its id.
	/// </summary>
	public void receiveMail(string messageid, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);
		dicParam.Add("message_id", messageid);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);

		StartCoroutine(this.coroutineNetworkHandler(tid, "receiveMail.jsp", wwwForm));
	}

	/// <summary>
	/// The target ids are sent as a JSON array of strings.
	/// </summary>
	public void sendMail(List<string> target_fbids, MessageData.EMessageType message_type, int chapter, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		dicParam.Add("target_fbids", target_fbids);
		// Unlike chapter, the message type is sent as a string: an enum value of 2 is sent as "2",
		// not as the number 2.
		dicParam.Add("message_type", ((int)message_type).ToString());
		dicParam.Add("chapter", chapter);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "sendMail.jsp", wwwForm));
	}

	/// <summary>
	/// Asks for a roulette item, sending only the default fields.
	/// </summary>
	public void getRouletteItem(OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "getRouletteItem.jsp", wwwForm));
	}

	/// <summary>
	/// Resets the roulette, sending only the default fields.
	/// </summary>
	public void resetRoulette(OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "resetRoulette.jsp", wwwForm));
	}

	/// <summary>
	/// This method is named with three s's, but the endpoint it calls is "selectDailyMission.jsp".
	/// </summary>
	public void selectDailyMisssion(OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "selectDailyMission.jsp", wwwForm));
	}

	/// <summary>
	/// Claims the reward for one mission at the given phase.
	/// </summary>
	public void collectDailyMission(int phase, int index, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);
		dicParam.Add("index", index);
		dicParam.Add("phase", phase);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "collectDailyMission.jsp", wwwForm));
	}

	public void updateDailyMission(int phase, string statusJson, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		dicParam.Add("phase", phase);
		// statusJson is a string, so Json.Serialize embeds it as an escaped JSON string value
		// rather than as a nested object.
		dicParam.Add("status", statusJson);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "updateDailyMission.jsp", wwwForm));
	}

	/// <summary>
	/// Asks for the ticket data of one chapter.
	/// </summary>
	public void selectChapterTicket(int chapter_index, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		dicParam.Add("chapter", chapter_index);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "selectChapterTicket.jsp", wwwForm));
	}

	/// <summary>
	/// Asks for when the given chapter unlocks.
	/// </summary>
	public void selectChapterUnlockTime(int chapter_index, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		dicParam.Add("chapter", chapter_index);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "selectChapterUnlockTime.jsp", wwwForm));
	}

	/// <summary>
	/// Works like selectUserData, including the offline check and the override of "fbid", but posts
	/// to the mobile endpoint.
	/// </summary>
	public void selectUserDataForMobile(OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::selectUserDataForMobile()");
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Please check network connection!!");
			NetworkResult networkResultFail = new NetworkResult();
			networkResultFail._code = "999";
			networkResultFail._success = false;
			responseCallback(networkResultFail);
			return;
		}

		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);
		if(dicParam.ContainsKey("fbid")) {
			dicParam.Remove("fbid");
		}
		dicParam.Add("fbid", FacebookManager.Instance.fb_id);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);

		StartCoroutine(this.coroutineNetworkHandler(tid, "selectUserDataForMobile.jsp", wwwForm));
	}

	/// <summary>
	/// The fbid argument is not put into the payload; the user is identified only by the default
	/// fields.
	/// </summary>
	public void updateStageScoreForMobile(string fbid, List<Score> listStageScore, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);

		List<int> listStages = new List<int>();
		List<int> listScores = new List<int>();

		// The scores are split into two parallel arrays matched by position. For example, scores
		// (3, 1200) and (4, 900) are sent as stages [3,4] and scores [1200,900].
		foreach(Score score in listStageScore) {
			listStages.Add(score.stage);
			listScores.Add(score.score);
		}

		dicParam.Add("stages", listStages);
		dicParam.Add("scores", listScores);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);

		StartCoroutine(this.coroutineNetworkHandler(tid, "updateStageScoreForMobile.jsp", wwwForm));
	}

	/// <summary>
	/// Sends the highest cleared stage, the current chapter and the total star count.
	/// </summary>
	public void updateStageProgressForMobile(string fbid, int clearstage, int chapter, int totalStar, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);

		dicParam.Add("clearstage", clearstage);
		dicParam.Add("chapter", chapter);
		dicParam.Add("totalstar", totalStar);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);

		StartCoroutine(this.coroutineNetworkHandler(tid, "updateStageProgressForMobile.jsp", wwwForm));
	}

	public void updatePropertyForMobile(string fbid, int gem, int coin, int token_cnt, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);

		dicParam.Add("gem", gem);
		dicParam.Add("coin", coin);
		// The token count goes under the key "token", so the debug log shows it as "***".
		dicParam.Add("token", token_cnt);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);

		StartCoroutine(this.coroutineNetworkHandler(tid, "updatePropertyForMobile.jsp", wwwForm));
	}

	/// <summary>
	/// Each string in the list is passed through unchanged as a JSON array under "characters"; what
	/// each string contains is up to the caller.
	/// </summary>
	public void updateCharactersForMobile(string fbid, List<string> updateCharacterIndexsLevels, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);

		dicParam.Add("characters", updateCharacterIndexsLevels);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);

		StartCoroutine(this.coroutineNetworkHandler(tid, "updateCharactersForMobile.jsp", wwwForm));
	}

	/// <summary>
	/// Asks for the achievement data, sending only the default fields.
	/// </summary>
	public void selectAchievement(OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "selectAchievement.jsp", wwwForm));
	}

	/// <summary>
	/// Claims the achievement in the given category at the given phase.
	/// </summary>
	public void collectAchievement(string category, int phase, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		dicParam.Add("category", category);
		dicParam.Add("phase", phase);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "collectAchievement.jsp", wwwForm));
	}

	/// <summary>
	/// Like updateDailyMission, this sends the status as one JSON string value.
	/// </summary>
	public void updateAchievement(string statusJson, OnNetworkResult responseCallback) {
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		dicParam.Add("status", statusJson);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "updateAchievement.jsp", wwwForm));
	}

	/// <summary>
	/// Registers the friend relations with the server and, unlike selectFriends, includes every
	/// buddy whatever its type.
	/// </summary>
	public void insertRelation(List<Buddy> listFriends, OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::insertRelations()");
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Please check network connection!!");
			NetworkResult networkResultFail = new NetworkResult();
			networkResultFail._code = "999";
			networkResultFail._success = false;
			responseCallback(networkResultFail);
			return;
		}
		
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		
		List<object> listFriendIds = new List<object>();
		
		// Each friend becomes a one-key object, so two friends produce friend_list
		// [{"fbid":a},{"fbid":b}] with count 2.
		foreach(Buddy friend in listFriends) {
			Dictionary<string,object> dicFriendId = new Dictionary<string,object>();
			dicFriendId.Add("fbid", friend.id);
			
			listFriendIds.Add(dicFriendId);
		}

		dicParam.Add("count", listFriendIds.Count);
		dicParam.Add("friend_list", listFriendIds);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");

		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "insertRelation.jsp", wwwForm));
	}

	public void selectFriendScore(OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::selectFriendScore()");

		// The loading status is changed before the reachability check, so it is shown even when
		// the request ends at once with code "999".
		LoadingPanel.Status(Localization.Get("load_friends"));

		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Please check network connection!!");
			NetworkResult networkResultFail = new NetworkResult();
			networkResultFail._code = "999";
			networkResultFail._success = false;
			responseCallback(networkResultFail);
			return;
		}
		
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "selectFriendScore.jsp", wwwForm));
	}

	/// <summary>
	/// Asks for another user's data. target_uid is sent under "target_fbid", while the caller's own
	/// id stays in the default "fbid".
	/// </summary>
	public void userdata(string target_uid, OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::userdata()");
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Please check network connection!!");
			NetworkResult networkResultFail = new NetworkResult();
			networkResultFail._code = "999";
			networkResultFail._success = false;
			responseCallback(networkResultFail);
			return;
		}
		
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		
		dicParam.Add("target_fbid", target_uid);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "userdata.jsp", wwwForm));
	}

	/// <summary>
	/// Asks for the score on one stage, with an offline check that selectStageScores does not have.
	/// </summary>
	public void selectStageScore(int stage, OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::stage()");
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Please check network connection!!");
			NetworkResult networkResultFail = new NetworkResult();
			networkResultFail._code = "999";
			networkResultFail._success = false;
			responseCallback(networkResultFail);
			return;
		}
		
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		
		dicParam.Add("stage", stage);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "selectStageScore.jsp", wwwForm));
	}

	/// <summary>
	/// Sends a stage score together with a ticket value, and fails at once with "999" when the
	/// device is offline.
	/// </summary>
	public void updateUserScore(int stage, int score, int ticket, OnNetworkResult responseCallback) {
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Please check network connection!!");
			NetworkResult networkResultFail = new NetworkResult();
			networkResultFail._code = "999";
			networkResultFail._success = false;
			responseCallback(networkResultFail);
			return;
		}
		
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		
		dicParam.Add("stage", stage);
		dicParam.Add("score", score);
		dicParam.Add("ticket", ticket);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("[Network :: updateUserScore -> Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "updateUserScore.jsp", wwwForm));
	}

	/// <summary>
	/// Sends several stage scores as a list of objects, not as the parallel arrays used by
	/// updateStageScoreForMobile.
	/// </summary>
	public void updateStageScore(List<Score> listStageScore, OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::insertRelations()");
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("Please check network connection!!");
			NetworkResult networkResultFail = new NetworkResult();
			networkResultFail._code = "999";
			networkResultFail._success = false;
			responseCallback(networkResultFail);
			return;
		}
		
		Dictionary<string,object> dicParam = new Dictionary<string,object>();
		
		this.getDefaultParam(dicParam);
		
		List<object> listStageScore_ = new List<object>();
		
		foreach(Score score in listStageScore) {
			Dictionary<string,object> dicStageScore = new Dictionary<string,object>();
			dicStageScore.Add("stage", score.stage);
			dicStageScore.Add("score", score.score);
			listStageScore_.Add(dicStageScore);
		}
		
		// The count is taken from the list actually built, so it always matches the length of
		// clear_info, including 0 for an empty input.
		dicParam.Add("count", listStageScore_.Count);
		dicParam.Add("clear_info", listStageScore_);
		
		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "updateStageScore.jsp", wwwForm));
	}

	/// <summary>
	/// Loads the store for the given data version and uses the same language mapping as version.
	/// </summary>
	public void LoadStore(string version, OnNetworkResult responseCallback) {
		Debug.Log("NetworkHandler::LoadStore()");
		Dictionary<string,object> dicParam = new Dictionary<string,object>();

		this.getDefaultParam(dicParam);
		// The default client version is removed so that the caller's version can be added without
		// Dictionary.Add throwing on a duplicate key.
		if(dicParam.ContainsKey("version")) {
			dicParam.Remove("version");
		}
		dicParam.Add("version", version);

		string language = "ENG";
		if(Application.systemLanguage == SystemLanguage.English) {
			language = "ENG";
		} else if(Application.systemLanguage == SystemLanguage.Russian) {
			language = "RUS";
		} else if(Application.systemLanguage == SystemLanguage.Korean) {
			language = "KOR";
		} else if(Application.systemLanguage == SystemLanguage.Japanese) {
			language = "JPN";
		} else if(Application.systemLanguage == SystemLanguage.Chinese) {
			language = "CHN";
		} else if(Application.systemLanguage == SystemLanguage.German) {
			language = "GER";
		} else if(Application.systemLanguage == SystemLanguage.French) {
			language = "FRA";
		} else {
			language = "ETC";
		}

		dicParam.Add("language", language);

		string token = this.getLogToken(dicParam);
		Debug.Log("Token = " + token);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d","y");
		
		// transaction id
		int tid = _transation_id++;
		this.dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(this.coroutineNetworkHandler(tid, "store.jsp", wwwForm));
	}

	/// <summary>
	/// Runs the POST for one transaction and delivers its result. It only acts if the id is still
	/// registered, and it drops the entry after use, so each callback is called at most once from
	/// here.
	/// </summary>
	private IEnumerator coroutineNetworkHandler(int tid, string method, WWWForm wwwForm) {
		string target_url = SERVER_IP + method;
		
		// Passing a form makes WWW send the request as a POST to the joined address.
		WWW www = new WWW(target_url, wwwForm);
		
		// Suspends the coroutine until the request finishes, whether it succeeds or fails.
		yield return www;
		
		string response = www.text;

		// If the id is no longer in the map, the reply is dropped without any callback.
		if(dicTransaction.ContainsKey(tid)) {
			OnNetworkResult responseCallback = dicTransaction[tid];
			
			// A null or empty body, which is what a failed connection leaves, is reported as code
			// "500" with success false. Any other body is trimmed and parsed by the NetworkResult
			// constructor.
			if(!string.IsNullOrEmpty(response)) {
				
				NetworkResult networkResult = new NetworkResult(response.Trim());
				responseCallback(networkResult);
			} else {
				NetworkResult networkResultFail = new NetworkResult();
				networkResultFail._code = "500";
				networkResultFail._success = false;
				responseCallback(networkResultFail);
			}

			// The entry is removed only after the callback returns, so a callback that throws
			// leaves its entry in the map.
			dicTransaction.Remove(tid);
		}
	}

}
