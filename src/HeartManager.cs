/*
 * Shows the player's lives: a heart icon and count, plus either a countdown to the next recovered
 * life, "full", or an hh:mm:ss countdown while unlimited lives are active. Start and heartChanged
 * choose the icon, and Update calls resetTimeLabel every frame, which rewrites a label only when
 * the whole second shown changes. The unlimited-life check also writes IsUsedUnlimitedLife back to
 * UserDataManager and swaps the icon when the expiry passes. Clicking posts Out_Of_Life.
 */
using UnityEngine;

public class HeartManager : MonoBehaviour, IUserDataManager {
	/// <summary>
	/// The life count for which "full" was last written; -1 makes the first full check write it.
	/// </summary>
	private int lastLife = -1;

	private string LifeString {
		get { return manager.CurrentLife.ToString (); }
	}
	private string secondString {
		get {
			int sec = getRemainLifeRecoverySec ();
			return Utility.SecondString (sec);
		}
	}

	public GameObject unlimitedObj;
	public UILabel unlimitedTime;
	/// <summary>
	/// The last second shown, used to skip label writes within the same second; prevSecond does the
	/// same for the recovery countdown.
	/// </summary>
	private int prevUnlimitedSecond;

	public UISprite heartSprite;
	public UILabel heartLabel;

	public UILabel timeLabel;
	private UserDataManager manager;

	public bool isShowing;
	private int prevSecond;

	private void resetTimeLabel() {
		if (timeLabel == null || manager == null) {
			return;
		}

		if (UserDataManager.Instance.IsUsedUnlimitedLife) {
			if (unlimitedObj == null) {
				return;
			}

			timeLabel.gameObject.SetActive (false);
			unlimitedObj.gameObject.SetActive (true);
			int sec = getRemainUnlimitedLifeSec ();
			// getRemainUnlimitedLifeSec above may already have switched the icon and flag, even
			// when this early return skips the text.
			if (prevUnlimitedSecond == sec) {
				return;
			}
			prevUnlimitedSecond = sec;
			if (sec == 0) {
				// At 0 the call above has already cleared IsUsedUnlimitedLife, so this recursion
				// takes the normal-life branch once.
				resetTimeLabel ();
			} else {
				// Days are computed but only hours, minutes and seconds are shown, so hours wrap
				// within the day. Example: 90061 s shows 01:01:01.
				long day = sec / (24 * 3600);
				long hour = (sec % (24 * 3600)) / 3600;
				long min = ((sec % (24 * 3600)) % 3600) / 60;
				long remainsec = ((sec % (24 * 3600)) % 3600) % 60;

				unlimitedTime.text = string.Format ("{0:00}:{1:00}:{2:00}", hour, min, remainsec);
			}

		} else {
			timeLabel.gameObject.SetActive (true);
			if (unlimitedObj) {
				unlimitedObj.gameObject.SetActive (false);
			}

			// When lives are full, "full" is written once per life count rather than every frame.
			if (manager.CurrentLife >= manager.MaxLife) {
				if (lastLife != manager.CurrentLife) {
					timeLabel.text = Localization.Get ("full");
					lastLife = manager.CurrentLife;
				}
			}
			int sec = getRemainLifeRecoverySec ();
			if (prevSecond == sec) {
				return;
			}
			// secondString reads the recovery time again, so it can differ from sec by the time
			// between the two reads.
			string str = secondString;
			if (manager.CurrentLife >= manager.MaxLife) {
				str = Localization.Get ("full");
			}
			timeLabel.text = str;
			prevSecond = sec;
		}

	}

	private void Start() {
		isShowing = false;
		manager = UserDataManager.Instance;

		if (UserDataManager.Instance.IsUsedUnlimitedLife) {
			if (heartSprite != null) {
				heartSprite.spriteName = "lives_ui_unlimited";
			}

			if (heartLabel != null) {
				heartLabel.gameObject.SetActive (false);
			}
		} else {
			if (heartSprite != null) {
				heartSprite.spriteName = "ui_live";
			}
			if (heartLabel != null) {
				heartLabel.gameObject.SetActive (true);
				heartLabel.text = LifeString;
			}
		}

		resetTimeLabel ();
		// Registered after the first draw, so the labels already show current values before any
		// heartChanged arrives.
		manager.addMessageReceiver (this);
	}

	private void Update() {
		resetTimeLabel ();

	}

	public void heartChanged(int _heart) {
		if (UserDataManager.Instance.IsUsedUnlimitedLife) {
			if (heartSprite != null) {
				heartSprite.spriteName = "lives_ui_unlimited";
			}

			if (heartLabel != null) {
				heartLabel.gameObject.SetActive (false);
			}
		} else {
			if (heartSprite != null) {
				heartSprite.spriteName = "ui_live";
			}
			if (heartLabel != null) {
				heartLabel.gameObject.SetActive (true);
				heartLabel.text = LifeString;
			}

		}
		resetTimeLabel ();
	}

	public void coinChanged(int _money) {
	}

	public void gemChanged(int _money) {
	}

	public void tokenChanged(int _money) {

	}

	private void OnDestroy() {
		if (manager != null) {
			manager.removeMessageReceiver (this);
		}
	}
	private void OnClick() {
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Life);
    }

	/// <summary>
	/// Returns whole seconds until unlimited lives expire, or 0 once expired, and as a side effect
	/// sets IsUsedUnlimitedLife and the heart icon to match. Canvas builds convert the expiry
	/// through ServerTimeManager.ToUnixTime. Other builds take the expiry's ticks as seconds
	/// counted from DateTime's zero point. Both compare the result with serverTime.
	/// </summary>
	private int getRemainUnlimitedLifeSec() {
		// get sec from unlimitedtime
		if (Utility.IS_CANVAS_VERSION == true) {

			double unixTime = ServerTimeManager.ToUnixTime (UserDataManager.Instance.UnlimitedLifeExpiredAt);
			double currentTime = Singleton<ServerTimeManager>.Instance.serverTime;

			double remain = unixTime - currentTime;

			if (remain > 0) {
				UserDataManager.Instance.IsUsedUnlimitedLife = true;
				if (heartSprite != null) {
					heartSprite.spriteName = "lives_ui_unlimited";
				}

				if (heartLabel != null) {
					heartLabel.gameObject.SetActive (false);
				}

				return (int)remain;
			} else {
				UserDataManager.Instance.IsUsedUnlimitedLife = false;

				if (heartSprite != null) {
					heartSprite.spriteName = "ui_live";
				}
				if (heartLabel != null) {
					heartLabel.gameObject.SetActive (true);
					heartLabel.text = LifeString;
				}

				return 0;


			}
		} else {

			System.TimeSpan ts = new System.TimeSpan (UserDataManager.Instance.UnlimitedLifeExpiredAt.Ticks);
			double unixTime = ts.TotalMilliseconds / 1000f;

			double currentTime = Singleton<ServerTimeManager>.Instance.serverTime;

			double remain = unixTime - currentTime;

			if (remain > 0) {

				UserDataManager.Instance.IsUsedUnlimitedLife = true;

				if (heartSprite != null) {
					heartSprite.spriteName = "lives_ui_unlimited";
				}

				if (heartLabel != null) {
					heartLabel.gameObject.SetActive (false);
				}


				return (int)remain;
			} else {
				UserDataManager.Instance.IsUsedUnlimitedLife = false;

				if (heartSprite != null) {
					heartSprite.spriteName = "ui_live";
				}

				if (heartLabel != null) {
					heartLabel.gameObject.SetActive (true);
					heartLabel.text = LifeString;
				}

				return 0;


			}
		}
	}


	/// <summary>
	/// In canvas builds, counts down 1800 s from lifeRecoveryTimeRef. Example: with ref 1000 and
	/// now 1300, 1500 remains; past 1800 s or with no ref it is 0. Other builds subtract the
	/// manager's Seconds from LifeChargeTime.
	/// </summary>
	private int getRemainLifeRecoverySec() {
		if (Utility.IS_CANVAS_VERSION == true) {
			// Clock --

			double currentTime = Singleton<ServerTimeManager>.Instance.serverTime;
			double prevTime = manager.lifeRecoveryTimeRef;

			if (prevTime > 0) {
				double dif = currentTime - prevTime;
				if (dif > 1800d) {
					return 0;
				} else {

					return Mathf.FloorToInt ((float)(1800d - dif));
				}
			} else {
				return 0;
			}

		} else {
			return (int)(manager.LifeChargeTime - manager.Seconds);
		}

	}

}
