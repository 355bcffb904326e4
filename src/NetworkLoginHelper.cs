using UnityEngine;
using System.Collections.Generic;



public class NetworkLoginHelper : MonoBehaviour
{
	void Start ()
	{
	}

	void Update ()
	{
	}

	void Awake ()
	{
		NotificationCenter instance = SceneSingleton<NotificationCenter>.Instance;
		if (instance) {
			instance.AddObserver (OnFacebookMyInfoLoaded, Message.FacebookMyInfoLoaded);
			instance.AddObserver (OnFacebookFriendsLoaded, Message.FacebookFriendsLoaded);
			instance.AddObserver (OnNetworkHandler_LoginCompleted, Message.NetworkHandler_LoginCompleted);
		}
	}

	void OnDestroy ()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null) {
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver (OnFacebookMyInfoLoaded);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver (OnFacebookFriendsLoaded);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver (OnNetworkHandler_LoginCompleted);
		}
	}

	protected void OnFacebookMyInfoLoaded (Notification notification)
	{
		bool result = (bool)notification.userInfo ["result"];
		if (result && FacebookManager.Instance.IsLogin ()) {
			if (Utility.IS_CANVAS_VERSION) {
				SceneSingleton<NetworkHandler>.Instance.access (
					FacebookManager.Instance.fb_accessToken,
					FacebookManager.Instance.fb_id,
					FacebookManager.Instance.fb_name,
					FacebookManager.Instance.fb_photo_url,
					delegate(NetworkResult parseResult) {
						Debug.Log ("access callback");
						Debug.Log (parseResult.code);

						bool parseResultSet = NetworkHandlerCallback.onAccess (parseResult);
						if (parseResultSet) {
							// Post NetworkHandler_LoginCompleted Message
							SceneSingleton<NotificationCenter>.Instance.PostNotification (Message.NetworkHandler_LoginCompleted, 0.01f);
						}
					}
				);	
			} else {
				SceneSingleton<NetworkHandler>.Instance.access (
					FacebookManager.Instance.fb_accessToken,
					FacebookManager.Instance.fb_id,
					FacebookManager.Instance.fb_name,
					FacebookManager.Instance.fb_photo_url,
					delegate(NetworkResult parseResult) {
						Debug.Log ("access callback");
						Debug.Log (parseResult.code);

						bool parseResultSet = NetworkHandlerCallback.onAccess (parseResult);
						if (parseResultSet) {
							// Post NetworkHandler_LoginCompleted Message
							SceneSingleton<NotificationCenter>.Instance.PostNotification (Message.NetworkHandler_LoginCompleted, 0.01f);

							#if UNITY_ANDROID || UNITY_IPHONE
							OneSignal.IdsAvailable (delegate(string userID, string pushToken) {
								SceneSingleton<NetworkHandler>.Instance.push_token (
									pushToken, userID,
									delegate(NetworkResult parseResult1) {
										Debug.Log ("push_token callback");
									}
								);
							});
							#endif
						}
					}
				);	
			}
		}
	}

	protected void OnFacebookFriendsLoaded (Notification notification)
	{
		bool result = (bool)notification.userInfo ["result"];
		if (result && notification.userInfo.Contains ("list")) {
			List<Buddy> fbFriendList = notification.userInfo ["list"] as List<Buddy>;
			SceneSingleton<NetworkHandler>.Instance.selectFriends (fbFriendList, delegate(NetworkResult selectFriendResult) {
				BuddyManager.requestSelectFriends = false;
				NetworkHandlerCallback.onSelectFriends (selectFriendResult);
			});
		}
	}

	protected void OnNetworkHandler_LoginCompleted (Notification notification)
	{
		if (Utility.IS_CANVAS_VERSION) {
			SceneSingleton<NetworkHandler>.Instance.selectUserData (delegate(NetworkResult result) {
				Debug.Log ("selectUserData callback");
				Debug.Log(result.code);
				bool selectUserDataResultSet = NetworkHandlerCallback.onSelectUserDataForMobile(result);
				if(selectUserDataResultSet)
				{
					FacebookManager.Instance.RequestFBFriends();
					Singleton<DailyMissionManager>.Instance.SelectDailyMissionFromServer();
				}
			});
		} else {
			SceneSingleton<NetworkHandler>.Instance.selectUserDataForMobile (delegate(NetworkResult result) {
				Debug.Log ("selectUserDataForMobile callback");
				Debug.Log(result.code);
				bool selectUserDataResultSet = NetworkHandlerCallback.onSelectUserDataForMobile(result);
				if(selectUserDataResultSet)
				{
					FacebookManager.Instance.RequestFBFriends();
				}
			});
		}
	}
}
