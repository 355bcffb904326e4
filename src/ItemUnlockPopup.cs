/*
 * Presents the unlock of an item button, then offers either a plain claim or an ad that doubles
 * the reward. Awake hides both claim layouts, disables tile colliders and subscribes to ad
 * results; OnDestroy reverses these steps. OnEnable publishes the instance through a static field.
 * SetItemButton positions and fills the popup, and nextButtonAppear picks the ad or no-ads layout.
 * The ad handler records a finished view, and outside the canvas build okButtonClicked grants one
 * item, or two after a finished ad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemUnlockPopup : PopupSmallAppear {
	
	/// <summary>
	/// Points at the last enabled instance. OnDestroy clears it only while it still points at this
	/// one, so a newer popup's reference survives an older popup's teardown.
	/// </summary>
	public static ItemUnlockPopup currentItemUnlockPopup = null;
	
	public UILabel itemNameLabel;
	public UISprite itemImage;
	public UILabel itemDescLabel;
	public WatchAdsButton watchAdsButton;
	public GameObject buttonBig;
	public GameObject buttonSmall;
	public UILabel buttonBigLabel;
	public UILabel buttonSmallLabel;
	public UILabel watchAdsLabel;
	
	private ItemButton button;
	/// <summary>
	/// Set once a tryForFreeItem ad finishes and never cleared here. It doubles the grant and stops
	/// later unfinished results from reverting the layout.
	/// </summary>
	private bool adViewFinished = false;
	
	private void Awake ()
	{
		buttonBig.SetActive (false);
		buttonSmall.SetActive (false);
		watchAdsButton.Visible = false;
		SetInitialValues ();
		
		if (SceneSingleton<TileManager>.Instance != null)
		{
			SceneSingleton<TileManager>.Instance.SetTilesColliderEnabled(false);
		}
		SoundManager.PlayMapSceneSound (EMapSceneSound.Item_Unlock_Popup);
		
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.AddObserver (On_AdsManager_Ads_WatchFinished, Message.AdsManager_Ads_WatchFinished, null, 1000);
		}
	}

	void OnEnable()
	{
		ItemUnlockPopup.currentItemUnlockPopup = this;
	}
	
	private void OnDestroy ()
	{
		if (SceneSingleton<TileManager>.Instance != null)
		{
			SceneSingleton<TileManager>.Instance.SetTilesColliderEnabled(true);
		}

		if ( ItemUnlockPopup.currentItemUnlockPopup == this ) {
			ItemUnlockPopup.currentItemUnlockPopup = null;
		}

		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver (On_AdsManager_Ads_WatchFinished);
		}
	}
	
	public void SetItemButton (ItemButton _button, GameObject _messageReceiver, Vector3 _adjustPosForDarkness)
	{
		button = _button;
		messageReceiver = _messageReceiver;
		
		itemImage.spriteName = _button.iconSprite.spriteName;
		
		appear (_button.transform.position);
		// appear receives the button's world position, while darkness is placed from the button's
		// local position plus the caller's offset.
		darkness.transform.localPosition = _button.transform.localPosition + _adjustPosForDarkness;
		
		// The name and description are filled 0.01 seconds later from button.itemData, and each
		// slash in the description becomes a line break.
		Invoke ("SetNameLate", 0.01f);
	}
	
	private void SetNameLate ()
	{
		itemNameLabel.text = Localization.Get(button.itemData.Name);
		itemDescLabel.text = Localization.Get(button.itemData.Description).Replace("/", "\n");
	}
	
	protected override void movePopupEnded ()
	{
		
		base.movePopupEnded ();
	}
	
	protected override void nextButtonAppeared ()
	{
		
		// The button is flagged unlocked as soon as the claim buttons appear, before any reward is
		// given.
		button.isUnlocked = true;
		
		base.nextButtonAppeared ();
	}
	
	protected override void okButtonClicked ()
	{
		// Canvas builds grant through giveFreeItemWhenUnlockedWithParse behind a loading panel,
		// and close only in its callback whatever the success flag. Other builds call
		// giveOneWhenUnlocked once, or twice after a finished ad, then close at once.
		if( Utility.IS_CANVAS_VERSION )
		{
			LoadingPanel.Show ();
			LoadingPanel.Status (Localization.Get ("loading"));
			
			button.giveFreeItemWhenUnlockedWithParse ((bool success) =>{
				Debug.Log ("GIVE!");
				base.okButtonClicked ();
				LoadingPanel.Hide ();
			});
		}
		else
		{
			if (adViewFinished == false)
			{
				button.giveOneWhenUnlocked ();
			}
			else
			{
				button.giveOneWhenUnlocked ();
				button.giveOneWhenUnlocked ();
			}
			
			base.okButtonClicked ();
		}
		
		// Tile colliders are re-enabled right away on both paths, so on canvas builds this happens
		// before the grant callback returns.
		if (SceneSingleton<TileManager>.Instance != null)
		{
			SceneSingleton<TileManager>.Instance.SetTilesColliderEnabled(true);
		}
	}
	
	public void backkeyClicked ()
	{
		okButtonClicked ();
	}
	
	public void SetNoAds ()
	{
		buttonBig.SetActive (true);
		buttonSmall.SetActive (false);
		watchAdsButton.Visible = false;
		
		// Each layout method sets button visibility and labels, then scales the visible buttons up
		// from zero over 0.25 seconds with an ease-out tween.
		buttonBigLabel.text = Localization.Get ("get");
		
		TweenScale tweenScale = TweenScale.Begin (buttonBig.gameObject, 0.25f, Vector3.one);
		tweenScale.from = Vector3.zero;
		tweenScale.to = Vector3.one;
		tweenScale.steeperCurves = true;
		tweenScale.method = UITweener.Method.EaseOut;
	}
	
	public void SetHasAds ()
	{
		buttonBig.SetActive (false);
		buttonSmall.SetActive (true);
		watchAdsButton.Visible = true;
		
		buttonSmallLabel.text = Localization.Get ("get");
		watchAdsLabel.text = Localization.Get ("watch_ads_2_item");
		
		TweenScale tweenScale1 = TweenScale.Begin (buttonSmall.gameObject, 0.25f, Vector3.one);
		tweenScale1.from = Vector3.zero;
		tweenScale1.to = Vector3.one;
		tweenScale1.steeperCurves = true;
		tweenScale1.method = UITweener.Method.EaseOut;
		
		TweenScale tweenScale2 = TweenScale.Begin (watchAdsButton.gameObject, 0.25f, Vector3.one);
		tweenScale2.from = Vector3.zero;
		tweenScale2.to = Vector3.one;
		tweenScale2.steeperCurves = true;
		tweenScale2.method = UITweener.Method.EaseOut;
	}
	
	public void SetLoadingAds ()
	{
		buttonBig.SetActive (false);
		buttonSmall.SetActive (true);
		watchAdsButton.Visible = true;
		
		buttonSmallLabel.text = Localization.Get ("get");
		watchAdsLabel.text = Localization.Get ("ads_loading");
		
		TweenScale tweenScale1 = TweenScale.Begin (buttonSmall.gameObject, 0.25f, Vector3.one);
		tweenScale1.from = Vector3.zero;
		tweenScale1.to = Vector3.one;
		tweenScale1.steeperCurves = true;
		tweenScale1.method = UITweener.Method.EaseOut;
		
		TweenScale tweenScale2 = TweenScale.Begin (watchAdsButton.gameObject, 0.25f, Vector3.one);
		tweenScale2.from = Vector3.zero;
		tweenScale2.to = Vector3.one;
		tweenScale2.steeperCurves = true;
		tweenScale2.method = UITweener.Method.EaseOut;
	}
	
	public void AfterAds (bool finish)
	{
		Debug.Log ("AfterAds " + finish);
		if (finish)
		{
			buttonBig.SetActive (true);
			buttonSmall.SetActive (false);
			watchAdsButton.Visible = false;
			
			// A finished ad swaps in the big button with the two-item label. An unfinished one
			// falls back to the single-item layout.
			buttonBigLabel.text = Localization.Get("take_2_item");
			
			TweenScale tweenScale = TweenScale.Begin (buttonBig.gameObject, 0.25f, Vector3.one);
			tweenScale.from = Vector3.zero;
			tweenScale.to = Vector3.one;
			tweenScale.steeperCurves = true;
			tweenScale.method = UITweener.Method.EaseOut;
		}
		else
		{
			SetNoAds ();
		}
	}
	
	protected override void nextButtonAppear ()
	{
		// Ready or Loading shows the ad button at once; any other state shows no-ads and polls
		// every frame.
		if (watchAdsButton.adsReadyState == EAdsReadyState.Ready || watchAdsButton.adsReadyState == EAdsReadyState.Loading)
		{
			SetHasAds ();
		}
		else
		{
			StartCoroutine (CheckWatchAdsCoroutine ());
		}
		
		nextButtonAppeared ();
	}
	
	IEnumerator CheckWatchAdsCoroutine ()
	{
		SetNoAds ();
		
		// Polls once per frame after showing the no-ads layout. It stops only when the ad state
		// becomes Ready or Loading; otherwise it runs as long as the popup's coroutines do.
		while (true)
		{
			yield return null;
			
			// Ready or Loading shows the ad layout once and ends the poll, as nextButtonAppear does.
			if (watchAdsButton.adsReadyState == EAdsReadyState.Ready)
			{
				SetHasAds ();
				yield break;
			}
			else if (watchAdsButton.adsReadyState == EAdsReadyState.Loading)
			{
				SetHasAds ();
				yield break;
			}
		}
	}
	
	private void On_AdsManager_Ads_WatchFinished (Notification notification)
	{
		EAdsResult result = (EAdsResult)notification.userInfo["result"];
		string zoneId = (string)notification.userInfo["zoneId"];
		Dictionary<string, int> watchCountDict = (Dictionary<string, int>)notification.userInfo["watchCountDict"];
		Debug.Log ("On_AdsManager_Ads_WatchFinished");
		Debug.Log ("zoneId " + zoneId + " result " + result);
		
		//only for item.
		if (zoneId == EAdsZoneId.tryForFreeItem.ToString ())
		{
			// A finished ad always shows the two-item layout. An unfinished result reverts to
			// no-ads only if no earlier ad finished, so one completed view keeps the doubled
			// reward.
			if (result == EAdsResult.Finished)
			{
				AfterAds (true);
				adViewFinished = true;
			}
			else
			{
				if (adViewFinished == false)
				{
					AfterAds (false);
				}
			}
		}
	}
}
