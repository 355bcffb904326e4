/*
 * A popup with two tabs, achievements and daily bonus, which switches the visible content object
 * and swaps the tab sprites between on and off. While it is enabled, it listens for achievement
 * and daily-mission reward notifications and refreshes the "new" badge on each tab.
 */
using UnityEngine;

public class AchievementMissionPopup : PopupNormalBig
{
    public UISprite achievementTabSprite;
    public UISprite dailyBonusTabSprite;
    public GameObject achievementObject;
    public GameObject dailyBonusObject;
    public UISprite achievementNewSprite;
    public UISprite dailyMissionNewSprite;

	// Use this for initialization
    protected void Awake()
    {
        base.Awake();

        Utility.DisassemblySpriteWithButton(achievementTabSprite);
        Utility.DisassemblySpriteWithButton(dailyBonusTabSprite);
	}

    protected override void InitPopup()
    {
        base.InitPopup();
    }

    private void OnEnable()
    {
        // Observers are added on enable and removed on disable, so the badges only update while
        // the popup is active. The immediate CheckNewBadge shows the state at the moment it opens.
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        center.AddObserver(On_CheckNewBadge, Message.AchievementAcceptReward);
        center.AddObserver(On_CheckNewBadge, Message.DailyMissionManager_Reward_Complete);   

        CheckNewBadge();
    }

    private void OnDisable()
    {
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        // Removal is skipped when no notification center instance is returned.
        if (center != null)
        {
            center.RemoveObserver(On_CheckNewBadge);
        }
    }

    public void ShowAchievement()
    {
        achievementObject.SetActive(true);
        dailyBonusObject.SetActive(false);
        achievementTabSprite.spriteName = "tab_on_mobile";
        dailyBonusTabSprite.spriteName = "tab_off_mobile";
    }

    public void ShowDailyBonus()
    {
        achievementObject.SetActive(false);
        dailyBonusObject.SetActive(true);
        achievementTabSprite.spriteName = "tab_off_mobile";
        dailyBonusTabSprite.spriteName = "tab_on_mobile";
    }

    /// <summary>
    /// Each badge is handled only if its sprite is assigned. The daily badge shows when the daily
    /// mission manager has a reward, and the achievement badge shows when the notify list is
    /// non-empty.
    /// </summary>
    public void CheckNewBadge()
    {
        if (dailyMissionNewSprite != null)
        {
            if (Singleton<DailyMissionManager>.Instance.HasReward())
            {
                dailyMissionNewSprite.gameObject.SetActive(true);
            }
            else
            {
                dailyMissionNewSprite.gameObject.SetActive(false);
            }
        }

        if (achievementNewSprite != null)
        {
            if (Singleton<AchievementExManager>.Instance.GetNotifyRewardTypeStringList().Count > 0)
            {
                achievementNewSprite.gameObject.SetActive(true);
            }
            else
            {
                achievementNewSprite.gameObject.SetActive(false);
            }
        }
    }

    public void OnCloseButtonClicked()
    {
        MoveOut(true);
    }

    public void OnAchievementTabButtonClicked()
    {
        SoundManager.PlayMapSceneSound(EMapSceneSound.ShopTapClick);
        ShowAchievement();
    }

    public void OnDailyBonusTabButtonClicked()
    {
        SoundManager.PlayMapSceneSound(EMapSceneSound.ShopTapClick);
        ShowDailyBonus();
    }

    /// <summary>
    /// Adapts the notification callback signature to CheckNewBadge.
    /// </summary>
    void On_CheckNewBadge(Notification notification)
    {
        CheckNewBadge();
    }
}
