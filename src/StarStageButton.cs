/*
 * Shows the current chapter's star progress and posts a notification when clicked. OnEnable
 * refreshes both labels each time the button appears. The popup handlers hide the button while a
 * popup is open and show it again afterwards.
 */
using UnityEngine;

public class StarStageButton : MonoBehaviour
{
    public UILabel chapterStarCountLabel;
    public UILabel chapterLabel;

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        int chapter = UserDataManager.Instance.CurrentChapterNumber;
        chapterLabel.text = "" +chapter;

        int chapterFullStar = 0;
        int chapterStarCount = 0;

        // Both counts are filled through ref parameters.
        Singleton<GameDataManager>.Instance.GetChapterStarCount(chapter, ref chapterStarCount, ref chapterFullStar);

        // Both numbers are padded to two digits, so 7 of 30 stars shows as "07/30".
        chapterStarCountLabel.text = string.Format("{0:00}/{1:00}", (int)chapterStarCount, (int)chapterFullStar);
    }

    void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    protected void OnPopupCreated(Notification notification)
    {
        gameObject.SetActive(false);
    }

    protected void OnPopupClosed(Notification notification)
    {
        gameObject.SetActive(true);
    }

    public void OnStarStageButtonClicked()
    {
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.StarStage_Button_Clicked);
    }
}
