/*
 * Shows one phase of daily bonus cells and grants a cell's reward when its get button fires.
 * SetPhaseNCount loads the phase's rows from GameDataManager and passes each row to the matching
 * DailyBonusCell along with the claim count. It also remembers the cell that reports itself as
 * current. GetButtonClicked then takes one of two routes. On the canvas build it asks the server
 * and animates whatever coin change the reply produced; otherwise it applies item, currency and
 * character rewards locally and marks the bonus collected. Both routes count a login toward
 * achievements and close the popup with MoveOut(true).
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DailyBonusPopup : PopupNormalBig
{
    /// <summary>
    /// Cells in display order. Entry i is paired with the i-th data row of the phase, so the list
    /// needs at least as many entries as the phase has rows.
    /// </summary>
    public List<DailyBonusCell> dbCellList;
    private DateTime startTime;

    /// <summary>
    /// The last cell whose SetDailyBonusData returned non-null during SetPhaseNCount. It keeps its
    /// previous value if no cell returns one.
    /// </summary>
    public DailyBonusCell currentCell;

    // Use this for initialization
    protected override void InitPopup()
    {
        base.InitPopup();

        startTime = System.DateTime.Now;
    }

    /// <summary>
    /// Cells past the row count are left as they were, and a null cell or row is skipped. If the
    /// list is shorter than the phase, dbCellList[i] throws ArgumentOutOfRangeException.
    /// </summary>
    public void SetPhaseNCount(int _phase, int _count)
    {
        List<DailyBonusData> dataList = GameDataManager.Instance.GetDailyBonusDataListWithPhase(_phase);

        int dataListCount = dataList.Count;

        for (int i = 0; i < dataListCount; i++)
        {
            // True only for the final row, e.g. index 6 when the phase has 7 rows.
            bool isLastData = (i == dataListCount - 1) ? true : false;
            DailyBonusCell cell = dbCellList[i];
            DailyBonusData data = dataList[i];
            if (cell != null && data != null)
            {
                // The cell receives this popup's GameObject and the claim count. A non-null return
                // becomes currentCell, so a later non-null return overrides an earlier one.
                DailyBonusCell cur = cell.SetDailyBonusData(data, i, _count, this.gameObject, isLastData);
                if (cur != null)
                {
                    currentCell = cur;
                }
            }
        }
    }

    /// <summary>
    /// Grants the reward of the given cell. In the canvas branch the server decides the amount; the
    /// local branch reads it from the cell's dailyBonusData.
    /// </summary>
    void GetButtonClicked(DailyBonusCell _cell)
    {
        Debug.Log("GetButtonClicked  1");
        if (Utility.IS_CANVAS_VERSION)
        {
            LoadingPanel.Show();
            LoadingPanel.Status(Localization.Get("loading"));

            // The loading panel stays up until the reply arrives. The popup closes in the callback
            // whether or not onDailybonus reports success.
            SceneSingleton<NetworkHandler>.Instance.dailybonus((t) =>
            {
                LoadingPanel.Hide();

                // The coin balance is read before the reply is applied so the difference shows
                // what was granted, e.g. 1200 before and 1500 after animates 300.
                int oldCoin = UserDataManager.Instance.Coin;

                if (true == NetworkHandlerCallback.onDailybonus(t))
                {
                    int dCoin = UserDataManager.Instance.Coin - oldCoin;
                    if (dCoin > 0)
                    {
                        SoundManager.PlayCoinSound();

                        // Only Gem switches the animation type; every other bonus type animates as
                        // coins.
                        ECurrencyType ct = ECurrencyType.Coin;
                        if (EDailyBonusType.Coin == _cell.dailyBonusData.Type)
                            ct = ECurrencyType.Coin;
                        else if (EDailyBonusType.Gem == _cell.dailyBonusData.Type)
                            ct = ECurrencyType.Gem;

                        if (null != MoneyAniManager.Instance)
                            MoneyAniManager.Instance.ShowMoneyAnimation(_cell.transform.position, ct, dCoin);
                    }

                    // Counted only when onDailybonus reports success.
                    Singleton<AchievementExManager>.Instance.AddValue(AchievementExManager.ACHIV_CATEGORY_LOGIN, 1);
                }

                MoveOut(true);
            });
        }
        else
        {
            Debug.Log("GetButtonClicked  2");
            DailyBonusData curData = _cell.dailyBonusData;
            if (curData != null)
            {
                Debug.Log("GetButtonClicked  3");
                // Item rewards go straight to the inventory before any currency is handled.
                if (curData.RewardItemType != global::EItemUID.Invalid)
                {
                    Debug.Log("GetButtonClicked  4");
                    SceneSingleton<ItemManager>.Instance.BuyItemToInvotory(curData.RewardItemType, true);
                }

                Debug.Log("GetButtonClicked  5");
                if (curData.RewardCoinGemToken > 0)
                {
                    Debug.Log("GetButtonClicked  6");

                    // Coin and Gem also pick their sound, Token is added silently, and any other
                    // type falls back to Coin.
                    ECurrencyType ct = ECurrencyType.Coin;

                    if (EDailyBonusType.Coin == _cell.dailyBonusData.Type)
                    {
                        SoundManager.PlayCoinSound();
                        ct = ECurrencyType.Coin;
                    }
                    else if (EDailyBonusType.Gem == _cell.dailyBonusData.Type)
                    {
                        SoundManager.PlayGemSound();
                        ct = ECurrencyType.Gem;
                    }
                    else if (EDailyBonusType.Token == _cell.dailyBonusData.Type)
                        ct = ECurrencyType.Token;

                    Debug.Log("GetButtonClicked  7");
                    // The balance is raised here; the animation below only shows it.
                    UserDataManager.Instance.AddMoney(ct, curData.RewardCoinGemToken, ELogPlace.DailyBonus);
                    Debug.Log("GetButtonClicked  8");

                    // The balance is pushed to the server only when there is no animation manager
                    // and a logged-in Facebook session. When an animation manager is present, no
                    // property update is sent here.
                    if (null != MoneyAniManager.Instance)
                    {
                        Debug.Log("GetButtonClicked  9");
                        MoneyAniManager.Instance.ShowMoneyAnimation(_cell.transform.position, ct, curData.RewardCoinGemToken);
                        Debug.Log("GetButtonClicked  10");
                    }
                    else
                    {
                        Debug.Log("GetButtonClicked  11");
                        if (FacebookManager.Instance.IsLogin())
                        {
                            Debug.Log("GetButtonClicked  12");
                            SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(FacebookManager.Instance.fb_id, UserDataManager.Instance.Gem, UserDataManager.Instance.Coin, UserDataManager.Instance.Token, (NetworkResult t) =>
                            {
                                Debug.Log("GetButtonClicked  13");
                                NetworkHandlerCallback.onUpdatePropertyForMobile(t);
                            });
                        }
                    }
                }

                Debug.Log("GetButtonClicked  14");
                // A character reward only announces the unlock through Character_Unlocked, with
                // the raw data and its index in userInfo.
                if (curData.Type == EDailyBonusType.Character)
                {
                    Debug.Log("GetButtonClicked  15");

                    RawCharacterData cData = CharacterManager.Instance.GetRawCharacterData(curData.RewardCharacterIndex);

                    Dictionary<string, object> userInfo = new Dictionary<string, object>();
                    userInfo.Add("rawCharacterData", cData);
                    userInfo.Add("characterIndex", cData.index);
                    SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Unlocked, userInfo);
                }

                Debug.Log("GetButtonClicked  16");
                // Collection is recorded after all rewards are applied and before the achievement
                // count and the close.
                UserDataManager.Instance.CollectDailyBonus();

                Debug.Log("GetButtonClicked  17");
                Singleton<AchievementExManager>.Instance.AddValue(AchievementExManager.ACHIV_CATEGORY_LOGIN, 1);
                Debug.Log("GetButtonClicked  18");
                MoveOut(true);

                Debug.Log("GetButtonClicked  19");
            }
        }
    }

    void closeButtonClicked()
    {

    }
}
