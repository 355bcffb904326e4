/*
 * Runs a three-tab shop popup for lives, gems and coins, and closes it when a purchase completes
 * or a life reward video finishes. Awake subscribes four handlers on the scene's
 * NotificationCenter and OnDestroy removes them, so the handlers only fire while the popup exists.
 * The Show methods switch the visible panel and the tab sprites together. The tab click handlers
 * call them and also play the tap sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeneralShopPopup : PopupNormalBig {
	
	public UISprite staminaTabSprite;
	public UISprite gemTabSprite;
	public UISprite coinTabSprite;
	public GameObject staminaObject;
	public GameObject gemObject;
	public GameObject coinObject;
	
	private void Awake()
	{
		base.Awake ();
		
		NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
		notiCenter.AddObserver(On_AdsManager_Ads_WatchFinished, Message.AdsManager_Ads_WatchFinished);
		notiCenter.AddObserver(On_Coin_Buy_Complete, Message.Coin_Buy_Complete);
		notiCenter.AddObserver(On_Gem_Buy_Complete, Message.Gem_Buy_Complete);
		notiCenter.AddObserver(On_Life_Buy_Complete, Message.Life_Buy_Complete);

		Utility.DisassemblySpriteWithButton (staminaTabSprite);
		Utility.DisassemblySpriteWithButton (gemTabSprite);
		Utility.DisassemblySpriteWithButton (coinTabSprite);
	}

	
	private void OnDestroy ()
	{
		// The center may already be gone when the scene is torn down, so removal is skipped
		// instead of dereferencing null.
		if ( SceneSingleton<NotificationCenter>.Instance != null )
		{
			NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
			notiCenter.RemoveObserver(On_AdsManager_Ads_WatchFinished);
			notiCenter.RemoveObserver(On_Coin_Buy_Complete);
			notiCenter.RemoveObserver(On_Gem_Buy_Complete);
			notiCenter.RemoveObserver(On_Life_Buy_Complete);
		}
	}
	
	protected override void InitPopup()
	{
		base.InitPopup ();
		
	}

	/// <summary>
	/// Each Show method keeps exactly one panel active and gives only its own tab the on sprite.
	/// Adding a tab means updating all three methods to keep that pairing.
	/// </summary>
	public void ShowLife ()
	{
		staminaObject.SetActive (true);
		gemObject.SetActive (false);
		coinObject.SetActive (false);

		staminaTabSprite.spriteName = "tab_on_mobile";
		gemTabSprite.spriteName = "tab_off_mobile";
		coinTabSprite.spriteName = "tab_off_mobile";
	}
	
	public void ShowGem ()
	{
		staminaObject.SetActive (false);
		gemObject.SetActive (true);
		coinObject.SetActive (false);
		
		staminaTabSprite.spriteName = "tab_off_mobile";
		gemTabSprite.spriteName = "tab_on_mobile";
		coinTabSprite.spriteName = "tab_off_mobile";
	}

	public void ShowCoin ()
	{
		staminaObject.SetActive (false);
		gemObject.SetActive (false);
		coinObject.SetActive (true);
		
		staminaTabSprite.spriteName = "tab_off_mobile";
		gemTabSprite.spriteName = "tab_off_mobile";
		coinTabSprite.spriteName = "tab_on_mobile";
	}
	
	public void OnCloseButtonClicked()
	{
		MoveOut(true);
	}
	
	public void OnLifeTabButtonClicked()
	{
		ShowLife ();
		SoundManager.PlayMapSceneSound(EMapSceneSound.ShopTapClick);
	}
	
	public void OnGemTabButtonClicked()
	{
		ShowGem ();
		SoundManager.PlayMapSceneSound(EMapSceneSound.ShopTapClick);
	}
	
	public void OnCoinTabButtonClicked()
	{
		ShowCoin ();
		SoundManager.PlayMapSceneSound(EMapSceneSound.ShopTapClick);
	}
	
	private void On_AdsManager_Ads_WatchFinished(Notification notification)
	{
		EAdsResult result = (EAdsResult)notification.userInfo["result"];
		string zoneId = (string)notification.userInfo["zoneId"];
		Dictionary<string, int> watchCountDict = (Dictionary<string, int>)notification.userInfo["watchCountDict"];
		
		// Only a finished video in the life reward zone pays out: it adds one life, plays the
		// pickup sound and closes the popup. Other zones, and skipped or failed results, leave the
		// popup open.
		if ( zoneId == EAdsZoneId.LifeRewardVideo.ToString() )
		{
			// life reward video.
			if ( result == EAdsResult.Finished )
			{
				UserDataManager.Instance.AddLife(1);
				SoundManager.PlayMapSceneSound(EMapSceneSound.LifeGet);
				MoveOut(true);
			}
		}
	}
	
	/// <summary>
	/// The purchase-complete handlers do nothing but close the shop.
	/// </summary>
	private void On_Coin_Buy_Complete(Notification notification)
	{
		MoveOut(true);
	}
	
	private void On_Gem_Buy_Complete(Notification notification)
	{
		MoveOut(true);
	}
	
	private void On_Life_Buy_Complete(Notification notification)
	{
		Debug.Log (this);
		Debug.Log (this.gameObject);
		// MoveOut runs only while the popup's GameObject is still present.
		if ( this.gameObject != null ){
			MoveOut(true);
		}
	}
}
