/*
 * Holds the row of ItemButtons for a map or game screen. SetRawData resolves the stage's item ids
 * within the category for this screen and fills the buttons in order. Slots without an item are
 * marked empty. Each filled button is registered with ItemManager's unlock queue, and queued
 * buttons start locked. Unlock popups are then shown one at a time from
 * ItemManager.PopUnlockedItemButton, with a 0.32 s gap between them. The component also drives the
 * target-tile selection UI for items that need a block target.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ItemUIComponent : MonoBehaviour {

    public ItemButton[] itemButtonList;
    public EItemUIType sceneType;
    public ItemUnlockPopup unlockPopupSample;

    public GameObject selectedItemObject;
    public UISprite selectedTileSprite;
    public GameObject selectedItemInfoObject;
    public UISprite selectedItemSprite;
    public GameObject arrowObject;
    public UISprite selectedItemBottomSprite;


    ItemUnlockPopup currentUnlockPopup;
    protected GameObject mMessageReceiver;
    public Tile selectedTile;

    public EItemUID selectedItemType = EItemUID.Invalid;
    public ItemMetaData selectedItemMetaData = null;

    public GameObject messageReceiver {
        get { return mMessageReceiver; }
        set { mMessageReceiver = value;}
    }

    void Awake() {
        NotificationCenter notification = SceneSingleton<NotificationCenter>.Instance;
        // With no notification center at Awake, no observers are registered at all.
        if (notification != null) {
            notification.AddObserver(On_Item_Unlocked, Message.Item_Unlocked, null);
            notification.AddObserver(On_Item_Use_Block_Select_UI_Enabled, Message.Item_Use_Block_Select_UI_Enabled, null);
            notification.AddObserver(On_SelectBlockPanel_Tile_Selected, Message.SelectBlockPanel_Tile_Selected, null);
        }
    }

    public void refreshButtons() {
        foreach (ItemButton item in itemButtonList) {
            item.refreshButton();
        }
    }

    public void cancelItem() {
    }

    public void useItem() {
    }

    public void SetRawData(RawMapData rawMapData, bool isStarStage = false) {

        if (rawMapData == null) {
            CGLog.Warning("WHAT");
            return;
        }

        List<EItemUID> itemDataList = new List<EItemUID>();
        List<int> idList = null;

        // A sceneType other than MapItem or GameItem leaves idList null, and the method returns
        // without touching any button.
        switch (sceneType) {
            case EItemUIType.MapItem:

                idList = rawMapData.itemBeforeGameList;
                break;
            case EItemUIType.GameItem:
                idList = rawMapData.itemInGameList;
                break;
        }

        if (idList == null) {
            return;
        }

        foreach (int id in idList) {

            EItemUID type = EItemUID.Invalid;

            // An id that doesn't resolve yields Invalid, which becomes an empty slot at the same
            // position, so slot positions stay aligned with the id list.
            if (sceneType == EItemUIType.MapItem) {

                type = Utility.FindItemType(id, EItemCategory.BeforeGame);

            }
            else {
                type = Utility.FindItemType(id, EItemCategory.InGame);
            }

            itemDataList.Add(type);
        }

        // Example: 4 buttons and 3 ids fill slots 0 to 2 from the list and mark slot 3 empty.
        for (int i = 0; i < itemButtonList.Length; i++) {

            ItemButton itemButton = itemButtonList[i];
            itemButton.plateUIType = sceneType;

            if (i < itemDataList.Count) {
                EItemUID type = itemDataList[i];

                if (type == EItemUID.Invalid) {
                    itemButton.setEmptyItem();
                }
                else {
                    // SetItemUID runs before isUnlocked is assigned, so the setter's count refresh
                    // works with the loaded metadata.
                    itemButton.setIndex(i);
                    itemButton.SetItemUID(type);
                    // A true return means ItemManager queued the button, and it starts locked.
                    if (SceneSingleton<ItemManager>.Instance.AddItemButtonToQueue(itemButton, rawMapData.index)) {
                        itemButton.isUnlocked = false;
                    }
                    else {
                        itemButton.isUnlocked = true;
                    }
                }

            }
            else {
                itemButton.setEmptyItem();
            }
        }

        // Only map screens start the popup chain here; other screens start it when Item_Unlocked
        // arrives.
        if (sceneType == EItemUIType.MapItem) {
            ShowUnlockPopup();
        }
    }

    /// <summary>
    /// Requires selectedTile; converts its game position into UI space for the marker.
    /// </summary>
    public void SetItemUseTargetTile() {

        selectedItemObject.SetActive(true);


        Vector3 agp = SceneSingleton<UIManager>.Instance.GetGameToUIPosition(selectedTile.gameObject);

        selectedTileSprite.transform.localPosition = agp;
    }

    public void ShowUnlockPopup() {
        SmallPopupClosed();
    }

    /// <summary>
    /// Destroys the current popup before scheduling the next; Invoke takes a method name, which is
    /// taken from a delegate here.
    /// </summary>
    void SmallPopupClosed() {
        if (currentUnlockPopup != null) {
            Destroy(currentUnlockPopup.gameObject);
            currentUnlockPopup = null;
        }

        Invoke(new Action(MakeNewUnlockPopup).Method.Name, 0.32f);
    }

    /// <summary>
    /// Shows the next queued unlock; the offset cancels this object's own local position so the
    /// popup lands at a fixed spot, shifted by (-9, 35) on the map.
    /// </summary>
    void MakeNewUnlockPopup() {
        ItemButton itemButton = SceneSingleton<ItemManager>.Instance.PopUnlockedItemButton();

        if (itemButton != null) {
            GameObject newPopup = NGUITools.AddChild(this.gameObject, unlockPopupSample.gameObject);

            if (sceneType == EItemUIType.MapItem) {
                NGUITools.SetLayer(newPopup.gameObject, LayerMask.NameToLayer("Default"));
            }
            else {
                NGUITools.SetLayer(newPopup.gameObject, LayerMask.NameToLayer("UI"));
            }

            currentUnlockPopup = newPopup.GetComponent<ItemUnlockPopup>();

            // If the prefab has no ItemUnlockPopup, the added child stays in place and no further
            // popup is scheduled from here.
            if (currentUnlockPopup == null) {
                return;
            }

            Vector3 offset = (sceneType == EItemUIType.MapItem ? new Vector3(-9f, 35f, 0.0f) : new Vector3 (0f, 0, 0f));
            currentUnlockPopup.SetItemButton(itemButton, this.gameObject, this.gameObject.transform.localPosition * (-1.0f) + offset);

        }
        else {
            // An empty queue ends the chain; only game screens announce it.
            if (sceneType == EItemUIType.GameItem) {
                SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Item_Unlock_Ended);
            }
        }
    }

    // button clicked call
    public void OnUseButtonClicked() {
        Debug.Log("OnItemUseButtonClicked");

        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("itemMetaData", selectedItemMetaData);
        userInfo.Add("touchTile", selectedTile);
        userInfo.Add("itemType", selectedItemMetaData.UID);

        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Item_Use_Block_Selected_For_Item_Use, userInfo);

        selectedItemType = EItemUID.Invalid;
        selectedItemMetaData = null;

        selectedItemObject.SetActive(false);

        SceneSingleton<SelectBlockPanel>.Instance.CancelItem();
    }

    public void OnCancelButtonClicked() {
        Debug.Log("OnItemCancelButtonClicked");

        selectedItemType = EItemUID.Invalid;
        selectedItemMetaData = null;

        selectedItemObject.SetActive(false);

        SceneSingleton<SelectBlockPanel>.Instance.CancelItem();
    }

    private void On_SelectBlockPanel_Tile_Selected(Notification notification) {
        selectedTile = (Tile)notification.userInfo["touchTile"];

        if (selectedTile != null) {
            SetItemUseTargetTile();
        }
    }

    private void On_Item_Use_Block_Select_UI_Enabled(Notification notification) {

        // When this is null, the previous tile selection and marker are left as they were.
        selectedItemMetaData = (ItemMetaData)notification.userInfo["itemMetaData"];

        if (selectedItemMetaData != null) {

            selectedItemSprite.spriteName = selectedItemMetaData.IconSpriteName;
            selectedItemBottomSprite.spriteName = selectedItemMetaData.IconSpriteName;

            // A random tile with a normal block becomes the default target until the player
            // touches another one.
            Tile randomTile = SceneSingleton<TileManager>.Instance.GetRandomTileHasNormalBlock();


            selectedTile = randomTile;
            SetItemUseTargetTile();
        }
    }

    private void On_Item_Unlocked(Notification notification) {
        ShowUnlockPopup();
    }
}
