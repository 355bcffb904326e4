/*
 * Shows the first-purchase event button only to users who have not yet bought gems, and clicking
 * it posts the out-of-gem message.
 */
using System;
using UnityEngine;

public class FirstPurchaseEventButton : MonoBehaviour
{
	public FirstPurchaseEventButton()
	{
	}

	private void Awake()
	{
		if (!UserDataManager.Instance.GemPurchasedUser)
		{
			base.gameObject.SetActive(true);
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		// Sent in both cases, so the event button stack realigns whether this button stays or is
		// destroyed.
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EventButtonActiveChanged);
	}

	public void OnFirstPurchaseButtonClicked()
	{
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Gem);
	}
}
