/*
 * Popup that shows one token-shop entry and buys it with tokens. SetItemData(ItemTokenShopData)
 * stores the entry and, by its item type, looks up item, stamina or character data to fill either
 * the item panel or the character panel. okButtonClicked then closes without buying (hidden icon
 * or already-owned character), buys through the server on the canvas build, or spends tokens
 * locally and grants the item. Every successful purchase closes the popup and posts
 * TokenShop_Item_Buy_Completed with the entry's Index after 0.5 s. Too few tokens closes it and
 * posts TokenShop_Out_Of_Token.
 */
using UnityEngine;

public class TokenShopItemBuyComponent : PopupNormalShort 
{
	public UILabel nameLabel;
	public UILabel descLabel;
	public UILabel priceLabel;
	public UISprite currencySprite;

	/// <summary>
	/// Set by SetItemData(ItemTokenShopData); okButtonClicked reads it, so that call must come
	/// first.
	/// </summary>
	private ItemTokenShopData tokenShopItemData;

	public GameObject itemTypeObject;
	public UISprite itemSprite;
	public UILabel itemCountLabel;

	public GameObject characterTypeObject;
	public UISprite characterSprite;
	
	public UISprite spriteActiveSkillCondition;
	public UILabel labelActiveSkillCondition;

	public UISprite spriteActiveSkill;
	public UILabel labelActiveSkillValue;
		
	public UILabel labelPassiveSkillTarget;
	public UILabel labelPassiveSkillValue;

	protected override void InitPopup ()
	{
		base.InitPopup ();
	}
	
	public void SetItemData(ItemTokenShopData _data)
	{
		tokenShopItemData = _data;

		string priceText = string.Empty;
		priceLabel.gameObject.SetActive(true);
		priceText = _data.Price.ToString();
		priceLabel.text = priceText;

		// Placeholder key; each item-type branch below overwrites nameLabel with a localized name,
		// so it only remains for a type none of them matches.
		string nameText = "item_name";
		nameLabel.text = nameText;

		if( _data.ItemType == ItemTokenShopData.ETokenShopItemType.BeforeItem )
		{
			// ItemIndex is resolved to an item UID within the BeforeGame category; the in-game and
			// after-game branches do the same with their own categories.
			EItemUID itemType = Utility.FindItemType(_data.ItemIndex, EItemCategory.BeforeGame);
			ItemMetaData itemdata = Singleton<GameDataManager>.Instance.GetItemData(itemType);

			SetItemData (itemdata);
		}
		else if (_data.ItemType == ItemTokenShopData.ETokenShopItemType.InGameItem)
		{
			EItemUID itemType = Utility.FindItemType(_data.ItemIndex, EItemCategory.InGame);
			ItemMetaData itemdata = Singleton<GameDataManager>.Instance.GetItemData(itemType);
			
			SetItemData(itemdata);
		}
		else if (_data.ItemType == ItemTokenShopData.ETokenShopItemType.AfterItem)
		{
			EItemUID itemType = Utility.FindItemType(_data.ItemIndex, EItemCategory.AfterGame);
			ItemMetaData itemdata = Singleton<GameDataManager>.Instance.GetItemData(itemType);
			
			SetItemData(itemdata);
		}
		else if (_data.ItemType == ItemTokenShopData.ETokenShopItemType.StaminaItem)
		{
			System.Collections.Generic.List<ItemStaminaData> staminaItems = Singleton<GameDataManager>.Instance.GetAllStaminaItemDataList();
			// Here ItemIndex is a position in the stamina list rather than an item UID.
			ItemStaminaData staminaItemData = staminaItems[_data.ItemIndex];
			SetStaminaItemData(staminaItemData);
		}
		else if (_data.ItemType == ItemTokenShopData.ETokenShopItemType.CharacterItem)
		{
			RawCharacterData characterMetaData = Singleton<CharacterManager>.Instance.GetRawCharacterData(_data.ItemIndex);
			SetRawCharacterData(characterMetaData);
			
			// An owned character shows the localized okay text and a check icon in place of the
			// price; okButtonClicked then just closes.
			if( Singleton<CharacterManager>.Instance.IsCollectedCharacter(_data.ItemIndex) )
			{
				priceLabel.text = Localization.Get("okay");
				currencySprite.spriteName = "icon_check";
			}
		}
	}
	
	void OnDestroy()
	{
	}
	
	void okButtonClicked()
	{
		if(itemSprite.alpha == 0.0f)
		{
			// 실제 클릭은 가능하므로, 클릭시 팝업을 닫아준다.
			cancelButtonClicked();
			return;
		}
		
		if( tokenShopItemData.ItemType == ItemTokenShopData.ETokenShopItemType.CharacterItem )
		{
			// Ownership is checked again at click time, so a character collected after the popup
			// opened closes it without charging.
			RawCharacterData characterMetaData = Singleton<CharacterManager>.Instance.GetRawCharacterData(tokenShopItemData.ItemIndex);
			SetRawCharacterData(characterMetaData);
			
			if( Singleton<CharacterManager>.Instance.IsCollectedCharacter(tokenShopItemData.ItemIndex) )
			{
				MoveOut(true);
				return;
			}
		}

		// Canvas builds buy on the server by PurchaseIndex after a local balance check. A false
		// result from NetworkHandlerCallback.onBuyItem only hides the loading panel and leaves the
		// popup open.
		if (Utility.IS_CANVAS_VERSION)
		{
			if (UserDataManager.Instance.CanUseMoney(ECurrencyType.Token, tokenShopItemData.Price))
			{
				LoadingPanel.Show();
				LoadingPanel.Status (Localization.Get("loading"));
				
				SceneSingleton<NetworkHandler>.Instance.buyItem (EItemCategory.Other, tokenShopItemData.PurchaseIndex, false, delegate(NetworkResult result) 
				                                                 {
					LoadingPanel.Hide();
					if( NetworkHandlerCallback.onBuyItem(result) )
					{
						SoundManager.PlayCoinSound();
						MoveOut(true);
						
						Notification notification = new Notification();
						// The notification carries the entry's Index, not its ItemIndex or
						// PurchaseIndex.
						notification.userInfo = new System.Collections.Generic.Dictionary<string, object>() { { "itemIndex", tokenShopItemData.Index } };
						notification.message = Message.TokenShop_Item_Buy_Completed;
						SceneSingleton<NotificationCenter>.Instance.PostNotification(notification, 0.5f);
					}
				});
			}
			else
			{
				ShowTokenPopup();
			}
		}
		else if( UserDataManager.Instance.AddMoney(ECurrencyType.Token, tokenShopItemData.Price * -1) )
		{
			SoundManager.PlayCoinSound();

			if( tokenShopItemData.ItemType == ItemTokenShopData.ETokenShopItemType.BeforeItem)
			{
				EItemUID itemType = Utility.FindItemType(tokenShopItemData.ItemIndex, EItemCategory.BeforeGame);
				
				ItemMetaData itemdata = Singleton<GameDataManager>.Instance.GetItemData(itemType);
				SceneSingleton<ItemManager>.Instance.BuyItemToInvotory( itemdata.UID, true );
			}
			else if(tokenShopItemData.ItemType == ItemTokenShopData.ETokenShopItemType.InGameItem )
			{
				EItemUID itemType = Utility.FindItemType(tokenShopItemData.ItemIndex, EItemCategory.InGame);
				
				ItemMetaData itemdata = Singleton<GameDataManager>.Instance.GetItemData(itemType);
				SceneSingleton<ItemManager>.Instance.BuyItemToInvotory( itemdata.UID, true );
			}
			else if(tokenShopItemData.ItemType == ItemTokenShopData.ETokenShopItemType.AfterItem )
			{
				EItemUID itemType = Utility.FindItemType(tokenShopItemData.ItemIndex, EItemCategory.AfterGame);
				
				ItemMetaData itemdata = Singleton<GameDataManager>.Instance.GetItemData(itemType);
				SceneSingleton<ItemManager>.Instance.BuyItemToInvotory( itemdata.UID, true );
			}
			else if(tokenShopItemData.ItemType == ItemTokenShopData.ETokenShopItemType.StaminaItem )
			{
				System.Collections.Generic.List<ItemStaminaData> staminaItems = Singleton<GameDataManager>.Instance.GetAllStaminaItemDataList();
				ItemStaminaData staminaItemData = staminaItems[tokenShopItemData.ItemIndex];

				// Stamina effects are chosen by the stamina item's own Index, not by the shop
				// entry.
				if(staminaItemData.Index == 0) // 안심 드롭
				{
					UserDataManager.Instance.RefillHeart();
				}
				else if(staminaItemData.Index == 1) // 특수 보급
				{
					// 무제한 상태는 Expired 시점으로 판단
					UserDataManager.Instance.IsUsedUnlimitedLife = true;
					// Expiry uses the local clock, two hours after purchase.
					UserDataManager.Instance.UnlimitedLifeExpiredAt = System.DateTime.Now.AddHours(2);
					UserDataManager.Instance.RefillHeart ();
				}

				// Checked separately from indexes 0 and 1; it adds the shop entry's Amount of
				// lives.
				if(staminaItemData.Index == 2) // 하트
				{
					UserDataManager.Instance.AddLife(tokenShopItemData.Amount);
				}
			}
			
			// Reached for every item type once tokens are spent.
			MoveOut(true);
			
			Notification notification = new Notification();
			notification.userInfo = new System.Collections.Generic.Dictionary<string, object>() { { "itemIndex", tokenShopItemData.Index } };
			notification.message = Message.TokenShop_Item_Buy_Completed;
			SceneSingleton<NotificationCenter>.Instance.PostNotification(notification, 0.5f);

			// Logged-in players push their new gem, coin and token totals to the server.
			if (FacebookManager.Instance.IsLogin())
			{
				SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(FacebookManager.Instance.fb_id,
				                                                                UserDataManager.Instance.Gem, UserDataManager.Instance.Coin, UserDataManager.Instance.Token,
				                delegate(NetworkResult t) { NetworkHandlerCallback.onUpdatePropertyForMobile(t); });
			}
		}
		else
		{
			ShowTokenPopup();
		}
	}
	
	public void cancelButtonClicked()
	{
		MoveOut(true);
	}
	
	private void ShowTokenPopup()
	{
		// Closes this popup before posting, so any token-purchase response is left to listeners of
		// TokenShop_Out_Of_Token.
		MoveOut(true);
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TokenShop_Out_Of_Token);
	}
	
	/// <summary>
	/// Shows the item panel and sets the icon at native size, then rescales it to 80 wide, keeping
	/// the aspect ratio with integer math; for example, a 120×90 icon becomes 80×60.
	/// </summary>
	public void SetItemData(ItemMetaData _data)
	{
		itemTypeObject.SetActive(true);
		characterTypeObject.SetActive(false);

		itemSprite.spriteName = _data.IconSpriteName;
		itemSprite.MakePixelPerfect();

		int setValue = 80;
		int originalWidth   = itemSprite.width;
		int originalHeight  = itemSprite.height;
		
		int calculatedHeight = setValue * originalHeight / originalWidth;
		
		itemSprite.width = setValue;
		itemSprite.height = calculatedHeight;

		descLabel.text = Utility.lineChangeConvertedString(Localization.Get(_data.Description));
		nameLabel.text = Localization.Get(_data.Name);
	}

	/// <summary>
	/// Same layout as SetItemData(ItemMetaData), with the icon name derived from the stamina item's
	/// Index.
	/// </summary>
	public void SetStaminaItemData(ItemStaminaData _data)
	{
		itemTypeObject.SetActive(true);
		characterTypeObject.SetActive(false);

		itemSprite.spriteName = ItemStaminaData.staminaItemIconSrc(_data.Index);
		itemSprite.MakePixelPerfect();

		int setValue = 80;
		int originalWidth   = itemSprite.width;
		int originalHeight  = itemSprite.height;
		
		int calculatedHeight = setValue * originalHeight / originalWidth;
		
		itemSprite.width = setValue;
		itemSprite.height = calculatedHeight;
		
		descLabel.text = Utility.lineChangeConvertedString(Localization.Get(_data.Description));
		nameLabel.text = Localization.Get(_data.Name);
	}

	/// <summary>
	/// Shows the character panel. The active skill displays its condition sprite, BlockMaxCount,
	/// and value2 written as x&lt;value2&gt;.
	/// </summary>
	public void SetRawCharacterData(RawCharacterData rawCharacterData)
	{
		itemTypeObject.SetActive(false);
		characterTypeObject.SetActive(true);

		nameLabel.text = Localization.Get(rawCharacterData.name);
		descLabel.text = Localization.Get(rawCharacterData.descriptionKey);

		characterSprite.spriteName = rawCharacterData.full_image;

		spriteActiveSkillCondition.spriteName = MissionData.GetMissionSpriteName(rawCharacterData.activeSkillData.condition_uid);
		labelActiveSkillCondition.text = rawCharacterData.activeSkillData.BlockMaxCount.ToString();
		spriteActiveSkill.spriteName = CharacterManager.GetSkillSpriteName(rawCharacterData);
		labelActiveSkillValue.text = string.Format("x{0}", rawCharacterData.activeSkillData.value2);
		
		// IncreaseValue is a fraction shown as a percent, for example 0.5 shows +50%. Passive
		// types other than score or coin leave both passive labels unchanged.
		if (rawCharacterData.passiveSkillData.type.Equals("score") == true)
		{			
			labelPassiveSkillTarget.text = Localization.Get("character_skill_pa_score");
			float skillLevel = rawCharacterData.passiveSkillData.IncreaseValue * 100;
			labelPassiveSkillValue.text = string.Format("+{0}%", skillLevel);
		}
		else if (rawCharacterData.passiveSkillData.type.Equals("coin") == true)
		{			
			labelPassiveSkillTarget.text = Localization.Get("character_skill_pa_coin");
			float skillLevel = rawCharacterData.passiveSkillData.IncreaseValue * 100;
			labelPassiveSkillValue.text = string.Format("+{0}%", skillLevel);
		}
	}
}
