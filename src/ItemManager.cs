using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item inventory, kept in local save files, and the use of items before, during and after a
/// stage. Buttons of newly unlocked items wait in a queue for their unlock popups.
/// </summary>
public class ItemManager : SceneSingleton<ItemManager>
{
    const string InventoryFileName = "item_inventory_file";
    const string LastUseTimeFileName = "item_last_use_time_file";
    const string UnlockedItemFileName = "item_unlocked_list_file";

    Dictionary<EItemUID, int> inventory;
    Dictionary<EItemUID, double> lastUseTimeDict;
    List<EItemUID> unlockedItemList;

    Queue<ItemButton> unlockedItemButtonQueue = new Queue<ItemButton>();
    List<EItemUID> currentStageEquipBeforeItemList = new List<EItemUID>();

    void Awake()
    {
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        center.AddObserver(On_ItemManager_Item_Use_Finish, Message.ItemManager_Item_Use_Finish);
        center.AddObserver(On_Item_Use_Block_Selected_For_Item_Use, Message.Item_Use_Block_Selected_For_Item_Use);
        center.AddObserver(On_PopupAction_Continue_BuyMoreChancePopup, Message.PopupAction_Continue_BuyMoreChancePopup);
    }

    void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_ItemManager_Item_Use_Finish);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Item_Use_Block_Selected_For_Item_Use);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_PopupAction_Continue_BuyMoreChancePopup);
        }
    }

    /// <summary>
    /// Save files are read on first use.
    /// </summary>
    Dictionary<EItemUID, int> Inventory
    {
        get
        {
            if (inventory == null)
            {
                inventory = Utility.loadDictionary<EItemUID, int>(InventoryFileName);
            }
            return inventory;
        }
    }

    Dictionary<EItemUID, double> LastUseTimeDict
    {
        get
        {
            if (lastUseTimeDict == null)
            {
                lastUseTimeDict = Utility.loadDictionary<EItemUID, double>(LastUseTimeFileName);
            }
            return lastUseTimeDict;
        }
    }

    List<EItemUID> UnlockedItemList
    {
        get
        {
            if (unlockedItemList == null)
            {
                unlockedItemList = Utility.loadList<EItemUID>(UnlockedItemFileName);
            }
            return unlockedItemList;
        }
    }

    #region Inventory
    public int GetItemCountFromInventory(EItemUID uid)
    {
        int count;
        Inventory.TryGetValue(uid, out count);
        return count;
    }

    /// <summary>
    /// Server time in seconds of the last use, or -1 when the item was never used.
    /// </summary>
    public double GetItemLastUseTime(EItemUID uid)
    {
        double time;
        if (LastUseTimeDict.TryGetValue(uid, out time))
        {
            return time;
        }
        return -1.0;
    }

    /// <summary>
    /// A free grant adds one. A purchase pays the item's price in its currency and adds its
    /// product count; it fails, taking nothing, when the money is short or the item is sold only
    /// through the store.
    /// </summary>
    public bool BuyItemToInvotory(EItemUID uid, bool isFree)
    {
        if (uid == EItemUID.Invalid)
        {
            return false;
        }

        int count = 1;
        if (!isFree)
        {
            ItemMetaData itemData = Singleton<GameDataManager>.Instance.GetItemData(uid);
            if (itemData == null)
            {
                return false;
            }
            if (itemData.InAppPurchaseSKUID != null && itemData.IAPItem)
            {
                return false;
            }
            if (!UserDataManager.Instance.AddMoney(itemData.CurrencyType, itemData.Price * -1, ELogPlace.Item))
            {
                return false;
            }
            count = Mathf.Max(1, itemData.ProductCount);
        }

        AddItemCount(uid, count);
        return true;
    }

    public void AddItemToInventory(EItemUID uid)
    {
        if (uid != EItemUID.Invalid)
        {
            AddItemCount(uid, 1);
        }
    }

    /// <summary>
    /// Replaces the whole inventory with the server's list of {kind, itemindex, count}.
    /// </summary>
    public void SetInventoryFromServer(List<object> items)
    {
        if (items == null)
        {
            return;
        }

        Inventory.Clear();
        foreach (object item in items)
        {
            Dictionary<string, object> dict = item as Dictionary<string, object>;
            if (dict == null || !dict.ContainsKey("kind") || !dict.ContainsKey("itemindex"))
            {
                continue;
            }
            EItemCategory category = ItemMetaData.GetItemCategoryFromParseItemType(Convert.ToInt32(dict["kind"]));
            EItemUID uid = Utility.FindItemType(Convert.ToInt32(dict["itemindex"]), category);
            int count = dict.ContainsKey("count") ? Convert.ToInt32(dict["count"]) : 0;
            if (count > 0)
            {
                Inventory[uid] = count;
            }
        }
        SaveInventory();
    }

    /// <summary>
    /// Owned before-game items, in item order.
    /// </summary>
    public List<EItemUID> GetBeforeItemFromInventory()
    {
        List<EItemUID> list = new List<EItemUID>();
        for (int i = (int)EItemUID._BGame_Start_ + 1; i < (int)EItemUID._BGame_End_; i++)
        {
            if (GetItemCountFromInventory((EItemUID)i) > 0)
            {
                list.Add((EItemUID)i);
            }
        }
        return list;
    }

    void AddItemCount(EItemUID uid, int count)
    {
        Inventory[uid] = GetItemCountFromInventory(uid) + count;
        SaveInventory();
    }

    void ConsumeItem(EItemUID uid)
    {
        int count = GetItemCountFromInventory(uid);
        if (count > 0)
        {
            Inventory[uid] = count - 1;
        }
        LastUseTimeDict[uid] = Singleton<ServerTimeManager>.Instance.serverTime;
        SaveInventory();
        Utility.saveDictionary(LastUseTimeFileName, LastUseTimeDict);
    }

    void SaveInventory()
    {
        Utility.saveDictionary(InventoryFileName, Inventory);
    }
    #endregion

    #region Item use
    /// <summary>
    /// Equips the owned before-game items that the current stage offers.
    /// </summary>
    public void MakeCurrentStageEquipBeforeItemList()
    {
        currentStageEquipBeforeItemList.Clear();

        RawMapData rawMapData = SceneSingleton<GameManager>.Instance.rawMapData;
        if (rawMapData == null || rawMapData.itemBeforeGameList == null)
        {
            return;
        }

        foreach (EItemUID uid in GetBeforeItemFromInventory())
        {
            if (rawMapData.itemBeforeGameList.Contains(Utility.FindItemIndex(EItemCategory.BeforeGame, uid)))
            {
                currentStageEquipBeforeItemList.Add(uid);
            }
        }
    }

    public List<EItemUID> GetCurrentStageEquipBeforeItemList()
    {
        return currentStageEquipBeforeItemList;
    }

    /// <summary>
    /// Spends every equipped before-game item once, on the first idle board. Block items are put on
    /// the board by BlockManager, extra moves are added by GameManager; both report
    /// ItemManager_Item_Use_Finish.
    /// </summary>
    public void UseBeforeItem()
    {
        List<EItemUID> list = new List<EItemUID>(currentStageEquipBeforeItemList);
        currentStageEquipBeforeItemList.Clear();

        foreach (EItemUID uid in list)
        {
            ConsumeItem(uid);

            ItemMetaData itemData = Singleton<GameDataManager>.Instance.GetItemData(uid);
            RawBlockData rawBlockData = GetItemBlockData(uid);

            PostItemUseNotiEffect(uid);

            Dictionary<string, object> userInfo = new Dictionary<string, object>();
            userInfo.Add("itemType", uid);
            userInfo.Add("rawBlockData", rawBlockData);
            userInfo.Add("increaseMoveTurnCount", itemData != null ? itemData.ItemValue : 0);
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.BeforeItem_Use, userInfo);

            // A block item with no block in the block set puts nothing on the board; it is
            // reported finished here so the board check still runs.
            if (uid != EItemUID.BGame_AddMoveCount && string.IsNullOrEmpty(rawBlockData.Block))
            {
                SendItemUseFinish(uid);
            }
        }

        // Extra moves leave the board as it was, so the board check runs again as after a drop
        // that moved nothing.
        if (list.TrueForAll(uid => uid == EItemUID.BGame_AddMoveCount))
        {
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TileManager_Nothing_Moved);
        }
    }

    /// <summary>
    /// Tile items open the block selector and are spent when their effect ends; the others act at
    /// once and are spent when their handler reports ItemManager_Item_Use_Finish.
    /// </summary>
    public void UseInGameItem(EItemUID uid)
    {
        if (GetItemCountFromInventory(uid) <= 0)
        {
            return;
        }

        if (uid == EItemUID.InGame_RemoveOneBlock || uid == EItemUID.InGame_RemoveOneColor)
        {
            SceneSingleton<SelectBlockPanel>.Instance.ActivateItem(uid);
        }
        else if (uid == EItemUID.InGame_Shuffle)
        {
            // GameManager moves to the Shuffle state on the notice; the board is then shuffled.
            PostItemUseNotiEffect(uid);
            ConsumeItem(uid);
            SendItemUIFinish();
            SceneSingleton<TileManager>.Instance.ShuffleTiles();
        }
        else
        {
            PostItemUseNotiEffect(uid);

            Dictionary<string, object> userInfo = new Dictionary<string, object>();
            userInfo.Add("itemType", uid);
            userInfo.Add("rawBlockData", GetItemBlockData(uid));
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.InGameItem_Use, userInfo);
        }
    }

    /// <summary>
    /// Items used outside a stage (the roulette reset) are simply spent.
    /// </summary>
    public void UseEtcGameItem(EItemUID uid)
    {
        ConsumeItem(uid);
    }

    /// <summary>
    /// The block an item puts on the board is the block set named like the item, e.g.
    /// "BGame_RainbowCarpet"; an item without one gets an empty block.
    /// </summary>
    RawBlockData GetItemBlockData(EItemUID uid)
    {
        string key = uid.ToString();
        if (BlockSet.dict != null && BlockSet.ContainsKey(key))
        {
            return BlockSet.Get(key);
        }
        return new RawBlockData();
    }

    void PostItemUseNotiEffect(EItemUID uid)
    {
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("itemType", uid);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Item_Use_Noti_Effect_Create, userInfo);
    }

    void SendItemUseFinish(EItemUID uid)
    {
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("itemType", uid);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.ItemManager_Item_Use_Finish, userInfo);
    }

    void SendItemUIFinish()
    {
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.ItemUIManager_Item_Use_Finish);
    }
    #endregion

    #region Unlock queue
    /// <summary>
    /// Queues the button the first time its item is offered, and keeps that item unlocked from
    /// then on. True when the button was queued.
    /// </summary>
    public bool AddItemButtonToQueue(ItemButton itemButton, int stageIndex)
    {
        if (itemButton == null || itemButton.itemData == null)
        {
            return false;
        }

        EItemUID uid = itemButton.itemData.UID;
        if (UnlockedItemList.Contains(uid))
        {
            return false;
        }

        UnlockedItemList.Add(uid);
        Utility.saveList(UnlockedItemFileName, UnlockedItemList);
        unlockedItemButtonQueue.Enqueue(itemButton);
        return true;
    }

    public ItemButton PopUnlockedItemButton()
    {
        while (unlockedItemButtonQueue.Count > 0)
        {
            ItemButton itemButton = unlockedItemButtonQueue.Dequeue();
            if (itemButton != null)
            {
                return itemButton;
            }
        }
        return null;
    }

    public bool IsExistUnlockedItem()
    {
        return unlockedItemButtonQueue.Count > 0;
    }
    #endregion

    #region Observer Methods
    /// <summary>
    /// In-game items are spent when their effect has finished; the item bar is then refreshed.
    /// Before-game items were spent in UseBeforeItem.
    /// </summary>
    void On_ItemManager_Item_Use_Finish(Notification notification)
    {
        EItemUID itemType = (EItemUID)notification.userInfo["itemType"];
        if (itemType > EItemUID._InGame_Start_ && itemType < EItemUID._InGame_End)
        {
            ConsumeItem(itemType);
            SendItemUIFinish();
        }
    }

    void On_Item_Use_Block_Selected_For_Item_Use(Notification notification)
    {
        PostItemUseNotiEffect((EItemUID)notification.userInfo["itemType"]);
    }

    /// <summary>
    /// A continue bought after failing hands its after-game item on to the game.
    /// </summary>
    void On_PopupAction_Continue_BuyMoreChancePopup(Notification notification)
    {
        ItemMetaData itemData = notification.userInfo["etcItemType"] as ItemMetaData;
        if (itemData == null)
        {
            return;
        }

        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("etcItemType", itemData.EtcItemType);
        userInfo.Add("increaseMoveTurnCount", itemData.ItemValue);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.AfterItem_Use, userInfo);
    }
    #endregion
}
