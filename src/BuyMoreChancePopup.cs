/*
 * Offered when the player runs out of moves or time. It shows a countdown and an item with its
 * price, bought either through an in-app purchase or with in-game currency. An in-app purchase
 * takes two taps: the first requests store data through IAPHelper, and RequestComplete then shows
 * the store price and arms willBeBuy so a later tap calls Purchase. Currency purchases go through
 * the server on the canvas build and through a local deduction otherwise. The countdown runs only
 * after the popup has appeared, and when it expires itemCanceled closes the popup with
 * isItemBought false.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyMoreChancePopup : PopupSideAppear, IIAPHelperListener
{
    #region - Vars -
    public UILabel titleLabel;
    public UILabel timerLabel;
    public UILabel descLabel;
    public GaugeSprite timerGauge;
    public GameObject bonusObject;
    public UISprite bonusSprite;

    public UISprite itemSprite;
    public UISprite currencySprite;
    public UILabel priceLabel;
    public LoadingObject loadingObject;

    /// <summary>
    /// Starts true in InitPopup and is cleared by PopupAppeared and RequestFailed. It is set by
    /// itemBought and itemCanceled.
    /// </summary>
    private bool isPaused;
    private float waitTime;
    private float timer;

    protected string skuKey;
    /// <summary>
    /// False until RequestComplete finds the matching SKU. After that, itemBought calls Purchase
    /// instead of requesting store data again.
    /// </summary>
    protected bool willBeBuy;

    private IAPHelper helper;

    //핸들러에서 구매를 성공했는지
    private bool mIsItemBought;
    /// <summary>
    /// Set only by PurchaseComplete and reset by itemCanceled, so callers can read the outcome
    /// after the popup closes.
    /// </summary>
    public bool isItemBought
    {
        get { return mIsItemBought; }
    }

    private int mGameOverCount;
    public int gameOverCount
    {
        set { mGameOverCount = value; }
    }

    public ItemMetaData itemEtcData;

    /// <summary>
    /// Blocks repeat purchase attempts. It is reset only in RequestFailed, ShowGemOrCoinPopup and
    /// itemCanceled.
    /// </summary>
    public bool buyProcessingIn;

    #endregion

    #region - super override -
    override protected void InitPopup()
    {
        base.InitPopup();
        titleLabel.text = Localization.Get("out_of_moves");
        // The timer advances at 0.7 of real time, so the 5-second countdown lasts about 7.1 real
        // seconds.
        waitTime = 5f;
        timer = 0f;
        timerLabel.text = timerString;
        isPaused = true;

        helper = IAPHelper.Instance;
    }

    override protected void PopupAppeared()
    {
        base.PopupAppeared();
        isPaused = false;
    }
    #endregion

    #region - IBuyPopupBasic -
    void Update()
    {
        if (isPaused)
            return;

        timer += Time.deltaTime * 0.7f;
        timerLabel.text = timerString;

        // Fraction of time left: timer 3 gives (5-3)/5 = 0.4, which is below 0.5, so the gauge
        // turns red.
        float percent = (waitTime - timer) / waitTime;

        if (percent < 0.5f)
        {
            UISprite sp = timerGauge.gameObject.GetComponent<UISprite>();
            // Comparing the name first avoids setting the sprite again on every frame.
            if (sp != null && sp.spriteName != "gauge_red")
            {
                sp.spriteName = "gauge_red";
            }
        }

        timerGauge.setPercent(percent, false);

        // Running out of time counts as a cancel.
        if (timer >= waitTime)
        {
            itemCanceled();
        }
    }

    private string timerString
    {
        get
        {
            float timeLeft = waitTime - timer;
            // Formats the time left with one decimal, such as "3.2s".
            string str = string.Format("{0:0.0}s", timeLeft);
            return str;
        }
    }

    public void setEtcData(ItemMetaData _data)
    {
        willBeBuy = false;
        itemEtcData = _data;

        // Only the move and time item types change the sprite and title. Any other type keeps the
        // current ones.
        if (_data.EtcItemType == EAfterItemType.AddMoreMoveWhenFail)
        {
            itemSprite.spriteName = "item_moves_5";
            titleLabel.text = Localization.Get("out_of_moves");
        }
        else if (_data.EtcItemType == EAfterItemType.AddMoreTimeWhenFail)
        {
            itemSprite.spriteName = "time_buy";
            titleLabel.text = Localization.Get("out_of_times");
        }

        // Kept so RequestComplete can find this item among the store results.
        skuKey = _data.InAppPurchaseSKUID;
        if (itemEtcData.CurrencyType == ECurrencyType.Coin)
        {
            currencySprite.spriteName = "ui_coin";
        }
        else
        {
            currencySprite.spriteName = "ui_diamond";
        }

        priceLabel.text = itemEtcData.Price.ToString();

        // Sets the description after a 0.08 s delay, passing the item data along.
        this.Invoke("lateStringSet", _data, 0.08f);
    }

    private void lateStringSet(ItemMetaData _data)
    {
        if (_data.EtcItemType == EAfterItemType.AddMoreTimeWhenFail)
        {
            descLabel.text = Localization.Get("item_extratime").Replace("##", _data.ItemValue.ToString());
        }
        else if (_data.EtcItemType == EAfterItemType.AddMoreMoveWhenFail)
        {
            descLabel.text = Localization.Get("item_extramove").Replace("##", _data.ItemValue.ToString());
        }
    }

    private void itemBought()
    {
        // The countdown pauses even when the guard below returns because a purchase is already in
        // progress.
        isPaused = true;

        if (buyProcessingIn)
            return;

        buyProcessingIn = true;

        if (Utility.IS_CANVAS_VERSION)
        {
            // The in-app purchase path is the same on both builds.
            if (itemEtcData.IAPItem)
            {
                if (willBeBuy == false)
                {
                    helper.RequestStoreItemDataFromServer(skuKey, this);
                    loadingObject.gameObject.SetActive(true);
                    priceLabel.gameObject.SetActive(false);
                }
                else
                {
                    loadingObject.gameObject.SetActive(true);
                    priceLabel.gameObject.SetActive(false);
                    helper.Purchase(skuKey, this);
                }
            }
            else
            {
                // Checks the balance first. Success is decided by the server callback, which marks
                // the item bought and closes the popup.
                if (UserDataManager.Instance.CanUseMoney(itemEtcData.CurrencyType, itemEtcData.Price, ELogPlace.Continue))
                {
                    LoadingPanel.Show();
                    LoadingPanel.Status(Localization.Get("loading"));
                    SceneSingleton<NetworkHandler>.Instance.buyItem(itemEtcData.ItemCategory, itemEtcData.Index, false, (NetworkResult result) =>
                    {
                        LoadingPanel.Hide();
                        if (NetworkHandlerCallback.onBuyItem(result))
                        {
                            SoundManager.PlayCoinSound();
                            PurchaseComplete(null);
                            MoveOut(true);
			            }
                    });
                }
                else
                {
                    ShowGemOrCoinPopup();
                }
            }
        }
        else
        {
            if (itemEtcData.IAPItem)
            {
                if (willBeBuy == false)
                {
                    helper.RequestStoreItemDataFromServer(skuKey, this);
                    loadingObject.gameObject.SetActive(true);
                    priceLabel.gameObject.SetActive(false);
                }
                else
                {
                    loadingObject.gameObject.SetActive(true);
                    priceLabel.gameObject.SetActive(false);
                    helper.Purchase(skuKey, this);
                }
            }
            else
            {
                // Deducts locally by adding the negated price. If logged in to Facebook, the new
                // balances are then sent to the server.
                if (UserDataManager.Instance.AddMoney(itemEtcData.CurrencyType, itemEtcData.Price * -1, ELogPlace.Item))
                {
                    SoundManager.PlayCoinSound();
                    PurchaseComplete(null);
                    if (FacebookManager.Instance.IsLogin())
                    {
                        SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(FacebookManager.Instance.fb_id, UserDataManager.Instance.Gem, UserDataManager.Instance.Coin, UserDataManager.Instance.Token, (NetworkResult t) => { NetworkHandlerCallback.onUpdatePropertyForMobile(t); });
                    }
                }
                else
                {
                    ShowGemOrCoinPopup();
                }
            }
        }
    }

    private void ShowGemOrCoinPopup()
    {
        // Clears the guard so the player can try again after topping up.
        buyProcessingIn = false;
        if (itemEtcData.CurrencyType == ECurrencyType.Coin)
        {
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Coin);
        }
        else
        {
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Gem);
        }
    }

    void OnDestroy()
    {
        if (helper != null)
        {
            // Detaches this popup from the shared helper's listener.
            helper.CancelListener();
        }
    }
    #endregion

    #region - IIABHelper -
    public void RequestComplete(List<IAPItem> _itemList)
    {
        // A null or empty result takes the same path as a failed request.
        if (_itemList == null || _itemList.Count < 1)
        {
            RequestFailed();
            return;
        }

        foreach (IAPItem item in _itemList)
        {
            // Only a matching SKU replaces the price with the store's price string and arms
            // willBeBuy. If nothing matches, the loading indicator stays visible.
            if (item.sku.Equals(skuKey))
            {
                loadingObject.gameObject.SetActive(false);
                priceLabel.gameObject.SetActive(true);
                priceLabel.text = item.price;
                willBeBuy = true;
                break;
            }
        }
    }

    /// <summary>
    /// Restores the price label, releases the guard and resumes the countdown, with the label
    /// reading "Play on".
    /// </summary>
    public void RequestFailed()
    {
        buyProcessingIn = false;
        loadingObject.gameObject.SetActive(false);
        priceLabel.gameObject.SetActive(true);

        isPaused = false;

        priceLabel.text = "Play on";
    }

    public void PurchaseComplete(string _sku)
    {
        // The SKU argument is ignored; the currency paths pass null.
        mIsItemBought = true;
        MoveOut(true);
    }

    public void PurchaseFailed()
    {
        RequestFailed();
    }
    #endregion

    #region - Event Handler-
    /// <summary>
    /// Pauses, marks the item not bought and closes the popup, which is what callers see on
    /// timeout.
    /// </summary>
    private void itemCanceled()
    {
        buyProcessingIn = false;
        isPaused = true;

        mIsItemBought = false;

        MoveOut(true);
    }

    #endregion
}
