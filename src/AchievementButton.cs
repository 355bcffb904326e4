/*
 * Shows or hides a notification badge depending on whether the achievement manager reports an
 * unconfirmed achievement. The check runs once in Start and again each time an achievement-reward
 * notification arrives. The observer added in Start is removed in OnDestroy, but only while the
 * notification center still exists.
 */
using UnityEngine;

public class AchievementButton : MonoBehaviour {

	public UISprite spNotify;
	// Use this for initialization
	void Start () {
		if (Singleton<AchievementExManager>.Instance.isExistUnconfirmedAchievement())
		{
			spNotify.gameObject.SetActive(true);
		} else {
			spNotify.gameObject.SetActive(false);
		}
		
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnAchievementAcceptReward, Message.AchievementAcceptReward);
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnDestroy()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnAchievementAcceptReward);
		}
	}

	protected void OnAchievementAcceptReward(Notification notification)
	{
		if (Singleton<AchievementExManager>.Instance.isExistUnconfirmedAchievement())
		{
			spNotify.gameObject.SetActive(true);
		} else {
			spNotify.gameObject.SetActive(false);
		}
	}
}
