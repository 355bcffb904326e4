/*
 * Runs the scripted tutorial steps for the current stage as a sequence of layers. Awake loads the
 * step list and marks it Ready. TutorialStart or MakeTutorial then shows step 0. Each step's
 * completion event is registered one frame after its layer appears and calls CurrentLayerEventEnd,
 * which either advances through TutorialNext or just hides the layer. TutorialProceed is the
 * single place that builds a layer, checks step preconditions and ends the sequence once the index
 * runs past the list; currentTutorialIndex, tutorialStatus and the created layer list are shared
 * by all these paths.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TileTutorialManager : SceneSingleton<TileTutorialManager>
{
	public UISprite uiShade;
	public UISprite gameShade;

	public UIPanel uiPanel;
	[SerializeField] private ETutorialStatus tutorialStatus;

	public List<TutorialLayer> layerSampleList;
	public TutorialDialogueLayer tutorialDialogueLayerPrefab;
	public TutorialGuideLayer tutorialGuideLayerPrefab;
	public TutorialBombShootLayer tutorialBombShotLayerPrefab;
	public TutorialTouchLayer tutorialTouchLayerPrefab;

	public List<TutorialData> tutorialDataList;
	[SerializeField] private int currentTutorialIndex;
	public TutorialLayer currentTutorialLayer;

	public List<TutorialLayer> createdTutorialLayerList = new List<TutorialLayer>();

	public bool isShowingTouchableTutorial;

	public bool isWaitingShowTutorial;

	/// <summary>
	/// Non-null only while the current layer is exactly a TutorialBombShootLayer, because the type
	/// is compared exactly; a subclass also gives null.
	/// </summary>
	public Tile HoldedTile
	{
		get
		{
			if (currentTutorialLayer == null)
			{
				return null;
			}
			if (currentTutorialLayer.GetType() != typeof(TutorialBombShootLayer))
			{
				return null;
			}
			TutorialBombShootLayer bombShootLayer = currentTutorialLayer as TutorialBombShootLayer;
			return bombShootLayer.holdedTile;
		}
	}

	public Tile TargetTile
	{
		get
		{
			if (currentTutorialLayer == null)
			{
				return null;
			}
			if (currentTutorialLayer.GetType() != typeof(TutorialBombShootLayer))
			{
				return null;
			}
			TutorialBombShootLayer bombShootLayer = currentTutorialLayer as TutorialBombShootLayer;
			return bombShootLayer.targetTile;
		}
	}

	void Awake ()
	{
		NotificationCenter nc = SceneSingleton<NotificationCenter>.Instance;
		nc.AddObserver(On_Item_Unlock_Ended, Message.Item_Unlock_Ended);
		nc.AddObserver(On_GameScene_Initialize_Start, Message.GameScene_Initialize_Start);

		// A stage index of -1 falls back to the tutorial list for 10000.
		var mapDataIndex = 10000; // default
		var stageIndex = GameStatusManager.Instance.GetCurrentMapDataIndex ();
		if (stageIndex != -1) {
			mapDataIndex = stageIndex; 
		}

		tutorialDataList = GameDataManager.Instance.GetTutorialDataList (mapDataIndex);

		// 여기서 튜토리얼 에셋을 가져온다.
		if (tutorialDataList != null && tutorialDataList.Count > 0)
		{
			// The shades are enabled but fully transparent until a layer, which receives them in
			// CreateTutorialLayerFromPrefab, changes them.
			uiShade.gameObject.SetActive(true);
			uiShade.alpha = 0.0f;
			gameShade.gameObject.SetActive(true);
			gameShade.alpha = 0.0f;

			tutorialStatus = ETutorialStatus.Ready;
		}
		else
		{
			tutorialStatus = ETutorialStatus.NotExist;
			isShowingTouchableTutorial = false;
		}
	}

	/// <summary>
	/// Completed stops. Ready starts from step 0. Any other status, including Processing, Paused
	/// and NotExist, advances one step.
	/// </summary>
	public void MakeTutorial()
	{
		if (tutorialStatus == ETutorialStatus.Completed)
		{
			isShowingTouchableTutorial = false;
			return;
		}
		else
		{
			if (tutorialStatus == ETutorialStatus.Ready)
			{
				TutorialStart();
			}
			else
			{
				TutorialNext();
			}
		}
	}

	public bool TutorialStart()
	{
		if (tutorialStatus != ETutorialStatus.Ready)
		{
			return false;
		}

		// Only a Ready manager starts, so a repeated call after the first step returns false and
		// does not restart.
		currentTutorialIndex = 0;
		return TutorialProceed();
	}

	/// <summary>
	/// 이벤트에 의해 수행해도 되고, 특정 시간마다 수행해도 된다.
	/// </summary>
	public void TutorialNext()
	{
		// After TutorialEnd the index is -1 and is left there, so TutorialProceed ends again
		// instead of wrapping to step 0.
		isShowingTouchableTutorial = true;
		if (currentTutorialIndex >= 0)
		{
			currentTutorialIndex++;
		}

		// The step runs through Invoke by name 0.01 seconds later, not inside this call, so the
		// result of TutorialProceed is dropped here.
		Invoke("TutorialProceed", 0.01f);
	}

	private bool TutorialProceed()
	{
		// Earlier layers are hidden before any check, so even a rejected step leaves no layer on
		// screen.
		RemoveCurrentTutorialLayer();

		if (tutorialDataList == null || tutorialDataList.Count <= 0)
		{
			isShowingTouchableTutorial = false;
			return false;
		}
		// An index past the end of the list, or -1 after TutorialEnd, finishes the sequence.
		if (currentTutorialIndex < 0 || currentTutorialIndex >= tutorialDataList.Count)
		{
			TutorialEnd();
			return false;
		}

		// 스킬 발동이 가능한 경우에만 Next하여 보여준다.
		// 튜토리얼 2단계가 여기에 해당..
		TutorialData td = tutorialDataList[currentTutorialIndex];
		if (td.EventType == "skill" && !(SceneSingleton<CharacterActor>.Instance.IsSkillReady))
		{
			// Stepping back one lets the next TutorialNext retry this same skill step; for
			// example, index 2 becomes 1 and is raised to 2 again.
			currentTutorialIndex--;
			isShowingTouchableTutorial = false;
			return false;
		}

		int lastPlayedCharIndex = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;
		if (!string.IsNullOrEmpty (td.AllowCharacter)) {

			bool allowed = false;
			// AllowCharacter is a comma-separated list of character indexes. With "1,3", a last
			// played index of 3 passes and 2 skips the step. int.Parse throws on a non-numeric
			// entry.
			var characters = td.AllowCharacter.Split (','); 
			for (var i = 0; i < characters.Length; i++) {
				int index = int.Parse (characters [i]);
				if (index == lastPlayedCharIndex) {
					allowed = true;
					break;
				}
			}

			// 선택한 캐릭터가 아니면 실행하지 않는다.
			if (!allowed) {
				isShowingTouchableTutorial = false;
				return false;
			}

		}

		TutorialLayer tutorialLayer = null;
		// Dialogue, Guide and UseSkill map to their own prefabs; every other data type uses the
		// bomb shoot prefab.
		if (td.DataType == ETutorialDataType.Dialogue)
		{
			tutorialLayer = CreateTutorialLayerFromPrefab(td, tutorialDialogueLayerPrefab);
			createdTutorialLayerList.Add(tutorialLayer);
		}
		else if (td.DataType == ETutorialDataType.Guide)
		{
			tutorialLayer = CreateTutorialLayerFromPrefab(td, tutorialGuideLayerPrefab);
			createdTutorialLayerList.Add(tutorialLayer);
		}
		else if (td.DataType == ETutorialDataType.UseSkill)
		{
			tutorialLayer = CreateTutorialLayerFromPrefab(td, tutorialTouchLayerPrefab);
			createdTutorialLayerList.Add(tutorialLayer);
		}
		else
		{
			tutorialLayer = CreateTutorialLayerFromPrefab(td, tutorialBombShotLayerPrefab);
			createdTutorialLayerList.Add(tutorialLayer);
		}

		// Without a layer, the option UI is shown again, and the status and index stay unchanged.
		if (tutorialLayer == null)
		{

			SceneSingleton<NotificationCenter>.Instance.PostNotification (Message.ShowOptionUI);
			return false; // 종료
		}

		// 튜토리얼 도중에는 옵션을 사용하지 못한다.
		SceneSingleton<NotificationCenter>.Instance.PostNotification (Message.HideOptionUI);


		currentTutorialLayer = tutorialLayer;
		// From here the event handlers accept notifications, since each one ignores anything
		// outside Processing.
		tutorialStatus = ETutorialStatus.Processing;

		StartCoroutine(AddNotificationsCoroutine(td));

		if (td.DelayTime > 0.0f)
		{
			// The layer is created but hidden, and DelayCurrentTutorialLayer shows it after
			// DelayTime seconds; isWaitingShowTutorial marks that gap.
			isWaitingShowTutorial = true;
			currentTutorialLayer.gameObject.SetActive(false);
			
			Invoke("DelayCurrentTutorialLayer", td.DelayTime);
		}

		return true;
	}
	
	private void TutorialEnd()
	{
		// 튜토리얼 끝날떄 공개
		SceneSingleton<NotificationCenter>.Instance.PostNotification (Message.ShowOptionUI);

		tutorialStatus = ETutorialStatus.Completed;
		// Restores normal game speed in case ChangeTimeStatus paused the game.
		Time.timeScale = 1.0f;
		uiShade.gameObject.SetActive(false);
		gameShade.gameObject.SetActive(false);

		currentTutorialIndex = -1;
		isShowingTouchableTutorial = false;
	}

	private TutorialLayer CreateTutorialLayerFromPrefab(TutorialData tutorialData, TutorialLayer prefab)
	{
		// The layer is instantiated under uiPanel and given both shades, its step data and a
		// reference back to this manager.
		GameObject child = NGUITools.AddChild(uiPanel.gameObject, prefab.gameObject);

		TutorialLayer retObj = child.GetComponent<TutorialLayer>();
		retObj.SetShade(gameShade, uiShade);
		retObj.SetTutorialData(tutorialData);
		retObj.manager = this;

		return retObj;
	}

	void ShowDialogueLate(TutorialDialogueLayer dialogueLayer)
	{
		// Only a hidden dialogue layer is activated and given its text; an active one is left
		// alone.
		if (dialogueLayer != null && dialogueLayer.gameObject.activeSelf == false)
		{
			dialogueLayer.gameObject.SetActive(true);
			dialogueLayer.SetTextLate();
		}
	}

	public void CurrentLayerEventEnd()
	{
		// EventAction "next" chains straight into the following step. Any other action hides the
		// layer and leaves the status Processing and the index unchanged, so a later MakeTutorial
		// call continues from the next step.
		if (currentTutorialLayer.tutorialData.EventAction == "next")
		{
			TutorialNext();
		}
		else
		{
			RemoveCurrentTutorialLayer();
			isShowingTouchableTutorial = false;
		}
	}

	private void RemoveCurrentTutorialLayer()
	{
		// Layers are deactivated rather than destroyed, and are removed from the list front to
		// back.
		while (createdTutorialLayerList.Count > 0)
		{
			createdTutorialLayerList[0].gameObject.SetActive(false);
			createdTutorialLayerList.RemoveAt(0);
		}
	}

	/// <summary>
	/// A timeScale of 0 also holds Invoke delays such as DelayTime until resumed, and Paused status
	/// makes the event handlers ignore notifications.
	/// </summary>
	public void ChangeTimeStatus(bool _pause)
	{
		if (_pause == true)
		{
			tutorialStatus = ETutorialStatus.Paused;
			Time.timeScale = 0.0f;
		}
		else
		{
			tutorialStatus = ETutorialStatus.Processing;
			Time.timeScale = 1.0f;
		}
	}

	public void DelayCurrentTutorialLayer()
	{
		isWaitingShowTutorial = false;
		currentTutorialLayer.gameObject.SetActive(true);
	}

	IEnumerator AddNotificationsCoroutine(TutorialData tData)
	{
		yield return null;	// frame 하나만큼 딜레이 되는 경우가 있다.

		// Each event type registers one observer; "okButton" registers none, and unknown types
		// register nothing.
		if (tData.EventType == "okButton")
		{
		}
		else if (tData.EventType == "match")
		{
			SceneSingleton<NotificationCenter>.Instance.AddObserver(On_MatchMaker_HasMatching, Message.MatchMaker_HasMatching);
		}
		else if (tData.EventType == "skill")
		{
			SceneSingleton<NotificationCenter>.Instance.AddObserver(On_Character_Skill_Button_Clicked, Message.Character_Skill_Button_Clicked);
		}
		else if (tData.EventType == "bomb")
		{
			SceneSingleton<NotificationCenter>.Instance.AddObserver(On_GameManager_BombBlockAiming_End, Message.GameManager_BombBlockAiming_End, null, 10000);
		}
	}

	/// <summary>
	/// Unlocking an item can start the tutorial, but only while it is still Ready.
	/// </summary>
	void On_Item_Unlock_Ended(Notification notification)
	{
		TutorialStart();
	}

	void On_MatchMaker_HasMatching(Notification notification)
	{

		// Outside Processing the event is ignored and the observer stays registered. Inside it,
		// the observer removes itself, so the step ends only once; the two handlers below follow
		// the same rule.
		if(tutorialStatus != ETutorialStatus.Processing) return;

		SceneSingleton<NotificationCenter>.Instance.RemoveObserver (On_MatchMaker_HasMatching);

		CurrentLayerEventEnd();
	}


	void On_Character_Skill_Button_Clicked(Notification notification)
	{
		if (tutorialStatus != ETutorialStatus.Processing) { return;	}

		SceneSingleton<NotificationCenter>.Instance.RemoveObserver (On_Character_Skill_Button_Clicked);

		CurrentLayerEventEnd();
	}

	void On_GameManager_BombBlockAiming_End(Notification notification)
	{
		if (tutorialStatus != ETutorialStatus.Processing) {return;}

		SceneSingleton<NotificationCenter>.Instance.RemoveObserver (On_GameManager_BombBlockAiming_End);

		CurrentLayerEventEnd();
	}

	void On_GameScene_Initialize_Start(Notification notification)
	{

	}

}
