using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// View of an Audience Network native ad. A Slave ad is shown over the map and can be closed;
/// enabling any ad tells the back-key handler about it.
/// </summary>
public class FacebookNativeAds : MonoBehaviour
{
	public enum Type
	{
		Master,
		Slave,
	}

	public Type type;
	public UITexture iconTexture;
	public UITexture coverTexture;

	void OnEnable()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			Dictionary<string, object> userInfo = new Dictionary<string, object>();
			userInfo.Add("facebookNativeAd", this);
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.FacebookNativeAd_Enabled, userInfo);
		}
	}

	public void OnCloseButtonClicked()
	{
		gameObject.SetActive(false);
	}
}
