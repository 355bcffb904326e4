/*
 * Shows a daily bonus button that is either claimable or counting down to the next claim.
 * resetDailyBonusStatus reads the claim flag and remaining seconds from UserDataManager and
 * switches the sprites and label to match. Update then takes one off the countdown per elapsed
 * second and calls the reset once it reaches zero. The reset also runs when the app resumes from
 * pause, which resyncs a countdown that did not advance while paused.
 */
using UnityEngine;

public class DailyBonusManager : MonoBehaviour {
	
	public UISprite buttonBGSprite;
	public UISprite clickSprite;
	public UILabel timerLabel;
	public DailyBonusPopup dbPopupSample;
	
    private DailyBonusPopup currentDBPopup;

	private bool canDailyBonusGet;
	private float timer;
	private float secondCheckTimer;
	
	void Awake()
	{
		secondCheckTimer = 0;
		resetDailyBonusStatus();
	}
	
	public void resetDailyBonusStatus()
	{
		canDailyBonusGet = UserDataManager.Instance.canDailyBonusGet;
		
		if(canDailyBonusGet)
		{
			clickSprite.alpha = 1;
			timerLabel.alpha = 0;
			buttonBGSprite.spriteName = "item_back_3";
		}
		else
		{
			timer = UserDataManager.Instance.deltaSeconds;
			clickSprite.alpha = 0;
			timerLabel.alpha = 1;
			timerLabel.text = timerString;
			buttonBGSprite.spriteName = "item_locked";
		}
	}
	
	void Update()
	{
		if(!canDailyBonusGet)
		{
			secondCheckTimer += Time.deltaTime;
			if(secondCheckTimer > 1)
			{
				// Subtracting one second instead of zeroing the accumulator keeps the leftover
				// frame time, so the countdown does not drift.
				secondCheckTimer --;
				timer --;
				if(timer <= 0)
				{
					resetDailyBonusStatus();
				}
				else
				{
					timerLabel.text = timerString;
				}
			}
		}
	}
	
	string timerString
	{
		get {
			float _sec = timer;
			// Splits the seconds into h:m:ss and leaves out hours when they are zero; for example,
			// 3725 gives 1 hour, 2 minutes and 5 seconds, shown as 1:2:05.
			int _hour = (int)(_sec / 60 / 60);
			_sec -= _hour * 60 * 60;
			int _minute = (int)(_sec / 60);
			_sec -= _minute * 60;
			int _second = (int)(_sec);
			string _s = _hour > 0 ? _hour.ToString()+":" : string.Empty;
			_s = _s + _minute.ToString()+":";
			if(_second < 10) { _s+= "0"; }
			_s += _second.ToString();
			return _s;
		}
	}
	
	void dbGetButtonClicked()
	{
		if(currentDBPopup == null)
		{
	        GameObject obj = NGUITools.AddChild(UIPanelFinder.Panel.gameObject, dbPopupSample.gameObject);
            currentDBPopup = obj.GetComponent<DailyBonusPopup>();

            int _phase = UserDataManager.Instance.dailyBonusPhase;
            int _count = UserDataManager.Instance.dailyBonusCount;
            // Phase and count are passed only when the bonus is claimable, and a second click
            // while the popup still exists does nothing.
            if (canDailyBonusGet && currentDBPopup != null)
			{
                currentDBPopup.SetPhaseNCount(_phase, _count);
			}
		}
	}
    
	void OnApplicationPause(bool pauseStatus) 
    {
        CGLog.Normal("OnApplicationPause: " + pauseStatus);
		if(!pauseStatus)
		{
			resetDailyBonusStatus();
		} 
	}

}
