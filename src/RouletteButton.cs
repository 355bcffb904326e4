/*
 * Shows the roulette button once the player has reached the configured stage, and each frame
 * switches it between a countdown label and a ready state based on server time since the last
 * spin. The cooldown is ROULETTE_COOL_TIME hours; a lastRouletteTime of -1 is treated as ready.
 * Clicking activates the roulette panel.
 */
using UnityEngine;


public class RouletteButton : MonoBehaviour {
	public UILabel	labelTime;

	public RoulettePanel roulettePanel;

	public Animator spinAnimation;
	public GameObject buttonObject;
	public UISprite nSprite;

	/// <summary>
	/// Last remaining-seconds value drawn, so the label is only reformatted when it changes; -1
	/// forces a redraw on the next countdown.
	/// </summary>
	private double prevRemainTime = -1;

	public static bool IsReady
	{
		get
		{
			double tTimeDifference = Singleton<ServerTimeManager>.Instance.serverTime - UserDataManager.Instance.lastRouletteTime;
			// Same formula as Update, usable without an instance: cooldown hours become seconds,
			// and it is ready when the remainder is zero or below.
			double tRemainSec = (RoulettePanel.ROULETTE_COOL_TIME*60*60) - tTimeDifference;
			if( tRemainSec <= 0 )
			{
				return true;
			}
			return false;
		}
	}
	
	void Start () {

		if(UserDataManager.Instance.MaxReachedStageNumber >= Config.ROULETTE_ENABLE_STAGE)
		{
			buttonObject.SetActive(true);
		}else{
			buttonObject.SetActive (false);
		}
	}

	void OnDestroy() {
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
		}
   	}

	// Update is called once per frame
	void Update () {
		
		if(!buttonObject.activeSelf)
			return;

		// -1 means no spin recorded, handled by the else branch as ready.
		if (UserDataManager.Instance.lastRouletteTime != -1)
		{
			double tTimeDifference = Singleton<ServerTimeManager>.Instance.serverTime - UserDataManager.Instance.lastRouletteTime;
			double tRemainSec = (RoulettePanel.ROULETTE_COOL_TIME*60*60) - tTimeDifference;
			if( tRemainSec < 0 )
			{
				// Work only happens on the transition, while the label is still visible, so the
				// animation is not restarted every frame.
				if( labelTime.gameObject.activeSelf == true )
				{
					if( spinAnimation != null )
					{
						spinAnimation.Play("action");
					}

					labelTime.gameObject.SetActive(false);
					nSprite.gameObject.SetActive(true);
					prevRemainTime = -1;
				}
			}
			else
			{
				if( prevRemainTime != tRemainSec )
				{
					if( labelTime.gameObject.activeSelf == false )
					{
						if( spinAnimation != null )
						{
							spinAnimation.Play("idle");
						}

						labelTime.gameObject.SetActive(true);
					}
					nSprite.gameObject.SetActive (false);
					// E.g. 3725.4 s left formats as 01:02:05.
					int tRemainHour = (int)(tRemainSec / 3600);
					int tRemainMin = (int)( (tRemainSec % 3600) / 60);
					int tRemainSecInt = (int)( tRemainSec % 60 );
					labelTime.text = string.Format(@"{0:00}:{1:00}:{2:00}", tRemainHour, tRemainMin, tRemainSecInt);
					prevRemainTime = tRemainSec;
				}
			}
		}
		else
		{
			if( labelTime.gameObject.activeSelf == true )
			{
				labelTime.gameObject.SetActive(false);
				nSprite.gameObject.SetActive (true);
				if( spinAnimation != null )
				{
					spinAnimation.Play("action");
				}
			}
		}
	}
	
	protected void OnPopupCreated(Notification notification){
		base.gameObject.SetActive(false);
	}
	
	protected void OnPopupClosed(Notification notification){
		base.gameObject.SetActive(true);
	}
	
	public void OnButtonClicked()
	{
		roulettePanel.gameObject.SetActive (true);

	}

}
