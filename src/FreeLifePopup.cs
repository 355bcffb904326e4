/*
 * Grants free unlimited lives as soon as the popup initializes. It sets the flag, sets the expiry
 * two hours from local time, refills hearts, increments the use counter and posts
 * FreeLifePopup_GetButtonClicked. The button only closes the popup.
 */
using UnityEngine;
using System;


public class FreeLifePopup : PopupNormalBig
{
    // Use this for initialization
    protected override void InitPopup()
    {
        base.InitPopup();

        int curStage = UserDataManager.Instance.MaxReachedStageNumber;     // 최장 클리어 한 스테이지.
        int lastPlayed = UserDataManager.Instance.LastPlayedStageNumber;   // 최근 도전 한스테이지.

        UserDataManager.Instance.IsUsedUnlimitedLife = true;
        UserDataManager.Instance.UnlimitedLifeExpiredAt = System.DateTime.Now.AddHours(2);
        UserDataManager.Instance.RefillHeart();

        UserDataManager.Instance.FreeUnlimitLifeCount++;

        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.FreeLifePopup_GetButtonClicked);
    }

    public void OnGetButtonClicked()
    {
        MoveOut(true);
    }

}
