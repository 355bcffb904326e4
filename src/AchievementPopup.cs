/*
 * Lists every achievement category as a cell in a grid, sets the platform achievements icon, and
 * shows a cleared/total count label. InitPopup registers for reward-accepted notifications and
 * schedules InitItem 0.1 s later. InitItem builds the cells and the first count, and each
 * notification refreshes the count. OnDestroy removes the observer.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementPopup : PopupNormalBig
{
    public UIGrid grid;
    public GameObject achievementItem;
    public UISprite spriteGameCenter;
    public GameObject objectGameCenter;
    public UILabel labelClearStatus;

    override protected void InitPopup()
    {
        SceneSingleton<NotificationCenter>.Instance.AddObserver(OnAchievementAcceptReward, Message.AchievementAcceptReward);
        
        // On PlayGames the icon is set to Google and the button object is turned on. Otherwise the
        // Amazon icon is set and objectGameCenter is left in its prefab state.
        if (SocialPlatformManager.androidPlatformType == AndroidPlatformType.PlayGames)
        {
            spriteGameCenter.spriteName = "icon_google";
            objectGameCenter.SetActive(true);
        }
        else
        {
            spriteGameCenter.spriteName = "icon_amazon";
        }

        // Invoke calls InitItem by its string name, so renaming InitItem breaks this call without
        // a compile error.
        Invoke("InitItem", 0.1f);
    }

    void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnAchievementAcceptReward);
        }
    }

    public void closeButtonClicked()
    {
        MoveOut(true);
    }

    private void InitItem()
    {
        if (grid == null)
        {
            CGLog.Warning("grid object is not assign.");
            return;
        }

        AchievementExManager manager = Singleton<AchievementExManager>.Instance;
        foreach (string category in manager.GetAchievementCategoryList())
        {
            List<RawAchievementData> rawAchievementDataList = manager.GetRawAchievemenDataList(category);
            UserAchievementData userAchievementData = manager.GetUserAchievementData(category);

            RawAchievementData rawAchievementData = null;
            // Uses the same tier choice as AchievementItemCell.SetData.
            if (userAchievementData.rewardCount < rawAchievementDataList.Count)
            {
                rawAchievementData = rawAchievementDataList[userAchievementData.rewardCount];
            }
            else
            { // 보상을 다모으고 나면 마지막 18단계에 머무르는 관계로 (19단계가 없으니까)                
                rawAchievementData = rawAchievementDataList[rawAchievementDataList.Count - 1];
            }

            // A cell is created when the chosen tier is non-null or all rewards have been
            // collected.
            if (rawAchievementData != null || userAchievementData.rewardCount >= rawAchievementDataList.Count)
            {
                GameObject go = Instantiate(achievementItem, new Vector3(0.0f, 0.0f, 1.0f), Quaternion.identity) as GameObject;

                // Parented to the grid and then reset to the origin at unit scale, so the grid
                // controls layout.
                go.transform.parent = grid.transform;
                go.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
                go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                AchievementItemCell achievementItemCell = go.GetComponent<AchievementItemCell>();
                achievementItemCell.SetData(rawAchievementDataList, userAchievementData);
            }
        }

        // Repositioned once after all cells exist, so the grid lays them out together.
        grid.Reposition();

        updateAchievementStatus();
    }

    protected void OnAchievementAcceptReward(Notification notification)
    {
        updateAchievementStatus();
    }

    protected void updateAchievementStatus()
    {
        // The label reads as clear/total, for example "4/18". It is skipped if no label is
        // assigned.
        int totalCount = Singleton<AchievementExManager>.Instance.GetAchievementExCount();
        int clearCount = Singleton<AchievementExManager>.Instance.getClearCount();
        if (labelClearStatus != null)
        {
            labelClearStatus.text = clearCount.ToString() + "/" + totalCount.ToString();
        }
    }   

    public void onGameCenterButtonClicked()
    {
        Singleton<AchievementExManager>.Instance.ShowAchievementsUI();
    }
}
