/*
 * Drives the daily mission entry button on the map screen. The button is shown only once the
 * player's highest stage reaches a configured threshold. While enabled it copies the mission
 * manager's remaining-time text into its label every frame and shows a "new" badge when a reward
 * is waiting. It rebuilds the small reward-type icons whenever it is enabled and whenever a popup
 * opens or closes. It also announces its activation so that other listeners, such as the event
 * button stack, can realign.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class DailyMissionButton : MonoBehaviour
{
	public GameObject buttonObject;
	public UILabel remainTimeLabel;
	public UISprite newSprite;
	public UISprite[] notifySprites;

	DailyMissionManager dailyMissionManager;

	void Awake()
	{
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
	}

	// Use this for initialization
	void Start()
	{
		// These observers are registered here and removed in OnDestroy, so popup traffic refreshes
		// the reward icons for as long as this button exists.
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnPopupCreated, Message.PopupWindowCreated);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnPopupClosed, Message.PopupWindowClosed);

		dailyMissionManager = Singleton<DailyMissionManager>.Instance;

		// The whole button object is hidden below the unlock stage; for example, a threshold of 10
		// with a max reached stage of 9 keeps it inactive.
		if (UserDataManager.Instance.MaxReachedStageNumber >= Config.ACHIEVEMENT_ENABLE_STAGE)
		{
			buttonObject.SetActive(true);
		}
		else
		{
			buttonObject.SetActive(false);
		}
	}

	/// <summary>
	/// OnEnable runs before Start on the first activation, so the manager field is assigned here as
	/// well; Update reads it from the very first frame.
	/// </summary>
	void OnEnable()
	{
		// Tells listeners that an event button became active so they can restack the visible
		// buttons.
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EventButtonActiveChanged);

		dailyMissionManager = Singleton<DailyMissionManager>.Instance;

		bool hasReward = dailyMissionManager.HasReward();
		newSprite.gameObject.SetActive(hasReward);

		CheckNewNotifcationAlert();
	}

	void OnDestroy()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnPopupCreated);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnPopupClosed);
		}
	}

	// Update is called once per frame
	void Update()
	{
		remainTimeLabel.text = dailyMissionManager.reaminTimeStr;
	}

	/// <summary>
	/// Clears every icon slot first, so icons from an earlier check never remain when a reward type
	/// has disappeared. It merges the notify types from daily missions and from achievements, then
	/// fills slots in a fixed priority of Character, Roulette, Gem, Life and Coin. spriteIndex is
	/// passed by reference so that each call can move the next free slot forward.
	/// </summary>
	private void CheckNewNotifcationAlert()
	{
		if(notifySprites == null || notifySprites.Length == 0)
			return;

		for (int i = 0; i < notifySprites.Length; i++)
		{
			notifySprites[i].spriteName = string.Empty;
			notifySprites[i].gameObject.SetActive(false);
		}

		List<string> rewardTypeList = new List<string>();
		rewardTypeList.AddRange(Singleton<DailyMissionManager>.Instance.GetNotifyRewardTypeStringList());
		rewardTypeList.AddRange(Singleton<AchievementExManager>.Instance.GetNotifyRewardTypeStringList());

		int spriteIndex = 0;

		MapSceneUIButtonHandler.CheckAndSetSprite(rewardTypeList, notifySprites, ref spriteIndex, "Character", "icon_character_gift");
		MapSceneUIButtonHandler.CheckAndSetSprite(rewardTypeList, notifySprites, ref spriteIndex, "Roulette", "icon_noti_spin");
		MapSceneUIButtonHandler.CheckAndSetSprite(rewardTypeList, notifySprites, ref spriteIndex, "Gem", "icon_noti_diamond");
		MapSceneUIButtonHandler.CheckAndSetSprite(rewardTypeList, notifySprites, ref spriteIndex, "Life", "icon_noti_live");
		MapSceneUIButtonHandler.CheckAndSetSprite(rewardTypeList, notifySprites, ref spriteIndex, "Coin", "icon_noti_coin");
	}

	public void OnDailyMissionButtonClicked()
	{
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.DailyMission_Button_Clicked);
	}

	protected void OnPopupCreated(Notification notification)
	{
		CheckNewNotifcationAlert();
	}

	protected void OnPopupClosed(Notification notification)
	{
		CheckNewNotifcationAlert();
	}
}
