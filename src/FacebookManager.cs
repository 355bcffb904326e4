/*
 * Wraps the Facebook Unity SDK as a lazily created singleton that handles initialization, login,
 * the player's own profile, paged friend and invitable-friend lists, and Open Graph sharing. Every
 * request is asynchronous, and each callback reports to the rest of the game by sending a pooled
 * Notification whose userInfo carries a "result" flag and, for friend lists, a "list". Login leads
 * to RequestFBUserData, which stores the player's id, name and photo and adds or updates the
 * matching Facebook buddy. Friend callbacks keep requesting further pages and notify only once
 * paging ends, and ShareLink stores its arguments in fields when it must first ask for publish
 * permission.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Immutable id, name and photo URL of a friend, kept in FacebookManager's caches and keyed by id.
/// </summary>
public class FacebookUserDataForCache
{
	private string mFbid;
	private string mFbname;
	private string mFbphoto;

	public FacebookUserDataForCache(string _fbid, string _fbname, string _fbphoto) {
		mFbid = _fbid;
		mFbname = _fbname;
		mFbphoto = _fbphoto;
	}
	
	public string fbid
	{
		get{
			return mFbid;
		}
	}
	
	public string fbname
	{
		get{
			return mFbname;
		}
	}
	
	public string fbphoto
	{
		get{
			return mFbphoto;
		}
	}
}


public class FacebookManager 
{
	private string _fb_name;
	private string _fb_photo_url;
	private string _fb_id;
	private string _fb_accessToken;
	/// <summary>
	/// Created in Init, so Init must run before Logout, RequestFBFriends or getCacheData touch it;
	/// it is filled by CallbackFriends and cleared whenever the friend list restarts.
	/// </summary>
	private Dictionary<string, FacebookUserDataForCache> caches;
	/// <summary>
	/// Arguments held by ShareLink while publish permission is requested, which
	/// PermissionAuthCallback reads back to make the post.
	/// </summary>
	private string _og_action;
	private string _og_object;
	private string _title;
	private string _desc;
	private string _image_url;
	
	List<Buddy> _listFbFriend = new List<Buddy>();
	List<Buddy> _listInvitableFbFriend = new List<Buddy>();
	/// <summary>
	/// Cleared by Logout along with the friend lists and caches.
	/// </summary>
	public List<string> _listSelectedFbFriendId = new List<string>();
	
	/// <summary>
	/// Created on first access with new, so one shared instance exists per run; it is a plain
	/// class, not a MonoBehaviour.
	/// </summary>
	public static FacebookManager Instance {
		get {
			if (__instance == null) {
				__instance = new FacebookManager();
				if (__instance == null) {
					Debug.LogError("Failed to make FBManager");
				}
			}
			return __instance;
		}
	}
	
	private static FacebookManager __instance = null;
	
	public void Init()
	{
		Debug.Log("FBManager::Init");
		// Each call replaces the cache with a new empty dictionary.
		caches = new Dictionary<string, FacebookUserDataForCache>();
		
		if(!FB.IsInitialized) {
			Debug.Log("FBManager:: FB.IsInitialized is false");
			FB.Init(this.OnInitComplete);
		}
		else {
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
			Debug.Log("FBManager:: FB.IsInitialized is true");
		}
	}
	
	private void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		
		if (FB.IsInitialized) {
			// Signal an app activation App Event
			FB.ActivateApp();
			
			// When a session has already been restored, the profile is fetched right away behind
			// the loading panel instead of waiting for Login.
			if (FB.IsLoggedIn) {
				LoadingPanel.Show();				
				this.RequestFBUserData();				
			}
			else {
				// FB Login should be result directly
			}
		}
	}
	
	public bool IsLogin() {
		return FB.IsLoggedIn;
	}
	
	public bool Login()
	{
		if(!FB.IsInitialized) {
			Debug.Log("Facebook is not initialized");
			return false;
		}
		
		if (!FB.IsLoggedIn) {
			FB.LogInWithReadPermissions(new List<string>(){"public_profile", "email","user_friends"}, this.AuthCallback);
		}
		// True only means the SDK is initialized; when the player is already logged in, no dialog
		// opens and AuthCallback does not run.
		return true;
	}
	
	private void AuthCallback(ILoginResult result)
	{		
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = Message.FacebookConnected;
		
		if(result == null) {
			notification.userInfo.Add("result", false);
			Debug.Log("[FB] Null Response");
		}
		else if (!string.IsNullOrEmpty(result.Error)) {
			notification.userInfo.Add("result", false);
			Debug.Log("[FB] Error Response:" + result.Error);
		}
		else if (result.Cancelled) {
			notification.userInfo.Add("result", false);
			Debug.Log("[FB] Cancelled Response:" + result.RawResult);
		}
		else if (!string.IsNullOrEmpty(result.RawResult)) {

			// A non-empty raw response still counts as a failure unless the SDK reports a
			// logged-in session.
			if(FB.IsLoggedIn) {
				Debug.Log("[FB] Login was successful!");
				notification.userInfo.Add("result", true);
				
				_fb_accessToken = AccessToken.CurrentAccessToken.TokenString;
				
				// The profile request starts before the connected notification goes out; its own
				// outcome arrives later as FacebookMyInfoLoaded.
				RequestFBUserData();
			}
			else {
				Debug.Log("[FB] User cancelled login");
				notification.userInfo.Add("result", false);
			}
		}
		else {
			notification.userInfo.Add("result", false);
			Debug.Log("[FB] Empty Response");
		}
		
		// Every branch above sets "result", so listeners always find that key.
		NotificationCenter.Instance.PostNotification(notification,0.1F);
	}

	public void Logout()
	{		
		// The local lists are cleared even when the SDK is not initialized; logout, buddy removal
		// and the disconnect notification happen only when it is.
		_listFbFriend.Clear();
		caches.Clear();
		_listInvitableFbFriend.Clear();
		_listSelectedFbFriendId.Clear();
		
		if(!FB.IsInitialized) {
			Debug.Log("Facebook is not initialized");
			return;
		}
		FB.LogOut();
		BuddyManager.Instance.RemoveBuddys(Buddy.BuddyType.TYPE_FACEBOOK);

		NotificationCenter.Instance.SendNotification(Message.FacebookDisconnected);
	}

	public void RequestFBUserData()
	{		
		// The "/" in the localized text becomes a line break, and "(1/9)" marks this step of the
		// loading sequence; friend loading uses steps 6 and 7.
		LoadingPanel.Status(Localization.Get("request_fbuser").Replace("/","\n")+"\n(1/9)");
		
		FB.API("me?fields=name,id,picture", HttpMethod.GET, this.cbFBUserData);
	}
	
	protected void cbFBUserData(IGraphResult result) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = Message.FacebookMyInfoLoaded;
		
		if (!string.IsNullOrEmpty(result.Error)) {
			Debug.Log("Error Response:\n" + result.Error);
			notification.userInfo.Add("result", false);
		}
		else if (!string.IsNullOrEmpty(result.RawResult)) {
			Dictionary<string, object> data = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			// The casts assume the Graph response has name and id strings; picture is optional,
			// and without it photosURL stays empty.
			string name = (string)data["name"];
			string id = (string)data["id"];
			string photosURL = string.Empty;
			
			Debug.Log("name : "+name);
			Debug.Log("id : "+id);
			
			Dictionary<string, object> picture = data["picture"] as Dictionary<string, object>;
			if(picture != null) {
				Dictionary<string, object> pictureData = picture["data"] as Dictionary<string, object>;
				string url = (string)pictureData["url"];
				photosURL = url;
			}
			
			_fb_id = id;
			_fb_name = name;
			_fb_photo_url = photosURL;


			if (BuddyManager.Instance.FindBuddy(id) == null) {
				// A new buddy starts with the player's current star total; an existing one gets
				// its name, photo and star total updated.
				BuddyManager.Instance.AddBuddy(Buddy.BuddyType.TYPE_FACEBOOK, id, name, photosURL, UserDataManager.Instance.TotalStarCount, 0, true, 0, -1);
			}
			else {
				BuddyManager.Instance.UpdateBuddy(id, name, null, photosURL ,UserDataManager.Instance.TotalStarCount);
			}

			
			notification.userInfo.Add("result", true);
		}
		else {
			Debug.Log("Empty Response\n");
			notification.userInfo.Add("result", false);
		}
		
		NotificationCenter.Instance.SendNotification(notification);
	}
	
	public void RequestFBFriends()
	{
		LoadingPanel.Status(Localization.Get("request_fbfriends").Replace("/","\n")+"\n(6/9)");
		
		_listFbFriend.Clear();
		// Clearing here, and not in RequestFBFriendsNext, lets the pages accumulate into one list.
		caches.Clear();

		FB.API("me/friends?fields=name,id,picture",HttpMethod.GET,this.CallbackFriends);
	}
	
	public void RequestFBFriendsNext(int offset)
	{
		// The offset is the number of friends gathered so far: after a first page of 25, the next
		// request asks for 50 starting at 25, and the one after that starts at 75.
		FB.API("me/friends?fields=name,id,picture&limit=50&offset="+offset,HttpMethod.GET,this.CallbackFriends);
	}
	
	protected void CallbackFriends(IGraphResult result) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = Message.FacebookFriendsLoaded;
		
		if (!string.IsNullOrEmpty(result.Error)) {
			Debug.Log("Error Response:\n" + result.Error);
			notification.userInfo.Add("result", false);
		}
		else if (!string.IsNullOrEmpty(result.RawResult)) {
			LoadingPanel.Status(Localization.Get("loading_fbfriends").Replace("/","\n")+"\n(7/9)");

			Debug.Log("Success Response:\n" + result.RawResult);

			Dictionary<string, object> root = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			
			List<object> list = root["data"] as List<object>;
			
			foreach (object oitem in list) {
				Dictionary<string, object> items = (Dictionary<string, object>)oitem;
				string name = (string)items["name"];
				string id = (string)items["id"];
				string photosURL = string.Empty;
				
				Dictionary<string, object> picture = items["picture"] as Dictionary<string, object>;
				if(picture != null) {
					Dictionary<string, object> pictureData = picture["data"] as Dictionary<string, object>;
					string url = (string)pictureData["url"];
					photosURL = url;
				}
				
				_listFbFriend.Add(new Buddy(Buddy.BuddyType.TYPE_FACEBOOK,id, name, photosURL, null, -1, -1, false, 0, -1));
				
				// Mirrors each friend into caches so that getCacheData can look them up by id.
				caches.Add(id,new FacebookUserDataForCache(id, name, photosURL));
			}
			
			if(root.ContainsKey("paging")) {								
				Dictionary<string, object> paging = root["paging"] as Dictionary<string, object>;
				if(paging != null) {
					if(paging.ContainsKey("next")) {
						// An intermediate page returns without sending a notification; only the
						// last page, or a response without paging, reports the full list.
						RequestFBFriendsNext(_listFbFriend.Count);
						return;
					}
					else {					
						notification.userInfo.Add("result", true);
						notification.userInfo.Add("list", _listFbFriend);
					}
				}
				else {
					notification.userInfo.Add("result", true);
					notification.userInfo.Add("list", _listFbFriend);
				}
			}
			else {
				notification.userInfo.Add("result", true);
				notification.userInfo.Add("list", _listFbFriend);
			}
		}
		else {
			Debug.Log("Empty Response\n");
			notification.userInfo.Add("result", false);
		}
		
		NotificationCenter.Instance.SendNotification(notification);
	}

	
	public void RequestUserPicture(string fbid, FacebookDelegate<IGraphResult> callback) {
		// The caller supplies its own callback, so the result bypasses the notification system.
		FB.API(fbid + "/picture?", HttpMethod.GET, callback);
	}

	public void RequestInvitableFBFriends()
	{
		_listInvitableFbFriend.Clear();
		
		FB.API("me/invitable_friends?limit=1000",HttpMethod.GET,this.CallbackInvitableFriends);
	}
	
	public void RequestInvitableFBFriendsNext(string after)
	{
		// Invitable friends are paged by the cursor string from paging.cursors.after rather than
		// by a numeric offset.
		FB.API("me/invitable_friends?pretty=0&limit=1000&after="+after,HttpMethod.GET,this.CallbackInvitableFriends);
	}
	
	protected void CallbackInvitableFriends(IGraphResult result) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = Message.FacebookInvitableFriendsLoaded;
		
		if (!string.IsNullOrEmpty(result.Error)) {
			Debug.Log("[CallbackInvitableFriends] Error Response:\n" + result.Error);
			notification.userInfo.Add("result", false);
		}
		else if (!string.IsNullOrEmpty(result.RawResult)) {
			Dictionary<string, object> root = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			
			List<object> list = root["data"] as List<object>;
			
			foreach (object oitem in list) {
				Dictionary<string, object> items = (Dictionary<string, object>)oitem;
				string name = (string)items["name"];
				string id = (string)items["id"];
				string photosURL = string.Empty;
				
				Dictionary<string, object> picture = items["picture"] as Dictionary<string, object>;
				if(picture != null) {
					Dictionary<string, object> pictureData = picture["data"] as Dictionary<string, object>;
					string url = (string)pictureData["url"];
					photosURL = url;
				}
				
				_listInvitableFbFriend.Add(new Buddy(Buddy.BuddyType.TYPE_FACEBOOK,id, name, photosURL, null, -1, -1, false, 0, -1));
			}
			
			if(root.ContainsKey("paging")) {				
				Dictionary<string, object> paging = root["paging"] as Dictionary<string, object>;
				
				if(paging != null) {					
					if(paging.ContainsKey("next")) {
					
						Dictionary<string, object> cursors = paging["cursors"] as Dictionary<string, object>;
						
						// If next exists but no after cursor does, paging stops and the list
						// gathered so far is reported as a success.
						if(cursors.ContainsKey("after")) {
							string after = (string)cursors["after"];
							RequestInvitableFBFriendsNext(after);
							return;
						}
					}
				}
			}
			
			notification.userInfo.Add("result", true);
			notification.userInfo.Add("list", _listInvitableFbFriend);
		}
		else {
			Debug.Log("Empty Response\n");
			notification.userInfo.Add("result", false);
		}
		
		NotificationCenter.Instance.SendNotification(notification);
	}

	public string fb_id
	{
		get{
			return _fb_id;
		}
	}
	
	public string fb_name
	{
		get{
			return _fb_name;
		}
	}
	
	
	public string fb_photo_url
	{
		get {
			return _fb_photo_url;
		}
	}
	
	public string fb_accessToken
	{
		get{
			return _fb_accessToken;
		}
	}
	
	public FacebookUserDataForCache getCacheData(string fbid) {
		if(caches.ContainsKey(fbid)) {
			return caches[fbid];
		}
		else {
			return null;
		}
	}
	
	public List<Buddy> InvitableFacebookFriendsList
	{
		get{
			return _listInvitableFbFriend;
		}
	}
	
	public List<Buddy> FacebookFriendsList
	{
		get{
			return _listFbFriend;
		}
	}
	
	public List<string> getCacheFriendFbids() {
		// Returns a copy of the ids, so callers can change it without touching the cache.
		return new List<string>(caches.Keys);
	}



	public void ShareLink(string og_action, string og_object, string title, string desc, string image_url)
	{
		if (!FB.IsLoggedIn) {
			return;
		}
			
		// The permissions are joined into one comma-separated string and searched as text.
		string permissions = Facebook.Unity.Utilities.ToCommaSeparateList(AccessToken.CurrentAccessToken.Permissions);
		
		// This does not check for each permission so may not work correctly if for example you only have user_friends permissions.
		if(!permissions.Contains("publish_actions"))
		{
			_og_action = og_action;
			_og_object = og_object;
			_title = title;
			_desc = desc;
			_image_url = image_url;
			
			FB.LogInWithPublishPermissions(new List<string>(){"publish_actions"}, this.PermissionAuthCallback);
		}
		else {
			Dictionary<string, string> properties = new Dictionary<string, string>();
			properties.Add("og:url", "https://apps.facebook.com/wickedoz");
			properties.Add("og:title", title);
			// The Open Graph type and the Graph API path both use the app's namespace prefix
			// followed by the object or action name, and the properties travel as a JSON string
			// under the object name.
			properties.Add("og:type", "wickedoz:" + og_object);
			properties.Add("og:image", image_url);
			properties.Add("og:description", desc);
			properties.Add("fb:app_id", FB.AppId);
			string openGraphAction = Facebook.MiniJSON.Json.Serialize(properties);
			
			Dictionary<string, string> paramData = new Dictionary<string, string>();
			paramData.Add(og_object, openGraphAction);
			// Marks the post as explicitly shared by the user.
			paramData.Add("fb:explicitly_shared", "true");
			
			FB.API("me/wickedoz:" + og_action + "?", HttpMethod.POST, this.ShareCallback,paramData);
		}
	}

	protected void ShareCallback(IGraphResult result)
	{
		// The outcome is only logged; nothing is sent back to callers.
		if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
		{
			Debug.Log("ShareLink Error: " + result.Error);
		}
		else
		{
			Debug.Log("ShareLink success!" + result.RawResult);
		}
	}

	private void PermissionAuthCallback(ILoginResult result)
	{
		if(result == null) {
			Debug.Log("[FB] Null Response");
		}
		else if (!string.IsNullOrEmpty(result.Error)) {
			Debug.Log("[FB] Error Response:" + result.Error);
		}
		else if (result.Cancelled) {
			Debug.Log("[FB] Cancelled Response:" + result.RawResult);
		}
		else if (!string.IsNullOrEmpty(result.RawResult)) {
			Debug.Log("[FB] OK!!! Response:" + result.RawResult);

			if(FB.IsLoggedIn) {
				_fb_accessToken = AccessToken.CurrentAccessToken.TokenString;
				
				string permissions = Facebook.Unity.Utilities.ToCommaSeparateList(AccessToken.CurrentAccessToken.Permissions);
				// If the grant still lacks publish_actions, the stored share is dropped without a
				// post.
				if(permissions.Contains("publish_actions")) {
					Dictionary<string, string> properties = new Dictionary<string, string>();
					properties.Add("og:url", "https://apps.facebook.com/wickedoz");
					properties.Add("og:title", _title);
					properties.Add("og:type", "wickedoz:" + _og_object);
					properties.Add("og:image", _image_url);
					properties.Add("og:description", _desc);
					properties.Add("fb:app_id", FB.AppId);
					string openGraphAction = Facebook.MiniJSON.Json.Serialize(properties);
					
					Dictionary<string, string> paramData = new Dictionary<string, string>();
					paramData.Add(_og_object, openGraphAction);
					paramData.Add("fb:explicitly_shared", "true");
					
					FB.API("me/wickedoz:" + _og_action + "?", HttpMethod.POST, this.ShareCallback,paramData);
				}
			}
			else {
				Debug.Log("[FB] User cancelled login");
			}
		}
		else {
			Debug.Log("[FB] Empty Response");
		}
	}
}
