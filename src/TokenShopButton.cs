/*
 * Announces EventButtonActiveChanged when it starts and again when it is re-shown after a popup
 * closes. It hides itself while a popup is open. A click posts TokenShop_Button_Clicked.
 */
using UnityEngine;

public class TokenShopButton : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EventButtonActiveChanged);
	}

	void OnDestroy()
	{
		if( SceneSingleton<NotificationCenter>.Instance != null )
		{
		}
	}

	protected void OnPopupCreated(Notification notification)
	{
		gameObject.SetActive(false);
	}

	protected void OnPopupClosed(Notification notification)
	{
		gameObject.SetActive(true);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EventButtonActiveChanged);
	}

	public void OnTokenShopButtonClicked()
	{
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TokenShop_Button_Clicked);
	}
}
