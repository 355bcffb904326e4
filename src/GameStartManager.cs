/*
 * Prepares the first scene. Awake subscribes to the Facebook my-info, Facebook friends and
 * login-completed notifications, picks a localization language from the system language and sets
 * the target frame rate to 60; OnDestroy removes those three observers. On a fresh launch, Start
 * starts the social platform and Facebook and asks the server for a version check, offering a
 * store link if an update exists. Login then runs as a chain of callbacks: my-info loaded, server
 * access, LoginCompleted, user-data select, a friends request, and sending the friend list to the
 * server. The loading panel shows a step counter out of 9 and hides on each failure.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameStartManager :  MonoBehaviour
{
	public UIFont fontJapanese;
	public UIFont fontKorean;
	public UIFont fontDefault;

	public AlertYesNoPopup alertYesNoPopupSample;

	private void Awake()
	{
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookMyInfoLoaded, Message.FacebookMyInfoLoaded);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookFriendsLoaded, Message.FacebookFriendsLoaded);
		
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnNetworkHandler_LoginCompleted, Message.NetworkHandler_LoginCompleted);

		Language();

		Application.targetFrameRate = 60;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Runs only on the first arrival after launch; coming back to this scene skips the
		// notification, social and version setup.
		if( SceneTransformManager.isGameJustStarted == true) {

			UserDataManager.Instance.CancelScheduleHeartPushNotification();
			Singleton<SocialPlatformManager>.Instance.InitSocialPlatform();
			InitFacebook();

			UserDataManager.Instance.scheduleRetentionPushNotification();

			// The version reply arrives later; the update alert is shown only when onVersion
			// reports hasUpdate.
			SceneSingleton<NetworkHandler>.Instance.version(new OnNetworkResult( delegate (NetworkResult result) {
				bool hasUpdate = false;
				NetworkHandlerCallback.onVersion(result, out hasUpdate);

				if(hasUpdate == true) {
					Debug.Log("New version is available for update.");
					ShowNewVersionAlert();
				}
			})
			);
		}

		// Applied on every Start, fresh launch or not, so the screen does not dim.
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// Starts from English and takes the first known language whose name contains the system
	/// language name. All Chinese variants become "Chinese", and entries containing "*" or "_Key"
	/// are skipped. For example, ChineseSimplified picks the first known entry containing
	/// "Chinese"; if nothing matches, English stays.
	/// </summary>
	private void Language()
	{
		Localization.language = "English";
        string sys = Application.systemLanguage.ToString();
        if (sys.Contains("Chinese")) {
            sys = "Chinese";
        }
		for (int i = 0; i < Localization.knownLanguages.Length; i++)
		{
			string lanStr = Localization.knownLanguages[i];
			Debug.Log(lanStr);
			if (lanStr.Contains("*") || lanStr.Contains("_Key")) { continue; }
			if (lanStr.Contains(sys)) {
				Localization.language = lanStr;
				break;
			}
		}
	}

	private void InitFacebook()
	{
		FacebookManager.Instance.Init();
	}

	private void OnDestroy()
	{
		if(SceneSingleton<NotificationCenter>.Instance != null) {
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookMyInfoLoaded);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookFriendsLoaded);
			
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnNetworkHandler_LoginCompleted);
		}
	}
	
	/// <summary>
	/// The alert is parented to UIPanelFinder.Panel, and its Yes button leads to GoAppStore.
	/// </summary>
	private void ShowNewVersionAlert()
	{
		GameObject go = NGUITools.AddChild(UIPanelFinder.Panel.gameObject, alertYesNoPopupSample.gameObject);
		AlertYesNoPopup ayn = go.GetComponent<AlertYesNoPopup>();
		if(ayn != null) {
			ayn.setMessage( Localization.Get("new_version_description") );
			ayn.OnYesButtonClicked = new ButtonClickedDelegate(OnNewVersionUpdateButtonClicked);
		}
	}

	public void OnNewVersionUpdateButtonClicked()
	{
		GoAppStore();
	}

	/// <summary>
	/// Amazon devices get the Amazon store scheme; all other devices get the Android market scheme
	/// for the same package.
	/// </summary>
	public void GoAppStore()
	{
		string url = string.Empty;

		if(Utility.IsAmazonDevice == true) {
			Application.OpenURL("amzn://apps/android?p=com.pribezo.woz");	
		}
		else {
			Application.OpenURL("market://details?id=com.pribezo.woz");
		}
	}

	/// <summary>
	/// After Facebook user info loads, logs in to the server with the Facebook token, id, name and
	/// photo URL. On success it posts LoginCompleted and registers the push token.
	/// </summary>
	protected void OnFacebookMyInfoLoaded(Notification notification)
	{
		bool result = (bool)notification.userInfo["result"];
		if(result == true) {

			LoadingPanel.Status(Localization.Get("success_load_fbuser").Replace("/", "\n") + "\n(1/9)");	
			Buddy me = SceneSingleton<BuddyManager>.Instance.Me();
			if(me != null) {
				LoadingPanel.Status(Localization.Get("connect_server").Replace("/", "\n") + "\n(2/9)");	
				SceneSingleton<NetworkHandler>.Instance.access(FacebookManager.Instance.fb_accessToken, FacebookManager.Instance.fb_id, FacebookManager.Instance.fb_name, FacebookManager.Instance.fb_photo_url
				                                              ,new OnNetworkResult( delegate (NetworkResult parseResult) {
					Debug.Log("access callback");
					Debug.Log(parseResult.code);
					bool result1 = NetworkHandlerCallback.onAccess(parseResult);
					if(result1==true){

						// This same class handles LoginCompleted in
						// OnNetworkHandler_LoginCompleted, which continues the chain at step 4.
						SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.NetworkHandler_LoginCompleted, 0.01f);

						// Push registration waits for OneSignal to supply the user id and push
						// token, then sends both to the server.
						OneSignal.IdsAvailableCallback idsCallback = delegate (string userID, string pushToken) {
							SceneSingleton<NetworkHandler>.Instance.push_token(pushToken, userID
							                                                  ,new OnNetworkResult( delegate (NetworkResult pushTokenResult) {
								Debug.Log("push_token callback");
								
							})
							                                                   );

						};
						OneSignal.IdsAvailable(idsCallback);
					}
					else{
					    LoadingPanel.Status(Localization.Get("fail_load_user"));
						LoadingPanel.Hide();
					}
				})
				                                               );
			}
		} 
		else {
			LoadingPanel.Status(Localization.Get("fail_load_fbuser"));
			LoadingPanel.Hide();
		}
	}

	/// <summary>
	/// Raises the FacebookFriends loaded event.
	/// </summary>
	/// <param name="notification">Notification.</param>
	protected void OnFacebookFriendsLoaded(Notification notification)
	{
		// Requires both a true "result" and a "list" entry; otherwise the Facebook-friends failure
		// text is shown and the panel hides.
		bool result = (bool)notification.userInfo["result"];
		if(result == true && notification.userInfo.Contains("list") == true) {
			List<Buddy> list = notification.userInfo["list"] as List<Buddy>;

			LoadingPanel.Status(Localization.Get("load_friends").Replace("/", "\n") + "\n(8/9)");	
			SceneSingleton<NetworkHandler>.Instance.selectFriends(list
			                                                      ,new OnNetworkResult( delegate (NetworkResult selectFriendResult) {
				// The request flag is cleared before the result is checked, so it resets on
				// success and on failure alike.
				BuddyManager.requestSelectFriends = false;
				if(NetworkHandlerCallback.onSelectFriends(selectFriendResult)) {
				}
				else{
					LoadingPanel.Status(Localization.Get("fail_load_friends"));
					LoadingPanel.Hide();
				}
			})
			                                                  );
		} 
		else {
			LoadingPanel.Status(Localization.Get("fail_load_fbfriends"));
			LoadingPanel.Hide();
		}
	}

	protected void OnNetworkHandler_LoginCompleted(Notification notification)
	{
		LoadingPanel.Status(Localization.Get("connect_server2").Replace("/", "\n") + "\n(4/9)");
		// The canvas version uses selectUserData and also loads daily missions from the server;
		// the mobile version uses selectUserDataForMobile. Both then request Facebook friends.
		if(Utility.IS_CANVAS_VERSION==true) {
			SceneSingleton<NetworkHandler>.Instance.selectUserData(new OnNetworkResult( delegate (NetworkResult result) {
				Debug.Log("selectUserData callback");
				Debug.Log(result.code);
				bool result2 = NetworkHandlerCallback.onSelectUserData(result);
				if(result2==true){

					FacebookManager.Instance.RequestFBFriends();

					Singleton<DailyMissionManager>.Instance.SelectDailyMissionFromServer();
				}
				else{
				    LoadingPanel.Status(Localization.Get("fail_load_user"));
					LoadingPanel.Hide();
				}
			})
			);
		} else {

			SceneSingleton<NetworkHandler>.Instance.selectUserDataForMobile(new OnNetworkResult( delegate (NetworkResult result) {
				Debug.Log("selectUserDataForMobile callback");
				Debug.Log(result.code);
				bool result2 = NetworkHandlerCallback.onSelectUserDataForMobile(result);
				if(result2==true){
					FacebookManager.Instance.RequestFBFriends();
				}
				else{
				 LoadingPanel.Status(Localization.Get("fail_load_user"));
					LoadingPanel.Hide();
				}
			} )
			                                                      );
		}
	}

}
