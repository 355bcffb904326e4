/*
 * Turns game events received from the notification center into UI feedback: pooled sprites that
 * fly between board tiles and dashboard targets, score popups, camera shakes, hat animations on
 * edge tiles, and dashboard score, move and stage updates. Board positions are mapped into
 * UI-panel coordinates through one shared viewport conversion, so effects parented under
 * uiEffectPanel line up with the tiles they came from. Awake registers every handler, caches the
 * cameras and UI size, and warms the effect pool. The move-type message must arrive before any
 * mission, enemy or match data message, because those handlers read rawMapData and choose the
 * dashboard panel that later handlers query. Two lists count effects in flight so that an end
 * message goes out only when the last one finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : SceneSingleton<UIManager>
{
	/// <summary>
	/// Set by On_GameManager_MoveType; read by InitDashBoardPanel and by the mission-data handler
	/// to choose the dashboard variant, so it stays null until that message arrives.
	/// </summary>
	private RawMapData rawMapData;

	/// <summary>
	/// Each data-created handler activates one of these four variants and then destroys the
	/// inactive ones through DestroyUnusedDashboardPanel, so after setup only the chosen field
	/// refers to a live object.
	/// </summary>
	public DashboardPanel dashboardPanelNormal;
	public DashboardPanel dashboardPanelBoss;
	public DashboardPanel dashboardPanelMatch;
	public DashboardPanel dashboardPanelMonster;

	/// <summary>
	/// Stays null until a mission, enemy or match data message picks a variant. The collect,
	/// score-popup and popup-flight code dereferences it, so those paths need setup to have
	/// finished first.
	/// </summary>
	private DashboardPanel dashboardPanel;
	public DashboardPanel CurrentDashboardPanel { get { return dashboardPanel; } }

	/// <summary>
	/// Receives the score, stage number and remaining move count.
	/// </summary>
	public BasicGamePanel basicGamePanel;
	public BasicGamePanel tokenGamePanel;

	/// <summary>
	/// Parent of every pooled effect. Positions from GetGameToUIPosition are assigned as
	/// localPosition under this panel.
	/// </summary>
	public UIPanel uiEffectPanel;

	public UIBlockCollectEffect uiBlockCollectEffectPrefab;
	public UIBlockThrowEffect uiBlockThrowEffectPrefab;
	public UIDwarfCollectEffect uiDwarfCollectEffectPrefab;
	public GameObject blockScoreEffectPrefab;
	public Enemy enemy;
	public UISprite comboBlockSprite;
	public GameManager.GameMoveType moveType;
	public GameObject wickedPartyEffect;
	public UIItemUseEffect itemUseNotiEffect;
	public UIBlockAttackMonsterBlockEffect uiBlockAttackMonsterBlockEffectPrefab;
	public UIHomingEffect uiHomingEffectPrefab;
	public UIMissionMatchEffect uiMissionMatchEffectPrefab;
	public UISkillReadyEffect skillReadyEffect;

	public int combo = 0;
	public int comboBlockCount = 0;
	public string comboBlockName = string.Empty;

	/// <summary>
	/// Holds monster-attack effects that are still flying. The first add sends
	/// UIManager_Animation_Start, and removing the last one sends UIManager_Animation_End.
	/// </summary>
	public List<GameObject> playingUIEffectGameObjectList = new List<GameObject>();
	/// <summary>
	/// Filled when a throw effect reports that its move has started and emptied as each one ends.
	/// When the count reaches zero, UIManager_UIBlockThrowEffect_Move_End is posted.
	/// </summary>
	public List<UIBlockThrowEffect> blockThrowEffectList = new List<UIBlockThrowEffect>();
	/// <summary>
	/// Defaults to 100. On_GameManager_MoveType overwrites it with index 2 of the map's star score
	/// rate list.
	/// </summary>
	int maxStarRateValue = 100;

	public UIRoot uiRoot;
	public Camera uiCamera;
	public Camera gameCamera;
	public GameCamera gameCameraAnimator;
	public TransformBehaviour gameCameraTransformBehaviour;
	/// <summary>
	/// UI virtual size set in Awake: height comes from UIRoot.activeHeight and width is height
	/// times the UI camera aspect, truncated to int.
	/// </summary>
	public int width;
	public int height;

	/// <summary>
	/// Written in Awake to the shared materials of the collect and throw prefabs. Because it is the
	/// sharedMaterial, every renderer using that material gets this queue.
	/// </summary>
	public int collectTrailRendereQueue = 3010;

	/// <summary>
	/// Whichever of these two is non-null decides where collect effects fly: to mission targets, or
	/// to the enemy.
	/// </summary>
	private MissionData missionData = null;
	private EnemyData enemyData = null;
	private List<MissionMatchData> missionMatchDataList;
	/// <summary>
	/// Filled by InitDashBoardPanel from the current map's data.
	/// </summary>
	private List<int> starScoreRateList;

	/// <summary>
	/// Handlers only fire after this registration, so events sent before Awake are not seen here.
	/// </summary>
	private void Awake()
	{
		// add event handler
		var notiCenter = NotificationCenter.Instance;

		notiCenter.AddObserver(On_BlockManager_BlockCreate_WithAnimation, Message.BlockManager_BlockCreate_WithAnimation);
		notiCenter.AddObserver(On_Block_Damaged, Message.Block_Damaged);
		notiCenter.AddObserver(On_Block_Attacked_To_MonsterBlock, Message.Block_Attacked_To_MonsterBlock);
		notiCenter.AddObserver(On_BlockManager_Enemy_BlockDestroy, Message.BlockManager_Enemy_BlockDestroy);
		notiCenter.AddObserver(On_BlockManager_HomingBroom_Start, Message.BlockManager_HomingBroom_Start);
		notiCenter.AddObserver(On_ExplosionActor_Homing_Start, Message.ExplosionAcotr_Homing_Start);
		notiCenter.AddObserver(On_ExplosionActor_ExplosionStart, Message.ExplosionActor_ExplosionStart);
		notiCenter.AddObserver(On_ExplosionActor_ExplosionTile, Message.ExplosionActor_ExplosionTile);
		// Closing the game mission popup is what starts the edge-tile hat animation, through
		// On_GameLayerParents_Move_Finish.
		notiCenter.AddObserver(On_GameLayerParents_Move_Finish, Message.PopupAction_Closed_GameMissionPopup);
		notiCenter.AddObserver(On_GameManager_MoveType, Message.GameManager_MoveType);
		notiCenter.AddObserver(On_GameManager_MoveCount_Decrease, Message.GameManager_MoveCount_Decrease);
		notiCenter.AddObserver(On_GameManager_Wicked_Start, Message.GameManager_Wicked_Start);
		notiCenter.AddObserver(OnGameManagerTimerSecondsDecrease, Message.GameManager_Timer_Seconds_Decrease);
		notiCenter.AddObserver(On_GameManager_State_Changed, Message.GameManager_State_Changed);
		notiCenter.AddObserver(On_GameManager_Wicked_Boom, Message.GameManager_Wicked_Boom, null, 100);
		notiCenter.AddObserver(On_Item_Use_Noti_Effect_Create, Message.Item_Use_Noti_Effect_Create);
		notiCenter.AddObserver(On_MissionManager_MissionData_Created, Message.MissionManager_MissionData_Created);
		notiCenter.AddObserver(On_MissionManager_EnemyData_Created, Message.MissionManager_EnemyData_Created);
		notiCenter.AddObserver(On_MissionManager_Update_MissionData, Message.MissionManager_Update_MissionData);
		notiCenter.AddObserver(On_MissionManager_MissionMatchData_Created, Message.MissionManager_MissionMatchData_Created);
		notiCenter.AddObserver(On_MissionMatchManager_Update_MissionMatchProgress, Message.MissionMatchManager_Update_MissionMatchProgress);
		notiCenter.AddObserver(On_MatchMaker_HasMatching, Message.MatchMaker_HasMatching);
		notiCenter.AddObserver(On_TileManager_Collect_Block, Message.TileManager_Collect_Block);
		notiCenter.AddObserver(On_UIBlockAttackMonsterBlockEffect_Move_End, Message.UIBlockAttackMonsterBlockEffect_Move_End);
		notiCenter.AddObserver(On_UIBlockThrowEffect_Move_Start, Message.UIBlockThrowEffect_Move_Start);
		notiCenter.AddObserver(On_UIBlockThrowEffect_Move_End, Message.UIBlockThrowEffect_Move_End);

		// set ui info
		uiRoot = GameObject.FindObjectOfType<UIRoot>();
		// The scene must contain objects named exactly "UI Camera" and "Game Camera"; otherwise
		// GetComponent is called on null and Awake throws before pooling runs.
		uiCamera = GameObject.Find("UI Camera").GetComponent<Camera>();
		gameCamera = GameObject.Find("Game Camera").GetComponent<Camera>();
		gameCameraAnimator = gameCamera.GetComponent<GameCamera>();

		height = uiRoot.activeHeight;
		// Example: activeHeight 1280 with aspect 0.5625 gives width 720.
		width = (int)(height * uiCamera.aspect);

		// initialize
		dashboardPanel = null;
		// Both prefabs get the same queue, so their trails share one draw order relative to other
		// transparent UI.
		uiBlockCollectEffectPrefab.GetComponentInChildren<Renderer>().sharedMaterial.renderQueue = collectTrailRendereQueue;
		uiBlockThrowEffectPrefab.GetComponentInChildren<Renderer>().sharedMaterial.renderQueue = collectTrailRendereQueue;

		// Runs last because it parents pooled objects to uiEffectPanel and relies on the prefab
		// materials already being configured.
		PoolingEffects();
	}

	private void Start()
	{
	}

	void UpdateCounterLabel(int move, int maxMove)
	{
	}

	/// <summary>
	/// Splits seconds into minutes and seconds and formats them as mm:ss. Example: 125.7 gives min
	/// 2, sec 5, which formats as "02:05".
	/// </summary>
	void UpdateCounterLabel(float remainTime)
	{
		int min = 0;
		int sec = 0;
		min = (int)(remainTime / 60f);
		sec = (int)(remainTime % 60f);
		string str = string.Format("{0:00}:{1:00}", min, sec);
	}

	/// <summary>
	/// Shows MissionManager's current missionScore on the basic panel.
	/// </summary>
	void UpdateMissionLabel(MissionData missionData)
	{
		basicGamePanel.Score = SceneSingleton<MissionManager>.Instance.missionScore;
	}

	void UpdateMissionMatchLabel(int achieveIndex, List<MissionMatchData> missionMatchDataList)
	{
		basicGamePanel.Score = SceneSingleton<MissionManager>.Instance.missionScore;

	}

	/// <summary>
	/// Same mapping as GetGameToUIPosition, followed by the UI camera's TransformVector, which
	/// applies its rotation and scale but not its translation. The result is a world-space offset
	/// rather than a panel-local point.
	/// </summary>
	public Vector3 GetGameToUIWorldPosition(GameObject source)
	{
		// Viewport coordinates run from 0 to 1 across the game camera's view.
		Vector3 viewPortPosition = gameCamera.WorldToViewportPoint(source.transform.position);

		// Shifts the origin to the screen centre, so x and y fall in the range -0.5 to 0.5. The
		// shifted z is discarded because only x and y are copied below.
		viewPortPosition -= Vector3.one * 0.5f;

		Vector3 uiPosition = Vector3.zero;
		// Example: viewport (0.75, 0.25) with width 720 and height 1280 becomes (0.25*720,
		// -0.25*1280) = (180, -320), which is then multiplied by orthographicSize.
		uiPosition.x = viewPortPosition.x * width;
		uiPosition.y = viewPortPosition.y * height;
		uiPosition *= uiCamera.orthographicSize;

		uiPosition = uiCamera.transform.TransformVector(uiPosition);
		return uiPosition;
	}

	/// <summary>
	/// Converts a board object's position into UI-local coordinates relative to the screen centre.
	/// Callers assign the result as localPosition under uiEffectPanel or pass it to effects as an
	/// endpoint.
	/// </summary>
	public Vector3 GetGameToUIPosition(GameObject source)
	{
		Vector3 viewPortPosition = gameCamera.WorldToViewportPoint(source.transform.position);

		viewPortPosition -= Vector3.one * 0.5f;

		Vector3 uiPosition = Vector3.zero;
		uiPosition.x = viewPortPosition.x * width;
		uiPosition.y = viewPortPosition.y * height;
		uiPosition *= uiCamera.orthographicSize;
		return uiPosition;
	}

	/// <summary>
	/// Applies the same centre-relative scaling to an object that is already in the UI, using the
	/// UI camera. This puts UI targets and board sources in one space, so paths can be drawn
	/// between them.
	/// </summary>
	public Vector3 GetUIPosition(GameObject source)
	{
		Vector3 viewPortPosition = uiCamera.WorldToViewportPoint(source.transform.position);

		viewPortPosition -= Vector3.one * 0.5f;

		Vector3 uiPosition = Vector3.zero;
		uiPosition.x = viewPortPosition.x * width;
		uiPosition.y = viewPortPosition.y * height;
		uiPosition *= uiCamera.orthographicSize;
		return uiPosition;
	}

	/// <summary>
	/// Shows the 1-based stage, so map index 0 appears as stage 1. It seeds the move counter only
	/// in block-move mode and loads the star thresholds from GameManager's map index.
	/// </summary>
	private void InitDashBoardPanel()
	{
		basicGamePanel.SetScoreStarGrade();
		basicGamePanel.Stage = rawMapData.index + 1;

		if (moveType == GameManager.GameMoveType.BlockMove)
		{
			UpdateCounterLabel(rawMapData.maxBlockMoveCount, rawMapData.maxBlockMoveCount);

			basicGamePanel.MoveCount = rawMapData.maxBlockMoveCount;
		}
		else if (moveType == GameManager.GameMoveType.Time)
		{
			UpdateCounterLabel(rawMapData.maxTime);
		}

		MapData mapData = Singleton<GameDataManager>.Instance.GetMapData(SceneSingleton<GameManager>.Instance.rawMapData.index);
		starScoreRateList = mapData.GetStarScoreRateList();
	}

	/// <summary>
	/// Used only for token blocks, which fly to the token sprite. Set is called with the "token"
	/// key only when the block is a TokenBlock, and that is the only case in which
	/// CheckMissionAndCreateUIBlockCollectEffect calls this overload.
	/// </summary>
	private void CreateUIBlockCollectEffect(Block block, GameObject target)
	{
		if (target == null)
			return;

		// Start point is the block's board position in UI-local coordinates.
		var p1 = GetGameToUIPosition(block.gameObject);

		UIBlockCollectEffect blockCollectEffect = null;

		string spriteName = string.Empty;

		blockCollectEffect = GameObjectPool.Instantiate<UIBlockCollectEffect>(uiBlockCollectEffectPrefab.gameObject);
		blockCollectEffect.transform.parent = uiEffectPanel.transform;
		blockCollectEffect.transform.localScale = Vector3.one;
		spriteName = block.GetSpriteNameWithColor(block.Color);

		Vector3 p2 = GetUIPosition(target);
		if (block is TokenBlock)
		{
			blockCollectEffect.Set("token", block.Color, block.Score, p1, p2, target, spriteName);
		}

		blockCollectEffect.Play();
	}

	/// <summary>
	/// Spawns one flying collect sprite from a block toward a dashboard mission target. Dwarf
	/// blocks use the dwarf prefab and a "_release" sprite; other blocks copy the target's own
	/// sprite.
	/// </summary>
	private void CreateUIBlockCollectEffect(Block block, UIMissionTarget uiMissionTarget)
	{
		if (uiMissionTarget == null)
			return;

		var p1 = GetGameToUIPosition(block.gameObject);

		UIBlockCollectEffect blockCollectEffect = null;

		string spriteName = string.Empty;
		if (block is DwarfBlock)
		{
			blockCollectEffect = GameObjectPool.Instantiate<UIDwarfCollectEffect>(uiDwarfCollectEffectPrefab.gameObject);
			blockCollectEffect.transform.parent = uiEffectPanel.transform;
			blockCollectEffect.transform.localScale = Vector3.one;

			DwarfBlock dwarfBlock = block.GetComponent<DwarfBlock>();
			// Example: a bottom sprite named "abc" gives "abc_release".
			spriteName = string.Format("{0}{1}", dwarfBlock.bottomBlockSprite.spriteName, "_release");
		}
		else
		{
			blockCollectEffect = GameObjectPool.Instantiate<UIBlockCollectEffect>(uiBlockCollectEffectPrefab.gameObject);
			blockCollectEffect.transform.parent = uiEffectPanel.transform;
			blockCollectEffect.transform.localScale = Vector3.one;
			spriteName = uiMissionTarget.sprite.spriteName;
		}


		// In mission mode the effect flies to the target icon. In enemy mode it flies to the
		// enemy, tagged "enemy", while still carrying the target's uid.
		if (missionData != null)
		{
			Vector3 p2 = GetUIPosition(uiMissionTarget.gameObject);
			blockCollectEffect.Set(uiMissionTarget.missionUID, block.Color, block.Score, p1, p2, uiMissionTarget.gameObject, spriteName);
		}
		else if (enemyData != null)
		{
			Vector3 p2 = GetUIPosition(enemy.gameObject);
			blockCollectEffect.Set(uiMissionTarget.missionUID, block.Color, block.Score, p1, p2, uiMissionTarget.gameObject, spriteName, "enemy");
		}

		blockCollectEffect.Play();
	}

	/// <summary>
	/// Picks destinations in priority order: mission objects matching the block, then the enemy's
	/// uid list, then the token sprite for token blocks, then any dashboard targets for the block.
	/// One effect is created per match, so a block that counts toward two missions spawns two
	/// effects.
	/// </summary>
	private void CheckMissionAndCreateUIBlockCollectEffect(Block block)
	{
		List<MissionObjectData> list = null;

		if (missionData != null)
			list = missionData.GetMissionObjectDataList(block);

		// A mission with no matching objects falls through to the later branches instead of
		// stopping here.
		if (list != null && list.Count > 0)
		{
			for (int j = 0; j < list.Count; j++)
			{
				MissionObjectData missionObjectData = list[j];

				UIMissionTarget uiMissionTarget = dashboardPanel.GetUIMissionTarget(missionObjectData.uid);

				CreateUIBlockCollectEffect(block, uiMissionTarget);
			}
		}
		else if (enemyData != null)
		{
			List<string> uidList = enemy.GetUidList(block);

			if (uidList != null)
			{
				for (int j = 0; j < uidList.Count; j++)
				{
					string uid = uidList[j];

					UIMissionTarget uiMissionTarget = dashboardPanel.GetUIMissionTarget(uid);

					CreateUIBlockCollectEffect(block, uiMissionTarget);
				}
			}
		}
		else if (block is TokenBlock)
		{
			CreateUIBlockCollectEffect(block, basicGamePanel.tokenSprite.gameObject);
		}
		else
		{
			List<UIMissionTarget> uiMissionTargetList = dashboardPanel.GetUIMissionTargetList(block);

			if (uiMissionTargetList != null)
			{
				for (int j = 0; j < uiMissionTargetList.Count; j++)
				{
					UIMissionTarget uiMissionTarget = uiMissionTargetList[j];

					CreateUIBlockCollectEffect(block, uiMissionTarget);
				}
			}
		}
	}

	/// <summary>
	/// The start is a world position. It is assigned after parenting, so the localPosition read
	/// below is already in the panel's space and both endpoints of the path share one frame. The
	/// type string chooses the motion: "wickedParty" flies straight without a trail, "skill" hides
	/// the active-skill sprite and flies like a rocket, and anything else uses the default Play.
	/// </summary>
	public UIBlockThrowEffect CreateBlockThrowEffect(Vector3 startPositionW, Tile tile, string blockName, int hp, int color, string spriteName, string type)
	{
		UIBlockThrowEffect blockThrowEffect = null;
		blockThrowEffect = GameObjectPool.Instantiate<UIBlockThrowEffect>(uiBlockThrowEffectPrefab.gameObject);
		blockThrowEffect.transform.parent = uiEffectPanel.transform;
		blockThrowEffect.transform.localScale = Vector3.one;
		blockThrowEffect.transform.position = startPositionW;

		Vector3 p2 = GetGameToUIPosition(tile.gameObject);

		// Reads localPosition only after the world position has been set, so both endpoints are in
		// UI-local units.
		blockThrowEffect.Set(blockThrowEffect.transform.localPosition, p2, type);

		blockThrowEffect.SetBlock(tile, blockName, hp, color, spriteName);

		if (type == "wickedParty")
		{
			blockThrowEffect.PlayStraight();
			blockThrowEffect.trail.enabled = false;
		}
		else if (type == "skill")
		{
			SceneSingleton<CharacterActor>.Instance.spriteActiveSkill.alpha = 0;
			blockThrowEffect.PlayLikeRocket();
		}
		else
		{
			blockThrowEffect.Play();
		}

		return blockThrowEffect;
	}

	// 더 많은 커스텀이 가능하다.
	public UIBlockThrowEffect CreateBlockThrowEffect(Vector3 startPositionW, Tile tile, RawBlockData rawBlockData, string type)
	{
		UIBlockThrowEffect blockThrowEffect = null;
		blockThrowEffect = GameObjectPool.Instantiate<UIBlockThrowEffect>(uiBlockThrowEffectPrefab.gameObject);
		blockThrowEffect.transform.parent = uiEffectPanel.transform;
		blockThrowEffect.transform.localScale = Vector3.one;
		blockThrowEffect.transform.position = startPositionW;

		Vector3 p2 = GetGameToUIPosition(tile.gameObject);

		blockThrowEffect.Set(blockThrowEffect.transform.localPosition, p2, type);

		blockThrowEffect.SetBlock(tile, rawBlockData);

		if (type == "wickedParty")
		{
			blockThrowEffect.PlayStraight();
			blockThrowEffect.trail.enabled = false;
		}
		else if (type == "skill")
		{
			SceneSingleton<CharacterActor>.Instance.spriteActiveSkill.alpha = 0;
			blockThrowEffect.PlayLikeRocket();
		}
		else
		{
			blockThrowEffect.Play();
		}

		return blockThrowEffect;
	}

	/// <summary>
	/// Variant whose start point is already UI-local. It has no wickedParty branch, and its skill
	/// branch does not hide the active-skill sprite.
	/// </summary>
	public UIBlockThrowEffect CreateBlockThrowEffectLocal(Vector3 startPositionL, Tile tile, string blockName, int hp, int color, string spriteName, string type)
	{
		UIBlockThrowEffect blockThrowEffect = null;
		blockThrowEffect = GameObjectPool.Instantiate<UIBlockThrowEffect>(uiBlockThrowEffectPrefab.gameObject);
		blockThrowEffect.transform.parent = uiEffectPanel.transform;
		blockThrowEffect.transform.localScale = Vector3.one;
		blockThrowEffect.transform.localPosition = startPositionL;

		Vector3 p2 = GetGameToUIPosition(tile.gameObject);

		blockThrowEffect.Set(blockThrowEffect.transform.localPosition, p2, type);

		blockThrowEffect.SetBlock(tile, blockName, hp, color, spriteName);

		if (type == "skill")
			blockThrowEffect.PlayLikeRocket();
		else
			blockThrowEffect.Play();

		return blockThrowEffect;
	}

	/// <summary>
	/// Plays the skill-ready sound and the cut-scene animation together.
	/// </summary>
	public void ShowSkillReadyEffect()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.SkillReady_CutScene);

		skillReadyEffect.PlaySkillReadyAnimation();
	}

	/// <summary>
	/// Groups normal blocks by color, skips groups whose color has no dashboard mission target,
	/// sums each group's score, and shows one popup per group at localPosition. Popups are
	/// staggered by delay*(n+1): with delay 0.3 and three groups they start at 0.3, 0.6 and 0.9
	/// seconds, while delay 0 shows them all at once.
	/// </summary>
	public void ShowMissionBlockScoreEffect(List<Tile> scoreTileList, Vector3 localPosition, float delay)
	{
		Dictionary<int, List<Tile>> scoreTileListDictionary = new Dictionary<int, List<Tile>>();

		for (int i = 0; i < scoreTileList.Count; i++)
		{
			Tile tile = scoreTileList[i];

			Block block = tile.Block;

			// Tiles with no block are also skipped, because null is never a NormalBlock.
			if (!(block is NormalBlock))
				continue;

			if (scoreTileListDictionary.ContainsKey(block.Color))
			{
				List<Tile> List = scoreTileListDictionary[block.Color];

				List.Add(scoreTileList[i]);
			}
			else
			{
				List<Tile> List = new List<Tile>();
				scoreTileListDictionary.Add(block.Color, List);

				List.Add(scoreTileList[i]);
			}
		}

		int count = 0;
		// 점수 연출

		foreach (KeyValuePair<int, List<Tile>> pair in scoreTileListDictionary)
		{
			List<Tile> value = pair.Value;

			// 미션이 없으면 연출 제외
			if (!dashboardPanel.HasUIMissionTarget(value[0].Block))
				continue;

			int score = 0;

			for (int j = 0; j < value.Count; j++)
			{
				Block block = value[j].Block;

				// Blocks can be removed from tiles before this sums them, so missing ones add
				// nothing.
				if (block != null)
				{
					score += block.Score;
				}
			}

			int v = value.Count / 2;

			{
				BlockScoreEffect blockScoreEffect = GameObjectPool.Instantiate<BlockScoreEffect>(blockScoreEffectPrefab);

				blockScoreEffect.transform.parent = uiEffectPanel.transform;
				blockScoreEffect.transform.localPosition = localPosition;
				blockScoreEffect.transform.localScale = Vector3.one;
				blockScoreEffect.score = score;
				blockScoreEffect.color = BlockBreakEffect.GetColor(value[0].Block.Color);
				// count only advances for groups that produced a popup, so the stagger has no
				// gaps.
				blockScoreEffect.Play(delay*(count + 1));

				count++;
			}
		}
	}

	/// <summary>
	/// Logs both converted positions and returns their distance in UI units.
	/// </summary>
	public float GetDistanceWithUIAndGameAtUICamera(GameObject uiObj, GameObject gameObj)
	{
		Vector3 uiPosition = GetUIPosition(uiObj);

		Vector3 gamePosition = GetGameToUIPosition(gameObj);

		Debug.Log(string.Format("{0} : {1}, {2} : {3}", uiObj.name, uiPosition, gameObj.name, gamePosition));

		return (uiPosition - gamePosition).magnitude;
	}


	/// <summary>
	/// Started by name, so the coroutine can only take this single object argument, which it casts
	/// back to the sprite list.
	/// </summary>
	public void CreateUIMissionTargetPopupToUIEffect(List<UISprite> spriteList)
	{
		StartCoroutine("CreateUIMissionTargetPopupToUIEffectCoroutine", spriteList);
	}

	/// <summary>
	/// Creates all instances first and only then hands every one to GameObjectPool.Destroy, warming
	/// the pool with 55 objects: 20 collect, 10 score, 10 homing, and 5 each of throw, mission
	/// match and monster attack.
	/// </summary>
	private void PoolingEffects()
	{
		List<GameObject> objList = new List<GameObject>();

		AddPollingEffectList(ref objList, uiBlockCollectEffectPrefab.gameObject, 20);
		AddPollingEffectList(ref objList, blockScoreEffectPrefab, 10);
		AddPollingEffectList(ref objList, uiHomingEffectPrefab.gameObject, 10);
		AddPollingEffectList(ref objList, uiBlockThrowEffectPrefab.gameObject, 5);
		AddPollingEffectList(ref objList, uiMissionMatchEffectPrefab.gameObject, 5);
		AddPollingEffectList(ref objList, uiBlockAttackMonsterBlockEffectPrefab.gameObject, 5);

		for (int i = 0; i < objList.Count; i++)
		{
			GameObjectPool.Destroy(objList[i]);
		}
	}

	private void AddPollingEffectList(ref List<GameObject> objList, GameObject prefab, int count)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject obj = GameObjectPool.Instantiate(prefab);
			obj.transform.parent = uiEffectPanel.transform;
			// Parked far below the view so that the warm-up instantiation never shows on screen.
			obj.transform.localPosition = Vector3.down * 10000;
			obj.transform.localScale = Vector3.one;

			objList.Add(obj);
		}
	}

	/// <summary>
	/// Destroys every dashboard variant that is not active, then forces a GC and unloads assets
	/// that are no longer referenced. Callers must activate their chosen panel first, or it would
	/// be destroyed too.
	/// </summary>
	void DestroyUnusedDashboardPanel()
	{
		DestroyUnActiveGameObject(dashboardPanelBoss.gameObject);
		DestroyUnActiveGameObject(dashboardPanelMatch.gameObject);
		DestroyUnActiveGameObject(dashboardPanelMonster.gameObject);
		DestroyUnActiveGameObject(dashboardPanelNormal.gameObject);

		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	void DestroyUnActiveGameObject(GameObject go)
	{
		// activeSelf checks only the object's own flag, not whether its parents are active.
		if (go.activeSelf == false)
		{
			DestroyImmediate(go);
		}
	}

	/// <summary>
	/// For each visible popup sprite, finds the first dashboard mission target with the same sprite
	/// name and sends a straight-flying collect sprite from the popup to it. The popup sprite is
	/// hidden a frame later, and the next flight waits 0.1 s. The break limits each sprite to one
	/// flight.
	/// </summary>
	private IEnumerator CreateUIMissionTargetPopupToUIEffectCoroutine(object obj)
	{
		List<UISprite> spriteList = (List<UISprite>)obj;

		// Effects go under the popup panel so they draw in the popup layer while they leave it.
		GameObject uiPopupPanel = GameObject.Find("UIPopupPanel");

		for (int i = 0; i < spriteList.Count; i++)
		{
			UISprite sprite = spriteList[i];

			if (sprite.gameObject.activeSelf == false)
				continue;

			for (int j = 0; j < dashboardPanel.uiMissionTargetList.Count; j++)
			{
				UIMissionTarget missionTarget = (dashboardPanel.uiMissionTargetList[j]);
				UISprite targetSprite = dashboardPanel.uiMissionTargetList[j].sprite;
				if (sprite.spriteName == targetSprite.spriteName)
				{
					UIBlockCollectEffect effect = GameObjectPool.Instantiate<UIBlockCollectEffect>(uiBlockCollectEffectPrefab.gameObject);
					effect.transform.parent = uiPopupPanel.transform;
					effect.transform.localScale = Vector3.one;
					effect.transform.position = sprite.transform.position;

					Vector3 targetPos = targetSprite.transform.position;

					effect.originPosition = effect.transform.position;
					effect.targetPosition = targetPos;
					effect.sprite.spriteName = sprite.spriteName;
					effect.target = missionTarget.gameObject;
					// Depth 40 is set so the flying copy draws above the popup it starts from.
					effect.sprite.depth = 40;
					effect.PlayStraightAnimation();
					// trail 사용하지 않기로 함
					effect.trail.enabled = false;

					// Hiding is deferred by a frame so the flying copy appears before the original
					// disappears.
					StartCoroutine("DelayActiveFalse", sprite.gameObject);

					yield return new WaitForSeconds(0.1f);

					break;
				}
			}
		}
	}

	/// <summary>
	/// Waits one frame, then deactivates the object.
	/// </summary>
	private IEnumerator DelayActiveFalse(object obj)
	{
		GameObject go = (GameObject)obj;

		yield return null;
		go.SetActive(false);
	}

	/// <summary>
	/// For each edge tile that shows drops in some direction and has not animated yet, spawns one
	/// hat sprite per direction. Each hat rises from below the board to the tile's drop object,
	/// with 0.5 s between hats and an extra 0.5 s before the first. When any hat played, the
	/// coroutine waits 1 s, posts the animation end, fades every hat out over 0.5 s, and returns
	/// them to the pool.
	/// </summary>
	private IEnumerator ShowHatEffectCoroutine()
	{
		TileManager tileManager = SceneSingleton<TileManager>.Instance;

		bool postNotification = false;

		bool firstAnimation = false;

		List<UIBlockThrowEffect> effectList = new List<UIBlockThrowEffect>();

		for (int i = 0; i < tileManager.edgeTileList.Count; i++)
		{
			EdgeTile edgeTile = tileManager.edgeTileList[i] as EdgeTile;

			string dropVisibleStr = edgeTile.DropVisibleStr;

			List<Vector3> dirList = new List<Vector3>();

			// DropVisibleStr is read as a set of letters, d, u, l and r, one per direction.
			// Example: "dl" yields down and left, which means two hats for that tile.
			if (dropVisibleStr.Contains("d"))
			{
				dirList.Add(Vector3.down);
			}

			if (dropVisibleStr.Contains("u"))
			{
				dirList.Add(Vector3.up);
			}

			if (dropVisibleStr.Contains("l"))
			{
				dirList.Add(Vector3.left);
			}

			if (dropVisibleStr.Contains("r"))
			{
				dirList.Add(Vector3.right);
			}

			if (dirList.Count > 0 && edgeTile.hatAnimation == false)
			{
				// The start message is sent once per animated edge tile, but the end message is
				// posted only once after the loop.
				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIManager_Animation_Start);

				if (firstAnimation == false)
				{
					firstAnimation = true;
					yield return new WaitForSeconds(0.5f);
				}

				postNotification = true;

				// Flagging the tile makes a later run of this coroutine skip it, so each tile
				// animates its hats at most once.
				edgeTile.hatAnimation = true;
				for (int j = 0; j < dirList.Count; j++)
				{
					Vector3 dir = dirList[j];

					UIBlockThrowEffect tuIBlockThrowEffect = null;
					tuIBlockThrowEffect = GameObjectPool.Instantiate<UIBlockThrowEffect>(uiBlockThrowEffectPrefab.gameObject);
					UIBlockThrowEffect effect = tuIBlockThrowEffect;
					effect.transform.parent = uiEffectPanel.transform;
					// Starts at scale zero; HatAnimationCoroutine then scales it from 0.5.
					effect.transform.localScale = Vector3.zero;

					effect.trail.enabled = false;

					effect.transform.localPosition = Vector3.zero + Vector3.down * 600;
					// Random.Range with ints excludes the maximum, so the horizontal offset is
					// -150 to 149.
					effect.transform.localPosition += ((Vector3.right) * UnityEngine.Random.Range(-150, 150));

					effect.sprite.spriteName = "edgetile_hat_big";
					effect.sprite.MakePixelPerfect();

					Vector3 originPosition = effect.transform.localPosition;
					Vector3 targetPosition = GetGameToUIPosition(edgeTile.dropObject);
					// Stops 15 units beyond the drop object in the hat's direction. For example,
					// down lands 15 units below it.
					targetPosition += (dir * 15);

					effect.PlayAnimation<Vector3>(effect.moveLocalFunc, TransformData<Vector3>.Init(originPosition, targetPosition, 1, effect.gameObject));

					// The order effect, edgeTile, dir must match the indices HatAnimationCoroutine
					// unpacks.
					object[] objs = new object[]
					{
						effect,
						edgeTile,
						dir
					};
					StartCoroutine(HatAnimationCoroutine(objs));

					effectList.Add(effect);

					yield return new WaitForSeconds(0.5f);
				}
			}
		}


		if (postNotification)
		{
			yield return new WaitForSeconds(1.0f);
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.UIManager_Animation_End);

			for (int i = 0; i < effectList.Count; i++)
			{
				UIBlockThrowEffect effect = effectList[i];
				effect.PlayAnimation<float>(effect.alphaFunc, TransformData<float>.Init(1, 0, 0.5f, effect.gameObject));
			}

			yield return new WaitForSeconds(0.5f);

			for (int i = 0; i < effectList.Count; i++)
			{
				UIBlockThrowEffect effect = effectList[i];
				GameObjectPool.Destroy(effect.gameObject);
			}
		}
	}

	/// <summary>
	/// Runs alongside the move tween started by the caller. It adds a relative bounce of 500 up
	/// over 1 s and grows the hat from 0.5 to 1.2 over 0.5 s. It then shrinks the hat to 0.135 and
	/// turns it to face its direction: up 180, left -90, right 90, and no rotation for down.
	/// </summary>
	private IEnumerator HatAnimationCoroutine(object[] objs)
	{
		UIBlockThrowEffect effect = objs[0] as UIBlockThrowEffect;
		EdgeTile edgeTile = objs[1] as EdgeTile;
		Vector3 dir = (Vector3)objs[2];

		effect.PlayAnimation<Vector3>(effect.moveLocalRelativeFunc, TransformData<Vector3>.Init(Vector3.zero, Vector3.up * 500, 1, effect.gameObject, TransformMethod.Bounce));
		effect.PlayAnimation<float>(effect.scaleFunc, TransformData<float>.Init(0.5f, 1.2f, 0.5f, effect.gameObject, TransformMethod.EaseOut));

		yield return new WaitForSeconds(0.5f);

		effect.PlayAnimation<float>(effect.scaleFunc, TransformData<float>.Init(1.2f, 0.135f, 0.5f, effect.gameObject, TransformMethod.EaseIn));

		if (dir == Vector3.up)
		{
			effect.PlayAnimation<float>(effect.localRotateFunc, TransformData<float>.Init(0.0f, 180.0f, 0.5f, effect.gameObject, TransformMethod.EaseIn));
		}
		else if (dir == Vector3.left)
		{
			effect.PlayAnimation<float>(effect.localRotateFunc, TransformData<float>.Init(0.0f, -90.0f, 0.5f, effect.gameObject, TransformMethod.EaseIn));
		}
		else if (dir == Vector3.right)
		{
			effect.PlayAnimation<float>(effect.localRotateFunc, TransformData<float>.Init(0.0f, 90.0f, 0.5f, effect.gameObject, TransformMethod.EaseIn));
		}
	}

	/// <summary>
	/// Flies the attacking block's sprite from its board position to the monster block and makes
	/// the monster play "eating". It registers the effect in playingUIEffectGameObjectList, and
	/// On_UIBlockAttackMonsterBlockEffect_Move_End removes it.
	/// </summary>
	private void On_Block_Attacked_To_MonsterBlock(Notification notification)
	{
		Tile tile = (Tile)notification.userInfo["tile"];
		Block block = (Block)notification.userInfo["block"];
		Block monsterBlock = (Block)notification.userInfo["monster_block"];
		int value = (int)notification.userInfo["score"];

		// When the enemy is already at 0 HP, no attack effect is spawned.
		if (enemyData != null && enemy.CurrentHP <= 0)
			return;

		Vector3 uiPosition = GetGameToUIPosition(block.gameObject);
		Vector3 targetPosition = GetGameToUIPosition(monsterBlock.gameObject);

		string spriteName = string.Empty;

		UIBlockAttackMonsterBlockEffect uiBlockAttackMonsterBlockEffect = null;
		uiBlockAttackMonsterBlockEffect = GameObjectPool.Instantiate<UIBlockAttackMonsterBlockEffect>(uiBlockAttackMonsterBlockEffectPrefab.gameObject);

		uiBlockAttackMonsterBlockEffect.transform.parent = uiEffectPanel.transform;
		uiBlockAttackMonsterBlockEffect.transform.localScale = Vector3.one;
		spriteName = block.sprite.spriteName;

		if (monsterBlock != null)
		{
			Animator animator = monsterBlock.GetComponent<Animator>();
			if (animator != null)
			{
				animator.Play("eating");
			}
		}
		uiBlockAttackMonsterBlockEffect.Set(uiPosition, targetPosition, spriteName, value);
		// The cast yields null when the target is not a MonsterBlock.
		uiBlockAttackMonsterBlockEffect.SetBlock(monsterBlock as MonsterBlock, tile);

		playingUIEffectGameObjectList.Add(uiBlockAttackMonsterBlockEffect.gameObject);

		// 최초의 이펙트라면 Animation Start
		if (playingUIEffectGameObjectList.Count == 1)
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIManager_Animation_Start);
		uiBlockAttackMonsterBlockEffect.Play();
	}

	/// <summary>
	/// Score refreshes on every damage, even when the enemy is dead. Collect effects appear only
	/// when the block's HP has reached 0 or below.
	/// </summary>
	private void On_Block_Damaged(Notification notification)
	{
		Block block = (Block)notification.userInfo["block"];

		if (basicGamePanel != null)
		{
			basicGamePanel.Score = SceneSingleton<MissionManager>.Instance.missionScore;
		}

		if (enemyData != null && enemy.CurrentHP <= 0)
			return;

		if (block.HP <= 0)
		{
			CheckMissionAndCreateUIBlockCollectEffect(block);
		}
	}

	/// <summary>
	/// The block type decides where the thrown block starts. Combo throws start at the combo
	/// sprite, skill throws at the active-skill sprite (using the RawBlockData overload when one is
	/// supplied), item throws at the item tile converted to UI-local coordinates, and enemy throws
	/// at the enemy in the message. Any other type spawns nothing.
	/// </summary>
	private void On_BlockManager_BlockCreate_WithAnimation(Notification notification)
	{
		Tile tile = (Tile)notification.userInfo["tile"];
		string blockName = (string)notification.userInfo["blockName"];
		string spriteName = (string)notification.userInfo["spriteName"];
		int hp = (int)notification.userInfo["hp"];
		int color = (int)notification.userInfo["color"];
		string type = (string)notification.userInfo["type"];


		RawBlockData rawBlockData = (RawBlockData)notification.userInfo["rawBlockData"];

		if (type == "combo")
		{
			CreateBlockThrowEffect(comboBlockSprite.transform.position, tile, blockName, hp, color, spriteName, type);
		}
		else if (type == "skill")
		{
			GameObject skillStartPosition = SceneSingleton<CharacterActor>.Instance.SkillStartPosition;

			if (rawBlockData == null)
			{
				CreateBlockThrowEffect(SceneSingleton<CharacterActor>.Instance.spriteActiveSkill.transform.position, tile, blockName, hp, color, spriteName, type);
			}
			else
			{
				CreateBlockThrowEffect(SceneSingleton<CharacterActor>.Instance.spriteActiveSkill.transform.position, tile, rawBlockData, type);
			}
		}
		else if (type == "item")
		{
			Tile itemTile = (Tile)notification.userInfo["itemTile"];
			Vector3 startPositionL = GetGameToUIPosition(itemTile.gameObject);

			CreateBlockThrowEffectLocal(startPositionL, tile, blockName, hp, color, spriteName, type);
		}
		else if (type == "enemy")
		{
			// Uses the enemy carried in the message, not the enemy field.
			Enemy enemy = (Enemy)notification.userInfo["enemy"];
			CreateBlockThrowEffect(enemy.transform.position, tile, blockName, hp, color, spriteName, type);
		}
	}

	/// <summary>
	/// Sends the destroyed block's sprite from its tile to the enemy's skill start point. It passes
	/// an empty uid and score 0 and plays through PlayWithoutNotificaiton.
	/// </summary>
	private void On_BlockManager_Enemy_BlockDestroy(Notification notification)
	{
		string spriteName = (string)notification.userInfo["spriteName"];
		Enemy _enemy = (Enemy)notification.userInfo["enemy"];
		int color = (int)notification.userInfo["color"];
		Tile tile = (Tile)notification.userInfo["tile"];
		string type = (string)notification.userInfo["type"];

		UIBlockCollectEffect blockCollectEffect = null;

		blockCollectEffect = GameObjectPool.Instantiate<UIBlockCollectEffect>(uiBlockCollectEffectPrefab.gameObject);
		blockCollectEffect.transform.parent = uiEffectPanel.transform;
		blockCollectEffect.transform.localScale = Vector3.one;

		var p1 = GetGameToUIPosition(tile.gameObject);

		var p2 = GetUIPosition(_enemy.EnemySkillStartPosition);

		blockCollectEffect.Set(string.Empty, color, 0, p1, p2, _enemy.gameObject, spriteName, type);

		blockCollectEffect.PlayWithoutNotificaiton();
	}

	/// <summary>
	/// Launches one homing effect for each of the first homingBroomCount tiles, all starting from
	/// the character's skill start point. The count must not exceed the list length. Monster
	/// targets play "eating". The literal 4 is passed where the bomb path passes the bomb's Score.
	/// </summary>
	private void On_BlockManager_HomingBroom_Start(Notification notification)
	{
		List<Tile> homingTileList = (List<Tile>)notification.userInfo["homingTileList"];
		int count = (int)notification.userInfo["homingBroomCount"];

		for (int i = 0; i < count; i++)
		{
			Tile tile = homingTileList[i];

			if (tile.Block != null && tile.Block is MonsterBlock)
			{
				Animator animator = tile.Block.GetComponent<Animator>();
				if (animator != null)
				{
					animator.Play("eating");
				}
			}

			Vector3 startPositionL = GetUIPosition(SceneSingleton<CharacterActor>.Instance.SkillStartPosition);
			Vector3 endPositionL = GetGameToUIPosition(tile.gameObject);

			UIHomingEffect uiHomingEffect = GameObjectPool.Instantiate<UIHomingEffect>(uiHomingEffectPrefab.gameObject);

			uiHomingEffect.transform.parent = uiEffectPanel.transform;
			uiHomingEffect.transform.localScale = Vector3.one;

			uiHomingEffect.Set(startPositionL, endPositionL,
							   string.Empty, null, tile, 4, homingTileList);
			uiHomingEffect.Play();
		}
	}

	/// <summary>
	/// Shakes the camera on every explosion. Homing bombs stop here because their effect is created
	/// in On_ExplosionActor_Homing_Start. Other explosions show grouped score popups at the aiming
	/// tile, staggered by 0.3 s.
	/// </summary>
	private void On_ExplosionActor_ExplosionStart(Notification notification)
	{
		gameCameraAnimator.Shake();

		ExplosionActor explosionActor = (ExplosionActor)notification.userInfo["explosionActor"];

		if (explosionActor.explosiveBlock is HomingBombBlock)
		{
			return;
		}
		else
		{
			Tile explosionCenterTile = explosionActor.aimingTile;

			Vector3 localPosition = GetGameToUIPosition(explosionCenterTile.gameObject);

			ShowMissionBlockScoreEffect(explosionActor.explosionTileList, localPosition, 0.3f);

		}
	}

	/// <summary>
	/// Shakes again for each exploding tile, so a large blast produces repeated shakes.
	/// </summary>
	private void On_ExplosionActor_ExplosionTile(Notification notification)
	{
		gameCameraAnimator.Shake();
	}

	/// <summary>
	/// Acts only for homing bombs. It flies a dwarf sprite to the first explosion tile, starting
	/// from the average UI position of the bomb's merge tiles.
	/// </summary>
	private void On_ExplosionActor_Homing_Start(Notification notification)
	{
		ExplosionActor explosionActor = (ExplosionActor)notification.userInfo["explosionActor"];

		Tile originTile = explosionActor.originTile;

		ExplosiveBlock simpleExplosiveBlock = explosionActor.explosiveBlock;

		List<Tile> explosionTileList = explosionActor.explosionTileList;

		if (simpleExplosiveBlock is HomingBombBlock)
		{
			Tile t = explosionTileList[0];

			if (t.Block != null && t.Block is MonsterBlock)
			{
				Animator animator = t.Block.GetComponent<Animator>();
				if (animator != null)
				{
					animator.Play("eating");
				}
			}

			Vector3 endPosition = GetGameToUIPosition(t.gameObject);

			HomingBombBlock homingBombBlock = simpleExplosiveBlock as HomingBombBlock;

			Vector3 startPosition = Vector3.zero;

			// Mean of the merge tiles. Example: tiles at (0,0) and (100,0) give a start of (50,0).
			for (int j = 0; j < homingBombBlock.mergeTileList.Count; j++)
			{
				startPosition += GetGameToUIPosition(homingBombBlock.mergeTileList[j].gameObject);
			}

			startPosition /= homingBombBlock.mergeTileList.Count;


			UIHomingEffect uiHomingEffect = GameObjectPool.Instantiate<UIHomingEffect>(uiHomingEffectPrefab.gameObject);

			uiHomingEffect.transform.parent = uiEffectPanel.transform;
			uiHomingEffect.transform.localScale = Vector3.one;

			// Example: color 2 gives "dwarf_2_release".
			string spriteName = string.Format("{0}_{1}_release", "dwarf", simpleExplosiveBlock.Color);

			uiHomingEffect.Set(startPosition, endPosition,
							   spriteName, explosionActor, t, homingBombBlock.Score, explosionActor.explosionTileList);
			uiHomingEffect.Play();
		}
	}

	/// <summary>
	/// Started after the mission popup closes, so the hats play on the visible board.
	/// </summary>
	private void On_GameLayerParents_Move_Finish(Notification notification)
	{
		StartCoroutine(ShowHatEffectCoroutine());
	}

	private void On_GameManager_MoveCount_Decrease(Notification notification)
	{
		// Move-count messages are ignored in timed mode.
		if (moveType == GameManager.GameMoveType.BlockMove)
		{
			int move = (int)notification.userInfo["move"];
			int maxMove = (int)notification.userInfo["maxMove"];

			basicGamePanel.MoveCount = move;
		}
	}

	private void On_GameManager_Wicked_Start(Notification notification)
	{
		// Both the effect and the sound are skipped when no party effect is assigned.
		if (wickedPartyEffect != null)
		{
			wickedPartyEffect.SetActive(true);
			GameSceneSound.Instance.PlaySound(EGameSceneSound.PartyTime);
		}
	}

	private void OnGameManagerTimerSecondsDecrease(Notification notification)
	{
		// Timer messages are ignored in block-move mode.
		if (moveType == GameManager.GameMoveType.Time)
		{
			float accumTime = (float)notification.userInfo["accumTime"];
			int maxTime = (int)notification.userInfo["maxTime"];
			float remainTime = (float)notification.userInfo["remainTime"];

			UpdateCounterLabel(remainTime);
		}
	}

	private void On_GameManager_Wicked_Boom(Notification notification)
	{
	}


	private void On_GameManager_State_Changed(Notification notification)
	{
		GameManager.GameState current = (GameManager.GameState)notification.userInfo["current"];
		GameManager.GameState last = (GameManager.GameState)notification.userInfo["last"];


		// The game status is recorded before the popup message is posted, for both clear and fail.
		// Other states change nothing here.
		if (current == GameManager.GameState.GameSuccess)
		{
			GameStatusManager.Instance.ClearGame();
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameScenePopupManager_ClearStage);
		}
		else if (current == GameManager.GameState.GameFailPopup)
		{
			GameStatusManager.Instance.FailGame();
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameScenePopupManager_FailStage);
		}
		else if (current == GameManager.GameState.Input)
		{
		}
	}

	/// <summary>
	/// Must arrive before the data-created messages, since those read rawMapData and the counter
	/// mode stored here.
	/// </summary>
	private void On_GameManager_MoveType(Notification notification)
	{
		moveType = (GameManager.GameMoveType)notification.userInfo["moveType"];

		rawMapData = (RawMapData)notification.userInfo["rawMapData"];

		MapData mapData = Singleton<GameDataManager>.Instance.GetMapData(rawMapData.index);
		List<int> starScoreRateList = mapData.GetStarScoreRateList();

		// Takes the third threshold, so the map's star list must have at least three entries.
		maxStarRateValue = starScoreRateList[2];
	}

	void On_Item_Use_Noti_Effect_Create(Notification notification)
	{
		EItemUID itemType = (EItemUID)notification.userInfo["itemType"];

		ItemMetaData itemMetaData = Singleton<GameDataManager>.Instance.GetItemData(itemType);

		// The effect is shown only when item metadata is found; unknown items are ignored.
		if (itemMetaData != null)
		{
			itemUseNotiEffect.gameObject.SetActive(true);

			itemUseNotiEffect.setItemData(itemMetaData);
		}
		else
		{
			// 알 수 없는 아이템
		}
	}

	/// <summary>
	/// Shows one set of grouped score popups per merge, at the merge target tile, with no stagger.
	/// Nothing is shown when the match produced nothing or has no tiles.
	/// </summary>
	private void On_MatchMaker_HasMatching(Notification notification)
	{
		int matchTileCount = (int)notification.userInfo["matchTileCount"];
		List<Tile> matchTileList = (List<Tile>)notification.userInfo["matchTileList"];
		bool nothingMatched = (bool)notification.userInfo["nothingMatched"];

		List<MergeData> mergeDataList = (List<MergeData>)notification.userInfo["mergeDataList"];

		if (!nothingMatched && matchTileList.Count > 0)
		{
			for (int j = 0; j < mergeDataList.Count; j++)
			{
				MergeData mergeData = mergeDataList[j];

				Vector3 localPosition = GetGameToUIPosition(mergeData.mergeTargetTile.gameObject);

				List<Tile> list = mergeData.mergeTileList;

				ShowMissionBlockScoreEffect(list, localPosition, 0);
			}
		}
	}

	/// <summary>
	/// A "monster" mission type uses the monster dashboard; every other type uses the normal one.
	/// The enemy object is deactivated and destroyed, so the enemy branches elsewhere depend on
	/// enemyData staying null in this mode.
	/// </summary>
	private void On_MissionManager_MissionData_Created(Notification notification)
	{
		missionData = (MissionData)notification.userInfo["missionData"];

		Debug.Log("UIManager.On_MissionManager_MissionData_Created");
		if (rawMapData.missionType.Equals("monster"))
		{
			dashboardPanelNormal.gameObject.SetActive(false);
			dashboardPanelMonster.gameObject.SetActive(true);
			dashboardPanel = dashboardPanelMonster;
		}
		else
		{
			dashboardPanelNormal.gameObject.SetActive(true);
			dashboardPanelMonster.gameObject.SetActive(false);
			dashboardPanel = dashboardPanelNormal;
		}

		dashboardPanelBoss.gameObject.SetActive(false);
		dashboardPanelMatch.gameObject.SetActive(false);
		// Panels are toggled before DestroyUnusedDashboardPanel runs at the end, so the chosen
		// panel survives.
		dashboardPanel.SetMissionData(missionData);
		enemy.gameObject.SetActive(false);
		Destroy(enemy.gameObject);

		InitDashBoardPanel();
		UpdateMissionLabel(missionData);
		DestroyUnusedDashboardPanel();
	}

	/// <summary>
	/// Boss mode keeps the enemy alive and shows the boss dashboard. From here on, enemyData is
	/// non-null, which routes collect effects to the enemy.
	/// </summary>
	private void On_MissionManager_EnemyData_Created(Notification notification)
	{
		enemyData = (EnemyData)notification.userInfo["enemyData"];
		enemy.Set(enemyData);

		Debug.Log("UIManager.On_MissionManager_EnemyData_Created");

		dashboardPanelNormal.gameObject.SetActive(false);
		dashboardPanelBoss.gameObject.SetActive(true);
		dashboardPanelMatch.gameObject.SetActive(false);
		dashboardPanelMonster.gameObject.SetActive(false);
		dashboardPanel = dashboardPanelBoss;

		dashboardPanel.SetEnemyData(enemyData);
		InitDashBoardPanel();
		DestroyUnusedDashboardPanel();
	}

	private void On_MissionManager_Update_MissionData(Notification notification)
	{
		MissionData missionData = (MissionData)notification.userInfo["missionData"];
		MissionObjectData missionObjectData = (MissionObjectData)notification.userInfo["missionObjectData"];

		UpdateMissionLabel(missionData);
	}

	/// <summary>
	/// Match mode hides the enemy without destroying it. The label update passes -1 because no
	/// match has been achieved yet.
	/// </summary>
	private void On_MissionManager_MissionMatchData_Created(Notification notification)
	{
		missionMatchDataList = (List<MissionMatchData>)notification.userInfo["missionMatchDataList"];

		Debug.Log("UIManager.On_MissionManager_MissionMatchData_Created");


		dashboardPanelMatch.gameObject.SetActive(true);

		dashboardPanelNormal.gameObject.SetActive(false);
		dashboardPanelBoss.gameObject.SetActive(false);
		dashboardPanelMonster.gameObject.SetActive(false);
		dashboardPanel = dashboardPanelMatch;

		dashboardPanel.SetMissionMatchData(missionMatchDataList);
		enemy.gameObject.SetActive(false);

		InitDashBoardPanel();
		UpdateMissionMatchLabel(-1, missionMatchDataList);
		DestroyUnusedDashboardPanel();
	}

	/// <summary>
	/// Averages the achieved tiles in UI-local space and the mission sprites in world space, and
	/// plays one match effect between those two points. Both lists must be non-empty, because each
	/// average divides by its count.
	/// </summary>
	private void On_MissionMatchManager_Update_MissionMatchProgress(Notification notification)
	{
		List<Tile> achieveMissionTileList = (List<Tile>)notification.userInfo["achieveMissionTileList"];

		int achieveMissionIndex = (int)notification.userInfo["achieveMissionIndex"];

		int currentMissionMatchDataIndex = (int)notification.userInfo["currentMissionMatchDataIndex"];

		List<UISprite> currentMissionMatchBlockSpriteList = (List<UISprite>)notification.userInfo["currentMissionMatchBlockSpriteList"];

		MissionMatchTypeData currentMissionMatchTypeData = (MissionMatchTypeData)notification.userInfo["currentMissionMatchTypeData"];

		Vector3 averagePositionL = Vector3.zero;
		Vector3 averagePositionW = Vector3.zero;

		for (int i = 0; i < achieveMissionTileList.Count; i++)
		{
			averagePositionL += GetGameToUIPosition(achieveMissionTileList[i].gameObject);
		}

		averagePositionL /= achieveMissionTileList.Count;

		for (int i = 0; i < currentMissionMatchBlockSpriteList.Count; i++)
		{
			averagePositionW += currentMissionMatchBlockSpriteList[i].transform.position;
		}

		averagePositionW /= currentMissionMatchBlockSpriteList.Count;

		UIMissionMatchEffect blockMissionMatchEffect = GameObjectPool.Instantiate<UIMissionMatchEffect>(uiMissionMatchEffectPrefab.gameObject);

		blockMissionMatchEffect.Set(achieveMissionTileList, currentMissionMatchBlockSpriteList,
				   currentMissionMatchTypeData,
				   achieveMissionIndex, currentMissionMatchDataIndex);
		blockMissionMatchEffect.transform.parent = uiEffectPanel.transform;
		blockMissionMatchEffect.transform.localScale = Vector3.one;
		blockMissionMatchEffect.Play(averagePositionL, averagePositionW);

		UpdateMissionMatchLabel(achieveMissionIndex, missionMatchDataList);
	}

	/// <summary>
	/// Unlike block damage, collection spawns effects without checking HP or whether the enemy is
	/// alive.
	/// </summary>
	void On_TileManager_Collect_Block(Notification notification)
	{
		Block block = (Block)notification.userInfo["block"];

		if (basicGamePanel != null)
		{
			basicGamePanel.Score = SceneSingleton<MissionManager>.Instance.missionScore;
		}

		CheckMissionAndCreateUIBlockCollectEffect(block);
	}

	private void On_UIBlockAttackMonsterBlockEffect_Move_End(Notification notification)
	{
		UIBlockAttackMonsterBlockEffect uiBlockAttackMonsterBlockEffect = (UIBlockAttackMonsterBlockEffect)notification.userInfo["uiBlockAttackMonsterBlockEffect"];

		// Effects not in the list are ignored, so a repeated end message cannot send a second
		// animation end.
		if (uiBlockAttackMonsterBlockEffect != null && playingUIEffectGameObjectList.Contains(uiBlockAttackMonsterBlockEffect.gameObject))
		{
			playingUIEffectGameObjectList.Remove(uiBlockAttackMonsterBlockEffect.gameObject);

			if (playingUIEffectGameObjectList.Count == 0)
			{
				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIManager_Animation_End);
			}
		}
	}

	private void On_UIBlockThrowEffect_Move_Start(Notification notification)
	{
		UIBlockThrowEffect uiBlockThrowEffect = (UIBlockThrowEffect)(notification.userInfo["uiBlockThrowEffect"]);

		// The membership check keeps a repeated start message from counting one effect twice.
		if (blockThrowEffectList.Contains(uiBlockThrowEffect) == false)
		{
			blockThrowEffectList.Add(uiBlockThrowEffect);
		}
	}

	/// <summary>
	/// During a wicked party, carpet blocks show a fixed score popup at their tile:
	/// AllSidesCarpetBlock 1000, CrossCarpteBlock 500, and VerticalCarpetBlock or
	/// HorizontalCarpetBlock 100. Other names show nothing. Then the throw is removed from the
	/// in-flight list, and the score refreshes for every type.
	/// </summary>
	private void On_UIBlockThrowEffect_Move_End(Notification notification)
	{
		UIBlockThrowEffect uiBlockThrowEffect = (UIBlockThrowEffect)(notification.userInfo["uiBlockThrowEffect"]);

		string blockName = (string)notification.userInfo["blockName"];
		Tile tile = (Tile)notification.userInfo["tile"];

		string type = (string)notification.userInfo["type"];

		// The static string.Equals returns false for a null type instead of throwing.
		if (string.Equals(type, "wickedParty"))
		{
			if (blockName == "AllSidesCarpetBlock")
			{
				BlockScoreEffect blockScoreEffect = GameObjectPool.Instantiate<BlockScoreEffect>(blockScoreEffectPrefab);
				blockScoreEffect.transform.parent = uiEffectPanel.transform;
				blockScoreEffect.transform.localPosition = GetGameToUIPosition(tile.gameObject);
				blockScoreEffect.transform.localScale = Vector3.one;
				blockScoreEffect.score = 1000;
				blockScoreEffect.color = new Color(0.062f, 0.615f, 0.043f, 1.0f);
				blockScoreEffect.Play();
			}
			else if (blockName == "CrossCarpteBlock")
			{
				BlockScoreEffect blockScoreEffect = GameObjectPool.Instantiate<BlockScoreEffect>(blockScoreEffectPrefab);
				blockScoreEffect.transform.parent = uiEffectPanel.transform;
				blockScoreEffect.transform.localPosition = GetGameToUIPosition(tile.gameObject);
				blockScoreEffect.transform.localScale = Vector3.one;
				blockScoreEffect.score = 500;
				blockScoreEffect.color = new Color(0.85f, 0.184f, 0.184f, 1.0f);
				blockScoreEffect.Play();
			}
			else if (blockName == "VerticalCarpetBlock" || blockName == "HorizontalCarpetBlock")
			{
				BlockScoreEffect blockScoreEffect = GameObjectPool.Instantiate<BlockScoreEffect>(blockScoreEffectPrefab);
				blockScoreEffect.transform.parent = uiEffectPanel.transform;
				blockScoreEffect.transform.localPosition = GetGameToUIPosition(tile.gameObject);
				blockScoreEffect.transform.localScale = Vector3.one;
				blockScoreEffect.score = 100;
				blockScoreEffect.color = new Color(0.298f, 0.258f, 0.8f, 1.0f);
				blockScoreEffect.Play();
			}
		}

		// 마지막이라면 결과 스타트
		if (blockThrowEffectList.Contains(uiBlockThrowEffect))
		{
			blockThrowEffectList.Remove(uiBlockThrowEffect);

			// Only the last throw to land triggers the message, and only if its start was
			// registered.
			if (blockThrowEffectList.Count == 0)
			{
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.UIManager_UIBlockThrowEffect_Move_End);
			}
		}

		basicGamePanel.Score = SceneSingleton<MissionManager>.Instance.missionScore;
	}
}
