/*
 * Opens the message box popup and shows an alert badge while MessageBoxManager reports unread
 * messages. The badge refreshes on UpdateNotificationAlert notifications and once at Start.
 */
using UnityEngine;

public class NotificationButton : MonoBehaviour
{
	public GameObject popupSample;
	private MessageBoxPopup popup;
	
	public UISprite spriteAlert;

	void Awake()
	{
	}
	
	void Start()
	{
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnUpdateNotificationAlert, Message.UpdateNotificationAlert);
		// The immediate call sets the badge without waiting for a notification; OnDestroy removes
		// the observer.
		OnUpdateNotificationAlert(null);
	}
	
	void OnDestroy()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnUpdateNotificationAlert);
		}
	}

	void OnClick()
	{
		NGUITools.AddChild( UIPanelFinder.Panel.gameObject, popupSample.gameObject );

		if ( spriteAlert != null )
			spriteAlert.gameObject.SetActive(false);
	}
	
	void OnUpdateNotificationAlert(Notification notification)
	{
		if( SceneSingleton<MessageBoxManager>.Instance == null )
			return;

		if(SceneSingleton<MessageBoxManager>.Instance.UnreadMessageCount > 0)
		{
			if ( spriteAlert != null )
				spriteAlert.gameObject.SetActive(true);
		}
		else
		{
			if ( spriteAlert != null )
				spriteAlert.gameObject.SetActive(false);
		}
	}
}
