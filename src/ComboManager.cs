/*
 * Tracks a combo count for the current turn from game notifications and turns certain counts into
 * a reward block choice. Match, merge, item and explosion notifications raise comboCount, a decay
 * notification resets it to zero, and entering the Input game state resets it and opens a new
 * turn. After each change, SetCombo picks a block name and count for the active comboMode and
 * broadcasts them. ApplyCombo broadcasts the same data as the apply-start message and closes the
 * turn, so HasCombo stays false until the next Input state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComboManager : SceneSingleton<ComboManager> {
	
	public enum ComboMode {
		SnowWhite,
		OZ,
		CarpetBlock,
	}
	
	
	public ComboMode comboMode;
	public int comboCount;
	/// <summary>
	/// True only for a count of three or more that has not yet been applied in this turn.
	/// </summary>
	public bool HasCombo {
		get {
			return comboCount >= 3 && newTurn;
		}
	}
	
	private ExplosionActor explosionActor;
	
	private bool isStartExplosion;
	public List<ExplosionActor> playingExplosionActorList = new List<ExplosionActor>();
	private bool newTurn = true;
	public string selectedComboBlockName;
	public int createComboBlockCount;
	
	void Awake () {
		NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
		notiCenter.AddObserver (On_AimingManager_Player_Explosion_Start, Message.AimingManager_Player_Explosion_Start);
		notiCenter.AddObserver (On_MatchMaker_Has_Matching, Message.MatchMaker_HasMatching, null, 500);
		notiCenter.AddObserver (On_GameManager_State_Changed, Message.GameManager_State_Changed);
		notiCenter.AddObserver (On_ExplosionActor_ExplosionStart, Message.ExplosionActor_ExplosionStart);
		notiCenter.AddObserver (On_ExplosionActor_ExplosionFinish, Message.ExplosionActor_ExplostionFinish);
		notiCenter.AddObserver (On_UIBlockThrowEffect_Move_End, Message.UIBlockThrowEffect_Move_End);
		notiCenter.AddObserver (On_Item_Block_Activate, Message.Item_Block_Activate);
	}
	
	/// <summary>
	/// Only counts of exactly 3, 5 and 7 change the selection. Other counts of three or more keep
	/// the previous block, so a count of 4 still reports the block chosen at 3, and 8 or more keeps
	/// the one chosen at 7. Below three, the selection is cleared.
	/// </summary>
	private void SetCombo () {
		if (comboCount >= 3) {
			if (comboMode == ComboMode.CarpetBlock) {
				if (comboCount == 3) {
					// The integer overload excludes its upper bound, so idx is 0 or 1, giving an
					// even pick between the horizontal and vertical blocks.
					int idx = UnityEngine.Random.Range (0, 2);
					if (idx == 0) {
						selectedComboBlockName = "HorizontalCarpetBlock";
					} else {
						selectedComboBlockName = "VerticalCarpetBlock";
					}
					createComboBlockCount = 1;
				} else if (comboCount == 5) {
					selectedComboBlockName = "CrossCarpetBlock";
					createComboBlockCount = 1;
				} else if (comboCount == 7) {
					selectedComboBlockName = "MatchClearCarpetBlock";
					createComboBlockCount = 1;
				}
				
			} else if (comboMode == ComboMode.OZ) {
				if (comboCount == 3) {
					selectedComboBlockName = "PointBombBlock";
					createComboBlockCount = 1;

				} else if (comboCount == 5) {
					selectedComboBlockName = "SmallCrossBombBlock";
					createComboBlockCount = 1;

				} else if (comboCount == 7) {
					selectedComboBlockName = "CrossBombBlock";
					createComboBlockCount = 1;
				}
			} else if (comboMode == ComboMode.SnowWhite) {
				if (comboCount == 3) {
					selectedComboBlockName = "CrossComboBlock";
					createComboBlockCount = 1;
				} else if (comboCount == 5) {
					selectedComboBlockName = "BigComboBlock";
					createComboBlockCount = 1;
				} else if (comboCount == 7) {
					selectedComboBlockName = "BigCrossComboBlock";
					createComboBlockCount = 1;
				}
			}
		} else {
			selectedComboBlockName = string.Empty;
			createComboBlockCount = 0;
		}
		
		// Broadcast on every call, including calls that leave the selection unchanged, so
		// listeners always see the current count.
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add ("combo", comboCount);
		dic.Add ("blockName", selectedComboBlockName);
		dic.Add ("blockCount", createComboBlockCount);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.ComboManager_Combo, dic);
	}
	
	public void ApplyCombo () {
		
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add ("combo", comboCount);
		dic.Add ("blockName", selectedComboBlockName);
		dic.Add ("blockCount", createComboBlockCount);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.ComboManager_ApplyCombo_Start, dic);
		newTurn = false;
	}

	
	void On_MatchMaker_Has_Matching (Notification notification) {
		int matchCount = (int)notification.userInfo ["matchTileCount"];
		int mergeCount = (int)notification.userInfo ["mergeDataCount"];
		int decayCount = (int)notification.userInfo ["decayDataCount"];
		
		// A decay takes precedence over any matches or merges in the same report and ends the
		// combo.
		if (decayCount > 0) {
			comboCount = 0;
			SetCombo ();
		} else if (matchCount > 0 || mergeCount > 0) {
			comboCount++;
			SetCombo ();
		}
		
	}

	/// <summary>
	/// Opens an explosion sequence. The count rises once here and once more when every actor that
	/// started during the sequence has finished.
	/// </summary>
	void On_AimingManager_Player_Explosion_Start (Notification notification) {

		explosionActor = (ExplosionActor)notification.userInfo ["explosionActor"];

		isStartExplosion = true;

		comboCount ++;
	}
	
	void On_ExplosionActor_ExplosionStart(Notification notification) {
		ExplosionActor actor = (ExplosionActor)notification.userInfo ["explosionActor"];
		// The Contains check stops a repeated start from the same actor from being listed or
		// reported twice. Starts that arrive outside a sequence are ignored.
		if (isStartExplosion && playingExplosionActorList.Contains (actor) == false) {
			playingExplosionActorList.Add (actor);
			
			SetCombo ();
			
		}
	}
	
	void On_ExplosionActor_ExplosionFinish (Notification notification) {
		ExplosionActor actor = (ExplosionActor)notification.userInfo ["explosionActor"];
		if (isStartExplosion && playingExplosionActorList.Contains (actor)) {
			
			playingExplosionActorList.Remove (actor);
			
			// Example: a player explosion at count 2 raises it to 3. Actors A and B then start and
			// each report 3, and only when both have finished does the count become 4.
			if (playingExplosionActorList.Count == 0) {
				isStartExplosion = false;
				
				comboCount ++;
				SetCombo ();
			}
			
		}
	}

	void On_GameManager_State_Changed(Notification notification) {
		var current = (GameManager.GameState)notification.userInfo["current"];
		var last = (GameManager.GameState)notification.userInfo["last"];
		
		// Only the transition into Input matters here. It resets the count without broadcasting
		// and makes HasCombo available again.
		if (current == GameManager.GameState.Input) {
			comboCount = 0;
			
			newTurn = true;
			comboCount = 0;
		}
	}
	
	void On_Item_Block_Activate (Notification notification) {
		comboCount ++;
		SetCombo ();
	}

	void On_UIBlockThrowEffect_Move_End (Notification notification) {
	}
	
}
