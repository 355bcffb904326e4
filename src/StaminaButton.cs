/*
 * Buys a stamina item for the popup it belongs to. SetItemStaminaData must be called first, since
 * buying reads the price, currency, purchase index and item index from that data. Canvas builds
 * check funds, then buy through the server and report the result to the popup. Other builds deduct
 * gems locally, report success at once, and, when logged in to Facebook, send the new gem, coin
 * and token totals to the server. When funds are short, an out-of-gem notification is posted.
 */
using UnityEngine;

public class StaminaButton : MonoBehaviour
{
    public StaminaPopup popup;
    public UILabel priceLabel;
    public UILabel amountLabel;
    public ItemStaminaData itemStaminaData;

    GameObject mMessageReceiver;
    static OnNetworkResult agl;

    public GameObject messageReceiver { set { mMessageReceiver = value; } }

    void Awake()
    {
    }

    void Start()
    {
    }

    public void SetItemStaminaData(ItemStaminaData _itemData)
    {
        itemStaminaData = _itemData;
        // The price label is made visible whenever data is assigned.
        priceLabel.gameObject.SetActive(true);

        priceLabel.text = _itemData.Price.ToString();
    }

    public void purchaseFailed()
    {
        // Unity's bool conversion also treats a destroyed popup as absent.
        if (popup)
        {
            popup.purchaseFailed();
        }
    }

    void buyButtonClicked()
    {
        if (Utility.IS_CANVAS_VERSION)
        {
            // Only checks affordability here. The server request that follows performs the
            // purchase, and a loading panel covers the screen until the callback hides it.
            if (UserDataManager.Instance.CanUseMoney(itemStaminaData.CurrencyType, itemStaminaData.Price, ELogPlace.Stamina))
            {
                LoadingPanel.Show();
                LoadingPanel.Status(Localization.Get("loading"));

                SceneSingleton<NetworkHandler>.Instance.buyItem(EItemCategory.Other, itemStaminaData.PurchaseIndex, false, (NetworkResult result) =>
                {
                    LoadingPanel.Hide();

                    if (NetworkHandlerCallback.onBuyItem(result))
                    {
                        if (popup)
                            popup.purchaseComplete(itemStaminaData.Index);
                    }
                    else
                    {
                        purchaseFailed();
                    }
                });
            }
            else
            {
                ShowGemPopup();
            }
        }
        else
        {
            // Here the cost is always taken in gems, regardless of the item's CurrencyType.
            // AddMoney with a negative amount returns false when the purchase cannot be paid.
            if (UserDataManager.Instance.AddMoney(ECurrencyType.Gem, -itemStaminaData.Price, ELogPlace.Stamina))
            {
                if (popup)
                    popup.purchaseComplete(itemStaminaData.Index);

                if (FacebookManager.Instance.IsLogin())
                {
                    // Syncs the totals after the local deduction, and only for logged-in users.
                    SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(FacebookManager.Instance.fb_id, UserDataManager.Instance.Gem, UserDataManager.Instance.Coin, UserDataManager.Instance.Token, (NetworkResult t) =>
                    {
                        NetworkHandlerCallback.onUpdatePropertyForMobile(t);
                    });
                }
            }
            else
            {
                ShowGemPopup();
            }
        }
    }

    private void ShowGemPopup()
    {
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Gem);
    }
}
