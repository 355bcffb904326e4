using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Button that shows its zone's rewarded video through AdsManager. adsReadyState follows the
/// zone's ad: Loading while one is requested, Ready once it can be shown, NotReady if loading
/// failed. The reward itself is given by the listeners of AdsManager_Ads_WatchFinished.
/// </summary>
public class WatchAdsButton : MonoBehaviour
{
	public string zoneId = "tryForFreeItem";
	public EAdsReadyState adsReadyState = EAdsReadyState.NotInitialized;

	private bool visible = true;

	/// <summary>
	/// Hides the children and the collider but keeps this object active, so the ad keeps loading
	/// while the button is hidden.
	/// </summary>
	public bool Visible
	{
		get { return visible; }
		set
		{
			visible = value;
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive(value);
			}
			Collider buttonCollider = GetComponent<Collider>();
			if (buttonCollider != null)
			{
				buttonCollider.enabled = value;
			}
		}
	}

	void OnEnable()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.AddObserver(On_AdsManager_Ads_RequestFinished, Message.AdsManager_Ads_RequestFinished);
			SceneSingleton<NotificationCenter>.Instance.AddObserver(On_AdsManager_Ads_WatchFinished, Message.AdsManager_Ads_WatchFinished);
		}
		CheckReady();
	}

	void OnDisable()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_AdsManager_Ads_RequestFinished);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_AdsManager_Ads_WatchFinished);
		}
	}

	void CheckReady()
	{
		if (AdsManager.Instance.IsReady(zoneId))
		{
			adsReadyState = EAdsReadyState.Ready;
		}
		else if (adsReadyState != EAdsReadyState.Loading)
		{
			adsReadyState = EAdsReadyState.Loading;
			AdsManager.Instance.LoadAd(zoneId);
		}
	}

	void OnClick()
	{
		if (!visible)
		{
			return;
		}
		// IsReady also picks the platform that ShowAds uses.
		if (AdsManager.Instance.IsReady(zoneId))
		{
			AdsManager.Instance.ShowAds(zoneId);
		}
		else
		{
			CheckReady();
		}
	}

	void On_AdsManager_Ads_RequestFinished(Notification notification)
	{
		string requestZoneId = (string)notification.userInfo["zoneId"];
		if (requestZoneId != zoneId)
		{
			return;
		}
		EAdsReadyState state = (EAdsReadyState)notification.userInfo["state"];
		adsReadyState = (state == EAdsReadyState.Ready && AdsManager.Instance.IsReady(zoneId)) ? EAdsReadyState.Ready : EAdsReadyState.NotReady;
	}

	void On_AdsManager_Ads_WatchFinished(Notification notification)
	{
		string watchZoneId = (string)notification.userInfo["zoneId"];
		if (watchZoneId != zoneId)
		{
			return;
		}
		// The shown ad is used up; the next one is requested.
		adsReadyState = EAdsReadyState.NotInitialized;
		CheckReady();
	}
}
