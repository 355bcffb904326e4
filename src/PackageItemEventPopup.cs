/*
 * Sales popup for one in-app purchase package. On Start it shows a loader and asks IAPHelper for
 * the item list, acting as the listener; RequestComplete finds the package SKU and shows its
 * price. Buying calls IAPHelper.Purchase with the same listener. PurchaseComplete plays the gem
 * sound, runs the gem money animation for packageGemValue, marks the popup for destruction, and
 * sends Character_Unlocked for the package character if it is not yet collected. The listener is
 * cancelled on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class PackageItemEventPopup : PopupNormalBig, IIAPHelperListener {

	/// <summary>
	/// Shared static settings: the SKU matched against store items, the character index unlocked by
	/// the package, and the gem count used on purchase.
	/// </summary>
	public static string packageItemSKU = "woz.item.currency.package.1"; //240 gem
	public static int packageCharacterIndex = 4; //오리군
	public static int packageGemValue = 240; 
	
	GameObject mMessageReceiver;
	public GameObject messageReceiver
	{
		set { mMessageReceiver = value; }
	}
	
	//PopupObjects/PackageItemEventPopup
	public UITexture eventBannerTexture;
	
	public UILabel priceLabel;
	
	//로딩
	public GameObject loadingObject;
	
	protected override void InitPopup()
	{	
		base.InitPopup();
	}
	
	
	void Start () {
		// base.Start is called explicitly because this Start hides PopupBase's; the price label
		// stays hidden behind the loader until a price arrives.
		base.Start();
		
		
		//현재 상품 가격 및 이펙트 표시
		priceLabel.text = "Loading..";
		loadingObject.SetActive(true);
		priceLabel.gameObject.SetActive(false);
		
		loadIAP();
	}
	
	void OnDestroy()
	{
		if(IAPHelper.Instance != null) IAPHelper.Instance.CancelListener();
	}
	
	
	void popupClosed()
	{
		MoveOut(true);
	}
	
	public void buyButtonClicked() 
	{
		IAPHelper.Instance.Purchase(packageItemSKU, this);
		loadingObject.SetActive(true);
		priceLabel.gameObject.SetActive(false);
	}
	
	void loadIAP()
	{
		IAPHelper.Instance.InitializeItemList(this);
	}
	
	void SetIAPData(IAPItem _item)
	{
		loadingObject.SetActive(false);
		priceLabel.gameObject.SetActive(true);

		priceLabel.text = _item.price;
	}
	
	void cancelButtonClicked()
	{
		loadingObject.SetActive(false);
		priceLabel.gameObject.SetActive(true);
		priceLabel.text = "RELOAD";
	}
	
	
	//상품정보 다운로드 완료, 가격표시를 위해 체크
	public void RequestComplete(List<IAPItem> _itemList)
	{
		//보유 상품 리스트를 표시
		if(_itemList == null)
		{
			return;
		}
		
		// Only the first item whose sku equals packageItemSKU is shown. A null list or no match
		// leaves the loader visible.
		foreach (IAPItem item in _itemList)
		{
			string itemSKU = item.sku;
			
			if(packageItemSKU == itemSKU)
			{				
				SetIAPData(item);
				break;
			}
		}
	}
	
	
	public void RequestFailed()
	{
	}
	
	public void PurchaseComplete(string _sku)
	{
		SoundManager.PlayGemSound();
		
		// Canvas builds use ShowMoneyAnimation and other builds use AddMoneyWithAnimation, each
		// for packageGemValue gems from the screen origin.
		if(Utility.IS_CANVAS_VERSION){
			MoneyAniManager.Instance.ShowMoneyAnimation(Vector3.zero, ECurrencyType.Gem, packageGemValue);
		}else{
			MoneyAniManager.Instance.AddMoneyWithAnimation(Vector3.zero, ECurrencyType.Gem, packageGemValue, true);
		}
		
		this.willBeDestroyed = true;
		
		
		List<CharacterData> totalDataList = Singleton<CharacterManager>.Instance.AllCharacterData;
		for(int i = 0; i < totalDataList.Count; i++)
		{
			CharacterData currentCharacterData = totalDataList[i];
			if(currentCharacterData.Index == packageCharacterIndex)
			{
				//콜렉션에 업데이트
				if(!Singleton<CharacterManager>.Instance.IsCollectedCharacter(currentCharacterData.Index))
				{
					RawCharacterData rawData = Singleton<CharacterManager>.Instance.GetRawCharacterData(currentCharacterData.Index);
					Dictionary<string,object> obj = new Dictionary<string, object>();
					obj.Add("rawCharacterData",rawData);
					obj.Add("characterIndex",currentCharacterData.Index);
					SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Unlocked,obj);
				}
				break;
			}
		}
	}
	
	public void PurchaseFailed()
	{
	}

}
