using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Offers to unlock the next chapter's ticket, for its price or after enough ads of the
/// "EpisodeUnlockVideo" zone. An unlock opens the ticket-unlocked popup, whose closing plays the
/// map's unlock animation.
/// </summary>
public class TicketBuyPopup : PopupNormalBig
{
	/// <summary>
	/// TicketManager reports at most this many ad views per ticket.
	/// </summary>
	private const int ADS_COUNT_TO_UNLOCK = 3;

	public UILabel priceLabel;
	public UISprite currencySprite;
	public UILabel adsCountLabel;
	public TicketUnlockedPopup ticketUnlockedPopupPrefab;

	private TicketData mTicketData;

	public TicketData TicketData
	{
		get { return mTicketData; }
		set
		{
			mTicketData = value;
			currencySprite.spriteName = (CurrencyType == ECurrencyType.Gem) ? "ui_diamond" : "ui_coin";
			priceLabel.text = mTicketData.Price.ToString();
			UpdateAdsCount();
		}
	}

	/// <summary>
	/// Only the timer ticket is paid in gems; the others are paid in coins.
	/// </summary>
	private ECurrencyType CurrencyType
	{
		get { return mTicketData.UnlockType == ETicketUnlockType.TimerAndGem ? ECurrencyType.Gem : ECurrencyType.Coin; }
	}

	protected override void InitPopup()
	{
		base.InitPopup();
		SoundManager.PlayMapSceneSound(EMapSceneSound.PopupAppear);
		// Runs after TicketManager (priority -100) has counted the view.
		SceneSingleton<NotificationCenter>.Instance.AddObserver(On_AdsManager_Ads_WatchFinished, Message.AdsManager_Ads_WatchFinished, null, -200);
	}

	void OnDestroy()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_AdsManager_Ads_WatchFinished);
		}
	}

	void UpdateAdsCount()
	{
		if (adsCountLabel != null)
		{
			adsCountLabel.text = TicketManager.Instance.GetAdsViewCount(mTicketData.Index) + "/" + ADS_COUNT_TO_UNLOCK;
		}
	}

	public void OnUnlockButtonClicked()
	{
		// A second click after the unlock must not take the price again.
		if (mTicketData == null || TicketManager.Instance.IsTicketUnlocked(mTicketData))
		{
			return;
		}

		if (Utility.IS_CANVAS_VERSION)
		{
			// The server takes the price and reports the unlocked chapter.
			if (UserDataManager.Instance.CanUseMoney(CurrencyType, mTicketData.Price) == false)
			{
				PostOutOfMoney();
				return;
			}
			LoadingPanel.Show();
			LoadingPanel.Status(Localization.Get("loading"));
			SceneSingleton<NetworkHandler>.Instance.unlockChapter((NetworkResult result) =>
			{
				LoadingPanel.Hide();
				if (NetworkHandlerCallback.onUnlockChapter(result))
				{
					Unlocked();
				}
			});
		}
		else
		{
			// AddMoney with a negative amount checks and takes the price; false means too little.
			if (UserDataManager.Instance.AddMoney(CurrencyType, -mTicketData.Price, ELogPlace.Unlock) == false)
			{
				PostOutOfMoney();
				return;
			}
			TicketManager.Instance.SetTicketUnlocked(mTicketData.Index);
			if (FacebookManager.Instance.IsLogin())
			{
				SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(FacebookManager.Instance.fb_id, UserDataManager.Instance.Gem, UserDataManager.Instance.Coin, UserDataManager.Instance.Token, (NetworkResult t) => { NetworkHandlerCallback.onUpdatePropertyForMobile(t); });
			}
			Unlocked();
		}
	}

	public void OnCloseButtonClicked()
	{
		MoveOut(true);
	}

	void PostOutOfMoney()
	{
		if (CurrencyType == ECurrencyType.Gem)
		{
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Gem);
		}
		else
		{
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Coin);
		}
	}

	void Unlocked()
	{
		SoundManager.PlayCoinSound();
		MoveOut(true);

		if (ticketUnlockedPopupPrefab != null)
		{
			GameObject go = NGUITools.AddChild(transform.parent.gameObject, ticketUnlockedPopupPrefab.gameObject);
			go.GetComponent<TicketUnlockedPopup>().ticketData = mTicketData;
		}
		else
		{
			// Without the popup, do what its OK button and its closing would do.
			UserDataManager.Instance.SaveStageNumber(mTicketData.MapID, false);
			AdsManager.Instance.ResetAdsWatchCount("EpisodeUnlockVideo");
			MapPlateDraggable mapPlateDraggable = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
			if (mapPlateDraggable != null)
			{
				mapPlateDraggable.ticketUnlocked();
			}
		}
	}

	void On_AdsManager_Ads_WatchFinished(Notification notification)
	{
		string zoneId = (string)notification.userInfo["zoneId"];
		if (zoneId != "EpisodeUnlockVideo" || mTicketData == null || TicketManager.Instance.IsTicketUnlocked(mTicketData))
		{
			return;
		}
		UpdateAdsCount();
		if (TicketManager.Instance.GetAdsViewCount(mTicketData.Index) >= ADS_COUNT_TO_UNLOCK)
		{
			TicketManager.Instance.SetTicketUnlocked(mTicketData.Index);
			Unlocked();
		}
	}
}
