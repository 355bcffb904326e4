/*
 * Popup that shows an item's name, description, price and currency icon, and performs the
 * purchase. SetItemData fills the labels, but IAP items return early and keep whatever is already
 * shown. Update shows a live countdown for a rechargeable item that is out of stock.
 * okButtonClicked buys through the server in canvas builds or through ItemManager otherwise. On
 * success it posts Item_Buy_Completed with a 0.5 s delay so ItemButton can animate, then closes.
 * When the player can't pay, it posts Out_Of_Gem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemBuyComponent : PopupNormalShort {
    public UILabel nameLabel;
    public UILabel descLabel;
    public UILabel priceLabel;

    public LoadingObject loadingObject;

    public UISprite spriteCoin;

    GemBuyPopup gemPopup;

    public UISprite itemSprite;

    ItemMetaData itemData;

    float timer = 0.0f;
    float itemWillActivateTime = 0.0f;
    /// <summary>
    /// When false, the first OK press only arms the purchase; SetItemData sets it to true, so a
    /// single press buys.
    /// </summary>
    bool willBuy = false;
    public GameObject chargeObject;
    public UILabel chargeTimeLabel;
    double prevRemainTime = 0;

    protected override void InitPopup() {
        itemWillActivateTime = -1.0f;

        base.InitPopup();
    }

    /// <summary>
    /// Alpha 0 on itemSprite marks the "oops" variant; okButtonClicked checks that alpha and just
    /// closes the popup.
    /// </summary>
    public void SetEmptyItem() {

        loadingObject.gameObject.SetActive(false);
        priceLabel.gameObject.SetActive(true);

        itemWillActivateTime = -1.0f;
        priceLabel.text = Localization.Get("okay");
        nameLabel.text = Localization.Get("oops");
        descLabel.text = Utility.lineChangeConvertedString(Localization.Get("unlock_more"));
        itemSprite.alpha = 0.0f;
    }

    public void SetItemData(ItemMetaData _data) {
        willBuy = true;
        timer = 0.0f;
        itemData = _data;

        string priceString = string.Empty;


        // Any currency other than Coin shows the diamond icon.
        if (_data.CurrencyType == ECurrencyType.Coin) {
            spriteCoin.spriteName = "ui_coin";
        }
        else {
            spriteCoin.spriteName = "ui_diamond";
        }

        // IAP items stop here, before the loading indicator is hidden or any label is written.
        if (_data.IAPItem) {
            return;
        }

        loadingObject.gameObject.SetActive(false);
        priceLabel.gameObject.SetActive(true);
        spriteCoin.gameObject.SetActive(true);

        priceString = _data.Price.ToString();

        // Non-rechargeable items hide the charge panel; for rechargeable items chargeObject keeps
        // its prior state and Update drives the timer.
        if (_data.ItemActivateTime <= 0.0f) {
            descLabel.text = Utility.lineChangeConvertedString(Localization.Get(_data.Description));
            itemWillActivateTime = -1.0f;
            chargeObject.SetActive(false);
        }

        priceLabel.text = priceString;

        string itemString = Localization.Get(_data.Name);

        nameLabel.text = itemString;
        descLabel.text = Utility.lineChangeConvertedString(Localization.Get(_data.Description));

    }

    void OnDestroy() {
    }

    /// <summary>
    /// Scales the sprite to a fixed width of 70 while keeping its native aspect ratio; for example,
    /// a 140×100 sprite becomes 70×50, with integer division truncating the height.
    /// </summary>
    public string ItemImageSrc {
        set{
            if(value != null){
                itemSprite.alpha = 1.0f;
                itemSprite.spriteName = value;
                itemSprite.MakePixelPerfect();
                int w = itemSprite.width;
                int h = itemSprite.height;

                int targetWidth = 70;

                int newheight = targetWidth * h / w;

                itemSprite.width = targetWidth;
                itemSprite.height = newheight;
            }
        }
    }

    /// <summary>
    /// Counts down each frame only for a rechargeable item with zero stock; a negative last-use
    /// time means no recorded use and hides the charge panel.
    /// </summary>
    void Update () {


        if (itemData != null) {
            if (itemData.ItemActivateTime > 0.0f) {

                if (SceneSingleton<ItemManager>.Instance.GetItemCountFromInventory(itemData.UID) > 0) {
                    return;
                }

                double lastUsed = SceneSingleton<ItemManager>.Instance.GetItemLastUseTime(itemData.UID);

                if (lastUsed < 0.0) {
                    chargeObject.SetActive(false);
                    return;
                }


                double timespan = Singleton<ServerTimeManager>.Instance.serverTime - lastUsed;
                

                double remainTime = itemData.ItemActivateTime * 60f - timespan;


                // The label is reformatted only when server time has moved.
                if (prevRemainTime != remainTime) {
                    // Worked example: remainTime 3725 s gives hour 1, min (125 / 60) = 2 and sec
                    // 5, shown as 01:02:05.
                    int hour = (int)(remainTime / (60.0 * 60.0));
                    int min = (int)((remainTime % (60 * 60)) / 60.0);
                    int sec = (int)(remainTime % 60.0);

                    chargeTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
                    prevRemainTime = remainTime;
                }

            }
        }



    }

    int restSecond {
        get { return (int)(itemWillActivateTime - timer); }
    }

	

    private void okButtonClicked() {
        // Alpha 0 is the SetEmptyItem variant, so OK only closes.
        if (itemSprite.alpha == 0.0f) {
            cancelButtonClicked();
            return;
        }

        if (!willBuy) {
            loadingObject.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(true);

            willBuy = true;
            priceLabel.text = Localization.Get("buy_item");
            return;
        }

        // Canvas builds check affordability locally, then buy through the server. Other builds buy
        // locally through ItemManager and afterwards push balances to the server when logged in.
        if (Utility.IS_CANVAS_VERSION) {
            
            if (itemData.IAPItem) {
                return;
            }

            // If the player can't afford the price, no request is sent and the gem popup
            // notification is posted.
            if (UserDataManager.Instance.CanUseMoney(itemData.CurrencyType, itemData.Price, ELogPlace.Item)) {
                LoadingPanel.Show();
                LoadingPanel.Status(Localization.Get("loading"));

                SceneSingleton<NetworkHandler>.Instance.buyItem(itemData.ItemCategory, itemData.Index, false,
                    (result) => {
                        LoadingPanel.Hide();
                        bool success = NetworkHandlerCallback.onBuyItem(result);
                        if (success) {

                            
                            SoundManager.PlayCoinSound();
                            willBeDestroyed = true;

                            Dictionary<string, object> userInfo = new Dictionary<string, object>();
                            userInfo.Add("itemType", itemData.UID);

                            Notification notification = new Notification();
                            notification.userInfo = userInfo;
                            notification.message = Message.Item_Buy_Completed;

                            SceneSingleton<NotificationCenter>.Instance.PostNotification(notification, 0.5f); // wait for button animated

                            MoveOut(true);


                        }
                    });
            }
            else {
                showGemPopup();
            }

        }
        else {
            if (itemData.IAPItem) {
                return;
            }

            // A false return is handled as not enough currency and opens the gem popup.
            if (SceneSingleton<ItemManager>.Instance.BuyItemToInvotory(itemData.UID, false)) {

                SoundManager.PlayCoinSound();

                Dictionary<string, object> userInfo = new Dictionary<string, object> ();
                userInfo.Add ("itemType", itemData.UID);

                var notification = new Notification ();
                notification.userInfo = userInfo;
                notification.message = Message.Item_Buy_Completed;

                SceneSingleton<NotificationCenter>.Instance.PostNotification (notification, 0.5f); // wait for button animated


                MoveOut(true);

                // Sends the Gem, Coin and Token balances held after the local purchase.
                if (FacebookManager.Instance.IsLogin()) {
                    SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(
                        FacebookManager.Instance.fb_id,
                        UserDataManager.Instance.Gem,
                        UserDataManager.Instance.Coin,
                        UserDataManager.Instance.Token, (t) => {
                            NetworkHandlerCallback.onUpdatePropertyForMobile(t);

                        });
                }


            }
            else {
                showGemPopup();
            }

        }
    }

    public void cancelButtonClicked() {
        
        MoveOut(true);
    }

    private void showGemPopup() {
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Gem);
    }
}
