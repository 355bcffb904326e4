/*
 * Lists today's daily missions and pays out their rewards. Awake subscribes to the manager's
 * reward-complete and timer-end messages. It then builds one DailyMissionCell per mission from
 * DailyMissionManager's sorted list into the grid. When a claim finishes, every cell is refreshed
 * and the claimed mission's reward is granted or queued as inbox messages. When the mission timer
 * ends, the popup closes either itself or its enclosing AchievementMissionPopup, and Update
 * mirrors the manager's remaining-time text while time is left.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyMissionPopup : PopupNormalBig
{
    /// <summary>
    /// Cached in Awake; Update and InitDailyMissionCells both read it.
    /// </summary>
    DailyMissionManager dailyMissionManager;
    public UIGrid grid;
    public UILabel limitTimeLabel;

    public DailyMissionCell dailyMissionCellPrefab;

    public long limitTick = 0;

    public List<DailyMissionCell> dailyMissionCellList = new List<DailyMissionCell>();

    void Awake()
    {
        dailyMissionManager = DailyMissionManager.Instance;
        NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
        notificationCenter.AddObserver(On_DailyMissionManager_Reward_Complete, Message.DailyMissionManager_Reward_Complete);
        notificationCenter.AddObserver(On_DailyMissionManager_Timer_End, Message.DailyMissionManager_Timer_End);

        base.Awake();

        // Cells are built once per popup instance; later refreshes go through
        // DailyMissionCell.Reset.
        InitDailyMissionCells();
    }

    void OnEnable()
    {
        // Snapshot of the manager's phase limit, taken each time the popup is enabled.
        limitTick = DailyMissionManager.Instance.limitPhaseTick;
    }

    void OnDestroy()
    {
        NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
        // Observer removal is skipped when no NotificationCenter instance is available.
        if (notificationCenter != null)
        {
            notificationCenter.RemoveObserver(On_DailyMissionManager_Reward_Complete);
            notificationCenter.RemoveObserver(On_DailyMissionManager_Timer_End);
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Once remainTick reaches 0 the label keeps its last text; closing is left to the
        // timer-end message.
        if (dailyMissionManager.remainTick > 0)
        {
            limitTimeLabel.text = dailyMissionManager.reaminTimeStr;
        }
    }

    protected override void InitPopup()
    {

    }

    void InitDailyMissionCells()
    {

        // The list is sorted first, so cell order in the grid follows the manager's sorted order.
        dailyMissionManager.SortTodayCharacterMissionList();
        List<RawDailyMissionData> dataList = dailyMissionManager.dailyMissionDataList;

        dailyMissionCellList.Clear();

        for (int i = 0; i < dataList.Count; i++)
        {
            RawDailyMissionData data = dataList[i];
            // Each cell is a new instance from GameObjectPool. It is added to the grid and set to
            // unit scale before Set fills it.
            DailyMissionCell cell = GameObjectPool.Instantiate<DailyMissionCell>(dailyMissionCellPrefab.gameObject);
            grid.AddChild(cell.transform);
            cell.transform.localScale = Vector3.one;
            cell.Set(data);

            dailyMissionCellList.Add(cell);
        }

        // A single Reposition lays out all the cells after they are added.
        grid.Reposition();
    }

    /// <summary>
    /// Grants one mission's reward, using the world position as the animation origin. Canvas builds
    /// only play the coin or gem animation; other builds add the money along with it. Lives and
    /// items become local inbox messages.
    /// </summary>
    void ProcessReward(RawDailyMissionData _data, Vector3 positionW)
    {
        if (_data.RewardType == EDailyMissionRewardType.Coin)
        {
            if (_data.rewardValue > 0)
            {
                SoundManager.PlayCoinSound();
                if (Utility.IS_CANVAS_VERSION)
                {
                    MoneyAniManager.Instance.ShowMoneyAnimation(positionW, ECurrencyType.Coin, _data.rewardValue);
                }
                else
                {
                    MoneyAniManager.Instance.AddMoneyWithAnimation(positionW, ECurrencyType.Coin, _data.rewardValue);
                }
            }
        }
        // This is a separate if, so a Coin reward also runs through the Gem test and the else
        // chain without matching anything else.
        if (_data.RewardType == EDailyMissionRewardType.Gem)
        {
            if (_data.rewardValue > 0)
            {
                SoundManager.PlayGemSound();
                if (Utility.IS_CANVAS_VERSION)
                {
                    MoneyAniManager.Instance.ShowMoneyAnimation(positionW, ECurrencyType.Gem, _data.rewardValue);
                }
                else
                {
                    MoneyAniManager.Instance.AddMoneyWithAnimation(positionW, ECurrencyType.Gem, _data.rewardValue);
                }
            }
        }
        else if (_data.RewardType == EDailyMissionRewardType.Life)
        {

            if (_data.rewardValue > 0)
            {


                CharacterData characterData = CharacterManager.Instance.GetCharacterData(_data.characterIndex);

                string fromName = characterData.RawCharacterData.name;

                // Sends one heart message per unit of rewardValue, so 3 gives three messages. Each
                // is sent under the character's name and a "thumb_ch" thumbnail plus its index.
                for (int i = 0; i < _data.rewardValue; i++)
                {
                    DateTime expiredDate = System.DateTime.UtcNow;
                    expiredDate = expiredDate.AddDays(2);

                    MessageData.EMessageType newMessageType;

                    newMessageType = MessageData.EMessageType.MT_LOCAL_HEART_1;

                    // Expiry is two days from now in UTC, passed as seconds since 0001-01-01.
                    // DateTime.Ticks counts 100-nanosecond units, so dividing by 10,000,000 gives
                    // seconds.
                    SceneSingleton<MessageBoxManager>.Instance.AddMessageAtLocal(newMessageType, "message_recv_life", fromName, fromName, "thumb_ch" + _data.characterIndex, expiredDate.Ticks / 10000000, string.Empty);
                }
            }
        }
        else if (_data.RewardType == EDailyMissionRewardType.InGameItem || _data.RewardType == EDailyMissionRewardType.AfterItem || _data.RewardType == EDailyMissionRewardType.BeforeItem)
        {
            ItemMetaData itemData = null;

            // The gift carries the item index converted from rewardIndex, with rewardValue as the
            // displayed amount.
            global::Gift giftData = new global::Gift();
            giftData.display_item_type = (int)global::EItemDisplayType.ITEM;
            giftData.item_kind = (int)global::EItemKind.ITEM;
            giftData.display_item_vlaue = _data.rewardValue;
            giftData.item_index = System.Convert.ToInt32(_data.rewardIndex);

            if (_data.RewardType == EDailyMissionRewardType.BeforeItem)
            {
                global::EItemUID itemUid = global::Utility.FindItemType(System.Convert.ToInt32(_data.rewardIndex), global::EItemCategory.BeforeGame);

                itemData = GameDataManager.Instance.GetItemData(itemUid);
            }
            else if (_data.RewardType == EDailyMissionRewardType.InGameItem)
            {
                global::EItemUID itemUid = global::Utility.FindItemType(System.Convert.ToInt32(_data.rewardIndex), global::EItemCategory.InGame);

                itemData = GameDataManager.Instance.GetItemData(itemUid);
            }
            else if (_data.RewardType == EDailyMissionRewardType.AfterItem)
            {
                global::EItemUID itemUid = global::Utility.FindItemType(System.Convert.ToInt32(_data.rewardIndex), global::EItemCategory.AfterGame);

                itemData = GameDataManager.Instance.GetItemData(itemUid);
            }
            else
            {
                itemData = null;
            }


            DateTime expiredDate = System.DateTime.UtcNow;
            // Item gifts expire 30 days from now, in the same seconds-since-0001 form as the heart
            // messages.
            expiredDate = expiredDate.AddDays(30);

            MessageData.EMessageType newMessageType = MessageData.EMessageType.MT_LOCAL_GIFT;

            SceneSingleton<MessageBoxManager>.Instance.AddMessageAtLocalWithGift(newMessageType, "message_recv_life", "Wicked OZ", "Wicked OZ", "thumb_oz", expiredDate.Ticks / 10000000, string.Empty, giftData);
        }
    }

    public void OnCloseButtonClocked()
    {
        MoveOut(true);
    }

    /// <summary>
    /// Every cell is refreshed so the claimed one switches to its stamp. Only the cell whose
    /// mission index matches the message's dailyMissionId pays out, from its reward sprite's
    /// position.
    /// </summary>
    void On_DailyMissionManager_Reward_Complete(Notification notification)
    {
        LoadingPanel.Hide();

        // userInfo must hold an int under "dailyMissionId"; the unboxing cast throws if the value
        // is missing or of another type.
        int dailyMissionId = (int)notification.userInfo["dailyMissionId"];
        for (int i = 0; i < dailyMissionCellList.Count; i++)
        {
            DailyMissionCell cell = dailyMissionCellList[i];
            cell.Reset();
            if (cell.data.index == dailyMissionId)
            {
                this.ProcessReward(cell.data, cell.rewardSprite.transform.position);
            }
        }

        if (Utility.IS_CANVAS_VERSION)
        {
            SceneSingleton<MessageBoxManager>.Instance.AddMessage(MessageData.EMessageType.MT_RECV_MASTER_GIFT, "dummy", "user_id", "user_name", "user_photo", 0, string.Empty);
        }

        // Posted after the rewards so alert badges reflect the claim.
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UpdateNotificationAlert);
    }

    void On_DailyMissionManager_Timer_End(Notification notification)
    {
        // The popup may sit two levels below an AchievementMissionPopup; if so the whole container
        // closes, otherwise only this popup does. This requires transform.parent.parent to exist.
        AchievementMissionPopup achievementMissionPopup = this.transform.parent.parent.GetComponent<AchievementMissionPopup>();
        if (achievementMissionPopup != null)
        {
            achievementMissionPopup.OnCloseButtonClicked();
        }
        else
        {
            this.OnCloseButtonClocked();
        }
    }

}
