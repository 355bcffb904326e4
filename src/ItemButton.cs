/*
 * Drives one item slot button: it shows the item's icon, inventory count, lock state and recharge
 * progress, and turns clicks into item use or a "not owned" notification. SetItemUID loads the
 * metadata and icon. The isUnlocked setter then recolors the icon and calls resetCountLabel, which
 * chooses between showing the count, showing the plus sprite, or running the charge coroutine.
 * That coroutine polls server time every frame, and when ItemActivateTime minutes have passed
 * since the last use it grants the item through ItemManager and refreshes the count. Observers
 * registered in Awake and removed in OnDestroy react to purchases, recommended picks, the block
 * selector opening or closing, and game state changes that toggle the collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ItemButton : MonoBehaviour, IIAPHelperListener {
    IAPHelper helper;

    [SerializeField]
    private ItemMetaData mItemData;

    [SerializeField]
    private EItemUIType mPlateUIType;

    public UISprite coverSprite;
    public UISprite plusSprite;
    public UISprite iconSprite;
    public UISprite iconBGSprite;
    public UISprite lockedSprite;
    public GameObject buttonEnabledObject;

    public GameObject countObject;
    public UILabel countLabel;

    GameObject mMessageReceiver;
    /// <summary>
    /// Inventory count cached by resetCountLabel and giveOneWhenUnlocked; OnItemButtonClick
    /// branches on this cached value, not on a live read.
    /// </summary>
    int itemCount;
    int index;

    EItemUID mItemUid = EItemUID.Invalid;
    /// <summary>
    /// -1 means no fill has been drawn yet; the coroutine rewrites the charge fill only when the
    /// remaining time differs from this value.
    /// </summary>
    double prevRemainTime = -1.0;

    BoxCollider boxCollider;

    /// <summary>
    /// Writing this field directly skips the icon recolor and count refresh that the isUnlocked
    /// property performs.
    /// </summary>
    public bool mIsUnlocked = false;

    [SerializeField]
    private bool isEmptyItem = false;
    public Color disableColor;

    /// <summary>
    /// True while another item's block selector is open; OnItemButtonClick ignores clicks while it
    /// is set.
    /// </summary>
    bool isUsingOtherItem = false;

    /// <summary>
    /// Optional; its fill falls from 1 toward 0 as the recharge runs down, and every write to it is
    /// null-guarded.
    /// </summary>
    public UISprite chargeSprite;

    public ItemMetaData itemData {
        get { return mItemData; }
    }

    public EItemUIType plateUIType {
        get { return mPlateUIType;}
        set { mPlateUIType = value;}
    }

    public GameObject messageReceiver {
        set { mMessageReceiver = value; }
    }

    public bool isUnlocked {
        get { return mIsUnlocked; }
        set {
            mIsUnlocked = value;
            if (mIsUnlocked) {
                iconSprite.color = Color.white;
                setIndex(index);
            }
            else {
                iconSprite.color = disableColor;
            }

            // Runs on both lock and unlock, so the count, plus sprite and charge animation always
            // follow the new lock state.
            resetCountLabel();
        }
    }
    /// <summary>
    /// The collider is cached for On_GameManager_State_Chaged; the observers are matched by handler
    /// in OnDestroy.
    /// </summary>
    void Awake()
    {
        NotificationCenter notification = SceneSingleton<NotificationCenter>.Instance;
        notification.AddObserver(On_RecommandItemSelected, Message.RecommandItemSelected, null);
        notification.AddObserver(On_Block_Select_UI_Enabled, Message.Item_Use_Block_Select_UI_Enabled, null);
        notification.AddObserver(On_Block_Select_UI_Disabled, Message.Item_Use_Block_Select_UI_Disabled, null);
        notification.AddObserver(On_Item_Buy_Completed, Message.Item_Buy_Completed, null);
        notification.AddObserver(On_GameManager_State_Chaged, Message.GameManager_State_Changed, null);

        boxCollider = GetComponent<BoxCollider>();

    }

    /// <summary>
    /// The null check covers the notification center being gone already; the charge coroutine is
    /// stopped either way.
    /// </summary>
    void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null) {
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_RecommandItemSelected);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Block_Select_UI_Enabled);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Block_Select_UI_Disabled);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Item_Buy_Completed);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_GameManager_State_Chaged);
        }

        StopItemChargeAnimation();
    }

    /// <summary>
    /// Re-reads metadata and count for the current item; ItemUIComponent.refreshButtons calls this
    /// after an item use finishes.
    /// </summary>
    public void refreshButton() {
        if (isEmptyItem) return;
        SetItemUID(mItemData.UID);
    }

    /// <summary>
    /// mItemUid is stored before the lookup, so when the item is missing the UID still changes,
    /// mItemData becomes null, and the icon and count keep their old state.
    /// </summary>
    public void SetItemUID(EItemUID _id) {

        mItemUid = _id;

        mItemData = Singleton<GameDataManager>.Instance.GetItemData(_id);
        
        if (mItemData == null) {
            CGLog.Error("CANNOT FIND ITEM " + _id);
            return;
        }

        string tempString = mItemData.IconSpriteName;

        // An empty icon name leaves whatever sprite was already showing.
        if (!string.IsNullOrEmpty(tempString)) {
            iconSprite.spriteName = tempString;
        }

        
        resetCountLabel();

        // This is cleared after resetCountLabel, so that call still sees the old flag; in
        // SetRawData, the isUnlocked assignment that follows triggers a second refresh with the
        // new flag.
        isEmptyItem = false;

        
    }

    public void setIndex(int _index) {
        index = _index;
    }

    /// <summary>
    /// mIsUnlocked is written as a field here, so no refresh runs; the lock sprite shows only when
    /// one is assigned.
    /// </summary>
    public void setEmptyItem() {
        countLabel.text = string.Empty;
        plusSprite.alpha = 0.0f;
        countObject.gameObject.SetActive(false);
        iconSprite.gameObject.SetActive(false);

        if (lockedSprite != null) {
            lockedSprite.gameObject.SetActive(true);
        }

        isEmptyItem = true;
        mIsUnlocked = false;
    }

    /// <summary>
    /// Chooses one of three displays. A locked or empty slot shows no count and no charge. An owned
    /// item shows its count. An unowned item shows the plus sprite and, if ItemActivateTime is
    /// positive, starts the recharge countdown. For example, a count of 0 with ItemActivateTime 30
    /// starts a 30-minute wait measured from the last use time.
    /// </summary>
    private void resetCountLabel() {
        if (!mIsUnlocked || isEmptyItem) {
            StopItemChargeAnimation();

            countLabel.text = string.Empty;
            plusSprite.alpha = 1.0f;
            countObject.SetActive(false);
        }
        else {
            
            countObject.SetActive(true);

            itemCount = SceneSingleton<ItemManager>.Instance.GetItemCountFromInventory(mItemData.UID);

            CGLog.Normal("ITEMCOUNT: " + itemCount);

            if (itemCount > 0) {
             
                countLabel.text = itemCount.ToString();
                plusSprite.alpha = 0.0f;


                StopItemChargeAnimation();

                if (chargeSprite != null) {
                    chargeSprite.fillAmount = 0.0f;
                }

                // Resetting the cache makes a later charge run draw its fill on its first frame.
                prevRemainTime = -1.0;

            }
            else {

                countLabel.text = string.Empty;
                plusSprite.alpha = 1.0f;               

                if (mItemData.ItemActivateTime > 0) {
                    StartItemChargeAnimation();
                }
                else {
                    StopItemChargeAnimation();

                    if (chargeSprite != null) {
                        chargeSprite.fillAmount = 0.0f;
                    }
                }

            }
        }
    }

    /// <summary>
    /// Stopping by name first keeps at most one charge coroutine per button; Unity's string
    /// StopCoroutine only stops coroutines started with the string overload, so both calls must use
    /// the name.
    /// </summary>
    public void StartItemChargeAnimation() {

        StopCoroutine(new System.Func<IEnumerator>(ItemChargeAnimationCoroutine).Method.Name);
        StartCoroutine(new System.Func<IEnumerator>(ItemChargeAnimationCoroutine).Method.Name);
    }

    public void StopItemChargeAnimation() {

        StopCoroutine(new System.Func<IEnumerator>(ItemChargeAnimationCoroutine).Method.Name);
    }

    /// <summary>
    /// Sends a server buyItem request with the flag set to true; on success it plays the same
    /// feedback as a purchase, and del receives the result whether or not it succeeded.
    /// </summary>
    public void giveFreeItemWhenUnlockedWithParse(OnGotFreeItemWhenUnlocked del) {

        SceneSingleton<NetworkHandler>.Instance.buyItem(itemData.ItemCategory, itemData.Index, true,
            (result) => {
                bool success = NetworkHandlerCallback.onBuyItem(result);
                if (success) {

                    buyComponentOkButtonClicked();
                }
                del(success);

            });

	  }

    /// <summary>
    /// Local counterpart of the server grant: it animates only if ItemManager accepts the grant,
    /// and resetCountLabel inside buyComponentOkButtonClicked rereads the count.
    /// </summary>
    public void giveOneWhenUnlocked() {

        itemCount = SceneSingleton<ItemManager>.Instance.GetItemCountFromInventory(mItemData.UID);
        
        if (SceneSingleton<ItemManager>.Instance.BuyItemToInvotory(mItemData.UID, true)) {
            buyComponentOkButtonClicked();
        }
        else {
            CGLog.Warning("CANNOT GIVE ONE");
        }

    }

    /// <summary>
    /// Second half of the button pop: scales the button back to 1 over 0.15 s.
    /// </summary>
    void buttonAnimationEnded() {
        TweenScale tween = TweenScale.Begin(gameObject, 0.15f, Vector3.one);
        tween.method = UITweener.Method.EaseOut;
    }

    void countLabelAnimation() {
        // Grows the label to 1.2x over 0.15 s; callWhenFinished names countLabelAniEnded as a
        // string on this GameObject, so renaming that method breaks the shrink-back.
        TweenScale tween = TweenScale.Begin(countLabel.gameObject, 0.15f, new Vector3(1.2f, 1.2f, 1.0f));
        tween.method = UITweener.Method.EaseOut;
        tween.callWhenFinished = "countLabelAniEnded";
        tween.eventReceiver = gameObject;
    }

    void countLabelAniEnded() {
        TweenScale tween = TweenScale.Begin(countLabel.gameObject, 0.15f, Vector3.one);
        tween.method = UITweener.Method.EaseIn;
    }

    public void RequestComplete(List<IAPItem> _itemList) {
        if (_itemList != null && _itemList.Count >= 1) {
            foreach (IAPItem item in _itemList) {
                if (item.sku.Equals(itemData.InAppPurchaseSKUID)) {
                    break;
                }
            }
        }
    }

    public void RequestFailed() {
    }

    public void PurchaseComplete(string _sku) {
    }

    public void PurchaseFailed() {
    }

    /// <summary>
    /// When no last use is recorded (lastUsed not positive), the countdown is skipped and the item
    /// is granted at once.
    /// </summary>
    IEnumerator ItemChargeAnimationCoroutine() {

        ServerTimeManager pstManager = Singleton<ServerTimeManager>.Instance;
        UserDataManager udManager = UserDataManager.Instance;

        double lastUsed = SceneSingleton<ItemManager>.Instance.GetItemLastUseTime(mItemData.UID);

        if (lastUsed > 0.0) { // Mean last must exist. or it will show infinite animation

        while (true) {
                // Elapsed seconds since the last use, measured on server time rather than the
                // device clock.
                double timespan = Singleton<ServerTimeManager>.Instance.serverTime - lastUsed;

                double remainTime = itemData.ItemActivateTime * 60f - timespan;

                // Once time runs out, the grant happens and resetCountLabel redraws the slot from
                // the new inventory count.
                if (remainTime < 0.0) {

                    prevRemainTime = -1.0;

                        SceneSingleton<ItemManager>.Instance.BuyItemToInvotory(mItemUid, true);

                    resetCountLabel();

                    yield break;
                }

                if (prevRemainTime != remainTime) {
                    // Worked example: ItemActivateTime 10 gives 600 s; 150 s after use the
                    // remaining time is 450 s, so the fill is 0.75.
                    double ratio = (remainTime / (itemData.ItemActivateTime * 60f));

                    if (ratio < 0.0) {
                        ratio = 0.0;
                    }

                    if(chargeSprite != null){
                        chargeSprite.fillAmount = (float)ratio;
                    }

                    prevRemainTime = remainTime;
                }

            yield return null;
        }

        }
        SceneSingleton<ItemManager>.Instance.BuyItemToInvotory(mItemUid, true);
        resetCountLabel();


    }

    /// <summary>
    /// Shared feedback after any grant. resetCountLabel runs before OnItemButtonClick, so the
    /// automatic use on map slots sees the fresh itemCount. The button then scales to 1.3x, and
    /// buttonAnimationEnded brings it back.
    /// </summary>
    void buyComponentOkButtonClicked () {
        countLabelAnimation();
        resetCountLabel();

        // Do not automatic use for gameItem
        if (plateUIType == EItemUIType.MapItem) {
            OnItemButtonClick();
        }

        TweenScale tween = TweenScale.Begin(gameObject, 0.15f, new Vector3(1.3f, 1.3f, 1.0f));
        tween.method = UITweener.Method.EaseOut;
        tween.callWhenFinished = "buttonAnimationEnded";
        tween.eventReceiver = gameObject;
    }

    /// <summary>
    /// Clicks count only in the Input state (or on the map, which has no GameManager), on an
    /// unlocked, non-empty slot, and while no other item's block selector is open.
    /// </summary>
    public void OnItemButtonClick() {

        if (SceneSingleton<GameManager>.Instance != null && SceneSingleton<GameManager>.Instance.newState != GameManager.GameState.Input) {
            return;
        }

        // is locked
        if (!mIsUnlocked) {
            return;
        }

        if (isEmptyItem) {
            return;
        }

        if (isUsingOtherItem) {
            return;
        }

        // Uses the count cached by the last resetCountLabel.
        if (itemCount > 0) {

            if (plateUIType == EItemUIType.MapItem) {
            }
            else if (plateUIType == EItemUIType.GameItem) {

                Debug.LogWarning("ItemButtonClicked!!!");

                if (CanButtonClickedInGameScene) {
                    SceneSingleton<ItemManager>.Instance.UseInGameItem(mItemData.UID);
                    SoundManager.PlayGameSceneSound(EGameSceneSound.Item_Button_Clicked);
                }
            }


        }
        else {

            // With no stock, the click posts Item_Button_Clicked_Not_Have_Item and passes the UID
            // under "itemType".
            if (plateUIType == EItemUIType.MapItem || this.CanButtonClickedInGameScene) {
                Dictionary<string, object> userInfo = new Dictionary<string, object> ();
                userInfo.Add ("itemType", mItemUid);
                SceneSingleton<NotificationCenter>.Instance.PostNotification (Message.Item_Button_Clicked_Not_Have_Item, userInfo, 0.00001f);
            }
        }

        // The select sound plays for every click that passes the guards, including game-item uses
        // that already played the use sound.
        SoundManager.PlayItemSelectSound();
    }

    /// <summary>
    /// Always true as written, so this never blocks clicks in the game scene.
    /// </summary>
    bool CanButtonClickedInGameScene {
        get {
            return true;
        }
    }

    public delegate void OnGotFreeItemWhenUnlocked(bool success);

    /// <summary>
    /// Reads the key "item_type", unlike the "itemType" key used by purchase notifications.
    /// </summary>
    void On_RecommandItemSelected(Notification notification) {

        if (mItemData == null) {
            return;
        }

        EItemUID itemType = (EItemUID)notification.userInfo["item_type"];

        if (itemType == mItemData.UID) {
            buyComponentOkButtonClicked();
        }

    }

    /// <summary>
    /// Every button first marks itself as blocked; only the button whose UID matches the selector's
    /// active item unblocks itself and shows its enabled highlight.
    /// </summary>
    void On_Block_Select_UI_Enabled(Notification notification) {
        isUsingOtherItem = true;
        if (SceneSingleton<SelectBlockPanel>.Instance != null) {
            if (SceneSingleton<SelectBlockPanel>.Instance.GetActivatedItem() == mItemUid) {
                isUsingOtherItem = false;
                buttonEnabledObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Closing the selector unblocks every button and hides the highlight.
    /// </summary>
    void On_Block_Select_UI_Disabled(Notification notification) {
        isUsingOtherItem = false;
        buttonEnabledObject.SetActive(false);

    }

    /// <summary>
    /// Also fires for purchases from ItemBuyComponent, which posts this with a 0.5 s delay so this
    /// animation is visible.
    /// </summary>
    void On_Item_Buy_Completed(Notification notification) {
        EItemUID itemType = (EItemUID)notification.userInfo["itemType"];
        if (itemType == mItemUid) {
            buyComponentOkButtonClicked();
        }
    }

    /// <summary>
    /// Clicks are accepted only in the Input state, which matches the state check in
    /// OnItemButtonClick.
    /// </summary>
    void On_GameManager_State_Chaged(Notification notification) {
        GameManager.GameState state = (GameManager.GameState)notification.userInfo["current"];

        if (boxCollider != null) {
            if (state == GameManager.GameState.Input) {
                boxCollider.enabled = true;
            }
            else {
                boxCollider.enabled = false;
            }
        }
    }
}
