/*
 * Runs the stage-start flow on the map. SetStage is called from a stage button or at the end of
 * the opening animation; it stores the stage and calls gameReady on the plate. A coroutine then
 * waits for any other popup to close before building the start popup and, once any stage has been
 * reached, the rank popup. The start popup lives in startPopup and is reused while it exists; a
 * destroyed Unity object compares equal to null, so a new one is built after it is gone. A
 * star-stage notification fills the same slot after a short delay.
 */
using System;
using System.Collections;
using UnityEngine;

public class MapSceneManager : SceneSingleton<MapSceneManager>
{
	private float moveTime;

	private MapData currentMapData;

	public MapPlateDraggable plate;

	private StaminaPopup staminaPopup;

	public GameStartPopup popupSample;

	public GameStartPopup popupHardSample;

	public StarStageStartPopup starStageStartPopupPrefab;

	private GameStartPopup startPopup;

	public UIPanel itemUIPanel;

	public StageRankPopup stageRankPopupSample;

	private StageRankPopup stageRankPopup;

	private void Awake()
	{
		NotificationCenter instance = SceneSingleton<NotificationCenter>.Instance;
		instance.AddObserver(On_StarStagePopup_StartButtonClicked, Message.StarStagePopup_StartButtonClicked, null);
		instance.AddObserver(On_FirstEnterOpeningAnimation_End, Message.FirstEnterOpeningAnimation_End, null);
	}

	private void OnDestroy()
	{
		// The notification center may be destroyed first when the scene unloads, so removal is
		// skipped then.
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_StarStagePopup_StartButtonClicked);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_FirstEnterOpeningAnimation_End);
		}
		plate = null;
	}

	private void Start()
	{
		moveTime = 0.34f;
		// The plate is found here, so SetStage needs Start to have run first.
		plate = UnityEngine.Object.FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
		if (Utility.IS_CANVAS_VERSION)
		{
			if (!Singleton<CharacterManager>.Instance.IsCollectedCharacter(0))
			{
				Singleton<CharacterManager>.Instance.CollectCharacter(0);
			}
			int chapter = UserDataManager.Instance.CurrentChapterNumber - 1;
		}
		else
		{
			// Chapter numbers are one-based, so chapter 3 reads ticket usage for index 2.
			int chapter2 = UserDataManager.Instance.CurrentChapterNumber - 1;
			int chapterTicketUsedCount = UserDataManager.Instance.GetChapterTicketUsedCount(chapter2);
			UserDataManager.Instance.currentChapterStarTicketUsedCount = chapterTicketUsedCount;
		}
	}

	private void OnGUI()
	{
	}

	public void SetStage(MapData _m)
	{
		currentMapData = _m;
		plate.gameReady();
		StartCoroutine("WaitOtherPopupAndShowStartPopup");
	}

	private void MakeStartPopup()
	{
		EGameEntranceType eGameEntranceType = EGameEntranceType.LatestStageOnMap;
		// Stages below the highest reached count as cleared: with a maximum of 5, index 4 is
		// AlreadyCleared and index 5 is LatestStageOnMap.
		if (currentMapData.Index < UserDataManager.Instance.MaxReachedStageNumber)
		{
			eGameEntranceType = EGameEntranceType.AlreadyCleared;
		}
		GameStatusManager.Instance.ReadyGame(currentMapData.Chapter, currentMapData.Level, eGameEntranceType);
		if (startPopup == null)
		{
			// Hard level 0 uses the normal prefab; any other value uses the hard one.
			if (currentMapData.HardLevel == 0)
			{
				GameObject gameObject = NGUITools.AddChild(itemUIPanel.gameObject, popupSample.gameObject);
				startPopup = gameObject.GetComponent<GameStartPopup>();
				SceneSingleton<MapScenePopupUIManager>.Instance.currentAppearedPopup = startPopup;
			}
			else
			{
				GameObject gameObject2 = NGUITools.AddChild(itemUIPanel.gameObject, popupHardSample.gameObject);
				startPopup = gameObject2.GetComponent<GameStartPopup>();
				SceneSingleton<MapScenePopupUIManager>.Instance.currentAppearedPopup = startPopup;
			}
		}
		// Runs for a reused popup too, so the popup always shows the stage just chosen.
		startPopup.setMapData(currentMapData);
	}

	private void MakeStageRankPopup()
	{
		if (stageRankPopup == null)
		{
			// Set on the prefab before cloning so the clone carries the link to the current start
			// popup.
			stageRankPopupSample.mainPopup = startPopup;
			GameObject gameObject = NGUITools.AddChild(itemUIPanel.gameObject, stageRankPopupSample.gameObject);
			stageRankPopup = gameObject.GetComponent<StageRankPopup>();
			if (stageRankPopup != null)
			{
				stageRankPopup.SetStageIndex(currentMapData.Index);
			}
		}
	}

	private IEnumerator WaitOtherPopupAndShowStartPopup()
	{
		if (SceneSingleton<MapScenePopupUIManager>.Instance.currentAppearedPopup != null)
		{
			// A shown NotiEventPopup cancels the start popup entirely; any other popup is waited
			// out one frame at a time.
			if (SceneSingleton<MapScenePopupUIManager>.Instance.currentAppearedPopup is NotiEventPopup)
			{
				yield break;
			}
			while (SceneSingleton<MapScenePopupUIManager>.Instance.currentAppearedPopup != null)
			{
				yield return null;
			}
		}
		MakeStartPopup();
		if (UserDataManager.Instance.MaxReachedStageNumber > 0)
		{
			MakeStageRankPopup();
		}
	}

	private IEnumerator DelayShowStarStagePopup(object obj)
	{
		Notification notification = (Notification)obj;
		RawStarStageData rawStarStageData = (RawStarStageData)notification.userInfo["rawStarStageData"];
		int currentStarCount = (int)notification.userInfo["currentStarCount"];
		int maxStarCount = (int)notification.userInfo["maxStarCount"];
		float starProgressValue = (float)notification.userInfo["starProgressValue"];
		RawMapData[] rawMapDatas = (RawMapData[])notification.userInfo["rawMapDatas"];
		// The progress value is truncated and made zero-based: 3.7 gives index 2, so it must be at
		// least 1.
		int stageIndex = (int)starProgressValue - 1;
		RawMapData rawMapData = rawMapDatas[stageIndex];
		yield return new WaitForSeconds(0.3f);
		if (startPopup == null)
		{
			GameObject gameObject = NGUITools.AddChild(itemUIPanel.gameObject, starStageStartPopupPrefab.gameObject);
			// Filling startPopup makes MakeStartPopup reuse this object instead of building
			// another.
			startPopup = gameObject.GetComponent<GameStartPopup>();
			StarStageStartPopup component = gameObject.GetComponent<StarStageStartPopup>();
			component.SetData(rawStarStageData, stageIndex, rawMapData);
		}
	}

	private void On_StarStagePopup_StartButtonClicked(Notification notification)
	{
		StartCoroutine("DelayShowStarStagePopup", notification);
	}

	private void On_FirstEnterOpeningAnimation_End(Notification notification)
	{
		MapData mapData = Singleton<GameDataManager>.Instance.GetMapData(0);
		SetStage(mapData);
	}
}
