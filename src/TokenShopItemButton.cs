/*
 * Displays one token-shop entry: SetTokenShopItemData fills price and amount, picks the icon
 * source by item type, and scales the icon to a fixed width. A click posts TokenShop_Item_Clicked
 * with the item's Index through NotificationCenter, which the parent shop handles by opening a
 * detail popup.
 */
using UnityEngine;

public class TokenShopItemButton : MonoBehaviour 
{
	private int	index;
	public UILabel priceLabel;
	public UILabel amountLabel;
	public UISprite spriteItem;
	public GameObject buttonObject;
	public UILabel statusLabel;

	private ItemTokenShopData tokenShopItemData;

	// for message to parent TokenShopPopup
	private GameObject mMessageReceiver;
	public GameObject messageReceiver
	{
		set{ mMessageReceiver = value; }
	}

	void Awake(){
	}

	public void SetTokenShopItemData(ItemTokenShopData _data)
	{
		priceLabel.text = _data.Price.ToString();
		amountLabel.text = string.Format("x{0}", _data.Amount);

		// Kept so OnClick can send this item's Index later.
		tokenShopItemData = _data;
		
		if( _data.ItemType == ItemTokenShopData.ETokenShopItemType.BeforeItem )
		{
			// The three item types differ only in the category used to resolve ItemIndex into an
			// item id for the icon lookup.
			EItemUID eItemIndex = Utility.FindItemType(_data.ItemIndex, EItemCategory.BeforeGame);
			ItemMetaData itemData = Singleton<GameDataManager>.Instance.GetItemData(eItemIndex);
			spriteItem.spriteName = itemData.IconSpriteName;
		}
		else if( _data.ItemType == ItemTokenShopData.ETokenShopItemType.InGameItem )
		{
			EItemUID eItemIndex = Utility.FindItemType(_data.ItemIndex, EItemCategory.InGame);
			ItemMetaData itemData = Singleton<GameDataManager>.Instance.GetItemData(eItemIndex);
			spriteItem.spriteName = itemData.IconSpriteName;
		}
		else if( _data.ItemType == ItemTokenShopData.ETokenShopItemType.AfterItem )
		{
			EItemUID eItemIndex = Utility.FindItemType(_data.ItemIndex, EItemCategory.AfterGame);
			ItemMetaData itemData = Singleton<GameDataManager>.Instance.GetItemData(eItemIndex);
			spriteItem.spriteName = itemData.IconSpriteName;
		}
		else if( _data.ItemType == ItemTokenShopData.ETokenShopItemType.StaminaItem )
		{
			spriteItem.spriteName = ItemStaminaData.staminaItemIconSrc(_data.ItemIndex);
		}
		else if( _data.ItemType == ItemTokenShopData.ETokenShopItemType.CharacterItem )
		{
			RawCharacterData rawCharacterData = Singleton<CharacterManager>.Instance.GetRawCharacterData(_data.ItemIndex);
			spriteItem.spriteName = rawCharacterData.full_image;

			// for token character item
			amountLabel.gameObject.SetActive(false);

			if( Singleton<CharacterManager>.Instance.IsCollectedCharacter(_data.ItemIndex) == true )
			{
				buttonObject.SetActive(false);
				statusLabel.gameObject.SetActive(true);
			}
		}

		// for pixelPerfect
		spriteItem.MakePixelPerfect();
		// MakePixelPerfect sets the native size, then width is forced to 80 with height scaled by
		// integer division to keep the aspect, e.g. 100x33 becomes 80x26.
		int imageWidth = spriteItem.width;
		int imageHeight = spriteItem.height;
		int tempIconWidth = 80;
		int tempIconHeight = (tempIconWidth * imageHeight) / imageWidth;
		spriteItem.width = tempIconWidth;
		spriteItem.height = tempIconHeight;
	}

	void Start () {
	}
	
	public void OnClick()
	{
		Debug.Log(@"Clicked Item Detail !!!");

		// NGUITools caused InstanceDestroyed error, So we use NotificationCenter
		System.Collections.Generic.Dictionary<string, object> tNotiData = new System.Collections.Generic.Dictionary<string, object>();
		tNotiData.Add("itemIndex", tokenShopItemData.Index);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.TokenShop_Item_Clicked, tNotiData);
	}

	private void buyButtonClicked()
	{
		// Buying goes through the same click notification, so it opens the detail popup rather
		// than purchasing directly.
		OnClick();
	}

	private void ShowTokenPopup()
	{
		// Posts TokenShop_Out_Of_Token, which the shop popup answers with its not-enough-token
		// message.
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TokenShop_Out_Of_Token);
	}

	public void purchaseFailed()
	{

	}

}
