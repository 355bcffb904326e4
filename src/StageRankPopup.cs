/*
 * Shows a per-stage ranking of Facebook friends, and lets the player send hearts from each row.
 * StageRankPopup fills _listRank from the per-stage rank cache or, on a cache miss, from a
 * stage-scores network request. It makes sure the player appears with their local max score, sorts
 * the list and creates one StageRankItemCell per shown entry under the grid. Each cell shows rank,
 * name, score and photo. It controls a send-heart button with a 30-minute cooldown, which sends a
 * Facebook app request and then a server mail. InitPopup must run before SetStageIndex or the
 * login notification, because it creates _listRank and registers the observers that OnDestroy
 * removes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

#region CLASS StageRankItemCell
public class StageRankItemCell :MonoBehaviour {
	public UISprite spriteBg;
	public UILabel labelRank;
	public UILabel labelName;
	public UILabel labelScore;
	public UIBasicSprite texturePhoto;
	public GameObject objectSendButton;
	public GameObject objectSendButtonOff;
	public UILabel labelRemainTime;
	
	/// <summary>
	/// Facebook id of the buddy in this row. SendHeartButtonClicked splits it on commas, so one
	/// value can name several recipients.
	/// </summary>
	private string id;

	/// <summary>
	/// Instantiated rows take the parent grid's layer, so they render with the rest of the popup.
	/// </summary>
	void Start() {
		if(transform.parent!=null) {
			gameObject.layer = transform.parent.gameObject.layer;
			NGUITools.SetChildLayer(transform,transform.parent.gameObject.layer);
		}
	}
	
	void Update() {
	}
	
	/// <summary>
	/// Fills one row. The player's own row gets a tinted background and no send buttons, and only
	/// other players' rows run UpdateSendHeartButton.
	/// </summary>
	public void initItem(int _rank , Texture2D _photo_texture , string _photo_url , string _name , int _score , string _id) {
		if (_id.Equals(SceneSingleton<BuddyManager>.Instance.Me().id)) {
			if(objectSendButton != null) {
				objectSendButton.SetActive(false);
			}
			if(objectSendButtonOff != null) {
				objectSendButtonOff.SetActive(false);
			}
			spriteBg.color = new Color(1.0f,240f/255f,131f/255f);
		} else {
			spriteBg.color = Color.white;
		}

		id = _id;
		labelRank.text = _rank.ToString();
		labelName.text = _name;
		labelScore.text = _score.ToString();


		// Photo priority: an already loaded texture first, then a download. For the download, the
		// Facebook cache's photo URL replaces the given one when cached data exists. An empty URL
		// with no texture leaves the photo as it was.
		if (_photo_texture != null) {
			Utility.SafeSetTexture(ref texturePhoto , _photo_texture);
		}
		else if(!_photo_url.Equals(string.Empty))
		{			
			string photoUrl = _photo_url;
			FacebookUserDataForCache cacheData = FacebookManager.Instance.getCacheData(_id);
			if(cacheData != null) {
				photoUrl = cacheData.fbphoto;
			}
			SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(photoUrl , onDownloadImage);
		}

		if (!_id.Equals(SceneSingleton<BuddyManager>.Instance.Me().id)) {
			UpdateSendHeartButton();
		}
	}

	
	/// <summary>
	/// Download callback from WebTextureCacheManager. If the photo widget is not assigned it only
	/// logs a warning.
	/// </summary>
	protected void onDownloadImage(Texture2D texture) {	
		if (texturePhoto != null) {
			Utility.SafeSetTexture(ref texturePhoto , texture);
		} else {
			Debug.LogWarning("Facebook friend texture null!!");
		}
	}

	/// <summary>
	/// Posts the send-heart notification before opening the Facebook request dialog. An id of "a,b"
	/// would become two recipients.
	/// </summary>
	public void SendHeartButtonClicked() {
		Debug.Log("SendHeart Requset to ["+id+":"+labelName.text+"]");
			
		string title = Localization.Get("fb_request_send_title");
		string message = Localization.Get("fb_request_send_desc");
		string[] to = id.Split(",".ToCharArray());
		
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.StageRankItemSell_SendHeart);
		Facebook.Unity.FB.AppRequest(
			message: message,
			to: to,
			title: title,
			callback: FacebookAppRequsetCallback
			);
		
		
	}
	
	/// <summary>
	/// Error and cancel results only build a response string. On success the recipient ids are
	/// collected without duplicates, and if any remain one MT_RECV_HEART mail goes to all of them.
	/// handleParseSendMail closes the loading panel that opens here.
	/// </summary>
	protected void FacebookAppRequsetCallback(Facebook.Unity.IAppRequestResult result) {
		
		string responseString;
		if (!string.IsNullOrEmpty(result.Error)) {
			responseString = "Error Response:\n" + result.Error;
		} else if (result.Cancelled) {
			responseString = "Empty Response\n";
		} else {
			responseString = "Success Response:\n" + result.RawResult;
			
			List<string> sendLifeIds = new List<string>();
			foreach(string to_id in result.To){				
				Debug.Log("to ::::"+to_id);
				if(!sendLifeIds.Contains(to_id)) {
					sendLifeIds.Add (to_id);
				}
			}
			
			if(sendLifeIds.Count > 0){
				LoadingPanel.Show();
				LoadingPanel.Status(Localization.Get("loading"));
				
				SceneSingleton<NetworkHandler>.Instance.sendMail(sendLifeIds , MessageData.EMessageType.MT_RECV_HEART ,-1, handleParseSendMail);
			}
		}
		
		
	}
	
	/// <summary>
	/// A successful send refreshes the button so the new cooldown shows. The loading panel is
	/// hidden whether the send succeeded or failed.
	/// </summary>
	private void handleParseSendMail(NetworkResult t)
	{
		bool sendSuccess = false;
		sendSuccess = NetworkHandlerCallback.onSendMail (t);
		if (sendSuccess) {
			Debug.Log("success SendMail");
			UpdateSendHeartButton();
		} else {
			Debug.Log ("error SendMail");
		}			
		
		LoadingPanel.Hide ();
	}
	
	/// <summary>
	/// Cooldown is 30*60 = 1800 s from buddy.last_send_dt on the server clock. Example: 1000 s
	/// elapsed gives remainTime 800, so minutes = (800/60) % 60 = 13.3, shown as "13 min". Past
	/// 1800 s remainTime goes negative and the active button returns.
	/// </summary>
	private void UpdateSendHeartButton() {

		if(objectSendButton != null && objectSendButtonOff != null) {
			Buddy buddy = SceneSingleton<BuddyManager>.Instance.FindBuddy(id);
			if(buddy != null) {
				double betweenTime = Singleton<ServerTimeManager>.Instance.serverTime - buddy.last_send_dt;
				double remainTime = 30*60 - betweenTime;
				if(remainTime < 0) {
					objectSendButton.gameObject.SetActive(true);
					objectSendButtonOff.gameObject.SetActive(false);
				} else {
					objectSendButton.gameObject.SetActive(false);
					objectSendButtonOff.gameObject.SetActive(true);
					
					double hours = remainTime/3600.0;
					double minutes = (remainTime/60) % 60.0;
					int remainHours = (int)hours;
					int remainMinutes = (int)minutes ;
					// Under one minute left, hours and minutes both truncate to 0, so the label
					// shows "1 min" instead of "0 min".
					if(remainHours == 0 && remainMinutes == 0) {
						remainMinutes = 1;
					}
					labelRemainTime.text = remainMinutes + " min";
				}			
			} else {
				objectSendButton.gameObject.SetActive(false);
				objectSendButtonOff.gameObject.SetActive(true);
				
				SendLifeWait();
				Invoke( new Action(UpdateSendHeartButton).Method.Name, 0.1f );
			}
		}
	}
	
	private int sendlifedisplaycount = 0;
	/// <summary>
	/// Steps the dot through three positions, one per poll. The counter wraps 0, 1, 2, 0.
	/// </summary>
	private void SendLifeWait()
	{
		if(sendlifedisplaycount == 0)
			labelRemainTime.text = ".    ";	
		else if(sendlifedisplaycount == 1)
			labelRemainTime.text = "  .  ";
		else if(sendlifedisplaycount == 2)
			labelRemainTime.text = "    .";
		
		sendlifedisplaycount++;
		if(sendlifedisplaycount == 3) sendlifedisplaycount = 0;
	}
}
#endregion CLASS StageRankItemCell 

public class StageRankPopup : PopupBottomAppear {
	
	#region Fields
	
	public UISprite popupBg;
	public UILabel buttonLabel;
	
	public UIGrid grid;
	public GameObject rankItem;
	
	public GameObject objectFacebook;
	public GameObject objectScrollview;
	public GameObject loadObject;
	/// <summary>
	/// Created in InitPopup. SetStageIndex, the login handler and InitItem all assume it exists.
	/// </summary>
	private List<Buddy> _listRank;
	public GameObject objectNoFriends;
	/// <summary>
	/// Stays -1 until SetStageIndex runs. The login handler queries the cache and server with
	/// whatever value is here.
	/// </summary>
	private int _stage = -1;
	private UIScrollView scrollView = null;
	#endregion
	
	#region Operation
	protected void Awake ()
	{
		base.Awake ();
		scrollView = objectScrollview.GetComponent<UIScrollView>();
	}
	
	public override bool IsSubPopup
	{
		get
		{
			return true;
		}
	}

	private void Start()
	{

	}
	
	/// <summary>
	/// Re-lays out the rows and scrolls back to the top each time the popup is shown again.
	/// </summary>
	void OnEnable() {
		grid.Reposition();
		scrollView.ResetPosition();
	}
	
	
	
	/// <summary>
	/// Unregisters the three observers added in InitPopup. The null check skips this when no
	/// NotificationCenter instance exists.
	/// </summary>
	void OnDestroy () 
	{
		loadObject = null;
		if (SceneSingleton<NotificationCenter>.Instance != null)	{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(this.OnFacebookConnected);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(this.OnFacebookDisconnected);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(this.OnNetworkHandler_LoginCompleted);
		}
	}
	
	/// <summary>
	/// Shows the connect prompt or the rank scroll view, depending on Facebook login. Rows are only
	/// filled later by SetStageIndex or the login notification.
	/// </summary>
	protected override void InitPopup()
	{
		_listRank = new List<Buddy> ();

		if(FacebookManager.Instance.IsLogin()) {
			objectFacebook.SetActive(false);
			objectScrollview.SetActive(true);
			objectNoFriends.SetActive(false);
		} else {
			objectFacebook.SetActive(true);
			objectScrollview.SetActive(true);
			objectScrollview.SetActive(false);
			objectNoFriends.SetActive(false);
		}
		
		// Set before base.InitPopup so the base setup sees the sound disabled.
		this.playAppearSound = false;
		base.InitPopup();
		SceneSingleton<NotificationCenter>.Instance.AddObserver(this.OnFacebookConnected, Message.FacebookConnected);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(this.OnFacebookDisconnected, Message.FacebookDisconnected);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(this.OnNetworkHandler_LoginCompleted, Message.NetworkHandler_LoginCompleted);
		
		MapData mapData = GameStatusManager.Instance.CurrentMapData;
		
		
	}
	
	/// <summary>
	/// Builds rows from the sorted _listRank. Only entries with Facebook cache data, or whose id
	/// equals the player's own Facebook id, get a row.
	/// </summary>
	private void InitItem() {

		if(grid == null) {
			CGLog.Warning("grid object is not assign.");
			return;
		}

		_listRank.Sort(new IBuddySort.Sort_Buddy_Score());
		
		// Only shown rows increase rank. Skipped buddies leave no gaps, so three shown entries are
		// ranked 1, 2, 3.
		int rank = 1;
		foreach(Buddy buddy in _listRank) {
			if(FacebookManager.Instance.getCacheData(buddy.id) != null || buddy.id.Equals(FacebookManager.Instance.fb_id)) {
				GameObject obj = Instantiate(rankItem, new Vector3(0f, 0f, 1f), Quaternion.identity) as GameObject;
				obj.transform.parent = grid.transform;
				// Position and scale are reset after parenting, so the row starts at the grid
				// origin with unit scale before Reposition lays it out.
				obj.transform.position = new Vector3(0f, 0f, 0f);
				obj.transform.localScale = new Vector3(1f,1f,1f);
				StageRankItemCell item = obj.GetComponent<StageRankItemCell>();
				item.initItem(rank++ , buddy.photo_texture , buddy.photo_url , buddy.name , buddy.total_star_count , buddy.id );
			}
		}
		
		grid.Reposition();

		if(_listRank.Count == 0) {
			objectNoFriends.SetActive(false);
		} else {
			objectNoFriends.SetActive(false);
		}
		
		grid.Reposition();
		scrollView.ResetPosition();
	}
	
	/// <summary>
	/// Only acts when logged in to Facebook. A cache hit fills rows at once. A miss shows the
	/// loader and waits for handleParseSelectStageScores.
	/// </summary>
	public void SetStageIndex(int stage) {
		_stage = stage;
		if(FacebookManager.Instance.IsLogin()) {
			List<Buddy> cacheListRank = UserDataManager.Instance.getStageRankCache(_stage);
			if(cacheListRank != null) {
				Buddy me = SceneSingleton<BuddyManager>.Instance.Me();
				bool check = false;
				
				foreach(Buddy buddy in cacheListRank){
					
					if(me!=null)
					{
						if(me.id.Equals(buddy.id))
						{
							// The cached Buddy object itself gets the local max score, so the
							// cache also holds the updated score.
							int tempScore = UserDataManager.Instance.maxScore(_stage);
							buddy.total_star_count = tempScore;
							check = true;
						}
					}

					
					_listRank.Add(buddy);
				}

				// The player was not in the cached list, so a separate entry with their max score
				// is appended.
				if(!check) AddMe(_stage, me, _listRank);
				InitItem();
			} else {
				loadObject.SetActive(true);
				SceneSingleton<NetworkHandler>.Instance.selectStageScores(_stage, delegate(NetworkResult t) {
					handleParseSelectStageScores(t);
				});
			}
		}
	}
	
	
	//--------------------------
	public override void MoveIn()
	{
		float scalefactor = Utility.WindowScaleFactor;
		scalefactor = 1.0f;

		this.popupObject.transform.localScale = new Vector3(scalefactor , scalefactor , scalefactor);
		
		this.popupAppearPos = this.popupObject.transform.localPosition;
		
		Vector2 windowSize = Utility.WindowSize;
		// Bottom-aligns the popup. Example: window height 1280, popupHeight 600, scale 1 gives y =
		// -(1280-600)/2 = -340.
		this.popupAppearPos = new Vector3(this.popupObject.transform.localPosition.x, -1f * (windowSize.y - this.popupHeight * scalefactor) / 2f, this.popupObject.transform.localPosition.z);
		this.popupDisappearPos = this.popupAppearPos;
		// The hidden position is 400 units below the shown one. The start position also mirrors x.
		this.popupDisappearPos.y -= 400.0f;
		
		Vector3 temp = this.popupDisappearPos;
		temp.x *= -1;
		
		this.popupObject.transform.localPosition = temp;

		this.moveInDelayTime = 1.0f;
		base.MoveIn();
	}
	
	#endregion
	
	/// <summary>
	/// Appends a new Buddy built from the player's fields and the stage's local max score. The
	/// player's Buddy object is left unmodified. A null me is fetched from BuddyManager.
	/// </summary>
	private void AddMe(int _stage , Buddy me , List<Buddy> _listRank) {
		if(me == null) me = SceneSingleton<BuddyManager>.Instance.Me();
		int tempScore = UserDataManager.Instance.maxScore(_stage);
		Buddy tempBuddy = new Buddy(me.buddy_type , me.id , me.name, me.photo_url, 
		                                                                        me.photo_texture ,
		                                                                         tempScore , 
		                                                                         -1 , 
		                                                                         true ,
		                                                                         0.0f ,
		                                                                         -1);
		_listRank.Add(tempBuddy);
	}
	
	/// <summary>
	/// Makes the slide-in take one second.
	/// </summary>
	protected override void MoveInAnimation() {
		this.moveTime = 1.0f;
		base.MoveInAnimation();
	}
	
	
	
	#region UI_Event
	
	/// <summary>
	/// Toggles the Facebook session. The rows change through the connect, disconnect and login
	/// notifications, not here.
	/// </summary>
	public void facebookButtonClicked()
	{
		if(FacebookManager.Instance.IsLogin()){
			FacebookManager.Instance.Logout();
		} else {
			FacebookManager.Instance.Login();
		}		
	}
	
	/// <summary>
	/// The flag is set before posting, so listeners see it when they handle the message.
	/// </summary>
	public void OnInviteFriendButtonClicked()
	{
		UserDataManager.Instance.canShowInviteFriendsPopup = true;
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.StageRankPopup_InviteFriendButton_Clicked);
	}
	
	public void okButtonClicked()
	{
		MoveOut(true);
	}
	
	public void closeButtonClicked() 
	{
		this.MoveOut(true);
	}
	#endregion
	
	#region NotificationHandlers
	
	/// <summary>
	/// Reads a bool "result" from userInfo. Only a true result switches from the connect prompt to
	/// the list.
	/// </summary>
	protected void OnFacebookConnected(Notification notification)
	{
		bool result = (bool)notification.userInfo["result"];	
		if(result){
			buttonLabel.text = "Disconnect";
			objectFacebook.SetActive(false);
			objectScrollview.SetActive(true);
		}
	}
	
	/// <summary>
	/// Destroys every row, removing each one from the grid before destroying it.
	/// </summary>
	protected void OnFacebookDisconnected(Notification notification)
	{
		buttonLabel.text = "Connect";
		
		foreach(Transform item in grid.GetChildList()) {
			grid.RemoveChild(item);
			NGUITools.Destroy(item.gameObject);
		}
		
	}
	
	/// <summary>
	/// Rebuilds the list for _stage after login. It clears old rows first so they are not
	/// duplicated, then follows the same cache-or-request path as SetStageIndex.
	/// </summary>
	protected void OnNetworkHandler_LoginCompleted(Notification notification)
	{
		if(FacebookManager.Instance.IsLogin()) {
			_listRank.Clear();
			foreach(Transform item in grid.GetChildList()) {
				grid.RemoveChild(item);
				NGUITools.Destroy(item.gameObject);
			}
			List<Buddy> cacheListRank = UserDataManager.Instance.getStageRankCache(_stage);
			if(cacheListRank != null) {
				Buddy me = SceneSingleton<BuddyManager>.Instance.Me();
				bool check = false;
				
				foreach(Buddy buddy in cacheListRank){
					
					if(me!=null)
					{
						if(me.id.Equals(buddy.id))
						{
							int tempScore = UserDataManager.Instance.maxScore(_stage);
							buddy.total_star_count = tempScore;
							check = true;
						}
					}

					_listRank.Add(buddy);
				}

				if(!check) AddMe(_stage, me, _listRank);
				InitItem();
			} else {
				loadObject.SetActive(true);
				SceneSingleton<NetworkHandler>.Instance.selectStageScores(_stage, delegate(NetworkResult t) {
					handleParseSelectStageScores(t);
				});
			}
		}
	}
	
	/// <summary>
	/// Checks for an isMe entry in the old list before clearing it. It replaces the list with the
	/// server result and calls AddMe only when no such entry existed.
	/// </summary>
	private void handleParseSelectStageScores(NetworkResult t) {
		List<Buddy> tempList = null;
		tempList = NetworkHandlerCallback.onSelectStageScores(t);	
		
		
		Buddy me = null;
		foreach(Buddy buddy in _listRank) {
			if (buddy.isMe) {
				me = buddy;
				break;
			}
		}
		_listRank.Clear();
		
		_listRank.AddRange(tempList);
		
		int tempScore = UserDataManager.Instance.maxScore(_stage);

		if(me == null) {
			AddMe(_stage, me, _listRank);
		}
		
		// Caches the server list itself. The entry that AddMe appended lives only in _listRank.
		UserDataManager.Instance.setStageRankCache(_stage , tempList);
		
		InitItem();
		
		if(loadObject != null) {
			loadObject.SetActive(false);
		}
	}
	


	#endregion


}
