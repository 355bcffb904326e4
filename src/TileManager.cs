/*
 * Builds the match board as a grid of tiles keyed by coordinate, then runs the board's turn flow:
 * player switches, matches, gravity drops, shuffles and per-tile swamp, grow and collect effects.
 * Map setup goes through CreateEdgeTile, then CreateTile, then SetTileEffect. All three share
 * tileDict, and the tile positions depend on the tileStartPosition that CreateEdgeTile computes.
 * At runtime the handlers registered in Awake set busy flags and restart
 * WaitBlockAnimationCoroutine. That coroutine waits until every flag clears, applies splash
 * effects, and then starts DropBlockContainerToEmptyTileCoroutine. The drop coroutine rebuilds
 * gravity-relative neighbours, collects empty tiles, pairs sources with targets in dropDict, and
 * sends containers downward. A following move-finish notification starts another drop pass while
 * blockMoveState is Drop, so drops repeat until nothing moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One instance per scene, reached through SceneSingleton&lt;TileManager&gt;.Instance, which
/// On_InGame_Item_Use also uses to reach this same tileDict.
/// </summary>
public class TileManager : SceneSingleton<TileManager>
{
	/// <summary>
	/// Kind of movement currently in flight. On_BlockManager_BlockContainer_Move_Finish branches on
	/// it to decide between posting switch results and starting another drop pass.
	/// </summary>
	public enum BlockMoveState
	{
		None,
		Switch,
		SwitchBack,
		Drop,
		Shuffle
	}

	/// <summary>
	/// Grid size as (cols, rows), set by CreateTile. GetBlockListTileHas and both GetTileList
	/// overloads read tileDict with the indexer for every coordinate inside this size, so every
	/// in-range cell must hold a tile or those lookups throw KeyNotFoundException.
	/// </summary>
	public Vector2 maxCoords;

	public GameObject bgTilePrefab;

	public GameObject aimAreaPrefab;

	public Tile tilePrefab;

	public NormalTile normalTilePrefab;

	public BlankTile blankTilePrefab;

	public PassTile passTilePrefab;

	public EdgeTile edgeTilePrefab;

	public PortalTile portalTilePrefab;

	public GameObject tileParent;

	public GameObject backgroundTileParent;

	public GameObject aimTileParent;

	public Color collectModeTileColor;

	public Color bossModeTileColor;

	public Color monsterModeTileColor;

	public Color matchModeTileColor;

	public Color bombAimColor;

	/// <summary>
	/// The two tiles of the last player switch. SwitchBackTilesBlockContainer reads them to undo
	/// that switch. They are cleared when a match is reported or when an item block involves either
	/// tile, so that no switch back happens afterwards.
	/// </summary>
	public Tile switchedTileA;

	public Tile switchedTileB;

	/// <summary>
	/// Offset subtracted from every tile's local position to centre the grid on tileParent. For
	/// example, with 9 columns and a tile width of 80, x = 9*80/2 - 80/2 = 320, so column 0 lands
	/// at -320 and column 8 at +320.
	/// </summary>
	public Vector3 tileStartPosition = Vector3.zero;

	/// <summary>
	/// Every tile on the board, keyed by grid coordinate. This includes the edge ring at x = -1, x
	/// = cols, y = -1 and y = rows, as well as blank, pass and portal tiles. Almost every method in
	/// the class reads the board through this dictionary.
	/// </summary>
	public Dictionary<Vector2, Tile> tileDict = new Dictionary<Vector2, Tile>();

	/// <summary>
	/// Tiles whose IsBlockStay was true when CreateTile ran. It is filled with Add, so running
	/// CreateTile twice without clearing it throws on the first duplicate coordinate.
	/// </summary>
	public Dictionary<Vector2, Tile> blockStayTileDict = new Dictionary<Vector2, Tile>();

	/// <summary>
	/// Tiles that can hold blocks but currently have no kinematic container. It is not cleared
	/// between drop passes: AddEmptyTilesToEmptyTileList only appends tiles that are missing, and
	/// the drop coroutine removes each tile as it assigns or rejects it.
	/// </summary>
	public List<Tile> emptyTileList = new List<Tile>();

	public List<Tile> edgeTileList = new List<Tile>();

	public List<Tile> swampTileList = new List<Tile>();

	public List<Tile> collectTileList = new List<Tile>();

	/// <summary>
	/// Rebuilt on each scan by AddEmptyTilesToEmptyTileList. This list holds the top neighbours of
	/// empty tiles that carry a droppable container, and the slide list below holds their upper
	/// diagonal neighbours.
	/// </summary>
	public List<Tile> dropDownCandidateTileList = new List<Tile>();

	public List<Tile> dropSlideCandidateTileList = new List<Tile>();

	/// <summary>
	/// Assigned from the "splashTileList" entry of each MatchMaker_HasMatching notification. It is
	/// null until the first such notification, which is why WaitBlockAnimationCoroutine checks it
	/// before looping.
	/// </summary>
	public List<Tile> splashTileList;

	/// <summary>
	/// Tiles in the blast area of carpet or bomb blocks created by a merge.
	/// WaitBlockAnimationCoroutine splashes them and clears the list on its next run.
	/// </summary>
	public List<Tile> splashTileListWithBlockCreate = new List<Tile>();

	/// <summary>
	/// Drop plan for one pass, mapping a source tile to the target tile its container should fall
	/// into. Because it is keyed by source, a container has at most one destination.
	/// AddToDropDictionary resolves conflicts between targets competing for the same source.
	/// </summary>
	private Dictionary<Tile, Tile> dropDict = new Dictionary<Tile, Tile>();

	/// <summary>
	/// Targets that have already been redirected to a diagonal source in this pass.
	/// ModifyDropDirection adds a tile before recursing, so the mutual recursion with
	/// AddToDropDictionary cannot revisit it and terminates. The set is cleared at the start and
	/// end of each pass.
	/// </summary>
	private HashSet<Tile> modifiedDropDirectionTileHashSet = new HashSet<Tile>();

	private List<GameObject> aimingAreaTileList = new List<GameObject>();

	private bool isBlockContainerMoveing;

	/// <summary>
	/// Number of accepted shuffles since the last player switch that produced a match. ShuffleTiles
	/// stops retrying once this reaches 3, and On_MatchMaker_HasMatching resets it when a touch and
	/// switch tile are both present.
	/// </summary>
	public int shuffleCountInOneTurn;

	/// <summary>
	/// How many times ShuffleTiles has re-entered itself without accepting a layout. Above 99 it
	/// posts TileManager_Shuffle_Fail. A value of 10 or more also lets a candidate type 2 result be
	/// accepted. Every accepted layout resets it to 0.
	/// </summary>
	public int shuffleRecrusiveCount;

	/// <summary>
	/// Together with decreaseBlockScore_HasMatch, this allows the score decrease in
	/// WaitBlockAnimationCoroutine to run once per turn. HasMatch is set by any match, and
	/// TurnStart is set when the decrease runs. TurnStart is cleared again by a player switch match
	/// or by the end of bomb aiming.
	/// </summary>
	private bool decreaseBlockScore_TurnStart;

	private bool decreaseBlockScore_HasMatch;

	/// <summary>
	/// The five flags from here down are the busy conditions that WaitBlockAnimationCoroutine polls
	/// each frame. Matches clear after 0.3 s and merges after 0.85 s through delay coroutines.
	/// Decay, explosion and UI animation are cleared only by their matching end notifications.
	/// </summary>
	[SerializeField]
	private bool hasMatchblock;

	[SerializeField]
	private bool hasMergeblock;

	[SerializeField]
	private bool hasDecayBlock;

	[SerializeField]
	private bool hasExplosion;

	[SerializeField]
	private bool isPlayingUIAnimation;

	public float originRadius;

	public BlockMoveState blockMoveState;

	/// <summary>
	/// True when any swamp tile has an ExplosiveBlock as its top block. This is the same test
	/// SwampProcess uses to choose which blocks to replace, and an empty swampTileList returns
	/// false at once.
	/// </summary>
	public bool HasSwampAbleBlock
	{
		get
		{
			if (swampTileList.Count == 0)
			{
				return false;
			}
			for (int i = 0; i < swampTileList.Count; i++)
			{
				Tile tile = swampTileList[i];
				Block block = tile.Block;
				if (block != null && block is ExplosiveBlock)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// True when any collect tile reports IsCollectBlock. This is the same test CollectProcess uses
	/// before removing blocks.
	/// </summary>
	public bool HasCollectAbleBlock
	{
		get
		{
			if (collectTileList.Count == 0)
			{
				return false;
			}
			for (int i = 0; i < collectTileList.Count; i++)
			{
				Tile tile = collectTileList[i];
				if (tile.IsCollectBlock())
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Registers every handler with the scene's NotificationCenter. The messages mapped to
	/// StartDropBlockContainer bind the overload that takes a Notification. That overload does not
	/// drop at once: it restarts WaitBlockAnimationCoroutine, so the drop waits for running
	/// animations to finish.
	/// </summary>
	private void Awake()
	{
		NotificationCenter instance = SceneSingleton<NotificationCenter>.Instance;
		instance.AddObserver(On_AimingManager_ExplosionEnd, Message.AimingManager_ExplosionEnd);
		instance.AddObserver(On_AimingManager_Decay_End, Message.AimingManager_Decay_End);
		instance.AddObserver(StartDropBlockContainer, Message.BlockManager_BombBlock_Assembly_Finish);
		instance.AddObserver(StartDropBlockContainer, Message.BlockManager_Skill_Block_Created);
		instance.AddObserver(StartDropBlockContainer, Message.BlockManager_HomingBroom_Finish);
		instance.AddObserver(On_BlockManager_BlockContainer_Move_Finish, Message.BlockManager_BlockContainer_Move_Finish);
		instance.AddObserver(On_BlockManager_Block_Created_With_Merge, Message.BlockManager_Block_Created_With_Merge);
		instance.AddObserver(On_BlockManager_ShuffleMove_Finish, Message.BlockManager_ShuffleMove_Finish);
		instance.AddObserver(StartDropBlockContainer, Message.BlockManager_Enemy_BlockDestroy_Finish);
		instance.AddObserver(On_BlockContainer_Block_AddToTop, Message.BlockContainer_Block_AddToTop);
		instance.AddObserver(On_DecayActor_Decay_Start, Message.DecayActor_Decay_Start);
		instance.AddObserver(On_ExplosionActor_Enabled, Message.ExplosionActor_Enabled);
		instance.AddObserver(On_EventBlockManager_MagicPotBlock_Consume, Message.EventBlockManager_MagicPotBlock_Consume);
		instance.AddObserver(On_EventBlockManager_MagicPotBlock_Consume_Finish, Message.EventBlockManager_MagicPotBlock_Consume_Finish);
		instance.AddObserver(On_EventBlockManager_RotaryBlock_Rotate, Message.EventBlockManager_RotaryBlock_Rotate);
		instance.AddObserver(StartDropBlockContainer, Message.EventBlockManager_RotaryBlock_Rotate_Finish);
		instance.AddObserver(StartDropBlockContainer, Message.Gravity_Change_End);
		instance.AddObserver(On_GameManager_BombBlockAiming_End, Message.GameManager_BombBlockAiming_End);
		instance.AddObserver(On_InGame_Item_Use, Message.InGameItem_Use);
		instance.AddObserver(On_InGame_Item_Use_Animation_End, Message.InGame_Item_Use_Animation_End);
		instance.AddObserver(On_Item_Use_Finish, Message.ItemManager_Item_Use_Finish);
		instance.AddObserver(On_Item_Block_Activate, Message.Item_Block_Activate);
		instance.AddObserver(On_MatchMaker_HasMatching, Message.MatchMaker_HasMatching, null, 2000);
		instance.AddObserver(StartDropBlockContainer, Message.PopupAction_Closed_GameMissionPopup);
		instance.AddObserver(On_PopupWindowCreated, Message.PopupWindowCreated);
		instance.AddObserver(On_PopupWindowClosed, Message.PopupWindowClosed);
		instance.AddObserver(On_Switch_Tile, Message.Switch_Tile);
		instance.AddObserver(On_UIManager_Animation_Start, Message.UIManager_Animation_Start);
		instance.AddObserver(On_UIManager_Animation_End, Message.UIManager_Animation_End);
		instance.AddObserver(On_UIManager_UIBlockThrowEffect_Move_End, Message.UIManager_UIBlockThrowEffect_Move_End);
	}

	/// <summary>
	/// Lays out the ring of edge tiles around the grid and then applies per-map edge overrides. For
	/// a 9x9 map this creates 11 tiles at y = -1, 11 at y = 9, 9 at x = -1 and 9 at x = 9, giving
	/// 40 tiles before the overrides. It must run before CreateTile, which takes its positions from
	/// the tileStartPosition computed here.
	/// </summary>
	public void CreateEdgeTile(RawMapData rawData)
	{
		tileStartPosition.x = rawData.cols * Tile.width / 2 - Tile.width / 2;
		tileStartPosition.y = rawData.rows * Tile.height / 2 - Tile.height / 2;
		// These two calls create full rows at y = -1 and y = rows, running x from -1 to cols and
		// so including the corners. The side columns that follow therefore only cover y from 0 to
		// rows-1, which avoids a duplicate key in tileDict.Add.
		CreateEdgeTileVertical(-1, -1, rawData.cols + 1);
		CreateEdgeTileVertical(rawData.rows, -1, rawData.cols + 1);
		CreateEdgeTileHorizontal(-1, 0, rawData.rows);
		CreateEdgeTileHorizontal(rawData.cols, 0, rawData.rows);
		CreateEdgeTileWithList(rawData.edgeTileData);
	}

	/// <summary>
	/// Places one pooled edge tile for each x in [min, max), all with y fixed at staticRows. It
	/// uses tileDict.Add, so a coordinate that is already present throws ArgumentException.
	/// </summary>
	private void CreateEdgeTileVertical(int staticRows, int min, int max)
	{
		for (int i = min; i < max; i++)
		{
			EdgeTile edgeTile = GameObjectPool.Instantiate<EdgeTile>(edgeTilePrefab.gameObject);
			Vector2 coords = new Vector2(i, staticRows);
			edgeTile.transform.parent = tileParent.transform;
			edgeTile.transform.localScale = Vector3.one;
			edgeTile.transform.localPosition = new Vector3((float)i * Tile.width, (float)staticRows * Tile.height, 0f);
			// Subtracting tileStartPosition centres the grid. The tile at x = -1 in the 9-column
			// example sits at -80 - 320 = -400.
			edgeTile.transform.localPosition -= tileStartPosition;
			edgeTile.coords = coords;
			edgeTile.name = edgeTilePrefab.name + ":" + edgeTile.coords;
			tileDict.Add(coords, edgeTile);
		}
	}

	private void CreateEdgeTileHorizontal(int staticCols, int min, int max)
	{
		for (int i = min; i < max; i++)
		{
			EdgeTile edgeTile = GameObjectPool.Instantiate<EdgeTile>(edgeTilePrefab.gameObject);
			Vector2 vector = new Vector2(staticCols, i);
			edgeTile.transform.parent = tileParent.transform;
			edgeTile.transform.localScale = Vector3.one;
			edgeTile.transform.localPosition = new Vector3((float)staticCols * Tile.width, (float)i * Tile.height, 0f);
			edgeTile.transform.localPosition -= tileStartPosition;
			edgeTile.coords = vector;
			edgeTile.name = edgeTilePrefab.name + ":" + vector;
			tileDict.Add(vector, edgeTile);
		}
	}

	/// <summary>
	/// Replaces or adds a tile at each listed coordinate. A disabled entry becomes a BlankTile, and
	/// an enabled entry becomes an EdgeTile configured from the entry's data. Because the new tile
	/// is stored through the indexer, this works both on ring positions and on cells inside the
	/// grid.
	/// </summary>
	private void CreateEdgeTileWithList(List<RawEdgeTileData> edgeTileDataList)
	{
		for (int i = 0; i < edgeTileDataList.Count; i++)
		{
			RawEdgeTileData rawEdgeTileData = edgeTileDataList[i];
			Vector2 coords = rawEdgeTileData.coords;
			if (tileDict.ContainsKey(coords))
			{
				Tile value = tileDict[coords];
				// The old tile is destroyed immediately instead of being returned to the pool, and
				// its key is removed, so nothing later in setup can still reach it.
				UnityEngine.Object.DestroyImmediate(value.gameObject);
				tileDict.Remove(coords);
			}
			Tile tile = null;
			if (!rawEdgeTileData.enabled)
			{
				BlankTile blankTile = GameObjectPool.Instantiate<BlankTile>(blankTilePrefab.gameObject);
				blankTile.gameObject.name = $"BlankTile:{coords}";
				tile = blankTile;
			}
			else
			{
				EdgeTile edgeTile = GameObjectPool.Instantiate<EdgeTile>(edgeTilePrefab.gameObject);
				edgeTile.gameObject.name = $"EdgeTile:{coords}";
				edgeTile.SetRawEdgeTileData(rawEdgeTileData);
				tile = edgeTile;
			}
			tile.transform.parent = tileParent.transform;
			tile.transform.localScale = Vector3.one;
			tile.transform.localPosition = new Vector3((float)coords.x * Tile.width, (float)coords.y * Tile.height, 0f);
			tile.transform.localPosition -= tileStartPosition;
			tile.coords = coords;
			tileDict[coords] = tile;
		}
	}

	/// <summary>
	/// Fills every grid cell not already occupied, reading rawTileData one character per cell. Rows
	/// are read from y = rows-1 down to 0, and each row from x = 0 upward. 'x' gives a blank tile,
	/// 'p' a pass tile, 'e' an edge tile, and any other character or a cell past the end of the
	/// string gives a normal tile. For example, 3 columns, 2 rows and "xp.e.." give (0,1) blank,
	/// (1,1) pass, (2,1) normal, (0,0) edge, (1,0) normal and (2,0) normal.
	/// </summary>
	public void CreateTile(RawMapData rawData)
	{
		maxCoords = new Vector2(rawData.cols, rawData.rows);
		string rawTileData = rawData.rawTileData;
		int num = 0;
		int num2 = (int)maxCoords.y;
		for (int num3 = num2 - 1; num3 >= 0; num3--)
		{
			for (int i = 0; (float)i < maxCoords.x; i++)
			{
				Vector2 coords = new Vector2(i, num3);
				// A cell already filled by CreateEdgeTileWithList keeps its tile but still
				// consumes one character, so the string stays aligned with the grid.
				if (tileDict.ContainsKey(coords))
				{
					num++;
					continue;
				}
				Tile tile = null;
				if (num < rawTileData.Length)
				{
					if (rawTileData[num].Equals('x'))
					{
						tile = GameObjectPool.Instantiate<BlankTile>(blankTilePrefab.gameObject);
						tile.name = $"BlankTile:{coords}";
					}
					else if (rawTileData[num].Equals('p'))
					{
						tile = GameObjectPool.Instantiate<PassTile>(passTilePrefab.gameObject);
						tile.name = $"PassTile:{coords}";
					}
					else if (rawTileData[num].Equals('e'))
					{
						tile = GameObjectPool.Instantiate<EdgeTile>(edgeTilePrefab.gameObject);
						tile.name = $"EdgeTile:{coords}";
					}
					else
					{
						tile = GameObjectPool.Instantiate<NormalTile>(normalTilePrefab.gameObject);
						tile.name = $"Tile:{coords}";
					}
				}
				else
				{
					tile = GameObjectPool.Instantiate<NormalTile>(normalTilePrefab.gameObject);
					tile.name = $"Tile:{coords}";
				}
				tile.transform.parent = tileParent.transform;
				tile.transform.localScale = Vector3.one;
				tile.transform.localPosition = new Vector3(coords.x * (float)Tile.width, coords.y * (float)Tile.height, 0f);
				tile.transform.localPosition -= tileStartPosition;
				tile.coords = coords;
				if (!tileDict.ContainsKey(coords))
				{
					tileDict.Add(coords, tile);
				}
				num++;
			}
		}
		// The steps from here run in a required order. Portals must replace tiles before
		// neighbours are linked, so that neighbour fields point at the portal objects.
		// SetLinkedTiles reads the topTile and bottomTile fields that SetAroundTiles has just set.
		// The background is drawn last, once the layout is final.
		SetPortalTiles(rawData.rawPortalDataList);
		foreach (Tile value in tileDict.Values)
		{
			if (value.IsBlockStay)
			{
				blockStayTileDict.Add(value.coords, value);
			}
		}
		SetAroundTiles();
		SetLinkedTiles();
		CreateBackgreoundTile(rawData.missionType);
	}

	/// <summary>
	/// Applies map-specific tile effects. Only the settings list changes tile state, and entries
	/// whose coordinate has no tile are skipped. The conveyor string is walked with the same
	/// top-row-first order and the same skipping of occupied cells that CreateTile uses.
	/// </summary>
	public void SetTileEffect(RawMapData rawData)
	{
		Vector2 vector = new Vector2(rawData.cols, rawData.rows);
		int num = (int)vector.y;
		int num2 = 0;
		if (rawData.conveyorTileData.Length > 0)
		{
			string conveyorTileData = rawData.conveyorTileData;
			for (int num3 = num - 1; num3 >= 0; num3--)
			{
				for (int i = 0; (float)i < vector.x; i++)
				{
					Vector2 coords = new Vector2(i, num3);
					if (tileDict.ContainsKey(coords))
					{
						num2++;
						continue;
					}
					char c = conveyorTileData[num2];
					if (c == 'l')
					{
					}
					if (c == 'r')
					{
					}
					if (c == 'u')
					{
					}
					if (c == 'd')
					{
					}
					if (c == '(')
					{
						char value = conveyorTileData[num2 + 1];
						char value2 = conveyorTileData[num2 + 2];
						char value3 = conveyorTileData[num2 + 3];
						char value4 = conveyorTileData[num2 + 4];
						if (value2 == ',' && value4 == ')')
						{
						}
					}
				}
			}
		}
		// The effect string is tested for substrings, so a single entry can set several effects at
		// once. For example, "gs" marks a tile both grow and swamp.
		for (int j = 0; j < rawData.rawTileSettingDataList.Count; j++)
		{
			RawTileSettingData rawTileSettingData = rawData.rawTileSettingDataList[j];
			if (!tileDict.ContainsKey(rawTileSettingData.coords))
			{
				continue;
			}
			Tile tile = tileDict[rawTileSettingData.coords];
			if (rawTileSettingData.effect.Contains("g"))
			{
				tile.IsGrow = true;
			}
			if (rawTileSettingData.effect.Contains("s"))
			{
				tile.IsSwamp = true;
				// The swamp and collect lists are checked with Contains before adding, so a
				// repeated setting entry does not register the same tile twice.
				if (!swampTileList.Contains(tile))
				{
					swampTileList.Add(tile);
				}
				if (!string.IsNullOrEmpty(rawTileSettingData.swampBlockSet))
				{
					// A ticket machine is set only when the named ratio set exists and is
					// non-empty. If GetSwampBlockData later returns null, SwampProcess falls back
					// to a normal block.
					List<TicketRatioData<string>> list = RatioBlockSet.Get(rawTileSettingData.swampBlockSet);
					if (list != null && list.Count > 0)
					{
						tile.SetTicketMachine(list);
					}
				}
			}
			if (rawTileSettingData.effect.Contains("c"))
			{
				tile.IsCollect = true;
				tile.SetCollectBlockData(rawTileSettingData.collectBlockList);
				if (!collectTileList.Contains(tile))
				{
					collectTileList.Add(tile);
				}
			}
		}
	}

	/// <summary>
	/// Turns each from/to pair of existing, non-edge tiles into two linked PortalTiles. Pairs with
	/// a missing end or an edge end are skipped silently. The 'to' portal gets the negated gravity:
	/// a pair with gravity (0,-1) gives 'from' (0,-1) and 'to' (0,1). SetLinkedTiles compares these
	/// values against the current gravity.
	/// </summary>
	private void SetPortalTiles(List<RawPortalData> rawPortalDataList)
	{
		for (int i = 0; i < rawPortalDataList.Count; i++)
		{
			RawPortalData rawPortalData = rawPortalDataList[i];
			if (tileDict.ContainsKey(rawPortalData.from) && tileDict.ContainsKey(rawPortalData.to) && !(tileDict[rawPortalData.from] is EdgeTile) && !(tileDict[rawPortalData.to] is EdgeTile))
			{
				Tile value = tileDict[rawPortalData.from];
				UnityEngine.Object.DestroyImmediate(value.gameObject);
				value = tileDict[rawPortalData.to];
				UnityEngine.Object.DestroyImmediate(value.gameObject);
				PortalTile portalTile = GameObjectPool.Instantiate<PortalTile>(portalTilePrefab.gameObject);
				tileDict[rawPortalData.from] = portalTile;
				portalTile.transform.parent = tileParent.transform;
				portalTile.transform.localScale = Vector3.one;
				portalTile.transform.localPosition = new Vector3((float)rawPortalData.from.x * (float)Tile.width, (float)rawPortalData.from.y * (float)Tile.height, 0f);
				portalTile.transform.localPosition -= tileStartPosition;
				portalTile.coords = rawPortalData.from;
				portalTile.name = portalTilePrefab.name + ":" + portalTile.coords;
				PortalTile portalTile2 = GameObjectPool.Instantiate<PortalTile>(portalTilePrefab.gameObject);
				tileDict[rawPortalData.to] = portalTile2;
				portalTile2.transform.parent = tileParent.transform;
				portalTile2.transform.localScale = Vector3.one;
				portalTile2.transform.localPosition = new Vector3((float)rawPortalData.to.x * (float)Tile.width, (float)rawPortalData.to.y * (float)Tile.height, 0f);
				portalTile2.transform.localPosition -= tileStartPosition;
				portalTile2.coords = rawPortalData.to;
				portalTile2.name = portalTilePrefab.name + ":" + portalTile2.coords;
				portalTile.linkedPortalTile = portalTile2;
				portalTile.portalGravity = rawPortalData.gravity;
				portalTile2.linkedPortalTile = portalTile;
				portalTile2.portalGravity = -rawPortalData.gravity;
			}
		}
	}

	/// <summary>
	/// Links every tile to its fixed-orientation neighbours, with +y as up. This also fills the
	/// static neighbour fields and hash sets that the background and aiming code use.
	/// </summary>
	public void SetAroundTiles()
	{
		foreach (Tile value in tileDict.Values)
		{
			SetAroundTiles(value);
		}
	}

	/// <summary>
	/// Re-links every tile relative to the given gravity. It then posts
	/// TileManager_AroundTile_With_Gravity so listeners can react to the new neighbour fields.
	/// </summary>
	public void SetAroundTiles(Vector2 gravity)
	{
		foreach (Tile value in tileDict.Values)
		{
			SetAroundTiles(value, gravity);
		}
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TileManager_AroundTile_With_Gravity);
	}

	public void SetLinkedTiles()
	{
		foreach (Tile value in tileDict.Values)
		{
			SetLinkedTiles(value);
		}
	}

	/// <summary>
	/// Sets the eight neighbours in a fixed frame. The hash sets are cleared first so that running
	/// it again does not accumulate entries. The static* fields are written only when a neighbour
	/// exists, and staticAroundTiles lists them clockwise starting from the top.
	/// </summary>
	public void SetAroundTiles(Tile tile)
	{
		tile.topTile = null;
		tile.topRightTile = null;
		tile.rightTile = null;
		tile.rightBottomTile = null;
		tile.bottomTile = null;
		tile.bottomLeftTile = null;
		tile.leftTile = null;
		tile.leftTopTile = null;
		// Neighbour coordinates for tile (3,4): top (3,5), right (4,4), bottom (3,3), left (2,4),
		// leftTop (2,5), topRight (4,5), rightBottom (4,3), bottomLeft (2,3). Cardinal neighbours
		// go into aroundCloseTileHashSet, diagonals into aroundDiagonalTileHashSet, and all eight
		// into aroundTileHashSet.
		Vector2 coords = tile.coords + new Vector2(0f, 1f);
		Vector2 coords2 = tile.coords + new Vector2(1f, 0f);
		Vector2 coords3 = tile.coords + new Vector2(0f, -1f);
		Vector2 coords4 = tile.coords + new Vector2(-1f, 0f);
		Vector2 coords5 = coords4 + new Vector2(0f, 1f);
		Vector2 coords6 = coords + new Vector2(1f, 0f);
		Vector2 coords7 = coords2 + new Vector2(0f, -1f);
		Vector2 coords8 = coords3 + new Vector2(-1f, 0f);
		tile.aroundTileHashSet.Clear();
		tile.aroundCloseTileHashSet.Clear();
		tile.aroundDiagonalTileHashSet.Clear();
		if (tileDict.ContainsKey(coords))
		{
			tile.topTile = tileDict[coords];
			tile.staticTopTile = tile.topTile;
			tile.aroundTileHashSet.Add(tile.topTile);
			tile.aroundCloseTileHashSet.Add(tile.topTile);
		}
		if (tileDict.ContainsKey(coords2))
		{
			tile.rightTile = tileDict[coords2];
			tile.staticRightTile = tile.rightTile;
			tile.aroundTileHashSet.Add(tile.rightTile);
			tile.aroundCloseTileHashSet.Add(tile.rightTile);
		}
		if (tileDict.ContainsKey(coords3))
		{
			tile.bottomTile = tileDict[coords3];
			tile.staticBottomTile = tile.bottomTile;
			tile.aroundTileHashSet.Add(tile.bottomTile);
			tile.aroundCloseTileHashSet.Add(tile.bottomTile);
		}
		if (tileDict.ContainsKey(coords4))
		{
			tile.leftTile = tileDict[coords4];
			tile.staticLeftTile = tile.leftTile;
			tile.aroundTileHashSet.Add(tile.leftTile);
			tile.aroundCloseTileHashSet.Add(tile.leftTile);
		}
		if (tileDict.ContainsKey(coords5))
		{
			tile.leftTopTile = tileDict[coords5];
			tile.staticLeftTopTile = tile.leftTopTile;
			tile.aroundTileHashSet.Add(tile.leftTopTile);
			tile.aroundDiagonalTileHashSet.Add(tile.leftTopTile);
		}
		if (tileDict.ContainsKey(coords6))
		{
			tile.topRightTile = tileDict[coords6];
			tile.staticTopRightTile = tile.topRightTile;
			tile.aroundTileHashSet.Add(tile.topRightTile);
			tile.aroundDiagonalTileHashSet.Add(tile.topRightTile);
		}
		if (tileDict.ContainsKey(coords7))
		{
			tile.rightBottomTile = tileDict[coords7];
			tile.staticRightBottomTile = tile.rightBottomTile;
			tile.aroundTileHashSet.Add(tile.rightBottomTile);
			tile.aroundDiagonalTileHashSet.Add(tile.rightBottomTile);
		}
		if (tileDict.ContainsKey(coords8))
		{
			tile.bottomLeftTile = tileDict[coords8];
			tile.staticBottomLeftTile = tile.bottomLeftTile;
			tile.aroundTileHashSet.Add(tile.bottomLeftTile);
			tile.aroundDiagonalTileHashSet.Add(tile.bottomLeftTile);
		}
		tile.staticAroundTiles = new Tile[8]
		{
			tile.staticTopTile,
			tile.staticTopRightTile,
			tile.staticRightTile,
			tile.staticRightBottomTile,
			tile.staticBottomTile,
			tile.staticBottomLeftTile,
			tile.staticLeftTile,
			tile.staticLeftTopTile
		};
	}

	/// <summary>
	/// Rotates the neighbour frame so that "bottom" is the tile in the gravity direction. Only the
	/// eight dynamic fields change; the static fields and hash sets keep the fixed layout.
	/// </summary>
	public void SetAroundTiles(Tile tile, Vector2 gravity)
	{
		tile.topTile = null;
		tile.topRightTile = null;
		tile.rightTile = null;
		tile.rightBottomTile = null;
		tile.bottomTile = null;
		tile.bottomLeftTile = null;
		tile.leftTile = null;
		tile.leftTopTile = null;
		// With gravity (0,-1) for tile (3,4): top is (3,5), bottom (3,3), left (3,4)+(-1,0) =
		// (2,4), right (4,4), leftTop (2,5), topRight (4,5), rightBottom (4,3) and bottomLeft
		// (2,3). This matches the fixed layout. Other gravities swap and negate the components in
		// the same way.
		Vector2 coords = tile.coords + new Vector2(-gravity.x, -gravity.y);
		Vector2 coords2 = tile.coords + new Vector2(gravity.x, gravity.y);
		Vector2 coords3 = tile.coords + new Vector2(gravity.y, gravity.x);
		Vector2 coords4 = tile.coords + new Vector2(-gravity.y, -gravity.x);
		Vector2 coords5 = coords + new Vector2(gravity.y, gravity.x);
		Vector2 coords6 = coords4 + new Vector2(-gravity.x, -gravity.y);
		Vector2 coords7 = coords2 + new Vector2(-gravity.y, -gravity.x);
		Vector2 coords8 = coords3 + new Vector2(gravity.x, gravity.y);
		if (tileDict.ContainsKey(coords3))
		{
			tile.leftTile = tileDict[coords3];
		}
		if (tileDict.ContainsKey(coords4))
		{
			tile.rightTile = tileDict[coords4];
		}
		if (tileDict.ContainsKey(coords2))
		{
			tile.bottomTile = tileDict[coords2];
		}
		if (tileDict.ContainsKey(coords))
		{
			tile.topTile = tileDict[coords];
		}
		if (tileDict.ContainsKey(coords5))
		{
			tile.leftTopTile = tileDict[coords5];
		}
		if (tileDict.ContainsKey(coords6))
		{
			tile.topRightTile = tileDict[coords6];
		}
		if (tileDict.ContainsKey(coords7))
		{
			tile.rightBottomTile = tileDict[coords7];
		}
		if (tileDict.ContainsKey(coords8))
		{
			tile.bottomLeftTile = tileDict[coords8];
		}
	}

	/// <summary>
	/// Finds the tile each tile draws blocks from (linkedTopTile) and sends blocks to
	/// (linkedBottomTile). Pass tiles and tiles whose block has IsPassOtherBlocks are skipped along
	/// the column, with the walk stopping after 100 steps. A neighbouring portal links only if its
	/// portalGravity faces the right way.
	/// </summary>
	public void SetLinkedTiles(Tile tile)
	{
		tile.linkedTopTile = null;
		tile.linkedBottomTile = null;
		if (tile.topTile != null)
		{
			if (tile.topTile is PassTile || (tile.topTile.Block != null && tile.topTile.Block.IsPassOtherBlocks))
			{
				Tile tile2 = tile.topTile;
				Block block = tile2.Block;
				int num = 0;
				// The walk moves past every tile that lets blocks pass through. For example, if
				// the tiles 1 and 2 above are pass tiles and tile 3 above is normal, linkedTopTile
				// becomes tile 3 above.
				while (tile2 is PassTile || (block != null && block.IsPassOtherBlocks))
				{
					tile2 = tile2.topTile;
					block = tile2.Block;
					num++;
					if (num > 99)
					{
						break;
					}
				}
				tile.linkedTopTile = tile2;
			}
			else if (tile.topTile is PortalTile)
			{
				PortalTile portalTile = tile.topTile as PortalTile;
				Vector2 vector = GravityManager.gravity;
				// A top portal whose portalGravity equals the current gravity gives no linked top.
				// With gravity (0,-1), a tile below a 'from' portal with gravity (0,-1) has
				// linkedTopTile null.
				if (portalTile.portalGravity.x == vector.x && portalTile.portalGravity.y == vector.y)
				{
					tile.linkedTopTile = null;
				}
				else
				{
					tile.linkedTopTile = tile.topTile;
				}
			}
			else
			{
				tile.linkedTopTile = tile.topTile;
			}
		}
		else
		{
			tile.linkedTopTile = tile.topTile;
		}
		if (tile.bottomTile != null)
		{
			if (tile.bottomTile is PassTile || (tile.bottomTile.Block != null && tile.bottomTile.Block.IsPassOtherBlocks))
			{
				Tile tile3 = tile.bottomTile;
				Block block2 = tile3.Block;
				int num2 = 0;
				while (tile3 is PassTile || (block2 != null && block2.IsPassOtherBlocks))
				{
					tile3 = tile3.bottomTile;
					block2 = tile3.Block;
					num2++;
					if (num2 > 99)
					{
						break;
					}
				}
				tile.linkedBottomTile = tile3;
			}
			else if (tile.bottomTile is PortalTile)
			{
				PortalTile portalTile2 = tile.bottomTile as PortalTile;
				Vector2 vector2 = GravityManager.gravity;
				// The bottom check mirrors the top check. A portal whose portalGravity equals
				// minus the gravity, such as a 'to' portal with (0,1) under gravity (0,-1), gives
				// linkedBottomTile null.
				if (portalTile2.portalGravity.x == 0f - vector2.x && portalTile2.portalGravity.y == 0f - vector2.y)
				{
					tile.linkedBottomTile = null;
				}
				else
				{
					tile.linkedBottomTile = tile.bottomTile;
				}
			}
			else
			{
				tile.linkedBottomTile = tile.bottomTile;
			}
		}
		else
		{
			tile.linkedBottomTile = tile.bottomTile;
		}
	}

	/// <summary>
	/// Draws the board background tinted by mission type, with white when the type is not
	/// recognised. If the scene contains a CustomMeshTile, every tile is added to that one mesh and
	/// the method returns. Otherwise it creates one pooled UISprite per tile under
	/// backgroundTileParent.
	/// </summary>
	public void CreateBackgreoundTile(string missionType)
	{
		// The keys have the form "n_d", with n and d each running from 0 to 15. Entry i is
		// therefore key (i/16)_(i%16), which gives 256 keys in total.
		string[] array = new string[256]
		{
			"0_0", "0_1", "0_2", "0_3", "0_4", "0_5", "0_6", "0_7", "0_8", "0_9",
			"0_10", "0_11", "0_12", "0_13", "0_14", "0_15", "1_0", "1_1", "1_2", "1_3",
			"1_4", "1_5", "1_6", "1_7", "1_8", "1_9", "1_10", "1_11", "1_12", "1_13",
			"1_14", "1_15", "2_0", "2_1", "2_2", "2_3", "2_4", "2_5", "2_6", "2_7",
			"2_8", "2_9", "2_10", "2_11", "2_12", "2_13", "2_14", "2_15", "3_0", "3_1",
			"3_2", "3_3", "3_4", "3_5", "3_6", "3_7", "3_8", "3_9", "3_10", "3_11",
			"3_12", "3_13", "3_14", "3_15", "4_0", "4_1", "4_2", "4_3", "4_4", "4_5",
			"4_6", "4_7", "4_8", "4_9", "4_10", "4_11", "4_12", "4_13", "4_14", "4_15",
			"5_0", "5_1", "5_2", "5_3", "5_4", "5_5", "5_6", "5_7", "5_8", "5_9",
			"5_10", "5_11", "5_12", "5_13", "5_14", "5_15", "6_0", "6_1", "6_2", "6_3",
			"6_4", "6_5", "6_6", "6_7", "6_8", "6_9", "6_10", "6_11", "6_12", "6_13",
			"6_14", "6_15", "7_0", "7_1", "7_2", "7_3", "7_4", "7_5", "7_6", "7_7",
			"7_8", "7_9", "7_10", "7_11", "7_12", "7_13", "7_14", "7_15", "8_0", "8_1",
			"8_2", "8_3", "8_4", "8_5", "8_6", "8_7", "8_8", "8_9", "8_10", "8_11",
			"8_12", "8_13", "8_14", "8_15", "9_0", "9_1", "9_2", "9_3", "9_4", "9_5",
			"9_6", "9_7", "9_8", "9_9", "9_10", "9_11", "9_12", "9_13", "9_14", "9_15",
			"10_0", "10_1", "10_2", "10_3", "10_4", "10_5", "10_6", "10_7", "10_8", "10_9",
			"10_10", "10_11", "10_12", "10_13", "10_14", "10_15", "11_0", "11_1", "11_2", "11_3",
			"11_4", "11_5", "11_6", "11_7", "11_8", "11_9", "11_10", "11_11", "11_12", "11_13",
			"11_14", "11_15", "12_0", "12_1", "12_2", "12_3", "12_4", "12_5", "12_6", "12_7",
			"12_8", "12_9", "12_10", "12_11", "12_12", "12_13", "12_14", "12_15", "13_0", "13_1",
			"13_2", "13_3", "13_4", "13_5", "13_6", "13_7", "13_8", "13_9", "13_10", "13_11",
			"13_12", "13_13", "13_14", "13_15", "14_0", "14_1", "14_2", "14_3", "14_4", "14_5",
			"14_6", "14_7", "14_8", "14_9", "14_10", "14_11", "14_12", "14_13", "14_14", "14_15",
			"15_0", "15_1", "15_2", "15_3", "15_4", "15_5", "15_6", "15_7", "15_8", "15_9",
			"15_10", "15_11", "15_12", "15_13", "15_14", "15_15"
		};
		// This table is in the same order and gives the sprite suffix for each key. Several keys
		// share one value: "1_1", "1_2" and "1_3" all map to "1_0", and every "5_d" maps to "5_0".
		// This lets a small sprite set cover all 256 keys.
		string[] array2 = new string[256]
		{
			"0_0", "0_1", "0_2", "0_3", "0_4", "0_5", "0_6", "0_7", "0_8", "0_9",
			"0_10", "0_11", "0_12", "0_13", "0_14", "0_15", "1_0", "1_0", "1_0", "1_0",
			"1_4", "1_4", "1_4", "1_4", "1_8", "1_8", "1_8", "1_8", "1_12", "1_12",
			"1_12", "1_12", "2_0", "2_1", "2_0", "2_1", "2_0", "2_1", "2_0", "2_1",
			"2_8", "2_9", "2_8", "2_9", "2_8", "2_9", "2_8", "2_9", "3_0", "3_0",
			"3_0", "3_0", "3_0", "3_0", "3_0", "3_0", "3_8", "3_8", "3_8", "3_8",
			"3_8", "3_8", "3_8", "3_8", "4_0", "4_1", "4_2", "4_3", "4_0", "4_1",
			"4_2", "4_3", "4_0", "4_1", "4_2", "4_3", "4_0", "4_1", "4_2", "4_3",
			"5_0", "5_0", "5_0", "5_0", "5_0", "5_0", "5_0", "5_0", "5_0", "5_0",
			"5_0", "5_0", "5_0", "5_0", "5_0", "5_0", "6_0", "6_1", "6_0", "6_1",
			"6_0", "6_1", "6_0", "6_1", "6_0", "6_1", "6_0", "6_1", "6_0", "6_1",
			"6_0", "6_1", "7_0", "7_0", "7_0", "7_0", "7_0", "7_0", "7_0", "7_0",
			"7_0", "7_0", "7_0", "7_0", "7_0", "7_0", "7_0", "7_0", "8_0", "8_0",
			"8_2", "8_2", "8_4", "8_4", "8_6", "8_6", "8_0", "8_0", "8_2", "8_2",
			"8_4", "8_4", "8_6", "8_6", "9_0", "9_0", "9_0", "9_0", "9_4", "9_4",
			"9_4", "9_4", "9_0", "9_0", "9_0", "9_0", "9_4", "9_4", "9_4", "9_4",
			"10_0", "10_0", "10_0", "10_0", "10_0", "10_0", "10_0", "10_0", "10_0", "10_0",
			"10_0", "10_0", "10_0", "10_0", "10_0", "10_0", "11_0", "11_0", "11_0", "11_0",
			"11_0", "11_0", "11_0", "11_0", "11_0", "11_0", "11_0", "11_0", "11_0", "11_0",
			"11_0", "11_0", "12_0", "12_0", "12_2", "12_2", "12_0", "12_0", "12_2", "12_2",
			"12_0", "12_0", "12_2", "12_2", "12_0", "12_0", "12_2", "12_2", "13_0", "13_0",
			"13_0", "13_0", "13_0", "13_0", "13_0", "13_0", "13_0", "13_0", "13_0", "13_0",
			"13_0", "13_0", "13_0", "13_0", "14_0", "14_0", "14_0", "14_0", "14_0", "14_0",
			"14_0", "14_0", "14_0", "14_0", "14_0", "14_0", "14_0", "14_0", "14_0", "14_0",
			"15_0", "15_0", "15_0", "15_0", "15_0", "15_0", "15_0", "15_0", "15_0", "15_0",
			"15_0", "15_0", "15_0", "15_0", "15_0", "15_0"
		};
		// Keys are added with Add, which relies on the first table having no duplicate keys. Any
		// neighbour or diagonal index outside 0..15 later fails the lookup with
		// KeyNotFoundException.
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		for (int i = 0; i < array.Length; i++)
		{
			dictionary.Add(array[i], array2[i]);
		}
		Color color = Color.white;
		if (missionType == "collect")
		{
			color = collectModeTileColor;
		}
		else if (missionType == "boss")
		{
			color = bossModeTileColor;
		}
		else if (missionType == "match")
		{
			color = matchModeTileColor;
		}
		else if (missionType == "monster")
		{
			color = monsterModeTileColor;
		}
		// Only the first CustomMeshTile found is used. Clear runs before any meshes are added, so
		// a redraw replaces the previous background instead of adding to it.
		CustomMeshTile customMeshTile = UnityEngine.Object.FindObjectOfType<CustomMeshTile>();
		if (customMeshTile != null)
		{
			customMeshTile.Clear();
			customMeshTile.width = Tile.width;
			customMeshTile.height = Tile.height;
			customMeshTile.maxCols = maxCoords.x;
			customMeshTile.maxRows = maxCoords.y;
			{
				foreach (Tile value in tileDict.Values)
				{
					int neighborTileIndex = value.GetNeighborTileIndex();
					int diagonalNeighborTileIndex = value.GetDiagonalNeighborTileIndex();
					string keyStr = neighborTileIndex + "_" + diagonalNeighborTileIndex;
					string spriteNameInCombineDict = GetSpriteNameInCombineDict(dictionary, value, keyStr);
					customMeshTile.AddBackgroundMesh(value.coords.x, value.coords.y, spriteNameInCombineDict, color);
				}
				customMeshTile.DrawMesh();
				return;
			}
		}
		foreach (Tile value2 in tileDict.Values)
		{
			int neighborTileIndex2 = value2.GetNeighborTileIndex();
			int diagonalNeighborTileIndex2 = value2.GetDiagonalNeighborTileIndex();
			string keyStr2 = neighborTileIndex2 + "_" + diagonalNeighborTileIndex2;
			GameObject gameObject = GameObjectPool.Instantiate(bgTilePrefab);
			gameObject.transform.parent = backgroundTileParent.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = value2.transform.localPosition;
			UISprite component = gameObject.GetComponent<UISprite>();
			component.width = Tile.width;
			component.height = Tile.height;
			component.spriteName = GetSpriteNameInCombineDict(dictionary, value2, keyStr2);
			component.alpha = 1f;
			component.color = color;
		}
	}

	/// <summary>
	/// Blank, pass and edge tiles use a neighbour-shaped sprite, "grid_" plus the reduced key.
	/// Other tiles alternate between two sprites. For example, (1,1) and (0,0) get "grid_bg", while
	/// (1,0) and (0,1) get "grid_bg_2", so a cell gets "grid_bg" exactly when x and y have the same
	/// parity.
	/// </summary>
	private string GetSpriteNameInCombineDict(Dictionary<string, string> combineDict, Tile tile, string keyStr)
	{
		string result = string.Empty;
		if (tile is BlankTile || tile is PassTile || tile is EdgeTile)
		{
			result = "grid_" + combineDict[keyStr];
		}
		else if (tile.coords.x % 2f == 1f)
		{
			result = ((tile.coords.y % 2f != 1f) ? "grid_bg_2" : "grid_bg");
		}
		else if (tile.coords.y % 2f == 0f)
		{
			result = "grid_bg";
		}
		else
		{
			result = "grid_bg_2";
		}
		return result;
	}

	/// <summary>
	/// Draws an outline of the aim area around sTile. The area is the 5x5 square minus its four
	/// corners and the centre, which gives 20 tiles taken from the static neighbour fields.
	/// Building it reads the static neighbours of sTile's four direct neighbours, so those must all
	/// exist, as they do inside the edge ring.
	/// </summary>
	public void CreateAimingAreaTile(Tile sTile)
	{
		string[] array = new string[256]
		{
			"0_0", "0_1", "0_2", "0_3", "0_4", "0_5", "0_6", "0_7", "0_8", "0_9",
			"0_10", "0_11", "0_12", "0_13", "0_14", "0_15", "1_0", "1_1", "1_2", "1_3",
			"1_4", "1_5", "1_6", "1_7", "1_8", "1_9", "1_10", "1_11", "1_12", "1_13",
			"1_14", "1_15", "2_0", "2_1", "2_2", "2_3", "2_4", "2_5", "2_6", "2_7",
			"2_8", "2_9", "2_10", "2_11", "2_12", "2_13", "2_14", "2_15", "3_0", "3_1",
			"3_2", "3_3", "3_4", "3_5", "3_6", "3_7", "3_8", "3_9", "3_10", "3_11",
			"3_12", "3_13", "3_14", "3_15", "4_0", "4_1", "4_2", "4_3", "4_4", "4_5",
			"4_6", "4_7", "4_8", "4_9", "4_10", "4_11", "4_12", "4_13", "4_14", "4_15",
			"5_0", "5_1", "5_2", "5_3", "5_4", "5_5", "5_6", "5_7", "5_8", "5_9",
			"5_10", "5_11", "5_12", "5_13", "5_14", "5_15", "6_0", "6_1", "6_2", "6_3",
			"6_4", "6_5", "6_6", "6_7", "6_8", "6_9", "6_10", "6_11", "6_12", "6_13",
			"6_14", "6_15", "7_0", "7_1", "7_2", "7_3", "7_4", "7_5", "7_6", "7_7",
			"7_8", "7_9", "7_10", "7_11", "7_12", "7_13", "7_14", "7_15", "8_0", "8_1",
			"8_2", "8_3", "8_4", "8_5", "8_6", "8_7", "8_8", "8_9", "8_10", "8_11",
			"8_12", "8_13", "8_14", "8_15", "9_0", "9_1", "9_2", "9_3", "9_4", "9_5",
			"9_6", "9_7", "9_8", "9_9", "9_10", "9_11", "9_12", "9_13", "9_14", "9_15",
			"10_0", "10_1", "10_2", "10_3", "10_4", "10_5", "10_6", "10_7", "10_8", "10_9",
			"10_10", "10_11", "10_12", "10_13", "10_14", "10_15", "11_0", "11_1", "11_2", "11_3",
			"11_4", "11_5", "11_6", "11_7", "11_8", "11_9", "11_10", "11_11", "11_12", "11_13",
			"11_14", "11_15", "12_0", "12_1", "12_2", "12_3", "12_4", "12_5", "12_6", "12_7",
			"12_8", "12_9", "12_10", "12_11", "12_12", "12_13", "12_14", "12_15", "13_0", "13_1",
			"13_2", "13_3", "13_4", "13_5", "13_6", "13_7", "13_8", "13_9", "13_10", "13_11",
			"13_12", "13_13", "13_14", "13_15", "14_0", "14_1", "14_2", "14_3", "14_4", "14_5",
			"14_6", "14_7", "14_8", "14_9", "14_10", "14_11", "14_12", "14_13", "14_14", "14_15",
			"15_0", "15_1", "15_2", "15_3", "15_4", "15_5", "15_6", "15_7", "15_8", "15_9",
			"15_10", "15_11", "15_12", "15_13", "15_14", "15_15"
		};
		string[] array2 = new string[256]
		{
			"0_0", "0_1", "0_2", "0_3", "0_4", "0_5", "0_6", "0_7", "0_8", "0_9",
			"0_10", "0_11", "0_12", "0_13", "0_14", "0_15", "1_0", "1_0", "1_0", "1_0",
			"1_4", "1_4", "1_4", "1_4", "1_8", "1_8", "1_8", "1_8", "1_12", "1_12",
			"1_12", "1_12", "2_0", "2_1", "2_0", "2_1", "2_0", "2_1", "2_0", "2_1",
			"2_8", "2_9", "2_8", "2_9", "2_8", "2_9", "2_8", "2_9", "3_0", "3_0",
			"3_0", "3_0", "3_0", "3_0", "3_0", "3_0", "3_8", "3_8", "3_8", "3_8",
			"3_8", "3_8", "3_8", "3_8", "4_0", "4_1", "4_2", "4_3", "4_0", "4_1",
			"4_2", "4_3", "4_0", "4_1", "4_2", "4_3", "4_0", "4_1", "4_2", "4_3",
			"5_0", "5_0", "5_0", "5_0", "5_0", "5_0", "5_0", "5_0", "5_0", "5_0",
			"5_0", "5_0", "5_0", "5_0", "5_0", "5_0", "6_0", "6_1", "6_0", "6_1",
			"6_0", "6_1", "6_0", "6_1", "6_0", "6_1", "6_0", "6_1", "6_0", "6_1",
			"6_0", "6_1", "7_0", "7_0", "7_0", "7_0", "7_0", "7_0", "7_0", "7_0",
			"7_0", "7_0", "7_0", "7_0", "7_0", "7_0", "7_0", "7_0", "8_0", "8_0",
			"8_2", "8_2", "8_4", "8_4", "8_6", "8_6", "8_0", "8_0", "8_2", "8_2",
			"8_4", "8_4", "8_6", "8_6", "9_0", "9_0", "9_0", "9_0", "9_4", "9_4",
			"9_4", "9_4", "9_0", "9_0", "9_0", "9_0", "9_4", "9_4", "9_4", "9_4",
			"10_0", "10_0", "10_0", "10_0", "10_0", "10_0", "10_0", "10_0", "10_0", "10_0",
			"10_0", "10_0", "10_0", "10_0", "10_0", "10_0", "11_0", "11_0", "11_0", "11_0",
			"11_0", "11_0", "11_0", "11_0", "11_0", "11_0", "11_0", "11_0", "11_0", "11_0",
			"11_0", "11_0", "12_0", "12_0", "12_2", "12_2", "12_0", "12_0", "12_2", "12_2",
			"12_0", "12_0", "12_2", "12_2", "12_0", "12_0", "12_2", "12_2", "13_0", "13_0",
			"13_0", "13_0", "13_0", "13_0", "13_0", "13_0", "13_0", "13_0", "13_0", "13_0",
			"13_0", "13_0", "13_0", "13_0", "14_0", "14_0", "14_0", "14_0", "14_0", "14_0",
			"14_0", "14_0", "14_0", "14_0", "14_0", "14_0", "14_0", "14_0", "14_0", "14_0",
			"15_0", "15_0", "15_0", "15_0", "15_0", "15_0", "15_0", "15_0", "15_0", "15_0",
			"15_0", "15_0", "15_0", "15_0", "15_0", "15_0"
		};
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		for (int i = 0; i < array.Length; i++)
		{
			dictionary.Add(array[i], array2[i]);
		}
		Tile[] argTileList = new Tile[20]
		{
			sTile.staticTopRightTile,
			sTile.staticTopTile,
			sTile.staticLeftTopTile,
			sTile.staticLeftTile,
			sTile.staticRightTile,
			sTile.staticBottomLeftTile,
			sTile.staticBottomTile,
			sTile.staticRightBottomTile,
			sTile.staticTopTile.staticLeftTopTile,
			sTile.staticTopTile.staticTopTile,
			sTile.staticTopTile.staticTopRightTile,
			sTile.staticLeftTile.staticLeftTopTile,
			sTile.staticLeftTile.staticLeftTile,
			sTile.staticLeftTile.staticBottomLeftTile,
			sTile.staticRightTile.staticTopRightTile,
			sTile.staticRightTile.staticRightTile,
			sTile.staticRightTile.staticRightBottomTile,
			sTile.staticBottomTile.staticBottomLeftTile,
			sTile.staticBottomTile.staticBottomTile,
			sTile.staticBottomTile.staticRightBottomTile
		};
		// The set of area tiles, possibly including null for missing cells, is passed to the index
		// methods so each sprite can shape its border against the rest of the area.
		HashSet<Tile> hashSet = new HashSet<Tile>();
		for (int j = 0; j < argTileList.Length; j++)
		{
			hashSet.Add(argTileList[j]);
		}
		for (int k = 0; k < argTileList.Length; k++)
		{
			Tile tile = argTileList[k];
			if (tile == null)
			{
				continue;
			}
			// Cells that could actually be hit get a sprite tinted bombAimColor: block-stay, not
			// edge, not swamp, and holding a block. Every other cell in the area gets a
			// half-transparent red sprite chosen by the "Objection" index methods. Every sprite is
			// recorded for DestroyAimingAreaTile.
			if (tile.IsBlockStay && !(tile is EdgeTile) && !tile.IsSwamp && tile.Block != null)
			{
				GameObject gameObject = GameObjectPool.Instantiate(aimAreaPrefab);
				gameObject.transform.parent = aimTileParent.transform;
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localPosition = tile.transform.localPosition;
				UISprite component = gameObject.GetComponent<UISprite>();
				component.width = Tile.width;
				component.height = Tile.height;
				int aimTileIndex = tile.GetAimTileIndex(hashSet);
				int diagonalAimTileIndex = tile.GetDiagonalAimTileIndex(hashSet);
				string text = aimTileIndex + "_" + diagonalAimTileIndex;
				component.spriteName = $"aim_{dictionary[text]}";
				component.color = bombAimColor;
				aimingAreaTileList.Add(gameObject);
				continue;
			}
			GameObject gameObject2 = GameObjectPool.Instantiate(aimAreaPrefab);
			gameObject2.transform.parent = aimTileParent.transform;
			gameObject2.transform.localScale = Vector3.one;
			gameObject2.transform.localPosition = tile.transform.localPosition;
			UISprite component2 = gameObject2.GetComponent<UISprite>();
			component2.width = Tile.width;
			component2.height = Tile.height;
			int aimTileIndexObjection = tile.GetAimTileIndexObjection(hashSet);
			int diagonalAimTileIndexObjection = tile.GetDiagonalAimTileIndexObjection(hashSet);
			string keyStr = aimTileIndexObjection + "_" + diagonalAimTileIndexObjection;
			component2.spriteName = $"aim_{dictionary[keyStr]}";
			Color red = Color.red;
			red.a = 0.5f;
			component2.color = red;
			aimingAreaTileList.Add(gameObject2);
		}
	}

	/// <summary>
	/// Returns every aim sprite to the pool and empties the list. Calling CreateAimingAreaTile
	/// again without this would stack new sprites on the old ones.
	/// </summary>
	public void DestroyAimingAreaTile()
	{
		for (int i = 0; i < aimingAreaTileList.Count; i++)
		{
			GameObject gameObject = aimingAreaTileList[i];
			GameObjectPool.Destroy(gameObject);
		}
		aimingAreaTileList.Clear();
	}

	/// <summary>
	/// Tries to plan a straight drop from the tile's linked top source into this tile, and returns
	/// true when a pair was handed to AddToDropDictionary. It returns false without planning when
	/// TopTile has no container and HasNoDroppingBlockContainerInTopTiles is false.
	/// </summary>
	private bool SetDropDirection(Tile tile)
	{
		Tile linkedTopTileHasDropableBlockContainer = tile.LinkedTopTileHasDropableBlockContainer;
		if (tile.TopTile.HasNoBlockContainer && !tile.HasNoDroppingBlockContainerInTopTiles)
		{
			return false;
		}
		Tile key = tile;
		bool result = false;
		// The source must be block-stay and hold a kinematic container. That container must either
		// be playing an explosive block or have a top block that is not fixed, so fixed blocks
		// stay in place unless they are exploding.
		if (linkedTopTileHasDropableBlockContainer != null && linkedTopTileHasDropableBlockContainer.IsBlockStay && linkedTopTileHasDropableBlockContainer.kinematicBlockContainer != null && (linkedTopTileHasDropableBlockContainer.kinematicBlockContainer.HasPlayingExplosiveBlock || !linkedTopTileHasDropableBlockContainer.Block.IsFixed))
		{
			AddToDropDictionary(key, linkedTopTileHasDropableBlockContainer);
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Redirects an empty tile to take its block from a diagonal upper tile instead. It applies the
	/// same top check as SetDropDirection, skips fixed source blocks, and redirects each tile at
	/// most once per pass through the hash set.
	/// </summary>
	private void ModifyDropDirection(Tile tile, Tile linkedTopTile)
	{
		if (tile.TopTile.HasNoBlockContainer && !tile.HasNoDroppingBlockContainerInTopTiles)
		{
			return;
		}
		Block block = linkedTopTile.Block;
		if (block != null && block.IsFixed)
		{
			return;
		}
		if (modifiedDropDirectionTileHashSet.Contains(tile))
		{
			return;
		}
		if (linkedTopTile != null && linkedTopTile.IsBlockStay)
		{
			// The tile is added to the hash set before AddToDropDictionary is called. If
			// AddToDropDictionary recurses back here for the same tile, the Contains check returns
			// early.
			modifiedDropDirectionTileHashSet.Add(tile);
			AddToDropDictionary(tile, linkedTopTile);
		}
	}

	/// <summary>
	/// Records source to target, resolving conflicts when the source already has a target. A
	/// straight-down claim wins: the previous diagonal target is sent to try its other upper
	/// diagonal. A new diagonal claim loses, and the new target tries its opposite diagonal
	/// instead.
	/// </summary>
	private void AddToDropDictionary(Tile targetTile, Tile sourceTile)
	{
		if (sourceTile == null)
		{
			return;
		}
		if (dropDict.ContainsKey(sourceTile))
		{
			// Example with gravity down: source S at (2,5) already feeds its bottomLeft (1,4), and
			// now (2,4) directly below claims S. (1,4) is redirected to its leftTop (0,5), and S
			// is repointed to (2,4).
			if (targetTile == sourceTile.BottomTile)
			{
				Tile tile = dropDict[sourceTile];
				if (tile == sourceTile.bottomLeftTile)
				{
					ModifyDropDirection(tile, tile.leftTopTile);
				}
				else if (tile == sourceTile.rightBottomTile)
				{
					ModifyDropDirection(tile, tile.topRightTile);
				}
				dropDict[sourceTile] = sourceTile.BottomTile;
			}
			else if (targetTile == sourceTile.bottomLeftTile)
			{
				// Here the new target is S's bottomLeft, so S is that target's topRight. The
				// target therefore tries its leftTop, which is the diagonal on the other side.
				ModifyDropDirection(targetTile, targetTile.leftTopTile);
			}
			else if (targetTile == sourceTile.rightBottomTile)
			{
				ModifyDropDirection(targetTile, targetTile.topRightTile);
			}
		}
		else
		{
			// A source with no plan yet simply takes this target.
			dropDict.Add(sourceTile, targetTile);
		}
	}

	/// <summary>
	/// Orders drop pairs by the source coordinate projected onto gravity, x*g.x + y*g.y, in
	/// ascending order. With gravity (0,-1) this value is -y, so a source at y = 8 (value -8) comes
	/// before one at y = 0.
	/// </summary>
	private int SortDropDirectionPair(KeyValuePair<Tile, Tile> a, KeyValuePair<Tile, Tile> b)
	{
		Vector2 coords = a.Key.coords;
		Vector2 coords2 = b.Key.coords;
		Vector2 vector = GravityManager.gravity;
		coords.x *= vector.x;
		coords.y *= vector.y;
		coords2.x *= vector.x;
		coords2.y *= vector.y;
		float num = coords.x + coords.y;
		float num2 = coords2.x + coords2.y;
		if (num > num2)
		{
			return 1;
		}
		if (num < num2)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Orders empty tiles the same way, so with gravity (0,-1) the highest rows are handled first.
	/// On a tie, a tile whose TopTile holds a droppable container sorts before one whose TopTile
	/// does not.
	/// </summary>
	private int SortEmptyTileList(Tile a, Tile b)
	{
		Vector2 coords = a.coords;
		Vector2 coords2 = b.coords;
		Vector2 vector = GravityManager.gravity;
		coords.x *= vector.x;
		coords.y *= vector.y;
		coords2.x *= vector.x;
		coords2.y *= vector.y;
		float num = coords.x + coords.y;
		float num2 = coords2.x + coords2.y;
		if (num > num2)
		{
			return 1;
		}
		if (num < num2)
		{
			return -1;
		}
		if (num == num2)
		{
			if (a.TopTile.HasDropableBlockContainer)
			{
				if (!b.TopTile.HasDropableBlockContainer)
				{
					return -1;
				}
			}
			if (!a.TopTile.HasDropableBlockContainer && b.TopTile.HasDropableBlockContainer)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// After a tile has been given a drop, removes the run of empty tiles directly below it from
	/// the list, so that they are not given sources of their own in this pass. The walk stops at
	/// the first tile that holds a container or is not in the list, or after 100 steps.
	/// </summary>
	private void RemoveBottomTilesInEmptyList(Tile searchTile, ref List<Tile> emptyTileList)
	{
		int num = 0;
		while (searchTile != null && searchTile.HasNoBlockContainer && !searchTile.HasKinematicBlockContainer)
		{
			if (emptyTileList.Contains(searchTile))
			{
				emptyTileList.Remove(searchTile);
				searchTile = searchTile.BottomTile;
				FileLog.Log(searchTile + " is removed!! fomr emptyTileList");
			}
			else
			{
				break;
			}
			num++;
			if (num > 99)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Swaps the two tiles' kinematic containers for a player move. Both references are read and
	/// cleared before either send, and both containers are flagged isPlayerSwitch. The pair is
	/// remembered so SwitchBackTilesBlockContainer can undo it. blockMoveState is set to Switch
	/// first so the move-finish handler posts TileManager_Switch_Finish.
	/// </summary>
	private void SwitchTilesBlockContainer(Tile tileA, Tile tileB)
	{
		try
		{
			blockMoveState = BlockMoveState.Switch;
			BlockContainer blockContainer = tileA.kinematicBlockContainer;
			BlockContainer blockContainer2 = tileB.kinematicBlockContainer;
			tileA.kinematicBlockContainer = null;
			tileB.kinematicBlockContainer = null;
			blockContainer.isPlayerSwitch = true;
			blockContainer2.isPlayerSwitch = true;
			tileB.SendBlockContainer(tileA, blockContainer2);
			tileA.SendBlockContainer(tileB, blockContainer);
			switchedTileA = tileA;
			switchedTileB = tileB;
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Reverses the last switch using the stored pair. Because On_MatchMaker_HasMatching and
	/// On_Item_Block_Activate clear that pair, this expects to be called only after a switch that
	/// kept it. The containers are flagged isMoveBack, and the state becomes SwitchBack so the
	/// move-finish handler posts TileManager_SwitchBack_Finish.
	/// </summary>
	public void SwitchBackTilesBlockContainer()
	{
		blockMoveState = BlockMoveState.SwitchBack;
		BlockContainer blockContainer = switchedTileA.kinematicBlockContainer;
		BlockContainer blockContainer2 = switchedTileB.kinematicBlockContainer;
		switchedTileA.kinematicBlockContainer = null;
		switchedTileB.kinematicBlockContainer = null;
		blockContainer.isMoveBack = true;
		blockContainer2.isMoveBack = true;
		switchedTileA.SendBlockContainer(switchedTileB, blockContainer);
		switchedTileB.SendBlockContainer(switchedTileA, blockContainer2);
		switchedTileA = null;
		switchedTileB = null;
	}

	/// <summary>
	/// Tidies the container references on every tile before planning a drop, and clears every
	/// pending incoming container. A kinematic reference is dropped when its object is inactive or
	/// it belongs to another tile. Unless an explosive block is playing, it is also dropped when
	/// the container is empty or its first block is non-kinematic, and it is force-destroyed when
	/// this tile owns it.
	/// </summary>
	private void RemoveAbnormalBlockContainer()
	{
		foreach (Tile value in tileDict.Values)
		{
			value.commingBlockContainer = null;
			if (value.kinematicBlockContainer != null)
			{
				if (!value.kinematicBlockContainer.gameObject.activeSelf)
				{
					value.kinematicBlockContainer.originTile = null;
					value.kinematicBlockContainer = null;
					continue;
				}
				if (value.kinematicBlockContainer.originTile != value)
				{
					value.kinematicBlockContainer = null;
					continue;
				}
				if (!value.kinematicBlockContainer.HasPlayingExplosiveBlock)
				{
					if (value.kinematicBlockContainer.blockList.Count == 0)
					{
						if (value.kinematicBlockContainer.originTile == value)
						{
							value.kinematicBlockContainer.ForceDestroy();
						}
						value.kinematicBlockContainer = null;
					}
					else if (value.kinematicBlockContainer.blockList[0].IsNonKinematic)
					{
						if (value.kinematicBlockContainer.originTile == value)
						{
							value.kinematicBlockContainer.ForceDestroy();
						}
						value.kinematicBlockContainer = null;
					}
				}
			}
			// The non-kinematic slot follows the mirrored rule: an empty container, or one whose
			// first block is kinematic, is released and destroyed when this tile owns it.
			if (!(value.nonKinematicBlockContainer != null))
			{
				continue;
			}
			if (value.nonKinematicBlockContainer.blockList.Count == 0)
			{
				if (value.nonKinematicBlockContainer.originTile == value)
				{
					value.nonKinematicBlockContainer.ForceDestroy();
				}
				value.nonKinematicBlockContainer = null;
			}
			else if (!value.nonKinematicBlockContainer.blockList[0].IsNonKinematic)
			{
				if (value.nonKinematicBlockContainer.originTile == value)
				{
					value.nonKinematicBlockContainer.ForceDestroy();
				}
				value.nonKinematicBlockContainer = null;
			}
		}
	}

	/// <summary>
	/// Scans the board before a drop and rebuilds edgeTileList and both candidate lists. Block-stay
	/// tiles whose container reports CheckAndDestroy lose it, and block-stay tiles without a
	/// kinematic container are appended to emptyTileList. It returns true when some edge tile's
	/// linkedBottomTile is a block-stay tile with no container; the caller passes this on as
	/// "edgeTileCanDrop".
	/// </summary>
	private bool AddEmptyTilesToEmptyTileList()
	{
		bool result = false;
		edgeTileList.Clear();
		dropSlideCandidateTileList.Clear();
		dropDownCandidateTileList.Clear();
		foreach (Tile value in tileDict.Values)
		{
			if (value.IsBlockStay)
			{
				if (value.HasKinematicBlockContainer)
				{
					BlockContainer kinematicBlockContainer = value.kinematicBlockContainer;
					// Containers that are playing an explosive block are left untouched, so a tile
					// in the middle of an explosion is not counted as empty.
					if (!kinematicBlockContainer.HasPlayingExplosiveBlock)
					{
						bool flag = kinematicBlockContainer.CheckAndDestroy();
						if (flag)
						{
							value.RemoveBlockContainer(kinematicBlockContainer);
						}
						else if (!value.kinematicBlockContainer.gameObject.activeSelf)
						{
							value.kinematicBlockContainer = null;
							value.commingBlockContainer = null;
						}
					}
				}
				if (value.kinematicBlockContainer == null && !emptyTileList.Contains(value))
				{
					FileLog.Log("TimeManager:AddEmptyTilesToList()");
					emptyTileList.Add(value);
					Tile topTile = value.topTile;
					Tile leftTopTile = value.leftTopTile;
					Tile topRightTile = value.topRightTile;
					if (topTile != null && topTile.IsBlockStay && topTile.HasDropableBlockContainer && !dropDownCandidateTileList.Contains(topTile))
					{
						dropDownCandidateTileList.Add(topTile);
					}
					if (leftTopTile != null && leftTopTile.IsBlockStay && leftTopTile.HasDropableBlockContainer && !dropSlideCandidateTileList.Contains(leftTopTile))
					{
						dropSlideCandidateTileList.Add(leftTopTile);
					}
					if (topRightTile != null && topRightTile.IsBlockStay && topRightTile.HasDropableBlockContainer && !dropSlideCandidateTileList.Contains(topRightTile))
					{
						dropSlideCandidateTileList.Add(topRightTile);
					}
				}
				if (value.kinematicBlockContainer != null)
				{
					value.kinematicBlockContainer.ResetBlockDepth();
				}
				if (value.nonKinematicBlockContainer != null)
				{
					value.nonKinematicBlockContainer.ResetBlockDepth();
				}
			}
			else if (value is EdgeTile)
			{
				edgeTileList.Add(value);
				if (value.linkedBottomTile != null && value.linkedBottomTile.IsBlockStay && value.linkedBottomTile.HasNoBlockContainer)
				{
					result = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Runs the full scan, with all its side effects on containers and lists, and returns the live
	/// emptyTileList rather than a copy.
	/// </summary>
	public List<Tile> GetEmptyTileList()
	{
		AddEmptyTilesToEmptyTileList();
		return emptyTileList;
	}

	/// <summary>
	/// Restarts the drop pass immediately. StopCoroutine with a string only stops coroutines that
	/// were started with the same string, which is how this one is started. dropDict and the
	/// redirect set are cleared first so that pairs from an interrupted pass do not carry over.
	/// </summary>
	private void StartDropBlockContainer()
	{
		StopCoroutine("DropBlockContainerToEmptyTileCoroutine");
		dropDict.Clear();
		modifiedDropDirectionTileHashSet.Clear();
		StartCoroutine("DropBlockContainerToEmptyTileCoroutine");
	}

	/// <summary>
	/// Switches the collider on or off for every tile except edge tiles. Popups and
	/// ShuffleAnimationCoroutine call it in false/true pairs.
	/// </summary>
	public void SetTilesColliderEnabled(bool enabled)
	{
		foreach (Tile value in tileDict.Values)
		{
			if (!(value is EdgeTile))
			{
				value.collider.enabled = enabled;
			}
		}
	}

	/// <summary>
	/// Announces the shuffle move with the tile list, then asks each tile to pull its newly
	/// assigned container back into place.
	/// </summary>
	private void MoveMyShffledBlockContaiersToMe(List<Tile> tileList)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("tileList", tileList);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.TileManager_Shuffle_Move_Start, dictionary);
		for (int i = 0; i < tileList.Count; i++)
		{
			tileList[i].MoveShuffleContainerToMe();
		}
	}

	/// <summary>
	/// Grows the container by one on every tile marked IsGrow that currently has a block.
	/// </summary>
	public void GrowTiles()
	{
		foreach (Tile value in tileDict.Values)
		{
			Block block = value.Block;
			if (block != null && value.IsGrow)
			{
				value.GrowContainer(1);
			}
		}
	}

	public void SwampTiles()
	{
		StartCoroutine("SwampProcess");
	}

	public void CollectTiles()
	{
		StartCoroutine("CollectProcess");
	}

	/// <summary>
	/// Reassigns the kinematic containers of all tiles whose top block is a NormalBlock. It deals
	/// the containers round-robin across colour groups, breaks ready-made matches, and then checks
	/// with MatchMaker that a move exists. Depending on the result it animates the layout, forces
	/// one candidate, calls itself again, or posts TileManager_Shuffle_Fail. The assignment happens
	/// in data at once, and ShuffleAnimationCoroutine only moves the containers visually.
	/// </summary>
	public void ShuffleTiles()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.Shuffle);
		SceneSingleton<EffectManager>.Instance.CreateShuffleEffect();
		List<Tile> shuffleTileList = new List<Tile>();
		List<BlockContainer> containerList = new List<BlockContainer>();
		Dictionary<int, List<BlockContainer>> colorContainerDict = new Dictionary<int, List<BlockContainer>>();
		foreach (Tile value in tileDict.Values)
		{
			Block block = value.Block;
			if (!(block != null) || !(block is NormalBlock))
			{
				continue;
			}
			int color = value.Color;
			BlockContainer kinematicBlockContainer = value.kinematicBlockContainer;
			shuffleTileList.Add(value);
			containerList.Add(kinematicBlockContainer);
			value.kinematicBlockContainer = null;
			if (!colorContainerDict.ContainsKey(color))
			{
				List<BlockContainer> newColorList = new List<BlockContainer>();
				newColorList.Add(kinematicBlockContainer);
				colorContainerDict.Add(color, newColorList);
			}
			else
			{
				List<BlockContainer> colorList = colorContainerDict[color];
				colorList.Add(kinematicBlockContainer);
			}
		}
		List<List<BlockContainer>> colorGroupList = new List<List<BlockContainer>>();
		foreach (List<BlockContainer> colorList in colorContainerDict.Values)
		{
			colorGroupList.Add(colorList);
		}
		// Each group is swapped with a randomly chosen position anywhere in the list, which
		// randomises the order of colours before dealing.
		for (int i = 0; i < colorGroupList.Count; i++)
		{
			int index = UnityEngine.Random.Range(0, colorGroupList.Count);
			List<BlockContainer> temp = colorGroupList[i];
			colorGroupList[i] = colorGroupList[index];
			colorGroupList[index] = temp;
		}
		// The number of tiles equals the total number of containers, so the groups run out exactly
		// when the tiles do. Each tile takes the first container of the first group, and a group
		// that still has containers is re-inserted at index 1 or later, so the same colour is not
		// dealt twice in a row while another colour remains.
		for (int j = 0; j < shuffleTileList.Count; j++)
		{
			Tile tile = shuffleTileList[j];
			List<BlockContainer> colorGroup = colorGroupList[0];
			BlockContainer blockContainer = colorGroup[0];
			colorGroupList.RemoveAt(0);
			colorGroup.RemoveAt(0);
			tile.kinematicBlockContainer = blockContainer;
			if (colorGroup.Count > 0)
			{
				// Example with groups [R(3), G(2), B(1)]: the first tile gets R, and R, now with 2
				// left, is re-inserted at index 1 or 2 of [G, B], so the next tile gets G. When R
				// is the only group left, the list is empty, Range(1, 1) returns 1, and Min(0, 1)
				// places R at index 0.
				int insertIndex = UnityEngine.Random.Range(1, colorGroupList.Count + 1);
				insertIndex = Mathf.Min(colorGroupList.Count, insertIndex);
				colorGroupList.Insert(insertIndex, colorGroup);
			}
		}
		List<MatchData> verticalMatchList = new List<MatchData>();
		List<MatchData> horizontalMatchList = new List<MatchData>();
		Dictionary<Tile, MatchData> verticalMatchDict = new Dictionary<Tile, MatchData>();
		Dictionary<Tile, MatchData> horizontalMatchDict = new Dictionary<Tile, MatchData>();
		MatchMaker.CheckMatchVertical(tileDict, ref verticalMatchList, ref verticalMatchDict);
		MatchMaker.CheckMatchHorizontal(tileDict, ref horizontalMatchList, ref horizontalMatchDict);
		// Walks every horizontal match and asks BlockManager to swap a container out. After a
		// successful swap at index l it jumps to the next multiple of three: 1 moves to 3 and 4
		// moves to 6. This breaks each run of three at most once. Vertical matches are handled the
		// same way next.
		for (int k = 0; k < horizontalMatchList.Count; k++)
		{
			MatchData matchData = horizontalMatchList[k];
			List<Tile> matchTileList = matchData.matchTileList;
			int l = 0;
			while (l < matchTileList.Count)
			{
				Tile matchTile = matchTileList[l];
				bool switched = BlockManager.TrySwitchBlockContainer(shuffleTileList, matchTile, matchData.color);
				l = (switched ? (l + (3 - l % 3)) : (l + 1));
			}
		}
		for (int m = 0; m < verticalMatchList.Count; m++)
		{
			MatchData matchData2 = verticalMatchList[m];
			List<Tile> matchTileList2 = matchData2.matchTileList;
			int n = 0;
			while (n < matchTileList2.Count)
			{
				Tile matchTile2 = matchTileList2[n];
				bool switched2 = BlockManager.TrySwitchBlockContainer(shuffleTileList, matchTile2, matchData2.color);
				n = (switched2 ? (n + (3 - n % 3)) : (n + 1));
			}
		}
		List<MatchCandidateData> candidateList = new List<MatchCandidateData>();
		List<Tile> candidateTileList = new List<Tile>();
		int candidateType = 0;
		int candidateCount = 0;
		// Fills candidateList, candidateTileList, candidateType and candidateCount for the layout
		// as it stands after the breaks. The branches below accept the layout or retry based on
		// type 1 or 2 and the count.
		MatchMaker.GetMatchCandidateDataList(tileDict, ref candidateList, ref candidateTileList, ref candidateType, ref candidateCount);
		// Type 2 is accepted only once shuffleRecrusiveCount has reached 10. Below that it falls
		// through to the retry at the end.
		if (candidateType == 2)
		{
			if (shuffleRecrusiveCount >= 10)
			{
				StartCoroutine("ShuffleAnimationCoroutine", shuffleTileList);
				shuffleRecrusiveCount = 0;
				shuffleCountInOneTurn++;
				return;
			}
		}
		else if (candidateType == 1)
		{
			// Type 1 with a positive candidateCount is accepted straight away. Every accepting
			// path starts the animation, resets the retry counter and counts one more shuffle this
			// turn.
			if (candidateCount > 0)
			{
				StartCoroutine("ShuffleAnimationCoroutine", shuffleTileList);
				shuffleRecrusiveCount = 0;
				shuffleCountInOneTurn++;
				return;
			}
			// Otherwise the last candidate whose key tile holds a NormalBlock is chosen. The first
			// candidate tile of the same colour with an unfixed block is moved into that key tile,
			// provided its target tile is block-stay, and the layout is then accepted.
			MatchCandidateData keyCandidate = null;
			for (int p = 0; p < candidateList.Count; p++)
			{
				MatchCandidateData candidate = candidateList[p];
				if (candidate.keyTile.Block is NormalBlock)
				{
					keyCandidate = candidate;
				}
			}
			if (keyCandidate != null)
			{
				for (int q = 0; q < candidateTileList.Count; q++)
				{
					Tile candidateTile = candidateTileList[q];
					if (candidateTile.Color == keyCandidate.color && !candidateTile.Block.IsFixed && keyCandidate.targetTile.IsBlockStay)
					{
						keyCandidate.ChangeKeyTileBlockTo(candidateTile);
						StartCoroutine("ShuffleAnimationCoroutine", shuffleTileList);
						shuffleRecrusiveCount = 0;
						shuffleCountInOneTurn++;
						return;
					}
				}
				// If that search finds nothing, this path retries, limited only by the 99-retry
				// cap. Unlike the retry at the end, it does not check shuffleCountInOneTurn.
				shuffleRecrusiveCount++;
				if (shuffleRecrusiveCount > 99)
				{
					SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TileManager_Shuffle_Fail, 3f);
					return;
				}
				ShuffleTiles();
				return;
			}
		}
		// Each retry re-collects the containers from the tiles and reshuffles the current
		// arrangement. It stops with TileManager_Shuffle_Fail after 99 retries or once 3 shuffles
		// have already been accepted this turn.
		shuffleRecrusiveCount++;
		if (shuffleRecrusiveCount > 99 || shuffleCountInOneTurn >= 3)
		{
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TileManager_Shuffle_Fail, 3f);
		}
		else
		{
			ShuffleTiles();
		}
	}

	/// <summary>
	/// Returns null for a coordinate with no tile instead of throwing.
	/// </summary>
	public Tile GetTile(Vector2 coords)
	{
		if (tileDict.ContainsKey(coords))
		{
			return tileDict[coords];
		}
		return null;
	}

	public Tile GetTile(int row, int col)
	{
		// The key is built as (row, col), in that order, and null is returned when that key is
		// absent.
		Vector2 key = new Vector2(row, col);
		if (tileDict.ContainsKey(key))
		{
			return tileDict[key];
		}
		return null;
	}

	/// <summary>
	/// Groups the tiles whose top block is a NormalBlock by colour, takes the largest group, and
	/// returns a random tile from it. On a tie in size, the tied colour that the dictionary
	/// enumerates first wins, because the comparison is strict. It returns null when the board has
	/// no normal blocks.
	/// </summary>
	public Tile GetRandomTileHasNormalBlock()
	{
		Dictionary<int, List<Tile>> dictionary = new Dictionary<int, List<Tile>>();
		foreach (Tile value in tileDict.Values)
		{
			Block block = value.Block;
			if (!(block != null) || !(block is NormalBlock))
			{
				continue;
			}
			int color = block.Color;
			if (!dictionary.ContainsKey(color))
			{
				List<Tile> list = new List<Tile>();
				dictionary.Add(color, list);
				list.Add(value);
				continue;
			}
			List<Tile> list2 = dictionary[color];
			list2.Add(value);
		}
		List<Tile> list3 = null;
		int num = 0;
		foreach (List<Tile> value3 in dictionary.Values)
		{
			if (value3.Count > num)
			{
				list3 = value3;
				num = value3.Count;
			}
		}
		if (list3 != null)
		{
			int index = UnityEngine.Random.Range(0, list3.Count);
			Tile result = list3[index];
			return result;
		}
		return null;
	}

	/// <summary>
	/// Same choice, but tiles whose non-kinematic block is a CarpetBlock are left out.
	/// </summary>
	public Tile GetRandomTileHasNormalBlockAndHasNoCarpteBlock()
	{
		Dictionary<int, List<Tile>> dictionary = new Dictionary<int, List<Tile>>();
		foreach (Tile value in tileDict.Values)
		{
			Block block = value.Block;
			Block nonKinematicBlock = value.NonKinematicBlock;
			if (!(block != null) || !(block is NormalBlock) || (nonKinematicBlock != null && nonKinematicBlock is CarpetBlock))
			{
				continue;
			}
			int color = block.Color;
			if (!dictionary.ContainsKey(color))
			{
				List<Tile> list = new List<Tile>();
				dictionary.Add(color, list);
				list.Add(value);
				continue;
			}
			List<Tile> list2 = dictionary[color];
			list2.Add(value);
		}
		List<Tile> list3 = null;
		int num = 0;
		foreach (List<Tile> value3 in dictionary.Values)
		{
			if (value3.Count > num)
			{
				list3 = value3;
				num = value3.Count;
			}
		}
		if (list3 != null && list3.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, list3.Count);
			Tile result = list3[index];
			return result;
		}
		return null;
	}

	/// <summary>
	/// Same as the carpet-excluding variant, and tiles in skipList are also left out. skipList must
	/// not be null here, because Contains is called on it directly.
	/// </summary>
	public Tile GetRandomTileHasNormalBlockAndHasNoCarpteBlockWithSkip(List<Tile> skipList)
	{
		Dictionary<int, List<Tile>> dictionary = new Dictionary<int, List<Tile>>();
		foreach (Tile value in tileDict.Values)
		{
			Block block = value.Block;
			Block nonKinematicBlock = value.NonKinematicBlock;
			if (skipList.Contains(value))
			{
				continue;
			}
			if (block != null && block is NormalBlock)
			{
				if (nonKinematicBlock != null && nonKinematicBlock is CarpetBlock)
				{
					continue;
				}
				int color = block.Color;
				if (!dictionary.ContainsKey(color))
				{
					List<Tile> list = new List<Tile>();
					dictionary.Add(color, list);
					list.Add(value);
				}
				else
				{
					List<Tile> list2 = dictionary[color];
					list2.Add(value);
				}
			}
		}
		List<Tile> list3 = null;
		int num = 0;
		foreach (List<Tile> value3 in dictionary.Values)
		{
			if (value3.Count > num)
			{
				list3 = value3;
				num = value3.Count;
			}
		}
		if (list3 != null && list3.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, list3.Count);
			Tile result = list3[index];
			return result;
		}
		return null;
	}

	/// <summary>
	/// Only mission colours count here, and tiles in skipList are left out; a null skipList means
	/// nothing is skipped. It returns null when no normal block has a mission colour.
	/// </summary>
	public Tile GetRandomTileHasNormalBlockWithMissionColorNSkip(HashSet<int> missionColorHashSet, List<Tile> skipList)
	{
		Dictionary<int, List<Tile>> dictionary = new Dictionary<int, List<Tile>>();
		foreach (Tile value in tileDict.Values)
		{
			Block block = value.Block;
			if (skipList != null && skipList.Contains(value))
			{
				continue;
			}
			if (block != null && block is NormalBlock && missionColorHashSet.Contains(block.Color))
			{
				int color = block.Color;
				if (!dictionary.ContainsKey(color))
				{
					List<Tile> list = new List<Tile>();
					dictionary.Add(color, list);
					list.Add(value);
				}
				else
				{
					List<Tile> list2 = dictionary[color];
					list2.Add(value);
				}
			}
		}
		List<Tile> list3 = null;
		int num = 0;
		foreach (List<Tile> value3 in dictionary.Values)
		{
			if (value3.Count > num)
			{
				list3 = value3;
				num = value3.Count;
			}
		}
		if (list3 != null)
		{
			int index = UnityEngine.Random.Range(0, list3.Count);
			Tile result = list3[index];
			return result;
		}
		return null;
	}

	/// <summary>
	/// The inverse filter: only normal blocks whose colour is not in missionColorHashSet are
	/// grouped.
	/// </summary>
	public Tile GetRandomTileHasNormalBlockWithNotMissionColor(HashSet<int> missionColorHashSet)
	{
		Dictionary<int, List<Tile>> dictionary = new Dictionary<int, List<Tile>>();
		foreach (Tile value in tileDict.Values)
		{
			Block block = value.Block;
			if (!(block != null) || !(block is NormalBlock) || missionColorHashSet.Contains(block.Color))
			{
				continue;
			}
			int color = block.Color;
			if (!dictionary.ContainsKey(color))
			{
				List<Tile> list = new List<Tile>();
				dictionary.Add(color, list);
				list.Add(value);
				continue;
			}
			List<Tile> list2 = dictionary[color];
			list2.Add(value);
		}
		List<Tile> list3 = null;
		int num = 0;
		foreach (List<Tile> value3 in dictionary.Values)
		{
			if (value3.Count > num)
			{
				list3 = value3;
				num = value3.Count;
			}
		}
		if (list3 != null)
		{
			int index = UnityEngine.Random.Range(0, list3.Count);
			Tile result = list3[index];
			return result;
		}
		return null;
	}

	/// <summary>
	/// Only normal blocks with no BlockAddon component are grouped, so blocks that carry an addon
	/// are never picked.
	/// </summary>
	public Tile GetRandomTileHasNormalBlockWithNoBlockAddon()
	{
		Dictionary<int, List<Tile>> dictionary = new Dictionary<int, List<Tile>>();
		foreach (Tile value in tileDict.Values)
		{
			Block block = value.Block;
			BlockAddon blockAddon = null;
			if (block != null)
			{
				blockAddon = block.GetComponent<BlockAddon>();
			}
			if (!(block != null) || !(block is NormalBlock) || !(blockAddon == null))
			{
				continue;
			}
			int color = block.Color;
			if (!dictionary.ContainsKey(color))
			{
				List<Tile> list = new List<Tile>();
				dictionary.Add(color, list);
				list.Add(value);
				continue;
			}
			List<Tile> list2 = dictionary[color];
			list2.Add(value);
		}
		List<Tile> list3 = null;
		int num = 0;
		foreach (List<Tile> value3 in dictionary.Values)
		{
			if (value3.Count > num)
			{
				list3 = value3;
				num = value3.Count;
			}
		}
		if (list3 != null)
		{
			int index = UnityEngine.Random.Range(0, list3.Count);
			Tile result = list3[index];
			return result;
		}
		return null;
	}

	/// <summary>
	/// Appends, without clearing, every top block that is a T or a subclass of T. It scans the grid
	/// from the top row down and left to right. Cells outside maxCoords, such as the edge ring, are
	/// not visited.
	/// </summary>
	public void GetBlockListTileHas<T>(ref List<T> list) where T : Block
	{
		Vector2 zero = Vector2.zero;
		int num = (int)maxCoords.x;
		int num2 = (int)maxCoords.y;
		for (int num3 = num2 - 1; num3 >= 0; num3--)
		{
			for (int i = 0; i < num; i++)
			{
				zero.x = i;
				zero.y = num3;
				Tile tile = tileDict[zero];
				Block block = tile.Block;
				if (block != null && block is T)
				{
					list.Add(block as T);
				}
			}
		}
	}

	/// <summary>
	/// Appends the tiles whose top block's GameObject name and colour both match rawBlockData, in
	/// the same top-down scan order.
	/// </summary>
	public void GetTileList(ref List<Tile> list, RawBlockData rawBlockData)
	{
		Vector2 zero = Vector2.zero;
		int num = (int)maxCoords.x;
		int num2 = (int)maxCoords.y;
		for (int num3 = num2 - 1; num3 >= 0; num3--)
		{
			for (int i = 0; i < num; i++)
			{
				zero.x = i;
				zero.y = num3;
				Tile tile = tileDict[zero];
				Block block = tile.Block;
				if (block != null && block.name == rawBlockData.Block && block.Color == rawBlockData.Color)
				{
					list.Add(tile);
				}
			}
		}
	}

	/// <summary>
	/// Matches on the exact runtime type, so subclasses of type are not included. This differs from
	/// the `is T` test in GetBlockListTileHas.
	/// </summary>
	public void GetTileList(ref List<Tile> list, Type type)
	{
		Vector2 zero = Vector2.zero;
		int num = (int)maxCoords.x;
		int num2 = (int)maxCoords.y;
		for (int num3 = num2 - 1; num3 >= 0; num3--)
		{
			for (int i = 0; i < num; i++)
			{
				zero.x = i;
				zero.y = num3;
				Tile tile = tileDict[zero];
				Block block = tile.Block;
				if (block != null && block.GetType() == type)
				{
					list.Add(tile);
				}
			}
		}
	}

	private void MakeFalseIsPlayingUIAnimationFlag()
	{
		isPlayingUIAnimation = false;
	}

	/// <summary>
	/// Keeps hasMergeblock set for 0.85 s. It is restarted by name on every qualifying merge, so a
	/// new merge extends the wait instead of stacking timers.
	/// </summary>
	private IEnumerator DelayBlockMergeAnimation()
	{
		yield return new WaitForSeconds(0.85f);
		hasMergeblock = false;
	}

	/// <summary>
	/// Same pattern for matches, with a 0.3 s window on hasMatchblock.
	/// </summary>
	private IEnumerator DelayBlockMatchAnimation()
	{
		yield return new WaitForSeconds(0.3f);
		hasMatchblock = false;
	}

	/// <summary>
	/// Animates a shuffle that ShuffleTiles has already applied in data. It disables tile colliders
	/// and sets the Shuffle state, then spins every shuffled container around the scene object
	/// named "ShufflePoint" for 1.5 s. After that it resets rotation and depth and sends each
	/// container home. A scene without "ShufflePoint" makes GameObject.Find return null and fail at
	/// the transform read.
	/// </summary>
	private IEnumerator ShuffleAnimationCoroutine(object obj)
	{
		yield return null;
		SetTilesColliderEnabled(enabled: false);
		blockMoveState = BlockMoveState.Shuffle;
		List<Tile> shuffleTileList = (List<Tile>)obj;
		Vector3 rotatePoint = GameObject.Find("ShufflePoint").transform.position;
		for (int i = 0; i < shuffleTileList.Count; i++)
		{
			Tile tile = shuffleTileList[i];
			// The containers are read from the tiles, so each one is the container that
			// ShuffleTiles just assigned to that tile, not the one it held before.
			BlockContainer kinematicBlockContainer = tile.kinematicBlockContainer;
			kinematicBlockContainer.MoveWorldToLegacy(rotatePoint, 1.5f);
			kinematicBlockContainer.RotateAround(rotatePoint, UnityEngine.Random.Range(-360, -720), 1.5f);
		}
		yield return new WaitForSeconds(1.5f);
		for (int j = 0; j < shuffleTileList.Count; j++)
		{
			Tile tile2 = shuffleTileList[j];
			BlockContainer kinematicBlockContainer2 = tile2.kinematicBlockContainer;
			kinematicBlockContainer2.transform.rotation = Quaternion.identity;
			kinematicBlockContainer2.ResetBlockDepth();
		}
		MoveMyShffledBlockContaiersToMe(shuffleTileList);
		yield return new WaitForSeconds(0.5f);
		// Colliders come back 0.5 s after the return move starts. The state returns to None here,
		// not in the move-finish handler.
		SetTilesColliderEnabled(enabled: true);
		blockMoveState = BlockMoveState.None;
	}

	/// <summary>
	/// Waits until no match, merge, decay, explosion or UI animation is running, then applies the
	/// turn's score and splash effects and starts a drop. Callers restart it by name, so each new
	/// busy event restarts the wait from the beginning.
	/// </summary>
	private IEnumerator WaitBlockAnimationCoroutine()
	{
		while (hasMatchblock || hasMergeblock || hasDecayBlock || hasExplosion || isPlayingUIAnimation)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.1f);
		bool hasSplashAffectBlock = false;
		// Runs once per turn after a match. Every NormalBlock with a score above 1 gets
		// DecreaseScore, while blocks already at 1 are left alone. Any decrease counts as a splash
		// effect for the check below.
		if (!decreaseBlockScore_TurnStart && decreaseBlockScore_HasMatch)
		{
			decreaseBlockScore_TurnStart = true;
			decreaseBlockScore_HasMatch = false;
			{
				foreach (Tile value in tileDict.Values)
				{
					Block block = value.Block;
					if (block != null && block is NormalBlock)
					{
						NormalBlock normalBlock = block as NormalBlock;
						if (normalBlock.Score > 1)
						{
							normalBlock.DecreaseScore();
							hasSplashAffectBlock = true;
						}
					}
				}
			}
		}
		// The match's splash tiles and the blast areas of merge-created blocks are applied here.
		// The merge list is cleared straight away, so each created block splashes only once.
		if (splashTileList != null)
		{
			for (int i = 0; i < splashTileList.Count; i++)
			{
				Block block2 = splashTileList[i].SplashAffectContainer();
				if (block2 != null)
				{
					hasSplashAffectBlock = true;
				}
			}
		}
		if (splashTileListWithBlockCreate.Count > 0)
		{
			for (int j = 0; j < splashTileListWithBlockCreate.Count; j++)
			{
				Block block3 = splashTileListWithBlockCreate[j].SplashAffectContainer();
				if (block3 != null)
				{
					hasSplashAffectBlock = true;
				}
			}
			splashTileListWithBlockCreate.Clear();
		}
		// When something was affected, the match splash list is emptied and the coroutine waits
		// briefly before the drop starts.
		if (hasSplashAffectBlock && splashTileList.Count > 0)
		{
			splashTileList.Clear();
			yield return new WaitForSeconds(0.01f);
		}
		yield return null;
		StartDropBlockContainer();
	}

	/// <summary>
	/// One drop pass. It rebuilds the neighbours for the current gravity, cleans up containers and
	/// collects empty tiles, then plans source-to-target pairs in dropDict. Finally it sends the
	/// containers frame by frame, making each emptied source the next target. The next pass comes
	/// from the move-finish notification while the state is Drop.
	/// </summary>
	private IEnumerator DropBlockContainerToEmptyTileCoroutine()
	{
		SetAroundTiles(GravityManager.gravity);
		SetLinkedTiles();
		if (GravityManager.IsGravityChanged)
		{
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TileManager_Wait_Gravity_Changed);
			// When gravity has changed, the coroutine announces it and waits 0.5 s before
			// planning, after the neighbours have already been rebuilt for the new direction.
			yield return new WaitForSeconds(0.5f);
		}
		SceneSingleton<BlockManager>.Instance.RemoveAloneBlockContainer();
		RemoveAbnormalBlockContainer();
		yield return null;
		bool edgeTileCanDrop = AddEmptyTilesToEmptyTileList();
		isBlockContainerMoveing = true;
		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("edgeTileCanDrop", edgeTileCanDrop);
		blockMoveState = BlockMoveState.Drop;
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.TileManager_Try_BlockDrop, userInfo);
		// Sorting upstream first means tiles below a handled tile come later in the list.
		// RemoveBottomTilesInEmptyList therefore only removes entries after index i, and the i--
		// adjustments stay correct.
		emptyTileList.Sort(SortEmptyTileList);
		for (int i = 0; i < emptyTileList.Count; i++)
		{
			Tile tile = emptyTileList[i];
			// A tile with no usable linked source, or one fed only by an edge tile, is removed
			// from the list and gets no pair in dropDict.
			Tile tile2 = tile.LinkedTopTileIsBlockStay;
			if (tile2 == null || tile2 is EdgeTile)
			{
				if (emptyTileList.Contains(tile))
				{
					emptyTileList.Remove(tile);
					i--;
				}
				continue;
			}
			// If no other tile already claims this source, the tile claims it. On success the
			// empty run beneath it is also removed, because those tiles will be refilled by the
			// chain reaction in the send loop.
			if (!dropDict.ContainsValue(tile2))
			{
				bool num = SetDropDirection(tile);
				if (emptyTileList.Contains(tile))
				{
					emptyTileList.Remove(tile);
					i--;
				}
				if (num)
				{
					RemoveBottomTilesInEmptyList(tile.bottomTile, ref emptyTileList);
				}
				continue;
			}
			// If the source is already claimed and is itself still waiting in emptyTileList, this
			// tile switches to its other upper diagonal. A source at topRight leads it to try
			// leftTop, and a source at leftTop leads it to try topRight.
			if (!emptyTileList.Contains(tile2))
			{
				continue;
			}
			if (tile2 == tile.topRightTile)
			{
				ModifyDropDirection(tile, tile.leftTopTile);
			}
			else if (tile2 == tile.leftTopTile)
			{
				ModifyDropDirection(tile, tile.topRightTile);
			}
		}
		// For each pair that drops straight down, the loop below walks up the column while tiles
		// hold blocks and removes their own pairs. Those containers are refilled by the send
		// loop's re-pairing instead of moving separately.
		List<Tile> bottomDropList = new List<Tile>();
		foreach (KeyValuePair<Tile, Tile> item in dropDict)
		{
			if (item.Key.BottomTile == item.Value)
			{
				bottomDropList.Add(item.Key);
			}
		}
		for (int j = 0; j < bottomDropList.Count; j++)
		{
			Tile tile3 = bottomDropList[j];
			Block block = tile3.Block;
			while (tile3 != null && block != null)
			{
				tile3 = tile3.TopTile;
				block = tile3.Block;
				if (dropDict.ContainsKey(tile3))
				{
					dropDict.Remove(tile3);
				}
			}
		}
		yield return null;
		if (dropDict.Count > 0)
		{
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.TileManager_BlockDrop_Start, userInfo);
			List<KeyValuePair<Tile, Tile>> dropList = new List<KeyValuePair<Tile, Tile>>();
			foreach (KeyValuePair<Tile, Tile> pair in dropDict)
			{
				if (pair.Key == pair.Value && pair.Key == null)
				{
					continue;
				}
				// Pairs whose target already holds a kinematic container are skipped. If none
				// remain, the pass reports TileManager_Nothing_Moved.
				if (pair.Value.kinematicBlockContainer == null)
				{
					dropList.Add(pair);
				}
			}
			blockMoveState = BlockMoveState.Drop;
			if (dropList.Count == 0)
			{
				blockMoveState = BlockMoveState.None;
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TileManager_Nothing_Moved);
			}
			else
			{
				// Each frame every pair is sent, and each pair's source, now emptied, becomes the
				// next target. For example, if (2,3) to (2,2) is sent, the next pair tries to fill
				// (2,3) from above. Pairs are removed when nothing can refill them, and the loop
				// ends when the list is empty.
				while (dropList.Count > 0)
				{
					for (int l = 0; l < dropList.Count; l++)
					{
						KeyValuePair<Tile, Tile> sendPair = dropList[l];
						Tile key = sendPair.Key;
						Tile value2 = sendPair.Value;
						key.SendCurrentBlockContainerTo(value2);
					}
					yield return null;
					for (int m = 0; m < dropList.Count; m++)
					{
						KeyValuePair<Tile, Tile> currentPair = dropList[m];
						Tile dropTile = currentPair.Key;
						Tile searchTile = dropTile.TopTile;
						Tile sourceTile = dropTile.TopTile;
						// A source tile that already has an incoming container does not need to be
						// refilled here.
						if (dropTile.commingBlockContainer != null)
						{
							dropList.RemoveAt(m);
							m--;
							continue;
						}
						// The search skips empty tiles and fixed pass-through blocks upward.
						// Reaching an edge tile, or a block whose container is still moving, ends
						// this chain.
						if (searchTile != null)
						{
							Block block2 = searchTile.Block;
							while (!(searchTile is EdgeTile) && !(searchTile is BlankTile) && (block2 == null || (block2.IsFixed && block2.IsPassOtherBlocks)))
							{
								searchTile = searchTile.TopTile;
								block2 = searchTile.Block;
							}
							if (searchTile is EdgeTile || searchTile == null)
							{
								dropList.RemoveAt(m);
								m--;
								continue;
							}
							if (block2 != null && block2.blockContainer != null && block2.blockContainer.isMoving)
							{
								dropList.RemoveAt(m);
								m--;
								continue;
							}
						}
						for (; sourceTile is PassTile; sourceTile = sourceTile.TopTile)
						{
						}
						// The refill source is chosen in priority order. First the tile straight
						// above, skipping pass tiles, if it is droppable or exploding. Next the
						// upper-right diagonal, if it is the right neighbour of that tile,
						// droppable, and nothing below it is dropping, or an exploding right-hand
						// tile. Then the same tests on the left side. If none of these applies,
						// the pair is removed.
						if (sourceTile.HasDropableBlockContainer && sourceTile.IsBlockStay)
						{
							KeyValuePair<Tile, Tile> dropPair = new KeyValuePair<Tile, Tile>(sourceTile, dropTile);
							dropList[m] = dropPair;
						}
						else if (sourceTile.kinematicBlockContainer != null && sourceTile.kinematicBlockContainer.HasPlayingExplosiveBlock)
						{
							KeyValuePair<Tile, Tile> dropPair = new KeyValuePair<Tile, Tile>(sourceTile, dropTile);
							dropList[m] = dropPair;
						}
						else if (sourceTile.rightTile == dropTile.topRightTile && dropTile.topRightTile.IsBlockStay && dropTile.topRightTile.HasDropableBlockContainer && !dropTile.topRightTile.HasDroppingBlockInBottomTiles)
						{
							KeyValuePair<Tile, Tile> dropPair = new KeyValuePair<Tile, Tile>(dropTile.topRightTile, dropTile);
							dropList[m] = dropPair;
						}
						else if (sourceTile.rightTile.kinematicBlockContainer != null && sourceTile.rightTile.kinematicBlockContainer.HasPlayingExplosiveBlock)
						{
							KeyValuePair<Tile, Tile> dropPair = new KeyValuePair<Tile, Tile>(sourceTile.rightTile, dropTile);
							dropList[m] = dropPair;
						}
						else if (sourceTile.leftTile == dropTile.leftTopTile && dropTile.leftTopTile.IsBlockStay && dropTile.leftTopTile.HasDropableBlockContainer && !dropTile.leftTopTile.HasDroppingBlockInBottomTiles)
						{
							KeyValuePair<Tile, Tile> dropPair = new KeyValuePair<Tile, Tile>(dropTile.leftTopTile, dropTile);
							dropList[m] = dropPair;
						}
						else if (sourceTile.leftTile.kinematicBlockContainer == null || !sourceTile.leftTile.kinematicBlockContainer.HasPlayingExplosiveBlock)
						{
							dropList.RemoveAt(m);
							m--;
						}
						else
						{
							KeyValuePair<Tile, Tile> dropPair = new KeyValuePair<Tile, Tile>(sourceTile.leftTile, dropTile);
							dropList[m] = dropPair;
						}
					}
				}
			}
		}
		else if (edgeTileCanDrop)
		{
			// No pairs were planned, but an edge tile can feed an empty tile. The pass still
			// reports TileManager_BlockDrop_Start, with the state set to Drop.
			blockMoveState = BlockMoveState.Drop;
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TileManager_BlockDrop_Start);
		}
		else
		{
			blockMoveState = BlockMoveState.None;
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TileManager_Nothing_Moved);
		}
		// The plan is cleared when the coroutine ends as well as when it starts, so an interrupted
		// or finished pass leaves no stale pairs.
		dropDict.Clear();
		modifiedDropDirectionTileHashSet.Clear();
	}

	/// <summary>
	/// Turns explosive blocks on swamp tiles into new blocks in two passes one second apart. The
	/// first pass plays the swamp animation. The second removes and destroys each top
	/// ExplosiveBlock and creates a replacement from the tile's swamp data, or a normal block when
	/// that data is null. TileManager_Swamp_Finish is posted one second later.
	/// </summary>
	private IEnumerator SwampProcess()
	{
		for (int j = 0; j < swampTileList.Count; j++)
		{
			Tile tile = swampTileList[j];
			Block block = tile.Block;
			if (block != null && block is ExplosiveBlock)
			{
				tile.kinematicBlockContainer.PlaySwampAnimation();
			}
		}
		yield return new WaitForSeconds(1f);
		for (int j = 0; j < swampTileList.Count; j++)
		{
			Tile tile = swampTileList[j];
			Block block = tile.Block;
			if (block != null && block is ExplosiveBlock)
			{
				tile.kinematicBlockContainer.RemoveBlock(block);
				GameObjectPool.Destroy(block.gameObject);
				RawBlockData swampBlockData = tile.GetSwampBlockData();
				if (swampBlockData != null)
				{
					SceneSingleton<BlockManager>.Instance.CreateBlockOnTile(tile, swampBlockData);
				}
				else
				{
					Block block2 = SceneSingleton<BlockManager>.Instance.CreateNormalBlock();
					tile.kinematicBlockContainer.AddBlockToTop(block2);
				}
				Block block3 = tile.Block;
				// Resets the rotation of every block in the tile's stack, walking down through
				// UnderneathBlock, so none keeps the rotation from the animation.
				while (block3 != null)
				{
					block3.transform.localRotation = Quaternion.identity;
					block3 = block3.UnderneathBlock;
				}
			}
		}
		yield return new WaitForSeconds(1f);
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TileManager_Swamp_Finish);
	}

	/// <summary>
	/// Plays the collect animation and, half a second later, announces each collected block with
	/// its name, colour and tile before removing and destroying it. One second after that it starts
	/// a drop directly, without the animation wait.
	/// </summary>
	private IEnumerator CollectProcess()
	{
		for (int j = 0; j < collectTileList.Count; j++)
		{
			Tile tile = collectTileList[j];
			if (tile.IsCollectBlock())
			{
				Block block = tile.Block;
				if (block != null)
				{
					tile.kinematicBlockContainer.PlayCollectAnimation();
				}
			}
		}
		yield return new WaitForSeconds(0.5f);
		for (int j = 0; j < collectTileList.Count; j++)
		{
			Tile tile = collectTileList[j];
			Block block = tile.Block;
			if (tile.IsCollectBlock())
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("block", block);
				dictionary.Add("blockName", block.name);
				dictionary.Add("blockColor", block.Color);
				dictionary.Add("tile", tile);
				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.TileManager_Collect_Block, dictionary);
				tile.kinematicBlockContainer.RemoveBlock(block);
				GameObjectPool.Destroy(block.gameObject);
			}
		}
		yield return new WaitForSeconds(1f);
		StartDropBlockContainer();
	}

	/// <summary>
	/// Ignored once the game state is GameSuccess or GameFail. Otherwise it restarts the animation
	/// wait, which starts the drop when that wait ends.
	/// </summary>
	private void StartDropBlockContainer(Notification notification)
	{
		if (SceneSingleton<GameManager>.Instance.newState == GameManager.GameState.GameSuccess || SceneSingleton<GameManager>.Instance.newState == GameManager.GameState.GameFail)
		{
			return;
		}
		StopCoroutine("WaitBlockAnimationCoroutine");
		StartCoroutine("WaitBlockAnimationCoroutine");
	}

	private void On_AimingManager_ExplosionEnd(Notification notification)
	{
		hasExplosion = false;
	}

	private void On_AimingManager_Decay_End(Notification notification)
	{
		hasDecayBlock = false;
	}

	/// <summary>
	/// When a CarpetBlock is placed on top of a container standing on a tile, every existing tile
	/// in the block's increase-score area around that tile gets SplashAffectContainer straight
	/// away.
	/// </summary>
	private void On_BlockContainer_Block_AddToTop(Notification notification)
	{
		Block block = (Block)notification.userInfo["block"];
		BlockContainer blockContainer = (BlockContainer)notification.userInfo["blockContainer"];
		Tile originTile = blockContainer.originTile;
		if (originTile != null && block is CarpetBlock)
		{
			ExplosiveBlock explosiveBlock = block as ExplosiveBlock;
			List<Vector2> increaseScoreArea = explosiveBlock.GetIncreaseScoreArea(originTile, originTile);
			for (int i = 0; i < increaseScoreArea.Count; i++)
			{
				Vector2 key = increaseScoreArea[i];
				if (tileDict.ContainsKey(key))
				{
					Tile tile = tileDict[key];
					tile.SplashAffectContainer();
				}
			}
		}
	}

	/// <summary>
	/// Receives the end of every container move. A switch or switch back posts its finish message.
	/// A drop starts another pass unless an edge tile is still creating a block for the empty tile
	/// directly below it. Every other state, including None, also starts a drop.
	/// </summary>
	private void On_BlockManager_BlockContainer_Move_Finish(Notification notification)
	{
		isBlockContainerMoveing = false;
		if (blockMoveState == BlockMoveState.Switch)
		{
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TileManager_Switch_Finish);
		}
		else if (blockMoveState == BlockMoveState.SwitchBack)
		{
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TileManager_SwitchBack_Finish);
		}
		else if (blockMoveState == BlockMoveState.Drop)
		{
			for (int i = 0; i < edgeTileList.Count; i++)
			{
				EdgeTile edgeTile = edgeTileList[i] as EdgeTile;
				Tile bottomTile = edgeTile.BottomTile;
				if (edgeTile.blockCreateCoroutineRunning && bottomTile != null && bottomTile.TopTile == edgeTile && bottomTile.IsBlockStay && bottomTile.kinematicBlockContainer == null && bottomTile.commingBlockContainer == null)
				{
					// Returning here leaves blockMoveState as Drop. The next move-finish
					// notification then runs this same check again.
					return;
				}
			}
			StartDropBlockContainer();
		}
		else
		{
			StartDropBlockContainer();
		}
		blockMoveState = BlockMoveState.None;
	}

	/// <summary>
	/// Records the splash area of a carpet or bomb block created by a merge, but only when the
	/// match had no decay data. Most blocks use their increase-score area. An M4BombBlock uses a
	/// fixed line instead: vertical for "v", horizontal for "h", and a random choice for any other
	/// direction.
	/// </summary>
	private void On_BlockManager_Block_Created_With_Merge(Notification notification)
	{
		MergeData mergeData = (MergeData)notification.userInfo["mergeData"];
		Tile tile = (Tile)notification.userInfo["tile"];
		Block block = (Block)notification.userInfo["block"];
		int num = (int)notification.userInfo["decayDataCount"];
		if (num <= 0 && (block is CarpetBlock || block is BombBlock))
		{
			ExplosiveBlock explosiveBlock = block as ExplosiveBlock;
			List<Vector2> list = explosiveBlock.GetIncreaseScoreArea(tile, tile);
			if (block is M4BombBlock)
			{
				Vector2[] staticExplosionCoordinates = null;
				if (mergeData.dir == "v")
				{
					staticExplosionCoordinates = ExplosiveBlock.verticalExplosiveArea;
				}
				else if (mergeData.dir == "h")
				{
					staticExplosionCoordinates = ExplosiveBlock.horizontalExplosiveArea;
				}
				else
				{
					int num2 = UnityEngine.Random.Range(0, 2);
					staticExplosionCoordinates = ((num2 == 0) ? ExplosiveBlock.horizontalExplosiveArea : ExplosiveBlock.verticalExplosiveArea);
				}
				list = ExplosiveBlock.GetStaticExplosiveArea(tile, staticExplosionCoordinates);
			}
			for (int i = 0; i < list.Count; i++)
			{
				Vector2 key = list[i];
				if (tileDict.ContainsKey(key))
				{
					Tile item = tileDict[key];
					splashTileListWithBlockCreate.Add(item);
				}
			}
		}
	}

	/// <summary>
	/// Passes the end of the shuffle move on as TileManager_Shuffle_Finish.
	/// </summary>
	private void On_BlockManager_ShuffleMove_Finish(Notification notification)
	{
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.TileManager_Shuffle_Finish);
	}

	/// <summary>
	/// Decay holds the drop until AimingManager_Decay_End clears the flag.
	/// </summary>
	private void On_DecayActor_Decay_Start(Notification notification)
	{
		hasDecayBlock = true;
		StopCoroutine("WaitBlockAnimationCoroutine");
		StartCoroutine("WaitBlockAnimationCoroutine");
	}

	private void On_Debug_DropBlock(Notification notification)
	{
		StartDropBlockContainer();
	}

	/// <summary>
	/// An explosion holds the drop until AimingManager_ExplosionEnd clears the flag.
	/// </summary>
	private void On_ExplosionActor_Enabled(Notification notification)
	{
		hasExplosion = true;
		StopCoroutine("WaitBlockAnimationCoroutine");
		StartCoroutine("WaitBlockAnimationCoroutine");
	}

	/// <summary>
	/// Removes each consumed block and posts TileManager_MagicPot_Consume with the block and pot
	/// positions captured before removal. It clears the tile's container when RemoveBlock returns
	/// 0. The last tile in the list is kept for the pot's move.
	/// </summary>
	private void On_EventBlockManager_MagicPotBlock_Consume(Notification notification)
	{
		MagicPotBlock magicPotBlock = (MagicPotBlock)notification.userInfo["magicPotBlock"];
		List<Tile> list = (List<Tile>)notification.userInfo["consumeTileList"];
		Tile tile = null;
		for (int i = 0; i < list.Count; i++)
		{
			Tile tile2 = list[i];
			BlockContainer kinematicBlockContainer = tile2.kinematicBlockContainer;
			Block block = tile2.Block;
			Dictionary<string, object> userInfo = new Dictionary<string, object>();
			userInfo.Add("tile", tile2);
			userInfo.Add("block", block);
			userInfo.Add("magicPotBlock", magicPotBlock);
			userInfo.Add("blockPosition", block.transform.position);
			userInfo.Add("magicPotBlockPosition", magicPotBlock.transform.position);
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TileManager_MagicPot_Consume, userInfo);
			int num = tile2.kinematicBlockContainer.RemoveBlock(block);
			if (num == 0)
			{
				tile2.RemoveBlockContainer(tile2.kinematicBlockContainer);
			}
			block.Destroy();
			kinematicBlockContainer.isMoving = false;
			kinematicBlockContainer.CheckAndDestroy();
			tile = tile2;
		}
		// When the pot has consumed two names, it moves to the last consumed tile. If that tile
		// has no container, the pot's whole container moves there without animation. Otherwise the
		// pot block is stacked on top of the tile's container and removed from its old one.
		if (magicPotBlock.consumeBlockNameList.Count == 2)
		{
			BlockContainer blockContainer = magicPotBlock.blockContainer;
			Tile originTile = blockContainer.originTile;
			originTile.kinematicBlockContainer = null;
			if (tile.kinematicBlockContainer == null)
			{
				tile.kinematicBlockContainer = blockContainer;
				blockContainer.originTile = tile;
				originTile.kinematicBlockContainer = null;
				blockContainer.transform.localPosition = tile.transform.localPosition;
			}
			else
			{
				tile.kinematicBlockContainer.AddBlockToTop(magicPotBlock);
				blockContainer.RemoveBlock(magicPotBlock);
				blockContainer.CheckAndDestroy();
				originTile.kinematicBlockContainer = null;
			}
		}
	}

	private void On_EventBlockManager_MagicPotBlock_Consume_Finish(Notification notification)
	{
		StartDropBlockContainer();
	}

	/// <summary>
	/// Moves containers one step along the tile list, with the last wrapping to the first. For list
	/// [A, B, C], A's container goes to B, B's to C and C's to A. All containers are detached into
	/// the dictionary before any are assigned, so no tile is overwritten before its own container
	/// has left.
	/// </summary>
	private void On_EventBlockManager_RotaryBlock_Rotate(Notification notification)
	{
		RotaryBlock rotaryBlock = (RotaryBlock)notification.userInfo["rotaryBlock"];
		List<Tile> list = (List<Tile>)notification.userInfo["tileList"];
		Dictionary<BlockContainer, Tile> dictionary = new Dictionary<BlockContainer, Tile>();
		for (int i = 0; i < list.Count; i++)
		{
			// A tile without a container adds nothing. For example, if B is empty, A's container
			// still moves to B and C ends up empty.
			int num = i + 1;
			if (num == list.Count)
			{
				num = 0;
			}
			Tile tile = list[i];
			Tile tile2 = list[num];
			if (tile.kinematicBlockContainer != null)
			{
				dictionary.Add(tile.kinematicBlockContainer, list[num]);
				tile.kinematicBlockContainer = null;
			}
		}
		foreach (KeyValuePair<BlockContainer, Tile> item in dictionary)
		{
			BlockContainer key = item.Key;
			Tile value = item.Value;
			value.kinematicBlockContainer = key;
			key.originTile = value;
			key.MoveToOriginTile(0.5f);
		}
	}

	/// <summary>
	/// Re-arms the once-per-turn score decrease after bomb aiming ends.
	/// </summary>
	private void On_GameManager_BombBlockAiming_End(Notification notification)
	{
		decreaseBlockScore_TurnStart = false;
	}

	private void On_Switch_Tile(Notification notification)
	{
		Tile tileA = (Tile)notification.userInfo["touchTile"];
		Tile tileB = (Tile)notification.userInfo["switchTile"];
		SwitchTilesBlockContainer(tileA, tileB);
	}

	/// <summary>
	/// Handles match results. It stores the splash list even when nothing matched, then returns. A
	/// player switch (touch and switch tiles both present) starts a new turn. The busy flags are
	/// set from the counts, the switched pair is forgotten so no switch back happens, and the
	/// animation wait is restarted.
	/// </summary>
	private void On_MatchMaker_HasMatching(Notification notification)
	{
		int num = (int)notification.userInfo["matchTileCount"];
		int num2 = (int)notification.userInfo["mergeDataCount"];
		int num3 = (int)notification.userInfo["decayDataCount"];
		bool flag = (bool)notification.userInfo["nothingMatched"];
		int num4 = (int)notification.userInfo["switchMatchCount"];
		int num5 = (int)notification.userInfo["bombBlockTileCount"];
		int num6 = (int)notification.userInfo["playingExplosiveBlockCount"];
		Tile tile = (Tile)notification.userInfo["touchTile"];
		Tile tile2 = (Tile)notification.userInfo["switchTile"];
		splashTileList = (List<Tile>)notification.userInfo["splashTileList"];
		if (flag)
		{
			return;
		}
		if (tile != null && tile2 != null)
		{
			decreaseBlockScore_TurnStart = false;
			shuffleCountInOneTurn = 0;
		}
		decreaseBlockScore_HasMatch = true;
		if (num2 > 0)
		{
			List<MergeData> list = (List<MergeData>)notification.userInfo["mergeDataList"];
			for (int i = 0; i < list.Count; i++)
			{
				MergeData mergeData = list[i];
				// A merge sets the merge flag unless it is a Linear3 merge with a colour below 10.
				// The first qualifying merge is enough to start the 0.85 s hold.
				if (mergeData.type != MergeData.Type.Linear3 || mergeData.color >= 10)
				{
					hasMergeblock = true;
					StopCoroutine("DelayBlockMergeAnimation");
					StartCoroutine("DelayBlockMergeAnimation");
					break;
				}
			}
		}
		if (num3 > 0)
		{
			hasDecayBlock = true;
		}
		if (num > 0)
		{
			hasMatchblock = true;
			StopCoroutine("DelayBlockMatchAnimation");
			StartCoroutine("DelayBlockMatchAnimation");
		}
		switchedTileA = null;
		switchedTileB = null;
		StopCoroutine("WaitBlockAnimationCoroutine");
		StartCoroutine("WaitBlockAnimationCoroutine");
	}

	/// <summary>
	/// Only InGame_AddBlockCount is handled here. When its item data exists, every tile whose
	/// colour BlockManager reports as mission-only gets SplashAffectContainer, and
	/// ItemManager_Item_Use_Finish is sent. Other item types are handled by
	/// On_InGame_Item_Use_Animation_End.
	/// </summary>
	private void On_InGame_Item_Use(Notification notification)
	{
		RawBlockData rawBlockData = (RawBlockData)notification.userInfo["rawBlockData"];
		EItemUID eItemUID = (EItemUID)notification.userInfo["itemType"];
		if (eItemUID == EItemUID.InGame_AddBlockCount)
		{
			ItemMetaData itemData = Singleton<GameDataManager>.Instance.GetItemData(eItemUID);
			if (itemData != null)
			{
				Dictionary<Vector2, Tile> dictionary = SceneSingleton<TileManager>.Instance.tileDict;
				foreach (Tile value in dictionary.Values)
				{
					if (SceneSingleton<BlockManager>.Instance.IsMissionOnlyColor(value.Color))
					{
						value.SplashAffectContainer();
					}
				}
				Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
				dictionary2.Add("itemType", eItemUID);
				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.ItemManager_Item_Use_Finish, dictionary2);
			}
		}
	}

	/// <summary>
	/// RemoveOneBlock hits the touched tile, and RemoveOneColor hits every tile that has the
	/// touched tile's colour. ItemManager_Item_Use_Finish is sent for every item type, including
	/// ones not handled here.
	/// </summary>
	private void On_InGame_Item_Use_Animation_End(Notification notification)
	{
		Tile tile = (Tile)notification.userInfo["touchTile"];
		EItemUID eItemUID = (EItemUID)notification.userInfo["itemType"];
		if (eItemUID == EItemUID.InGame_RemoveOneBlock)
		{
			tile.HitBlockContainer();
		}
		else if (eItemUID == EItemUID.InGame_RemoveOneColor)
		{
			int color = tile.Color;
			foreach (Tile value in tileDict.Values)
			{
				if (value.Color == color)
				{
					value.HitBlockContainer();
				}
			}
		}
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("itemType", eItemUID);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.ItemManager_Item_Use_Finish, dictionary);
	}

	private void On_Item_Block_Activate(Notification notification)
	{
		Tile tile = (Tile)notification.userInfo["touchTile"];
		Tile tile2 = (Tile)notification.userInfo["switchTile"];
		// If an item block involves either switched tile, the stored pair is forgotten so that
		// SwitchBackTilesBlockContainer is not run against them.
		if (tile == switchedTileA || tile == switchedTileB || tile2 == switchedTileA || tile2 == switchedTileB)
		{
			switchedTileA = null;
			switchedTileB = null;
		}
	}

	private void On_Item_Use_Finish(Notification notification)
	{
		EItemUID eItemUID = (EItemUID)notification.userInfo["itemType"];
		// Item ids 101 to 104, except InGame_Shuffle, start a drop directly. Id 100 is also
		// excluded, because the check requires the id to be greater than 100, and id 105 is
		// excluded as well.
		if ((int)eItemUID > 99 && (int)eItemUID < 105 && eItemUID != EItemUID.InGame_Shuffle)
		{
			StartDropBlockContainer();
		}
	}

	private void On_PopupWindowCreated(Notification notification)
	{
		SetTilesColliderEnabled(enabled: false);
	}

	private void On_PopupWindowClosed(Notification notification)
	{
		SetTilesColliderEnabled(enabled: true);
	}

	private void On_UIManager_Animation_Start(Notification notification)
	{
		isPlayingUIAnimation = true;
		StopCoroutine("WaitBlockAnimationCoroutine");
		StartCoroutine("WaitBlockAnimationCoroutine");
	}

	private void On_UIManager_Animation_End(Notification notification)
	{
		isPlayingUIAnimation = false;
	}

	/// <summary>
	/// A finished block-throw effect starts a drop only while the game is in the CharacterSkill
	/// state.
	/// </summary>
	private void On_UIManager_UIBlockThrowEffect_Move_End(Notification notification)
	{
		if (SceneSingleton<GameManager>.Instance.newState == GameManager.GameState.CharacterSkill)
		{
			StartDropBlockContainer();
		}
	}
}
