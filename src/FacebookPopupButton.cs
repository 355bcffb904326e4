/*
 * Opens the Facebook connect popup when clicked. It also listens for connect and disconnect
 * notifications from Awake until it is destroyed.
 */
using Facebook.Unity;
using UnityEngine;

public class FacebookPopupButton : MonoBehaviour
{
	public FacebookConnectPopup fbConnectPopupSample;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void Awake()
	{
		// Registration is done in Awake rather than Start, so notifications are received even
		// before the first frame.
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookConnected, Message.FacebookConnected);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookDisconnected, Message.FacebookDisconnected);
	}

	private void OnDestroy()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookConnected);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookDisconnected);
		}
	}

	private void OnClick()
	{
		// Adds a new copy of the sample popup as a child of the panel's game object, so each click
		// creates another instance.
		NGUITools.AddChild(UIPanelFinder.Panel.gameObject, fbConnectPopupSample.gameObject);
	}

	protected void OnFacebookConnected(Notification notification)
	{
		// The "result" entry is cast directly to bool, so every connect notification has to carry
		// that key as a bool.
		bool flag = (bool)notification.userInfo["result"];
		if (flag)
		{
		}
	}

	protected void OnFacebookDisconnected(Notification notification)
	{
	}
}
