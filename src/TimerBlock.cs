/*
 * Colorless obstacle block that holds a countdown. The Option setter loads its settings from a
 * parsed JSON dictionary, and DecreaseTimer lowers the count one step at a time while keeping the
 * label in step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimerBlock : Block {
	public UILabel timerLabel;
	public int timerCount;
	public int createCount;
	public ETimerBlockCreateType createType;
	public string createBlockSet = string.Empty;

	public override int Color{
		get{
			return -1;
		}
		set{
			color = -1;
		}
	}


	public override bool IsObstacle {
		get {
			return true;
		}
	}

	public override object Option {
		get {
			return timerCount;
		}
		set {
			// A missing timerCount or blockSet only logs an error and keeps the current value,
			// while a missing blockCount or type falls back to 1 or OnTile.
			Dictionary<string, object> dict = (Dictionary <string, object>)value;

			if (!dict.ContainsKey ("timerCount")) {
				Debug.LogError ("no timerCount in json");
			} else {
				timerCount = Convert.ToInt32 (dict ["timerCount"]);
				timerLabel.text = timerCount.ToString ();
			}

			if (!dict.ContainsKey ("blockSet")) {
				Debug.LogError ("no blockSet in json");
			} else {
				createBlockSet = Convert.ToString (dict ["blockSet"]);
			}

			if (!dict.ContainsKey ("blockCount")) {
				Debug.Log("no blockCount in json");
				createCount = 1;
			} else {
				createCount = Convert.ToInt32 (dict ["blockCount"]);
			}

			if (!dict.ContainsKey ("type")) {
				Debug.Log("no type in json");
				createType = ETimerBlockCreateType.OnTile;
			} else {
				string type = Convert.ToString (dict ["type"]);
				type = type.ToLower ();

				// The match ignores case and can sit anywhere in the string, so "OtherTile" and
				// "on_othertile" both choose OtherTile; any other text means OnTile.
				if (type.Contains ("othertile")) {
					createType = ETimerBlockCreateType.OtherTile;
				} else {
					createType = ETimerBlockCreateType.OnTile;
				}
			}
		}
	}

	public void DecreaseTimer() {
		timerCount--;
		timerLabel.text = timerCount.ToString ();
	}
}
