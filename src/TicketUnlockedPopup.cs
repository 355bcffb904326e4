/*
 * Shows a popup announcing an unlocked map chapter: assigning ticketData fills the label with the
 * chapter number, and confirming saves the map's stage number, closes the popup, clears the timer
 * notification and resets an ad watch count.
 */
using UnityEngine;

public class TicketUnlockedPopup : PopupNormalBig
{
	public UILabel episodeLabel;
	private string originEpisodeString;
	private TicketData mTicketData;

	public TicketData ticketData
	{
		set
		{
			mTicketData = value;
			MapData tMapData = Singleton<GameDataManager>.Instance.GetMapData(mTicketData.MapID);
			int tMapNumber = tMapData.Chapter;
			// Each "##" in the localized text becomes the chapter number, with the applause line
			// added below.
			string episode = Localization.Get("ticket_unlocked").Replace("##", tMapNumber.ToString()) + "\n" + Localization.Get("ticket_applause");
			episodeLabel.text = episode;
			int clothNumber = tMapNumber;
			if(tMapNumber > 9)
			{
				clothNumber = Random.Range(2, 9);
			}
		}
	}
	protected override void InitPopup()
	{
		base.InitPopup();
		originEpisodeString = episodeLabel.text;
		SoundManager.PlayMapSceneSound(EMapSceneSound.MapUnlock);
		LocalNotification.RemovePushNotification("timer_local_notification");
	}
	
	private void okButtonClicked()
	{
		UserDataManager.Instance.SaveStageNumber(mTicketData.MapID, false);
		MoveOut(true);
		
		LocalNotification.RemovePushNotification("timer_local_notification");

		AdsManager.Instance.ResetAdsWatchCount("EpisodeUnlockVideo");
	}
}
