/*
 * One buyable gem pack in the shop list. SetGemData stores the pack and its SKU and shows a
 * loading state. The store's price data arrives later through SetIapLoaded, or
 * SetIapInEditorLoaded for a free editor price, and replaces the loading state with the price,
 * icon, amounts and any sale display. Buying takes two clicks: the first arms the button, the
 * second starts the purchase through IAPHelper. A failure resets the button to a reload state. A
 * drag on the button is passed to the parent scroll view.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GemButton : MonoBehaviour, IIAPHelperListener {
    public UIScrollView scrollView;

    public UILabel priceLabel;
    public UILabel amountLabel;
    public GameObject loadingObject;
    public UISprite spriteHot;

    public UISprite spriteGem;

    ItemGemData gemData;

    /// <summary>
    /// False until the first buy click. While true, the next click starts the purchase.
    /// </summary>
    bool willBeBuy;

    IAPHelper helper;

    public UISprite spriteSale;
    public GameObject eventObject;

    public GameObject salePriceObject;
    public UILabel salePriceLabel;

    public UILabel saleRateLabel;

    public GameObject extraCoinObject;
    public UILabel extraCoinLabel;

    private GameObject mMessageReceiver;

    /// <summary>
    /// SKU of the assigned pack. SetIapLoaded ignores store items whose SKU differs, and Purchase
    /// is called with it.
    /// </summary>
    private string skuKey;

    public GameObject messageReceiver
    {
        set {
            mMessageReceiver = value;
        }
    }

    void Awake() {
        helper = IAPHelper.Instance;
    }


    public void SetGemData(ItemGemData _data) {
        willBeBuy = false;

        priceLabel.text = "Loading..";
        loadingObject.SetActive(true);
        priceLabel.gameObject.SetActive(false);

        skuKey = _data.IAPProductSKUID;

        gemData = _data;
        spriteHot.gameObject.SetActive(_data.Hot);

        SetGemString();
    }

    void Start() {
        spriteHot.gameObject.SetActive(false);
        spriteGem.gameObject.SetActive(false);
        spriteSale.gameObject.SetActive(false);
        eventObject.SetActive(false);

        // Start hides all decorations and redraws them 0.06 seconds later through Invoke by name,
        // so SetGemString must keep its name. SetGemString does nothing while no pack has been
        // set.
        Invoke("SetGemString", 0.06f);
    }

    void SetGemString() {
        if (gemData != null) {
            spriteHot.gameObject.SetActive(gemData.Hot);
            spriteGem.gameObject.SetActive(true);
            spriteSale.gameObject.SetActive(false);
            eventObject.SetActive(true);

            amountLabel.gameObject.SetActive(true);
            string amountString = gemData.Gem.ToString();
            amountLabel.text = amountString;
        }
    }

    public void SetIapInEditorLoaded() {
        loadingObject.SetActive(false);
        priceLabel.gameObject.SetActive(true);
        spriteHot.gameObject.SetActive(gemData.Hot);
        spriteGem.gameObject.SetActive(true);
        spriteSale.gameObject.SetActive(false);
        eventObject.SetActive(true);

        priceLabel.text = "FREE";

        if (eventObject != null) {
            if (gemData.FirstPurchase) {
                eventObject.SetActive(true);
            } else {
                eventObject.SetActive(false);
            }
        }

        // The editor path builds the icon name from the pack's own Index: Index 2 gives "gem_3".
        spriteGem.spriteName = "gem_" + (gemData.Index + 1).ToString();
        spriteGem.MakePixelPerfect();
        
        amountLabel.gameObject.SetActive(true);
        amountLabel.text = gemData.Gem.ToString();

        if ( gemData.ExtraGem > 0 ) {
            extraCoinObject.SetActive( true );
            extraCoinLabel.text = gemData.ExtraGem.ToString();
        }
        else {
            extraCoinObject.SetActive( false );
        }
        
        salePriceObject.SetActive(false);
        spriteSale.gameObject.SetActive(false);
    }

    public void SetIapLoaded(IAPItem _item, int index) {

        // A store item for another SKU leaves the button untouched in its loading state.
        if (skuKey != _item.sku)
        {
            Debug.Log("SKU IS NOT MATCHED. Stored:" + skuKey + " / Loaded:" + _item.sku);
            return;
        }

        spriteHot.gameObject.SetActive(gemData.Hot);
        spriteGem.gameObject.SetActive(true);
        spriteSale.gameObject.SetActive(false);
        eventObject.SetActive(true);

        loadingObject.SetActive( false );
        priceLabel.gameObject.SetActive( true );
        priceLabel.text = _item.price;
        
        if (eventObject != null) {
            if (gemData.FirstPurchase) {
                eventObject.SetActive(true);
            } else {
                eventObject.SetActive(false);
            }
        }

        // Here the icon number comes from the index passed in, not from the pack data; index 0
        // gives "gem_1".
        spriteGem.spriteName = "gem_" + (index + 1).ToString();
        spriteGem.MakePixelPerfect();

        amountLabel.gameObject.SetActive(true);

        // In the canvas build the amount and bonus come from the store item. Otherwise they come
        // from the local pack data.
        if (Utility.IS_CANVAS_VERSION) {
            amountLabel.text = _item.value.ToString();
        } else {
            amountLabel.text = gemData.Gem.ToString();
        }

        if (Utility.IS_CANVAS_VERSION)
        {
            if (_item.extraValue > 0)
            {
                extraCoinObject.SetActive(true);
                extraCoinLabel.text = _item.extraValue.ToString();
            } else
            {
                extraCoinObject.SetActive(false);
            }
        } else
        {
            if (gemData.ExtraGem > 0)
            {
                extraCoinObject.SetActive(true);
                extraCoinLabel.text = gemData.ExtraGem.ToString();
            }
            else {
                extraCoinObject.SetActive(false);
            }
        }

        if (Utility.IS_CANVAS_VERSION) {
            // A sale is shown only when the two prices differ: the regular price moves to the
            // strike label and the sale price becomes the main label. The rate is the sale price
            // as a percentage of the regular one, truncated. For example, 7.99 against 9.99 gives
            // 79.98, shown as "79%".
            if (_item.priceValue != _item.salePriceValue)
            {
                salePriceObject.SetActive(true);
                salePriceLabel.text = _item.price;

                priceLabel.text = _item.salePrice;

                float rate = _item.salePriceValue * 100.0f / _item.priceValue;

                saleRateLabel.text = ((int) rate).ToString() + "%";

                spriteSale.gameObject.SetActive(false);
                spriteHot.gameObject.SetActive(false);
            }
            else {
                salePriceObject.SetActive(false);
                spriteSale.gameObject.SetActive(false);
            }
        }
        else {
            salePriceObject.SetActive(false);
            spriteSale.gameObject.SetActive(false);

        }
    }

    public void RequestComplete(List<IAPItem> _itemList) {
    }

    public void RequestFailed() {

    }

    public void PurchaseComplete(string _sku) {
        SoundManager.PlayGemSound();

        if (Utility.IS_CANVAS_VERSION) {
            // The canvas build only plays the gem animation for pack plus bonus. The other build
            // also adds the gems and marks the user as a gem buyer.
            MoneyAniManager.Instance.ShowMoneyAnimation(Vector3.zero, ECurrencyType.Gem, gemData.Gem + gemData.ExtraGem);
        } else {
            MoneyAniManager.Instance.AddMoneyWithAnimation(Vector3.zero, ECurrencyType.Gem, gemData.Gem + gemData.ExtraGem, true);
            UserDataManager.Instance.GemPurchasedUser = true;
        }
        
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Gem_Buy_Complete);
    }

    public void PurchaseFailed() {
        cancelButtonClicked();
    }


    void buyButtonClicked() {
        // First click: shows the localized buy prompt in place of the price and arms the button.
        // Second click: starts the purchase and shows the loading state until a result callback.
        if (!willBeBuy) {
            loadingObject.SetActive(false);
            priceLabel.gameObject.SetActive(true);

            willBeBuy = true;
            priceLabel.text = Localization.Get("buy_item");

        }
        else {
            
            helper.Purchase (skuKey, this);
            loadingObject.SetActive(true);
            priceLabel.gameObject.SetActive(false);
        }
    }

    void cancelButtonClicked() {
        loadingObject.SetActive(false);
        priceLabel.gameObject.SetActive(true);

        willBeBuy = false;


        // After a failed purchase the label reads "RELOAD" and the button is unarmed, so the next
        // click only arms it again.
        priceLabel.text = "RELOAD";
    }

    void OnDrag(Vector2 delta) {
        // Forwards the drag to the scroll view only when one is assigned and this object is
        // active, so dragging across a button still scrolls the list.
        if (this.scrollView && NGUITools.GetActive(this)) {
            scrollView.Drag();
        }
    }
}
