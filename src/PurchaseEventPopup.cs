/*
 * Slide-down popup whose buy button marks it for destruction and posts Out_Of_Gem through the
 * scene NotificationCenter; popupClosed slides it out and destroys it.
 */
using UnityEngine;
using Facebook.MiniJSON;

public class PurchaseEventPopup : PopupNormalBig
{
	GameObject mMessageReceiver;
	
	public UITexture eventBannerTexture;
	
	
	public GameObject messageReceiver
	{
		set { mMessageReceiver = value; }
	}

	protected override void InitPopup()
	{
		base.InitPopup();

		
	}
	
	void Start()
	{
		base.Start();
	}
	
	void OnDestroy()
	{

	}

	void popupClosed()
	{
		MoveOut(true);
	}
	
	public void OnClickBuyButton()
	{
		willBeDestroyed = true;
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Gem);
	}
}
