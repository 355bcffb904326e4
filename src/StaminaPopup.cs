/*
 * Stamina popup with three states: shop, full and unlimited. Awake subscribes to ad rewards and
 * InitPopup picks the starting state. Update then refreshes the countdown each frame: time to the
 * next life, or time until unlimited life expires. Update also switches to the full state when
 * lives reach the maximum. purchaseComplete applies a bought item, matched by the Index of the
 * data bound to iapButtons[0] (refill) or iapButtons[1] (two hours of unlimited life plus refill).
 * SetStaminaItemPrice binds the stamina item list to the buttons by position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region Class
public class StaminaPopup : MonoBehaviour {
	
	public GameObject objectStateShop;
	public GameObject objectStateFull;
	public GameObject objectStateUnlimited;
	public LoadingObject loadingObject;
	
	
	public UISprite heartFullSprite;
	
	public UILabel	timerLabel;
	public UILabel	titleLabel;
	public GameObject timerObject;
	
	/// <summary>
	/// Last recovery countdown value, so the timer label is only rewritten when the second changes.
	/// </summary>
	protected int	prevSecond;
	private string startString;
	
	public UILabel buyButtonLabel;
	public UILabel priceLabel;
	
	public GameObject buyButtonObject;
	public GameObject adButtonObject;
	public GameObject requestButtonObject;
	public GameObject buyUnlimitedButtonObject;
	
	public InviteFriendsPopup inviteFriendsPopupSample;
	
	protected bool willBuy;
	/// <summary>
	/// True only when InitPopup saw fewer lives than the maximum. Update can clear it but never
	/// sets it back, so once the popup reaches the full state it stays full.
	/// </summary>
	protected bool timeTicking;
	
	public StaminaButton[] iapButtons;
	
	void Awake()
	{
		SceneSingleton<NotificationCenter>.Instance.AddObserver(this.OnADRewardReceived, Message.ADRewardReceived);
		InitPopup();
	}
	
	void Update() {
		if(UserDataManager.Instance.IsUsedUnlimitedLife) {
			// Example: 3725 s left gives HH 1, MM 2, SS 5, shown as "01:02:05".
			int now = getRemainUnlimitedLifeSec();
			if (prevUnlimitedSecond != now) {
				prevUnlimitedSecond = now;
				
				// At 0, getRemainUnlimitedLifeSec has already cleared IsUsedUnlimitedLife, so the
				// next frame falls through to the normal life branches.
				if (now == 0)
					return;
				
				
				long dd = now / 86400;
				long HH = (now % 86400) / 3600;
				long MM = (now % 86400 % 3600) / 60;
				long SS =(now % 86400 % 3600 % 60);
				unlimitedTimerLabel.text = String.Format("{0:00}:{1:00}:{2:00}", HH, MM, SS);
			}
			return;
		}

		if(!timeTicking) {
			timerLabel.text = "FULL!";	
			if(!objectStateFull.activeSelf) {
				objectStateShop.SetActive(false);
				objectStateFull.SetActive(true);
				objectStateUnlimited.SetActive(false);
				SetStaminaItemPrice();
			}
			return;
		}
		// Life reached the maximum while the popup was open. It switches to the full layout and
		// stops the timer.
		if(UserDataManager.Instance.CurrentLife >= UserDataManager.Instance.MaxLife) {
			if(!objectStateFull.activeSelf) {
				objectStateShop.SetActive(false);
				objectStateFull.SetActive(true);
				objectStateUnlimited.SetActive(false);
				SetStaminaItemPrice();
			}
			timerLabel.text = "FULL!";	
			priceLabel.gameObject.SetActive(true);
			priceLabel.text = Localization.Get("stamina_desc_full");
			buyButtonObject.gameObject.SetActive(false);
			if(buyUnlimitedButtonObject)
				buyUnlimitedButtonObject.gameObject.SetActive(false);
			timerObject.gameObject.SetActive(false);
			heartFullSprite.gameObject.SetActive(true);
			timeTicking = false;
			hideAdButton();
		} else {
			if(!objectStateShop.activeSelf) {
				objectStateShop.SetActive(true);
				objectStateFull.SetActive(false);
				objectStateUnlimited.SetActive(false);
				SetStaminaItemPrice();
			}
		}

		UserDataManager data = UserDataManager.Instance;
		// Shop state: shows seconds until the next life recovers.
		int remainSec = getRemainLifeRecoverySec();
		if(prevSecond != remainSec) {
			string timerString = Utility.SecondString(remainSec);
			timerLabel.text = timerString;
		}
		prevSecond = remainSec;
	}
	
	void OnDestroy ()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(this.OnADRewardReceived);
	}
	
	#region Popup
	private void InitPopup()
	{
		willBuy = false;
		startString = Localization.Get("stamina_buy");

		// Decides the starting state. Unlimited life takes precedence over both full and shop.
		timeTicking = UserDataManager.Instance.CurrentLife < UserDataManager.Instance.MaxLife;

		if(UserDataManager.Instance.IsUsedUnlimitedLife) {
			objectStateShop.SetActive(false);
			objectStateFull.SetActive(false);
			objectStateUnlimited.SetActive(true);
		} else if(!timeTicking) {
			objectStateShop.SetActive(false);
			objectStateFull.SetActive(true);
			objectStateUnlimited.SetActive(false);
			timerLabel.text = "FULL!";	
			priceLabel.gameObject.SetActive(true);
			priceLabel.text = Localization.Get("stamina_desc_full");
			timerObject.gameObject.SetActive(false);
			heartFullSprite.gameObject.SetActive(true);
			if(adButtonObject!=null) {
				adButtonObject.gameObject.SetActive(false);
			}
			requestButtonObject.gameObject.SetActive(false);
			buyButtonObject.gameObject.SetActive(false);
			if(buyUnlimitedButtonObject)
				buyUnlimitedButtonObject.gameObject.SetActive(false);
			hideAdButton();
		} else {
			objectStateShop.SetActive(true);
			objectStateFull.SetActive(false);
			objectStateUnlimited.SetActive(false);

			buyButtonObject.gameObject.SetActive(true);
			if(buyUnlimitedButtonObject)
				buyUnlimitedButtonObject.gameObject.SetActive(true);
			timerObject.gameObject.SetActive(true);
			heartFullSprite.gameObject.SetActive(false);
			
			requestButtonObject.SetActive(true);
			if(adButtonObject!=null) {
				adButtonObject.SetActive(false);
			}
			priceLabel.text = Localization.Get("stamina_buy");
			SetStaminaItemPrice();
		}
	}
	#endregion
	
	#region BuyEvent
	
	public void purchaseComplete(int itemStaminaDataIndex) {
		SoundManager.PlayCoinSound();

		if(Utility.IS_CANVAS_VERSION) {
		}
		else if (itemStaminaDataIndex == iapButtons[0].itemStaminaData.Index)
		{
			UserDataManager.Instance.RefillHeart();
		}
		else if (itemStaminaDataIndex == iapButtons[1].itemStaminaData.Index)
		{
			UserDataManager.Instance.IsUsedUnlimitedLife = true;
			// Expiry is local DateTime.Now plus two hours. The canvas build skips both item
			// effects and only plays the sound and posts the notification.
			UserDataManager.Instance.UnlimitedLifeExpiredAt = DateTime.Now.AddHours(2);
			UserDataManager.Instance.RefillHeart();
		}
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Life_Buy_Complete);
	}
	
	public void purchaseFailed(){
	}
	
	private void energyCancel()
	{
	}
	
	/// <summary>
	/// The data list must have at least as many entries as iapButtons, or indexing throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private void SetStaminaItemPrice() {
		List<ItemStaminaData> StaminaItemDataList = Singleton<GameDataManager>.Instance.GetAllStaminaItemDataList();
		
		for (int i=0; i<iapButtons.Length; i++)
		{
			iapButtons[i].SetItemStaminaData(StaminaItemDataList[i]);
		}
	}
	
	#endregion
	
	#region UI
	private void showAdButtonifPossible()
	{
		buyButtonObject.gameObject.SetActive(true);
		if(buyUnlimitedButtonObject)
			buyUnlimitedButtonObject.gameObject.SetActive(true);
		
		if(adButtonObject!=null){
			adButtonObject.gameObject.SetActive(true);
		}
		if(UserDataManager.Instance.CurrentLife == 0) {
			hideAdButton();
		} else {
			hideAdButton();
		}
	}
	
	/// <summary>
	/// Besides hiding the ad button, it moves the buy button to x = 0 to center it.
	/// </summary>
	private void hideAdButton()
	{
		if(adButtonObject!=null)
		{
			adButtonObject.gameObject.SetActive(false);
		}
		
		Vector3 buyButtonPosition = buyButtonObject.gameObject.transform.localPosition;
		buyButtonPosition.x = 0;
		buyButtonObject.gameObject.transform.localPosition = buyButtonPosition;
	}
	
	#endregion
	
	#region BroadcastReceiver
	protected void OnADRewardReceived(Notification notification)
	{
		energyCancel();
	}
	#endregion

	#region UnlimitedLife

	public UILabel unlimitedTimerLabel;
	private int prevUnlimitedSecond;
	
	/// <summary>
	/// Returns whole seconds until unlimited life expires and keeps IsUsedUnlimitedLife in step,
	/// clearing it once the time has passed. The non-canvas path converts the expiry's Ticks (100
	/// ns units) to seconds before subtracting server time.
	/// </summary>
	private int getRemainUnlimitedLifeSec() {
		if(Utility.IS_CANVAS_VERSION) {
			double diff = 
				ServerTimeManager.ToUnixTime(UserDataManager.Instance.UnlimitedLifeExpiredAt) - 
					Singleton<ServerTimeManager>.Instance.serverTime;
			if(diff > 0) {
				UserDataManager.Instance.IsUsedUnlimitedLife = true;
				return (int)diff;
			} else {
				UserDataManager.Instance.IsUsedUnlimitedLife = false;
				return 0;
			}
		}else{
			TimeSpan unixTimeSpan = new TimeSpan(UserDataManager.Instance.UnlimitedLifeExpiredAt.Ticks);
			double tempUnlimitedLifeExpiredAt = unixTimeSpan.TotalMilliseconds /1000;
			
			double diff =  tempUnlimitedLifeExpiredAt - Singleton<ServerTimeManager>.Instance.serverTime;
			if(diff > 0) {
				UserDataManager.Instance.IsUsedUnlimitedLife = true;
				return (int)diff;
			} else {
				UserDataManager.Instance.IsUsedUnlimitedLife = false;
				return 0;
			}
		}
	}
	
	
	#endregion
	/// <summary>
	/// Canvas: one life recovers 3600/2 = 1800 s after lifeRecoveryTimeRef. Example: ref 1000, now
	/// 1600 gives 1800-600 = 1200. A ref of 0 or less, or more than 1800 s elapsed, returns 0.
	/// Other builds subtract Seconds from LifeChargeTime.
	/// </summary>
	private int getRemainLifeRecoverySec() {
		if(Utility.IS_CANVAS_VERSION) {
			double now = Singleton<ServerTimeManager>.Instance.serverTime;
			double refValue = UserDataManager.Instance.lifeRecoveryTimeRef;
			
			if(refValue > 0) {
				double sec = now-refValue;
				if(sec > 3600 / 2) {
					return 0;
				}
				
				return Mathf.FloorToInt((float)((3600 / 2)-sec));
			}
			return 0;
		}else{
			return (int)(UserDataManager.Instance.LifeChargeTime - UserDataManager.Instance.Seconds);
		}
	}
	
	#region NotificationHandlers
	
	private void askFrinedButtonClicked() {
		Debug.Log("askFriendButtonClicked");
		makeInviteFriendsPopup();
	}
	
	private bool makeInviteFriendsPopup() {
		// Set on the sample before cloning, so the added child copies the ask action type.
		inviteFriendsPopupSample.action_type = InviteFriendsPopup.ACTION_TYPE.TYPE_ASK;
		
		UIPanel panel = UIPanelFinder.Panel;
		GameObject uiControllerObject = null;
		// Uses the found UI panel as parent, otherwise an object named "UIPopupPanel". Without
		// either it adds nothing and returns false.
		if(panel==null) {
			uiControllerObject = GameObject.Find("UIPopupPanel");
		} else {
			uiControllerObject = panel.gameObject;
		}
		
		if(uiControllerObject == null) return false;
		
		GameObject popupObject = NGUITools.AddChild(uiControllerObject , inviteFriendsPopupSample.gameObject);
		InviteFriendsPopup switchingPopup = inviteFriendsPopupSample.GetComponent<InviteFriendsPopup>();
		if(switchingPopup!=null){
			return true;
		}		
		
		return false;
	}
	#endregion
	
	
}
#endregion
