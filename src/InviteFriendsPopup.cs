/*
 * Lists Facebook friends in a grid of multi-slot cells and sends them app requests, either invites
 * or asks for hearts, in batches of at most 50 ids. InitPopup subscribes to Facebook
 * notifications, then either loads friends or shows the connect panel. Missing friend lists are
 * requested from FacebookManager, and the loaded notifications rebuild the grid through initItem.
 * initItem fills FacebookManager's shared selected-id list, which SendInvite pages through with
 * selectedPageIndex. Each successful request callback, or the mail send for asks, advances the
 * page and sends the next batch.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class InviteFriendsPopup : PopupNormalBig {
	public enum ACTION_TYPE
	{
		TYPE_INVITE,
		TYPE_ASK,
	}
	/// <summary>
	/// Chooses the labels, the lists shown and what follows a successful request. It is read when
	/// friends load, so changing it later does not relabel the popup.
	/// </summary>
	public ACTION_TYPE action_type = ACTION_TYPE.TYPE_INVITE;
	public UILabel lableTitle;
	public UILabel labelButton;
	
	public UIGrid grid;
	public GameObject inviteFriendsCellSample;
	
	public UISprite spriteSelectAllCheck;     
	public UISprite spriteSelectWickedFriendsCheck;     
	public GameObject objectWickedFriends;     

	private bool selectAll = true;
	/// <summary>
	/// When true in ask mode, only FacebookFriendsList is shown; otherwise invitable friends are
	/// appended after the friends.
	/// </summary>
	private bool selectWickedFriends = false;
	public GameObject objectNoFriends;
	public GameObject objectLoading;
	public GameObject objectContent;
	public GameObject objectFacebook;

	/// <summary>
	/// Batch number for SendInvite: batch n starts at selected id n*50. It is only ever incremented
	/// here, so a later send continues from the last batch reached.
	/// </summary>
	private int selectedPageIndex = 0;
	
	
	protected override void InitPopup() {
		base.InitPopup();
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookConnected, Message.FacebookConnected);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookDisconnected, Message.FacebookDisconnected);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookFriendsLoaded, Message.FacebookFriendsLoaded);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookInvitableFriendsLoaded, Message.FacebookInvitableFriendsLoaded);
		
		if(FacebookManager.Instance.IsLogin()){
			LoadFacebookFriends();
		}else{
			if(objectContent){
				objectContent.SetActive(false);
			}
			if(objectFacebook){
				objectFacebook.SetActive(true);
			}
			objectNoFriends.SetActive(false);
		}
	}
	
	void OnDestroy()
	{
		if( SceneSingleton<WebTextureCacheManager>.Instance != null )
		{
			SceneSingleton<WebTextureCacheManager>.Instance.RemoveWaitingJob();
		}
		
		if(SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookConnected);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookDisconnected);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookFriendsLoaded);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookInvitableFriendsLoaded);
		}
	}

	void LoadFacebookFriends(){
		if(objectContent!=null){
			objectContent.SetActive(true);
		}
		if(objectFacebook!=null){
			objectFacebook.SetActive(false);
		}
		objectNoFriends.SetActive(false);
		
		selectAll = true;
		spriteSelectAllCheck.gameObject.SetActive(selectAll);

		// Invite mode needs only the invitable list. Ask mode needs both: it fetches the invitable
		// list first and the friends list afterwards, and the loading object stays on until a
		// loaded handler hides it.
		if(action_type == ACTION_TYPE.TYPE_INVITE){
			lableTitle.text = Localization.Get("invite_friends");
			labelButton.text = Localization.Get("invite");
			objectWickedFriends.SetActive(false);
			
			// Facebook friends
			if(FacebookManager.Instance.InvitableFacebookFriendsList.Count==0){
				objectLoading.SetActive(true);
				FacebookManager.Instance.RequestInvitableFBFriends();
			}else{
				// With the data already cached, the grid build is deferred 0.1 seconds through
				// Invoke instead of running inline.
				Invoke("initItem", 0.1f);
			}
		}else if( action_type == ACTION_TYPE.TYPE_ASK ){
			lableTitle.text = Localization.Get("ask_friends");
			labelButton.text = Localization.Get("ask");
			objectWickedFriends.SetActive(true);

			// Facebook friends
			if(FacebookManager.Instance.InvitableFacebookFriendsList.Count==0){
				objectLoading.SetActive(true);
				FacebookManager.Instance.RequestInvitableFBFriends();
			}else if(FacebookManager.Instance.FacebookFriendsList.Count==0){
				objectLoading.SetActive(true);
				FacebookManager.Instance.RequestFBFriends();
			}else{
				Invoke("initItem", 0.1f);
			}
		}
	}
	
	public void okButtonClicked ()
	{
		MoveOut (true);
	}
	public void closeButtonClicked ()
	{
		MoveOut (true);
	}


	void initItem(){

		if(FacebookManager.Instance.IsLogin()==false){
			return;
		}
		
		if( grid == null )
		{
			CGLog.Warning("grid object is not assign.");
			return;
		}
		
        // An empty result shows the no-friends object and returns before the selection list is
        // cleared, so the previous selection is kept.
        List<Buddy> buddyList = new List<Buddy>();
		
		if(action_type == ACTION_TYPE.TYPE_INVITE)
		{
			buddyList.AddRange(FacebookManager.Instance.InvitableFacebookFriendsList);
		}
		else if( action_type == ACTION_TYPE.TYPE_ASK)
		{
			buddyList.AddRange(FacebookManager.Instance.FacebookFriendsList);
			if (!selectWickedFriends) {buddyList.AddRange(FacebookManager.Instance.InvitableFacebookFriendsList);}
		}
		
		if (buddyList.Count == 0) {
			objectNoFriends.SetActive(true);
			return;
		} else {
			objectNoFriends.SetActive(false);
		}


        // The shared selection is rebuilt from scratch. It holds only ids shown in this grid, and
        // only when selectAll is true.
        FacebookManager.Instance._listSelectedFbFriendId.Clear();

		int nSize = buddyList.Count;
		// At most 100 friends can start a cell. Each cell takes as many buddies as it has slots,
		// so i jumps by the slot count. The inner loop is bounded by the full list: with 3 slots
		// and 150 buddies, the last cell starts at 99 and holds indices 99 to 101.
		nSize = Mathf.Min(nSize, 100);
		
		for (int i = 0; i < nSize;)
		{
            Buddy buddy = buddyList[i];

			GameObject inviteItem = Instantiate(inviteFriendsCellSample, new Vector3(0, 0, 1), Quaternion.identity) as GameObject;
			
			inviteItem.transform.parent = grid.transform;
			inviteItem.transform.position = new Vector3(0,0,0);
			inviteItem.transform.localScale = new Vector3(1,1,1);
			
			InviteFriendsCell inviteFriendsCell = inviteItem.GetComponent<InviteFriendsCell>();
			
			int subitemSize = inviteFriendsCell.innerItem.Length;
			
			for (int subIndex = 0; (subIndex < subitemSize) && (i+subIndex < buddyList.Count); subIndex++) {
				Buddy subBuddy = buddyList[i+subIndex];
				
				if(selectAll){
					FacebookManager.Instance._listSelectedFbFriendId.Add(subBuddy.id);
				}
				
				inviteFriendsCell.InsertItem(subBuddy.photo_texture, subBuddy.photo_url, subBuddy.name, subBuddy.id, subIndex);
			}
			i = i + subitemSize;
		}
		// Repositions once, after all cells are parented, so the grid lays them out together.
		grid.Reposition();
		
		objectLoading.SetActive(false);
	}

	#region notification
	protected void OnFacebookConnected(Notification notification)
	{
		bool result = (bool)notification.userInfo["result"];
		if(result){
			if(FacebookManager.Instance.IsLogin()){
				LoadFacebookFriends();
			}else{
				if(objectContent){
					objectContent.SetActive(false);
				}
				if(objectFacebook){
					objectFacebook.SetActive(true);
				}
				objectNoFriends.SetActive(false);
			}
		}
	}
	protected void OnFacebookDisconnected(Notification notification)
	{
		//페이스북 세션이 invalidate 되면 친구 목록을 준비해야 함.
		foreach( Transform child in grid.GetChildList() )
		{
			grid.RemoveChild(child);
			NGUITools.Destroy(child.gameObject);
		}
		// initItem returns early when not logged in, so after a disconnect the grid stays empty.
		initItem();

	}
	protected void OnFacebookInvitableFriendsLoaded(Notification notification)
	{
		Debug.Log ("[InviteFriendsPopup] OnFacebookInvitableFriendsLoaded");
		foreach( Transform child in grid.GetChildList() )
		{
			grid.RemoveChild(child);
			NGUITools.Destroy(child.gameObject);
		}
		// Ask mode still needs the friends list. If it is empty, the loading object stays on and
		// OnFacebookFriendsLoaded builds the grid once the list arrives.
		if(action_type == ACTION_TYPE.TYPE_ASK ){
			if(FacebookManager.Instance.FacebookFriendsList.Count==0){
				FacebookManager.Instance.RequestFBFriends();
			}else{
				objectLoading.SetActive(false);
				initItem();
			}
		}else{
			objectLoading.SetActive(false);
			initItem();
		}
	}
	protected void OnFacebookFriendsLoaded(Notification notification)
	{
		foreach( Transform child in grid.GetChildList() )
		{
			grid.RemoveChild(child);
			NGUITools.Destroy(child.gameObject);
		}

		objectLoading.SetActive(false);
		initItem();
	}

	#endregion

	public void SendInvite ()
	{
		string actionTitle = string.Empty;
		string actionMeaasge = string.Empty;

		if (action_type == ACTION_TYPE.TYPE_INVITE)
		{
			actionTitle = Localization.Get ("fb_request_invite_title");
			actionMeaasge = Localization.Get ("fb_request_invite_desc");
		}
		else if (action_type == ACTION_TYPE.TYPE_ASK)
		{
			actionTitle = Localization.Get ("fb_request_ask_title");
			actionMeaasge = Localization.Get ("fb_request_ask_desc");
		}
		// Batch arithmetic with 120 selected ids: batch 0 sends ids 0-49 and batch 1 sends 50-99.
		// Batch 2 sends the remaining 20, ids 100-119. Batch 3 returns here because 120 <= 150.
		if (FacebookManager.Instance._listSelectedFbFriendId.Count <= selectedPageIndex * 50)
		{
			return;
		}

        List<string> toIdList = null;
        if (FacebookManager.Instance._listSelectedFbFriendId.Count - selectedPageIndex * 50 > 50)
        {
            toIdList = FacebookManager.Instance._listSelectedFbFriendId.GetRange(selectedPageIndex * 50, 50);
        }
        else
        {
            toIdList = FacebookManager.Instance._listSelectedFbFriendId.GetRange(selectedPageIndex * 50, FacebookManager.Instance._listSelectedFbFriendId.Count - selectedPageIndex * 50);
        }

		if( toIdList == null || toIdList.Count == 0 )
		{
			return;
		}
        string[] toIdArray = toIdList.ToArray();
		
		Dictionary<string, object> dic = new Dictionary<string, object> (); 
		// Observers receive the size of this batch before the request is made.
		dic.Add("count", toIdArray.Length);
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.InviteFriendPopup_SendInvite, dic);
        
		FB.AppRequest (actionMeaasge, toIdArray, null, null, null, string.Empty, actionTitle, FacebookAppRequsetCallback);
	}
	protected void FacebookAppRequsetCallback (IAppRequestResult result) 
	{
		string resultString;
		if (!string.IsNullOrEmpty(result.Error))
		{
			resultString = "Error Response:\n" + result.Error;
		}else if (!result.Cancelled)
		{
			resultString = "Success Response:\n" + result.RawResult;

            var listTarget = new List<string>();
            // Recipients are deduplicated, and any recipient at all triggers the next step.
            // Invites advance the batch and send again. Asks first send heart-request mail, and
            // advance only when handleParseSendMail reports success.
            foreach( string toFriendId in result.To )
            {
                Debug.Log("to ::::" + toFriendId);
                if( listTarget.Contains(toFriendId) == false ) 
                    listTarget.Add(toFriendId);
            }
						
			if( listTarget.Count > 0 ){
				if (action_type == ACTION_TYPE.TYPE_INVITE)
				{
					selectedPageIndex++;
					SendInvite ();
				}
				else if( action_type == ACTION_TYPE.TYPE_ASK )
				{
					objectLoading.SetActive(true);
					SceneSingleton<NetworkHandler>.Instance.sendMail(listTarget, MessageData.EMessageType.MT_REQ_HEART, -1, handleParseSendMail);
				}
			}
		}else{
			resultString = "Empty Response\n";
		}
		
		// MoveOut is reached on every result, including errors and cancels.
		MoveOut (true);
	}

	public void ClickSelectAllButton ()
	{	
		selectAll = !selectAll;
		spriteSelectAllCheck.gameObject.SetActive(selectAll);

		// The selection change is broadcast after 0.1 seconds through a pooled Notification. This
		// method does not edit the selected-id list itself.
		Notification noti = Pool<Notification>.Instantiate();
		noti.message = Message.FriendsItemSelected;
		noti.userInfo.Add("selected", selectAll);
		SceneSingleton<NotificationCenter>.Instance.PostNotification(noti, 0.1f);
	}
	
	public void ClickWickedFriendsButton()
	{
		selectWickedFriends = !selectWickedFriends;
		spriteSelectWickedFriendsCheck.gameObject.SetActive (selectWickedFriends);
		
		foreach( Transform child in grid.GetChildList() )
		{
			grid.RemoveChild(child);
			NGUITools.Destroy(child.gameObject);
		}
		
		// The rebuild resets selectAll to true, so initItem reselects every listed friend.
		selectAll = true;
		spriteSelectAllCheck.gameObject.SetActive(selectAll);
		
		//refresh		
		initItem();
	}
	
	public void CloseButtonClicked()
	{
		MoveOut (true);
	}

	#region parse
	void handleParseSendMail(NetworkResult t){
		bool result = false;
		// Only a successful send advances to the next batch. The loading object is hidden in both
		// cases.
		result = NetworkHandlerCallback.onSendMail(t);
		
		if(result==true){
			Debug.Log("[PARSE] success SendMail");
			selectedPageIndex++;
			SendInvite ();
		}else{
			Debug.Log("[PARSE] error SendMail");
		}
		
		
		objectLoading.SetActive(false);
	}
	#endregion
}
