/*
 * Runs the token shop popup: it builds one item button per token-shop entry under a grid, shows
 * the player's token count, and reacts to item clicks, completed purchases and running out of
 * tokens. Item buttons and the detail popup reach it through NotificationCenter messages,
 * registered in InitPopup and removed in OnDestroy, while token changes arrive through the
 * IUserDataManager callback. A click opens a detail popup cloned from a sample, and a completed
 * purchase either shows a confirmation or, for a new character, marks the popup for destruction
 * and broadcasts Character_Unlocked.
 */
using UnityEngine;
using System.Collections.Generic;

public class TokenShopPopup : PopupNormalBig, IUserDataManager
{
	public UILabel		currentTokenLabel;
	
	public UIGrid		grid;
	public GameObject	tokenShopItemSample;
	public TokenShopItemBuyComponent tokenShopItemDetailPopupSample;

	public GameObject	messagePopupObject;
	public UILabel		messageLabel;

	protected override void InitPopup()
	{
		// Registering as receiver is what lets tokenChanged refresh the label after a purchase;
		// OnDestroy undoes it.
		if (UserDataManager.Instance != null)
		{
			UserDataManager.Instance.addMessageReceiver(this);
		}

		NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
		// Observers are added before base.InitPopup and InitItem, so they exist before any item
		// button can be clicked.
		notiCenter.AddObserver(On_TokenShop_Item_Clicked, Message.TokenShop_Item_Clicked);
		notiCenter.AddObserver(On_TokenShop_Item_Buy_Completed, Message.TokenShop_Item_Buy_Completed);
		notiCenter.AddObserver(On_TokenShop_Out_Of_Token, Message.TokenShop_Out_Of_Token);

		base.InitPopup();

		currentTokenLabel.text = string.Format(@"{0}", UserDataManager.Instance.Token);

		InitItem();
	}

	void OnDestroy() {

		if (UserDataManager.Instance != null)
		{
			UserDataManager.Instance.removeMessageReceiver(this);
		}

		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_TokenShop_Item_Clicked);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_TokenShop_Item_Buy_Completed);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_TokenShop_Out_Of_Token);
		}
   	}

	public void CloseButtonClicked()
	{
		MoveOut(true);
	}

	private void InitItem()
	{
		if( grid == null )
		{
			CGLog.Warning(@"grid object is not assign.");
			return;
		}

		List<ItemTokenShopData> tokenShopItemList = Singleton<GameDataManager>.Instance.GetAllTokenShopItemData();
		
		for( int i = 0; i < tokenShopItemList.Count; i++ )
		{
			ItemTokenShopData tokenShopItemData = tokenShopItemList[i];
			
			// Each clone is reparented to the grid with its position and scale reset, and the grid
			// is repositioned once after the loop so all items are laid out together.
			GameObject tokenShopItemObject = GameObject.Instantiate(tokenShopItemSample, new Vector3(0,0,1), Quaternion.identity) as GameObject;
			tokenShopItemObject.transform.parent = grid.transform;
			tokenShopItemObject.transform.position = new Vector3(0, 0, 0);
			tokenShopItemObject.transform.localScale = new Vector3(1, 1, 1);
			
			TokenShopItemButton tokenShopItemComponent = tokenShopItemObject.GetComponent<TokenShopItemButton>();
			tokenShopItemComponent.SetTokenShopItemData(tokenShopItemData);
		}
		
		// force sort grid component
		grid.Reposition();
	}

	public void ShowPurchaseCompleteMessage()
	{
		string message = Localization.Get("purchase_completed");
		ShowMessageBox(message);
	}

	public void ShowNotEnoughTokenMessage()
	{
		string message = Localization.Get("not_enough_token_message");
		ShowMessageBox(message);
	}

	private void ShowMessageBox(string message)
	{
		messageLabel.text = message;
		messagePopupObject.SetActive(true);
	}

	public void On_MessageBoxCloseButtonClicked()
	{
		if( messagePopupObject.activeSelf == true )
		{
			messagePopupObject.SetActive(false);
		}
	}

	#region -- Notification --

	private void On_TokenShop_Item_Clicked(Notification notification)
	{
		// The Index from the notification is used directly as a position in
		// GetAllTokenShopItemData, so each entry's Index must equal its place in that list.
		int itemIndex = (int) notification.userInfo["itemIndex"];

		List<ItemTokenShopData> tokenShopItemList = Singleton<GameDataManager>.Instance.GetAllTokenShopItemData();
		ItemTokenShopData tokenShopItemData = tokenShopItemList[ itemIndex ];

		// mainPopup is set on the sample before cloning so the clone carries the reference back to
		// this popup.
		tokenShopItemDetailPopupSample.mainPopup = this;
		GameObject tokenShopItemDetailPopup = NGUITools.AddChild(gameObject, tokenShopItemDetailPopupSample.gameObject);
		if( tokenShopItemDetailPopup != null )
		{
			TokenShopItemBuyComponent tokenShopItemComponent = tokenShopItemDetailPopup.GetComponent<TokenShopItemBuyComponent>();
			tokenShopItemComponent.SetItemData(tokenShopItemData);
		}
	}

	private void On_TokenShop_Item_Buy_Completed(Notification notification)
	{
		int itemIndex = (int) notification.userInfo["itemIndex"];
		
		List<ItemTokenShopData> tokenShopItemList = Singleton<GameDataManager>.Instance.GetAllTokenShopItemData();
		ItemTokenShopData tokenShopItemData = tokenShopItemList[ itemIndex ];

		// For characters, only an uncollected match triggers the unlock broadcast; the search
		// stops at the first matching Index, and no purchase message is shown on this path.
		if( tokenShopItemData.ItemType == ItemTokenShopData.ETokenShopItemType.CharacterItem )
		{
			int characterIndex = tokenShopItemData.ItemIndex;

			List<CharacterData> tCharacterList = Singleton<CharacterManager>.Instance.AllCharacterData;
			for (int i = 0; i < tCharacterList.Count; i++)
			{
				CharacterData tCharacterData = tCharacterList[i];
				if (tCharacterData.Index == characterIndex)
				{
					if (Singleton<CharacterManager>.Instance.IsCollectedCharacter(tCharacterData.Index) == false)
					{
						willBeDestroyed = true;

						// send character unlock notification
						RawCharacterData rawCharacterData = Singleton<CharacterManager>.Instance.GetRawCharacterData(tCharacterData.Index);
						System.Collections.Generic.Dictionary<string, object> tNotiData = new System.Collections.Generic.Dictionary<string, object>();
						tNotiData.Add("rawCharacterData", rawCharacterData);
						tNotiData.Add("characterIndex", tCharacterData.Index);
						SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Unlocked, tNotiData);
					}
					break;
				}
			}
		}
		else
		{
			ShowPurchaseCompleteMessage();
		}
	}

	private void On_TokenShop_Out_Of_Token(Notification notification)
	{
		ShowNotEnoughTokenMessage();
	}

	#endregion

	// IUserDataManager
	public void heartChanged(int _heart) { }
	public void coinChanged(int _money) { }
	public void gemChanged(int _money) { }
	public void tokenChanged(int _money)
	{
		// Reads the count from UserDataManager rather than using the argument.
		currentTokenLabel.text = string.Format(@"{0}", UserDataManager.Instance.Token);
	}
}
