/*
 * Spawns and places the board's blocks and block containers, and keeps the bookkeeping around
 * them. Awake uses reflection to index each public Block-typed prefab field into static
 * dictionaries keyed by type, type name and prefab object. Every creation path goes through those
 * lookups and through GameObjectPool. SetRawData builds the starting board from map data in a
 * fixed order, links union blocks, reshuffles randomly rolled colors so the opening board holds no
 * ready match, and counts limited blocks. The remaining methods are notification handlers that
 * create, merge, replace or remove blocks, posting a finish message when a tracking list of
 * moving, shuffling or merge-animating objects drains to empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Reflection;

/// <summary>
/// Other code reaches the single scene instance through
/// SceneSingleton&lt;BlockManager&gt;.Instance, as BombBlockAssemblyCoroutine does further down.
/// </summary>
public class BlockManager : SceneSingleton<BlockManager>
{
	/// <summary>
	/// Template for every container; each container factory below takes a pooled copy through
	/// GameObjectPool.Instantiate.
	/// </summary>
	public BlockContainer blockContainerPrefab;
	/// <summary>
	/// Every public field whose value is a Block subclass is registered by CreateBlockPrefabDict,
	/// so map data and notifications can create that block by its class name. A field left
	/// unassigned is skipped. Two fields holding prefabs of the same class would make
	/// Dictionary.Add throw in Awake.
	/// </summary>
	public NormalBlock normalBlockPrefab;
	public DoubleBlock doubleBlockPrefab;
	/// <summary>
	/// Registered like the others even without the Prefab suffix, because registration goes by the
	/// value's type, not by the field name.
	/// </summary>
	public SwitchColorBlock switchColorBlock;
	public CollectBlock collectBlockPrefab;
	public BombBlock bombBlockPrefab;
	public M4BombBlock m4BombBlockPrefab;
	public M5BombBlock m5BombBlockPrefab;
	public M6BombBlock m6BombBlockPrefab;
	public ClearBombBlock clearBombBlockPrefab;
	public PointBombBlock pointBombPrefab;
	public SmallCrossBombBlock smallCrossBombPrefab;
	public HorizontalBombBlock horizontalBombPrefab;
	public VerticalBombBlock verticalBombPrefab;
	public CrossBombBlock crossBombPrefab;
	public DiagonalBombBlock diagonalBombPrefab;
	public SixHorizontalBombBlock sixHorizontalBombBlockPrefab;
	public SixVerticalBombBlock sixVerticalBombBlockPrefab;
	public CheckBombBlock checkBombBlockPrefab;
	public AllSidesBombBlock allSidesBombPrefab;
	public HomingBombBlock homingBombBlockPrefab;
	public BombBlockGlowEffect bombBlockGlowEffectPrefab;
	public BombBlockFrontGlowEffect bombBlockFrontGlowEffectPrefab;
	public DwarfBlock dwarfBlockPrefab;
	public MirrorBlock mirrorBlockPrefab;
	public MonsterBlock monsterBlockPrefab;
	public MonsterShieldBlock monsterShieldBlockPrefab;
	public SteelBlock steelBlockPrefab;
	public BalloonBlock ballonBlockPrefab;
	public RockBlock rockBlockPrefab;
	public TrapBlock trapBlockPrefab;
	public FlowerBlock flowerBlockPrefab;
	public FlowerAdvBlock flowerAdvBlockPrefab;
	public BushBlock bushBlockPrefab;
	public FixedBushBlock fixedBushBlockPrefab;
	public BarrelBlock barrelBlockPrefab;
	public GargoyleBlock gargoyleBlockPrefab;
	public TokenBlock tokenBlockPrefab;
	public DecayBlock decayBlockPrefab;
	public CrossComboBlock crossComboBlockPrefab;
	public BigComboBlock bigComboBlockPrefab;
	public BigCrossComboBlock bigCrossComboBlockPrefab;
	public HorizontalCarpetBlock horizontalCarpetBlockPrefab;
	public VerticalCarpetBlock verticalCarpetBlockPrefab;
	public CrossCarpetBlock crossCarpetBlockPrefab;
	public DiagonalCarpetBlock diagonalCarpetBlockPrefab;
	public AllSidesCarpetBlock allSidesCarpetBlockPrefab;
	public MatchClearCarpetBlock matchClearCarpetBlockPrefab;
	public AllClearCarpetBlock allClearCarpetBlockPrefab;
	public DummyBlock dummyBlockPrefab;
	public MagicPotBlock magicPotBlockPrefab;
	public MatchPotBlock matchPotBlockPrefab;
	public RotaryBlock rotaryBlockPrefab;
	public SpiderBlock spiderBlockPrefab;
	public EggOneBlock eggOneBlockPrefab;
	public EggTwoBlock eggTwoBlockPrefab;
	public EggThreeBlock eggThreeBlockPrefab;
	public BirdBlock birdBlockPrefab;
	public TimerMatchBlock timerMatchBlockPrefab;
	public TimerSplashBlock timerSplashBlockPrefab;
	public UnionMasterBlock unionMasterBlockPrefab;
	public UnionSlaveBlock unionSlaveBlockPrefab;
	/// <summary>
	/// Not a Block, so it is not registered by type; the blockAddon skill instantiates it straight
	/// from the pool and ties it to a tile's block.
	/// </summary>
	public BlockAddon blockAddonPrefab;
	public ParachuteItemBlock parachuteItemBlockPrefab;
	/// <summary>
	/// Parent for new containers and for blocks not yet in a container; loose blocks are parked
	/// under it at y -2000 so they stay out of view until placed.
	/// </summary>
	public GameObject blockParent;

	// 블럭 프리팹 딕셔너리
	static Dictionary<Type, GameObject> blockPrefabDict;
	/// <summary>
	/// Keyed by Type.ToString(), the same string used by map BlockData, RawBlockData.Block and the
	/// typeof(...).ToString() calls in the magic pot handler, so names in data must match the class
	/// name exactly.
	/// </summary>
	static Dictionary<string, GameObject> blockPrefabDictByName;
	/// <summary>
	/// These lookups are static, so each Awake replaces them and the static sprite-name helpers can
	/// read them without an instance; they still need some instance's Awake to have run.
	/// </summary>
	static Dictionary<Type, Block> blockPrefabComponentDict;
	static Dictionary<GameObject, Block> blockPrefabComponentDictByGameObject;
	static Dictionary<string, Block> blockPrefabComponentDictByName;
	/// <summary>
	/// Reverse lookup from prefab object to its class; CreateBlock(GameObject) indexes it directly,
	/// so only registered prefabs may be passed there.
	/// </summary>
	static Dictionary<GameObject, Type> blockPrefabTypeDict;

	/// <summary>
	/// Preview of the bomb an assembly will produce, shown at the aiming block and hidden in Awake
	/// and whenever aiming ends or is cancelled.
	/// </summary>
	public UISprite assemblyBombBlockDisplaySprite;

	// Magic Pot Block
	public List<MagicPotBlock> magicPotBlockList = new List<MagicPotBlock>();
	/// <summary>
	/// Linear scan over createdBlockList that tests the type only, so it does not check whether the
	/// pot is active or on a tile; magicPotBlockList is not consulted.
	/// </summary>
	public bool HasMagicPotBlock
	{
		get
		{
			for(int i=0; i<createdBlockList.Count; ++i)
			{
				Block block = createdBlockList[i];
				if(block is MagicPotBlock)
				{
					return true;
				}
			}
			return false;
		}
	}

    /// <summary>
    /// Cached in Awake; CreateNormalBlock reads missionComplete and WickedPartyBoom writes
    /// wickedFinished through it.
    /// </summary>
    GameManager gameManager;
    /// <summary>
    /// Set by the MissionManager notifications; missionData decides which colors enter
    /// missionColorHashSet and missionOnlyColorList.
    /// </summary>
    MissionData missionData;
    EnemyData enemyData;
    MissionMatchData missionMatchData;

	/// <summary>
	/// Blocks waiting to be handed out by CreateBlock() before a new normal block is made. They are
	/// taken from index 0, so the combo handler's Insert(0) puts its blocks first and the limit
	/// logic's Add puts its block last.
	/// </summary>
	public List<Block> blockPool = new List<Block>();
	/// <summary>
	/// Every container taken from the pool; the Contains checks keep a reused pooled instance from
	/// being listed twice. RemoveAloneBlockContainer walks this list.
	/// </summary>
	public List<BlockContainer> createdBlockContainerList = new List<BlockContainer>();

	/// <summary>
	/// Containers currently moving. BlockContainer_Move and Switch_Tile add to it and arrivals
	/// remove from it. Move_Start goes out when the list turns non-empty, and
	/// CheckBlockMoveFinishCoroutine posts Move_Finish once it is empty again.
	/// </summary>
	public List<BlockContainer> moveBlockContainerList = new List<BlockContainer>();
	/// <summary>
	/// Normal-block containers moved by a shuffle; ShuffleMove_Finish is posted when the last of
	/// them reports its simple move finished.
	/// </summary>
	public List<BlockContainer> shuffleMoveBlockContainerList = new List<BlockContainer>();
	/// <summary>
	/// Blocks created by merges whose creation animation has not finished. BlockMerge_Start is sent
	/// when the first one is added, and BlockMerge_Fihish is posted when OnBlockMergeFinish empties
	/// the list.
	/// </summary>
	public List<Block> animationWaitBlockList = new List<Block>();

	/// <summary>
	/// Taken from the map by SetRawData. CreateBlock() picks the first entry whose IsLimited is
	/// false, and the per-turn and per-wave counters on every entry are reset by the state and
	/// match handlers.
	/// </summary>
	public List<BlockLimitData> blockLimitDataList = new List<BlockLimitData>();
	/// <summary>
	/// Same entries indexed by Key and looked up with BlockLimitData.GetKey; a block is counted
	/// only if its color equals the entry's color.
	/// </summary>
	public Dictionary<string, BlockLimitData> blockLimitDataDict = new Dictionary<string, BlockLimitData>();
	
	/// <summary>
	/// Reset to false each time the game state changes to Input.
	/// </summary>
	public bool blockScoreDecreased = false;
	/// <summary>
	/// Exclusive upper bound for Random.Range, so the default 6 gives colors 0 to 5. SetRawData
	/// replaces it with the map's colorCount before any map block is colored.
	/// </summary>
	public int maxBlockColorCount = 6;
	/// <summary>
	/// Counts the full re-rolls made by ChangeColorToMakeNothingMatch. Once it reaches 30 the
	/// method stops re-rolling, which bounds its recursion.
	/// </summary>
	public int changeColorToMakeNothingMatchCount = 0;

	/// <summary>
	/// Set by the tutorial notification. The first skill creation that uses it sets it back to
	/// null, so only one created block goes to that tile and the rest go to random tiles.
	/// </summary>
	Tile forceTargetedTile = null;	// 스킬이 발동되는 경우 특정 위치에만 블럭이 생성되도록 한다.
	/// <summary>
	/// Stored from MissionData_Created; "monster" and "collect" select how mission colors are
	/// gathered.
	/// </summary>
	string missionType = string.Empty;

	/// <summary>
	/// Filled together with missionOnlyColorList and passed to TileManager queries that pick tiles
	/// by mission color.
	/// </summary>
	public HashSet<int> missionColorHashSet = new HashSet<int>();	// Set for color of mission as none duplication
	/// <summary>
	/// May hold duplicates and -1 entries; GetRandomMissionOnlyColor ignores negative values, and
	/// duplicates weigh its draw.
	/// </summary>
	public List<int> missionOnlyColorList = new List<int>();	// 컬러미션때 사용
	/// <summary>
	/// Every block made through CreateBlock(Type), which all block creation in this class reaches.
	/// Duplicates are filtered because the pool can return a reused instance. Handlers scan it to
	/// find blocks by type.
	/// </summary>
	public List<Block> createdBlockList = new List<Block>();
	
	/// <summary>
	/// The prefab dictionaries are built before any observer is registered, so handlers and the
	/// static helpers can resolve names as soon as notifications arrive. Four observers pass an
	/// extra number to AddObserver, whose meaning is defined by NotificationCenter.
	/// </summary>
	void Awake()
	{
		CreateBlockPrefabDict();

		var notiCenter = SceneSingleton<NotificationCenter>.Instance;
		notiCenter.AddObserver(OnTotalExplosiveArea, Message.AimingManager_Assembly_BombBlock);
		notiCenter.AddObserver(On_AimingManager_TotalExplosiveArea, Message.AimingManager_TotalExplosiveArea);
		notiCenter.AddObserver(OnBlockDestroyEnd, Message.Block_Destroy_End);
		notiCenter.AddObserver(OnBlockMergeFinish, Message.Block_Merge_Finish);
		notiCenter.AddObserver(OnBlockDecayStart, Message.Block_Decay_Start, null, -1000);
		notiCenter.AddObserver(OnBlockContainerMove, Message.BlockContainer_Move);
		notiCenter.AddObserver(OnBlockContainerArrive, Message.BlockContainer_Arrive);
		notiCenter.AddObserver(OnBlockContainerSimpleMoveFinish, Message.BlockContainer_SimpleMove_Finish);
		notiCenter.AddObserver(OnCharacterActorSkillReady, Message.CharacterActor_Skill_Ready);
		notiCenter.AddObserver(OnUIComboAnimationFinish, Message.UICombo_Animation_Finish);
		notiCenter.AddObserver(OnEnemyAttack, Message.Enemy_Attack);
		notiCenter.AddObserver(OnEnemyDestroyBlock, Message.Enemy_Destroy_Block);
		notiCenter.AddObserver(On_EventBlockManager_MagicPotBlock_Consume, Message.EventBlockManager_MagicPotBlock_Consume, null, 1000);
		notiCenter.AddObserver(OnSquirtMatchPotBlock, Message.EventBlockManager_MatchPotBlock_Squirt);
		notiCenter.AddObserver(OnSpiderBlockSpit, Message.EventBlockManager_SpiderBlock_Spit);
		notiCenter.AddObserver(OnGameManagerStateChaged, Message.GameManager_State_Changed);
		notiCenter.AddObserver(OnGameManagerWickedBoom, Message.GameManager_Wicked_Boom);
		notiCenter.AddObserver(OnGameManagerBombBlockAimingEnd, Message.GameManager_BombBlockAiming_End);
		notiCenter.AddObserver(OnGameManagerBombBlockAimingCancel, Message.GameManager_BombBlockAiming_Cancel);
		notiCenter.AddObserver(OnInfectionManagerStartInfection, Message.EventBlockManager_StartInfection);
		notiCenter.AddObserver(OnLabelSizeUpButtonClicked, Message.LabelSizeUpButton_Clicked);
		notiCenter.AddObserver(OnMatchMakerHasMatching, Message.MatchMaker_HasMatching, null, 3000);
		notiCenter.AddObserver(OnMissionManagerMissionDataCreated, Message.MissionManager_MissionData_Created);
		notiCenter.AddObserver(OnMissionManagerEnemyDataCreated, Message.MissionManager_EnemyData_Created);
		notiCenter.AddObserver(OnMissionManagerMissionMatchDataCreated, Message.MissionManager_MissionMatchData_Created);
		notiCenter.AddObserver(On_Switch_Tile, Message.Switch_Tile, null, -100);
		notiCenter.AddObserver(OnTileSplashAffected, Message.Tile_SplashAffected);
		notiCenter.AddObserver(OnTileGrow, Message.Tile_Grow);
		notiCenter.AddObserver(OnTileManagerShuffleMoveStart, Message.TileManager_Shuffle_Move_Start);
		notiCenter.AddObserver(On_TutorialLayer_Force_TargetTile, Message.TutorialLayer_Force_TargetTile);
		notiCenter.AddObserver(OnBeforeItemUse, Message.BeforeItem_Use);
		notiCenter.AddObserver(OnInGameItemUse, Message.InGameItem_Use);
		notiCenter.AddObserver(OnItemBlockActivate, Message.Item_Block_Activate);
		notiCenter.AddObserver(On_Debug_Reset_Block_Color, Message.Debug_Reset_Button_Color);
		notiCenter.AddObserver(OnUIBlockThrowEffectMoveEnd, Message.UIBlockThrowEffect_Move_End);
		notiCenter.AddObserver(On_Block_Damaged, Message.Block_Damaged);

		// 어셈블리 일시 폭탄 스킨 블럭 display
		assemblyBombBlockDisplaySprite.gameObject.SetActive(false);

		gameManager = SceneSingleton<GameManager>.Instance;
	}

	void CreateBlockPrefabDict()
	{
		blockPrefabDict = new Dictionary<Type, GameObject>();
		blockPrefabDictByName = new Dictionary<string, GameObject>();
		blockPrefabComponentDict = new Dictionary<Type, Block>();
		blockPrefabComponentDictByName = new Dictionary<string, Block>();
		blockPrefabComponentDictByGameObject = new Dictionary<GameObject, Block>();
		blockPrefabTypeDict = new Dictionary<GameObject, Type>();

		// GetFields() with no flags returns only public fields, so the private static dictionaries
		// and private mission fields are not scanned. Each value is cast with as Block, so the
		// lists, blockParent, the UISprite and any other non-Block value yield null and are
		// skipped.
		FieldInfo[] fields = this.GetType().GetFields();
		foreach (var field in fields)
		{
			object gameObject = field.GetValue(this);
			Block block = gameObject as Block;

			if(block != null)
			{
				// The key is the prefab's runtime type, not the field's declared type, so a prefab
				// of a subclass is registered under that subclass.
				Type type = block.GetType();

				blockPrefabDict.Add(type, block.gameObject);
				blockPrefabDictByName.Add(type.ToString(), block.gameObject);

				blockPrefabComponentDict.Add(type, block);
				blockPrefabComponentDictByName.Add(type.ToString(), block);
				blockPrefabComponentDictByGameObject.Add(block.gameObject, block);

				blockPrefabTypeDict.Add(block.gameObject, type);
			}
		}
	}

	/// <summary>
	/// 이름에 맞는 블럭 프리팹을 가져온다.
	/// </summary>
	/// <returns>The block prefab.</returns>
	/// <param name="blockName">Block name.</param>
	public Block GetBlockPrefab(string blockName)
	{
		// Returns the registered prefab component itself, not a copy, so callers should only read
		// from it; an unknown name gives null.
		if( blockPrefabComponentDictByName.ContainsKey(blockName) )
		{
			return blockPrefabComponentDictByName[blockName];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// 맵의 원본 데이터를 셋팅한다.
	/// RawMapData에서 RawTileCoords를 이용해서 CreateMapBlock을 호출하게 된다.
	/// </summary>
	public void SetRawData(RawMapData rawMapData)
	{
        // Order matters here. Limit entries are indexed first, so the AddLimitPopulationCount
        // calls inside every creator can find them. Fixed-position special blocks and
        // CreateMapBlocks run before the block string, so tiles they filled are skipped by the
        // string parser. Union slaves are laid on top of whatever neighbour tiles already hold.
        // Color reshuffling runs after that, and create counts are taken last. The list collects
        // only tiles rolled from an 'r' character; they are the only tiles
        // ChangeColorToMakeNothingMatch may recolor, so fixed colors from the map stay as
        // authored.
        List<Tile> randomColorTileList = new List<Tile>();

		blockLimitDataList = rawMapData.blockLimitDataList;

		for(int i=0; i<blockLimitDataList.Count; ++i)
		{
			BlockLimitData data = blockLimitDataList[i];
			// If two entries share a Key, the first is indexed and the later one stays only in the
			// list.
			if(!blockLimitDataDict.ContainsKey(data.Key))
			{
				blockLimitDataDict.Add(data.Key, data);
			}
		}

		// set color Count
		maxBlockColorCount = rawMapData.colorCount;
		// These creators run before the block string is parsed, and SetTileDefaulBlockColor skips
		// any tile that already has a kinematic container.
		CreateMirrorBlocks(rawMapData.rawMirrorDataList);
		CreateDwarfBlocks(rawMapData.rawDwarfDataList);
		CreateRockBlocks(rawMapData.rawRockDataList);
		CreateBalloonBlocks(rawMapData.rawBalloonDataList);
		CreateTrapBlocks(rawMapData.rawTrapDataList);
		CreateFlowerBlock(rawMapData.rawFlowerDataList);
		CreateMapBlocks(rawMapData.rawTileSettingDataList);

		SetTileDefaulBlockColor(rawMapData, ref randomColorTileList);
		CreateUnionSlaveBlock();
		ChangeColorToMakeNothingMatch(randomColorTileList);

		// Create counts cover every block created so far, including those authored in the map, so
		// limits start from the initial board.
		for(int i=0; i<createdBlockList.Count; ++i)
		{
			AddLimitCreateCount(createdBlockList[i]);
		}
	}

	/// <summary>
	/// 타일에 default 블럭 색상을 셋팅한다.
	/// </summary>
	public void SetTileDefaulBlockColor(RawMapData rawData, ref List<Tile> randomColorTileList)
	{
		// Reads rawBlockData as one character per tile after removing newlines. It scans rows from
		// the top (y = rows-1) down to 0, and columns left to right. 'r' is a normal block with a
		// random color different from the previous 'r' tile's. 'h' is a magic pot, 'm' and 'n' are
		// rotary blocks with option "l" or "r", and '0' to '5' are normal blocks of that color.
		// Any other character leaves the tile empty. Example: with 3 columns and 2 rows,
		// "r2h\n0rr" puts r,2,h on row 1 and 0,r,r on row 0.
		Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;
		Vector2 mapSize = new Vector2(rawData.cols, rawData.rows);

		string str = rawData.rawBlockData;
		str = str.Replace("\n", string.Empty);
		int sum = 0;

		// maxY is the row count; the inner loop compares against mapSize.x as a float, which
		// matches the column count.
		int maxY = (int)mapSize.y;
		int prevColor = -1;
		for(int j=maxY-1; j>=0; --j)
		{
			for(int i=0; i<mapSize.x; ++i)
			{
				Vector2 coords = new Vector2(i, j);
				// The indexer throws for a missing key, so tileDict needs an entry for every
				// coordinate in cols x rows; the entry itself may be null.
				Tile tile = tileDict[coords];

				// A string shorter than the grid leaves the remaining tiles without a default
				// block; sum still advances for skipped tiles, so character k stays tied to grid
				// position k.
				if(tile != null && tile.IsBlockStay && !tile.HasKinematicBlockContainer && sum < str.Length)
				{
                    Block block = null;
					if(str[sum].Equals('r'))
					{
						block = CreateBlock<NormalBlock>();
						// prevColor carries over between 'r' tiles in scan order, so two 'r' tiles
						// read one after another differ, even across a row break. Vertical
						// neighbours are not checked here.
						prevColor = GetRandomColorWithout(prevColor);
						block.Color = prevColor;
						randomColorTileList.Add(tile);
					}
					else if(str[sum].Equals('h'))		// hurdle
					{
						block = CreateBlock<MagicPotBlock>();
					}
					else if(str[sum].Equals('m') )
					{
						block = CreateBlock<RotaryBlock>();
						block.Option = "l";
					}
					else if(str[sum].Equals('n'))
					{
						block = CreateBlock<RotaryBlock>();
						block.Option = "r";
					}
					else if(str[sum].Equals('0'))
					{
						block = CreateBlock<NormalBlock>();
						block.Color = 0;
					}
					else if(str[sum].Equals('1'))
					{
						block = CreateBlock<NormalBlock>();
						block.Color = 1;
					}
					else if(str[sum].Equals('2'))
					{
						block = CreateBlock<NormalBlock>();
						block.Color = 2;
					}
					else if(str[sum].Equals('3'))
					{
						block = CreateBlock<NormalBlock>();
						block.Color = 3;
					}
					else if(str[sum].Equals('4'))
					{
						block = CreateBlock<NormalBlock>();
						block.Color = 4;
					}
					else if(str[sum].Equals('5'))
					{
						block = CreateBlock<NormalBlock>();
						block.Color = 5;
					}

					if(block != null)
					{
						// Counted again now that the color is set: the call inside CreateBlock ran
						// before the color was assigned, and AddLimitPopulationCount only counts a
						// block whose color equals its entry's color.
						AddLimitPopulationCount(block);
						BlockContainer blockContainer = CreateBlockContainerWith(block);
						// The container is attached to its tile and positioned on it; originTile
						// is what RemoveAloneBlockContainer later compares against.
						tile.AddBlockContainer(blockContainer);
                        blockContainer.originTile = tile;
                        blockContainer.transform.localPosition = tile.transform.localPosition;
						blockContainer.transform.localScale = Vector3.one;
                    }
				}

				// 타일의 인덱스 증가.
				++sum;
			}
		}
	}

    /// <summary>
    /// Finds existing vertical and horizontal runs on the fresh board and breaks each by swapping a
    /// randomly colored tile's color with a neighbour's. Then, on a full board, it asks MatchMaker
    /// for move candidates. If that test fails, every random tile is re-rolled and the whole method
    /// runs again, up to 30 re-rolls counted across calls in changeColorToMakeNothingMatchCount.
    /// </summary>
    void ChangeColorToMakeNothingMatch(List<Tile> randomColorTileList)
    {
        Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;
        
        Dictionary<Tile, MatchData> outHorizontalMatchDataDict = new Dictionary<Tile, MatchData>();
        Dictionary<Tile, MatchData> outVerticalMatchDataDict = new Dictionary<Tile, MatchData>();

        List<MatchData> verticalMatchDataList = new List<MatchData>();
        List<MatchData> horizontalMatchDataList = new List<MatchData>();

        MatchMaker.CheckMatchVertical(tileDict, ref verticalMatchDataList, ref outHorizontalMatchDataDict);
        MatchMaker.CheckMatchHorizontal(tileDict, ref horizontalMatchDataList, ref outVerticalMatchDataDict);

        for (int j = 0; j < horizontalMatchDataList.Count; ++j)
        {
            MatchData matchData = horizontalMatchDataList[j];
            List<Tile> matchTileList = matchData.matchTileList;
            // No increment clause: i is advanced by whichever branch runs below.
            for (int i = 0; i < matchTileList.Count; )
            {
                Tile curTile = matchTileList[i];	// 현재 타일
                bool switchSuccess = TrySwitchBlock(randomColorTileList, curTile, matchData.color);
                if (switchSuccess)
                {
                    // After a successful swap, i jumps to the next multiple of 3, so each group of
                    // three run tiles gets at most one swap. For example, i=0, 1 or 2 goes to 3,
                    // and i=4 goes to 6.
                    i = i + (3 - (i % 3));
                }
                else
                {
                    i++;
                }
            }
        }

        for (int j = 0; j < verticalMatchDataList.Count; ++j)
        {
            MatchData matchData = verticalMatchDataList[j];
            List<Tile> matchTileList = matchData.matchTileList;
            for (int i = 0; i < matchTileList.Count; )
            {
                Tile curTile = matchTileList[i];    // 현재 타일
                bool switchSuccess = TrySwitchBlock(randomColorTileList, curTile, matchData.color);
                if (switchSuccess)
                {
                    i = i + (3 - (i % 3));
                }
                else
                {
                    i++;
                }
            }
        }

        // 만약 상단이 막혀있다면
        List<Tile> emptyTileList = SceneSingleton<TileManager>.Instance.GetEmptyTileList();

        // Any BombBlock on the board counts; while a bomb is present, the absence of possible
        // merges alone does not trigger a re-roll.
        bool hasBombBlock = false;
        
        foreach(Tile tile in tileDict.Values)
        {
            if(tile.Block != null && tile.Block is BombBlock)
            {
                hasBombBlock = true;
            }
        }

        // Candidate checking only happens when TileManager reports no empty tile.
        if (emptyTileList.Count == 0)
        {
            List<MatchCandidateData> matchCandidateList = new List<MatchCandidateData>();
            List<Tile> hasMatchPieceTileList = new List<Tile>();
            int maxCanMatchCount = 0;
            int maxCanMergeCount = 0;

            MatchMaker.GetMatchCandidateDataList(tileDict, ref matchCandidateList, ref hasMatchPieceTileList, ref maxCanMatchCount, ref maxCanMergeCount);            

            // Re-roll when MatchMaker reports a maxCanMatchCount of exactly 2, or when no merge is
            // possible and there is no bomb to use.
            if(maxCanMatchCount == 2 || (maxCanMergeCount == 0 && !hasBombBlock))
            {
                changeColorToMakeNothingMatchCount++;
                if(changeColorToMakeNothingMatchCount < 30)
                {
                    int prevColor = -1;
                    // Each random tile gets a color different from the previous one in the list,
                    // fixed-color tiles are untouched, and the recursive call repeats the swap
                    // pass on the new colors.
                    for (int i = 0; i < randomColorTileList.Count; ++i)
                    {
                        prevColor = GetRandomColorWithout(prevColor);
                        randomColorTileList[i].Block.Color = prevColor;
                    }

                    // 다시 체크해준다.
                    ChangeColorToMakeNothingMatch(randomColorTileList);
                }
            }
        }
    }

    /// <summary>
    /// 블럭을 뭉치로 생성한다. 
    /// </summary>
    public void CreateMapBlocks( List<RawTileSettingData> rawTileSettingData )
	{
		// Each tile's default block keys are walked back to front, and each key's BlockData
		// entries also back to front. Every block is added on top of its container, so the first
		// listed entry ends up on top. Blocks go into the tile's kinematic or non-kinematic
		// container by IsNonKinematic, and a container is created on the tile the first time it is
		// needed.
		Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;

		for(int i=0; i<rawTileSettingData.Count; ++i)
		{
			RawTileSettingData tileData = rawTileSettingData[i];
			Vector2 coods = tileData.coords;

			for(int j=tileData.defaultBlockList.Count - 1; j>=0; --j)
			{
				string key = tileData.defaultBlockList[j];
				RawBlockData rawData = BlockSet.Get(key);

				// Coordinates outside the tile dictionary are skipped rather than throwing.
				if(tileDict.ContainsKey(coods))
				{
					Tile tile = tileDict[coods];

					if(tile.IsBlockStay == false)
						continue;

					Block orgBlock = null;
					// rawData에 저장되있는 Block 클래스의 정보를 바탕으로 블럭을 생성해준다.
					for(int k=rawData.Count-1; k>=0; --k)
					{
						BlockData blockData = rawData[k];
						// The indexer throws when BlockData.block names a class with no registered
						// prefab.
						GameObject blockPrefab = blockPrefabDictByName[blockData.block];

						// CreateBlock(GameObject) rolls a random color and sets score 1; the
						// data's hp, color and option then replace those values.
						Block block = CreateBlock(blockPrefab);
						block.HP = blockData.hp;
						block.Color = blockData.color;
						block.Option = blockData.option;

						if(block.IsNonKinematic == false)
						{
							if( tile.HasKinematicBlockContainer == false )
							{
								BlockContainer container = CreateBlockContainer();
								tile.AddBlockContainer(container);
                                container.originTile = tile;
                                container.transform.localPosition = tile.transform.localPosition;
								container.transform.localScale = Vector3.one;
								container.AddBlockToTop(block);
							}
							else
							{
								BlockContainer container = tile.kinematicBlockContainer;
								container.AddBlockToTop(block);
							}
						}
						else
						{
							if( tile.HasNonKinematicBlockContainer == false )
							{
								BlockContainer container = CreateBlockContainer();
								tile.AddNonKinematicBlockContainer(container);
                                container.originTile = tile;
                                container.transform.localPosition = tile.transform.localPosition;
								container.transform.localScale = Vector3.one;
								container.AddBlockToTop(block);
							}
							else
							{
								BlockContainer container = tile.nonKinematicBlockContainer;
								container.AddBlockToTop(block);
							}
						}

						AddLimitPopulationCount(block);
						// After the inner loop, orgBlock is the block from entry 0 of this key,
						// the topmost one, and it receives the key's sprite skin.
						orgBlock = block;
					}

					if(orgBlock != null)
					{
						if(!string.IsNullOrEmpty(rawData.spriteName))
						{
							orgBlock.sprite.spriteName = rawData.spriteName;	
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Swaps colors between tile and the first suitable neighbour, trying left, right, top, then
	/// bottom. Both must be randomly colored normal blocks, tile's block must have the run's color,
	/// and the neighbour's color must differ. Returns false when no neighbour fits. As long as the
	/// list holds no null, a missing neighbour fails its Contains test first and is not
	/// dereferenced.
	/// </summary>
	public static bool TrySwitchBlock(List<Tile> randomColorTileList, Tile tile, int color)
	{
		if (randomColorTileList.Contains(tile) && tile.Block is NormalBlock && tile.Block.Color == color)
		{
			//좌측
			if (randomColorTileList.Contains(tile.leftTile) && tile.leftTile.Block is NormalBlock && tile.Color != tile.leftTile.Color)
			{
				int leftColor = tile.leftTile.Color;
				// The neighbour takes tile's color and tile takes the neighbour's, so the count of
				// each color on the board is unchanged.
				tile.leftTile.Block.Color = tile.Color;
				tile.Block.Color = leftColor;
				return true;
			}
			//우측
			if (randomColorTileList.Contains(tile.rightTile) && tile.rightTile.Block is NormalBlock && tile.Color != tile.rightTile.Color)
			{
				int rightColor = tile.rightTile.Color;
				tile.rightTile.Block.Color = tile.Color;
				tile.Block.Color = rightColor;
				return true;
			}

			// 위
			if (randomColorTileList.Contains(tile.topTile) && tile.topTile.Block is NormalBlock && tile.Color != tile.topTile.Color)
			{
				int topColor = tile.topTile.Color;
				tile.topTile.Block.Color = tile.Color;
				tile.Block.Color = topColor;
				return true;
			}

			// 아래
			if (randomColorTileList.Contains(tile.bottomTile) && tile.bottomTile.Block is NormalBlock && tile.Color != tile.bottomTile.Color)
			{
				int bottomColor = tile.bottomTile.Color;
				tile.bottomTile.Block.Color = tile.Color;
				tile.Block.Color = bottomColor;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same conditions and order as TrySwitchBlock, but it exchanges the two tiles'
	/// kinematicBlockContainer references instead of colors. Container transforms and originTile
	/// are not touched here.
	/// </summary>
	public static bool TrySwitchBlockContainer(List<Tile> randomColorTileList, Tile tile, int color)
	{
		if (randomColorTileList.Contains(tile) && tile.Block is NormalBlock && tile.Block.Color == color)
		{
			//좌측
			if (randomColorTileList.Contains(tile.leftTile) && tile.leftTile.Block is NormalBlock && tile.Color != tile.leftTile.Color)
			{
				BlockContainer container = tile.leftTile.kinematicBlockContainer;
				tile.leftTile.kinematicBlockContainer = tile.kinematicBlockContainer;
				tile.kinematicBlockContainer = container;

				return true;
			}
			//우측
			if (randomColorTileList.Contains(tile.rightTile) && tile.rightTile.Block is NormalBlock && tile.Color != tile.rightTile.Color)
			{
				BlockContainer container = tile.rightTile.kinematicBlockContainer;
				tile.rightTile.kinematicBlockContainer = tile.kinematicBlockContainer;
				tile.kinematicBlockContainer = container;

				return true;
			}

			// 위
			if (randomColorTileList.Contains(tile.topTile) && tile.topTile.Block is NormalBlock && tile.Color != tile.topTile.Color)
			{
				BlockContainer container = tile.topTile.kinematicBlockContainer;
				tile.topTile.kinematicBlockContainer = tile.kinematicBlockContainer;
				tile.kinematicBlockContainer = container;

				return true;
			}

			// 아래
			if (randomColorTileList.Contains(tile.bottomTile) && tile.bottomTile.Block is NormalBlock && tile.Color != tile.bottomTile.Color)
			{
				BlockContainer container = tile.bottomTile.kinematicBlockContainer;
				tile.bottomTile.kinematicBlockContainer = tile.kinematicBlockContainer;
				tile.kinematicBlockContainer = container;

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Skips coordinates with no tile and tiles that cannot hold blocks; each dwarf takes its color
	/// and HP from the data.
	/// </summary>
	public void CreateDwarfBlocks(List<RawDwarfData> rawDwarfDataList)
	{
		Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;
		for(int i=0 ; i<rawDwarfDataList.Count ; ++i)
		{
			RawDwarfData rawData = rawDwarfDataList[i];
			if(tileDict.ContainsKey(rawData.coords))
			{
				Tile tile = tileDict[rawData.coords];
				if(tile.IsBlockStay == false)
					continue;

				DwarfBlock block = CreateBlock<DwarfBlock>() as DwarfBlock;
				block.Color = rawData.color;
				block.HP = rawData.hp;
				BlockContainer container = CreateBlockContainerWith(block);
				tile.PutBlockContainer(container);
			}
		}
	}

	/// <summary>
	/// Mirrors are built through the overload that takes -10 and go into the tile's non-kinematic
	/// container, separate from the kinematicBlockContainer that ordinary blocks use.
	/// </summary>
	public void CreateMirrorBlocks(List<RawMirrorData> rawMirrorDataList)
	{
		Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;
		for(int i=0 ; i<rawMirrorDataList.Count ; ++i)
		{
			RawMirrorData rawData = rawMirrorDataList[i];
			if(tileDict.ContainsKey(rawData.coords))
			{
				Tile tile = tileDict[rawData.coords];
				if(tile.IsBlockStay == false)
					continue;

				MirrorBlock block = CreateBlock<MirrorBlock>() as MirrorBlock;
				block.HP = rawData.hp;
				BlockContainer container = CreateBlockContainerWith(block, -10);
				tile.AddNonKinematicBlockContainer(container);
			}
		}
	}

	/// <summary>
	/// Same pattern as dwarfs, with HP only; the color stays as CreateBlock left it.
	/// </summary>
	public void CreateRockBlocks(List<RawRockData> rawRockDataList)
	{
		Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;
		for(int i=0 ; i<rawRockDataList.Count ; ++i)
		{
			RawRockData rawData = rawRockDataList[i];
			if(tileDict.ContainsKey(rawData.coords))
			{
				Tile tile = tileDict[rawData.coords];
				if(tile.IsBlockStay == false)
					continue;

				RockBlock block = CreateBlock<RockBlock>() as RockBlock;
				block.HP = rawData.hp;
				BlockContainer container = CreateBlockContainerWith(block);
				tile.PutBlockContainer(container);
			}
		}
	}

	/// <summary>
	/// Same pattern as rocks; the extra as Tile cast changes nothing since the dictionary already
	/// holds Tile.
	/// </summary>
	public void CreateBalloonBlocks(List<RawBalloonData> rawBalloonDataList)
	{
		Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;
		for(int i=0 ; i<rawBalloonDataList.Count ; ++i)
		{
			RawBalloonData rawData = rawBalloonDataList[i];
			if(tileDict.ContainsKey(rawData.coords))
			{
				var tile = tileDict[rawData.coords] as Tile;
				if(tile.IsBlockStay == false)
					continue;

				BalloonBlock block = CreateBlock<BalloonBlock>() as BalloonBlock;
				block.HP = rawData.hp;
				BlockContainer container = CreateBlockContainerWith(block);
				tile.PutBlockContainer(container);
			}
		}
	}

	/// <summary>
	/// Coordinates are not checked here, so a trap at a coordinate missing from tileDict throws.
	/// The tile gets a normal block of the data's color with the trap added on top in the same
	/// container.
	/// </summary>
	public void CreateTrapBlocks(List<RawTrapData> rawTrapDataList)
	{
		Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;

		for(int i=0 ; i<rawTrapDataList.Count ; ++i)
		{
			RawTrapData rawData = rawTrapDataList[i];
			Tile tile = tileDict[rawData.coords] as Tile;
			if(tile.IsBlockStay == false)
				continue;

			NormalBlock block = CreateBlock<NormalBlock>() as NormalBlock;
			TrapBlock trap = CreateBlock<TrapBlock>() as TrapBlock;
			
			block.Color = rawData.color;
			BlockContainer container = CreateBlockContainerWith(block);
			container.AddBlockToTop(trap);
			tile.PutBlockContainer(container);
		}
	}

	/// <summary>
	/// Same lookup without a key check; a skipCount of 1 or more selects FlowerBlock, and 0 or less
	/// selects FlowerAdvBlock.
	/// </summary>
	public void CreateFlowerBlock(List<RawFlowerData> rawFlowerDataList)
	{
		Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;
		for(int i=0 ; i<rawFlowerDataList.Count ; ++i)
		{
			RawFlowerData rawData = rawFlowerDataList[i];
			Tile tile = tileDict[rawData.coords] as Tile;
			if(tile.IsBlockStay == false)
				continue;

			if(rawData.skipCount >= 1)
			{
				FlowerBlock block = CreateBlock<FlowerBlock>() as FlowerBlock;
				BlockContainer container = CreateBlockContainerWith(block);
				tile.PutBlockContainer(container);
			}
			else
			{
				FlowerAdvBlock block = CreateBlock<FlowerAdvBlock>() as FlowerAdvBlock;
				BlockContainer container = CreateBlockContainerWith(block);
				tile.PutBlockContainer(container);
			}
		}
	}

	/// <summary>
	/// 블럭을 생성
	/// </summary>
	/// <returns>The block.</returns>
	/// <typeparam name="T">블럭</typeparam>
	public Block CreateBlock<T>() where T : Block
	{
  		// Looks up the exact class T, so a subclass without its own prefab field is not created;
  		// an unregistered type gives null.
  		Type type = typeof(T);
		return CreateBlock(type);
	}

	/// <summary>
	/// 주어진 타입으로 블럭을 생성한다. (타입을 넘겨주는 부분이 있어서 오버로드 해둔 함수)
	/// </summary>
	/// <returns>The block.</returns>
	/// <param name="type">Type.</param>
	public Block CreateBlock(Type type)
	{
		// Takes a pooled instance, records it in createdBlockList and counts it for limits. It
		// does not parent, position or color the block; CreateBlock(GameObject) and the container
		// helpers do that.
		if (blockPrefabDict.ContainsKey(type))
		{
			GameObject prefab = blockPrefabDict[type];
            Block newBlock = GameObjectPool.Instantiate<Block>(prefab);
            if (!createdBlockList.Contains(newBlock))
            {
                createdBlockList.Add(newBlock);
            }
            AddLimitPopulationCount(newBlock);
            return newBlock;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// 주어진 프리팹으로 블럭을 생성한다. (딕셔너리에 저장된 정보 사용)
	/// </summary>
	/// <returns>The block.</returns>
	/// <param name="blockPrefab">Block prefab.</param>
	public Block CreateBlock(GameObject blockPrefab)
	{
		// Indexes blockPrefabTypeDict directly, so an unregistered object throws. The block is
		// parked under blockParent at y -2000, given a random color in [0, maxBlockColorCount) and
		// score 1. Callers that need a set color assign it afterwards.
		Block block = CreateBlock(blockPrefabTypeDict[blockPrefab]);
		block.transform.parent = blockParent.transform; // 초기 생성 위치가 보이면 안되므로...
		block.transform.localScale = Vector3.one;
		block.transform.localPosition = new Vector3(0, -2000, 0); // 초기 생성 위치가 보이면 안되므로...
		block.Color = UnityEngine.Random.Range(0, maxBlockColorCount);
		block.Score = 1;
		return block;
	}

	/// <summary>
	/// RawBlockData를 통해 블럭을 생성한다.
	/// </summary>
	/// <returns>The block.</returns>
	/// <param name="rawBlockData">Raw block data.</param>
	public Block CreateBlock(RawBlockData rawBlockData)
	{
		// Creates one block per entry in order. The first becomes the returned block, each later
		// one is assigned in turn to its UnderneathBlock, and the sprite skin is applied to the
		// returned block.
		Block orgBlock = null;
		for(int j=0; j<rawBlockData.Count; ++j)
		{
			BlockData blockData = rawBlockData[j];
			GameObject blockPrefab = blockPrefabDictByName[blockData.block];
			Block block = CreateBlock(blockPrefab);
			block.HP = blockData.hp;
			block.Color = blockData.color;
            block.Option = blockData.option;

            if (orgBlock == null)
			{
				orgBlock = block;
			}
			else
			{
				orgBlock.UnderneathBlock = block;
			}
		}

		// 스프라이트 스킨 이름이 있다면 교체해준다.
		if(!string.IsNullOrEmpty(rawBlockData.spriteName))
		{
			orgBlock.sprite.spriteName = rawBlockData.spriteName;	
		}

		return orgBlock;
	}


	/// <summary>
	/// 새로운 블럭 컨테이너를 만든다.
	/// </summary>
	/// <returns>The block container.</returns>
	public BlockContainer CreateBlock()
	{
        //블럭 생성 직전에 현재 게임에 문제가 없는지 확인하고 테이블과 다르면 교정해준다.
        BlockLimitData blockLimitData = null;
        // Refills with a fresh container holding one block, and a queued block in blockPool wins.
        // Otherwise, if some limit entry is not yet limited, a block of that kind is created,
        // counted and queued, but this call still returns a normal block. Example: pool empty and
        // one open entry, so call 1 returns a normal block and queues the limited one, and call 2
        // returns the limited one.
        if (blockLimitDataList.Count > 0)
        {
            for(int i=0 ; i<blockLimitDataList.Count ; ++i)
            {
                BlockLimitData data = blockLimitDataList[i] as BlockLimitData;
                // The first entry in list order whose IsLimited is false is chosen; later entries
                // wait until it becomes limited.
                if(data.IsLimited == false)
                {
                    blockLimitData = data;
                    break;
                }
            }
        }

		BlockContainer newContainer = GameObjectPool.Instantiate<BlockContainer>(blockContainerPrefab.gameObject);
		if( createdBlockContainerList.Contains(newContainer) == false )
		{
			createdBlockContainerList.Add(newContainer);
		}

		Block newBlock = null;

		if( blockPool.Count > 0 )
		{
			// Queue order is first in, first out from index 0.
			newBlock = blockPool[0];
			blockPool.RemoveAt(0);
		}
		else
		{
			if(blockLimitData != null)
			{
				if(blockPrefabDictByName.ContainsKey(blockLimitData.name))
				{
					GameObject blockPrefab = blockPrefabDictByName[blockLimitData.name];
					newBlock = CreateBlock(blockPrefab);
					newBlock.Color = blockLimitData.color;
					AddLimitPopulationCount(newBlock);
					AddLimitCreateCount(newBlock);
					blockPool.Add(newBlock);
					
					newBlock = CreateNormalBlock();
				}
			}
			else
			{
				newBlock = CreateNormalBlock();
			}
		}
			
		newContainer.AddBlockToTop(newBlock);
		newContainer.transform.parent = blockParent.transform;
		newContainer.transform.localScale = Vector3.one;
		// The block is moved under the container at local zero, replacing the hidden position it
		// got at creation.
		newBlock.transform.parent = newContainer.transform;
		newBlock.transform.localScale = Vector3.one;
		newBlock.transform.localPosition = Vector3.zero;

		return newContainer;
	}

	/// <summary>
	/// 블럭 컨테이너를 생성합니다.
	/// </summary>
	public BlockContainer CreateBlockContainer()
	{
		// Empty container, parented and scaled but not positioned; the caller places it and
		// attaches it to a tile.
		BlockContainer newContainer = GameObjectPool.Instantiate<BlockContainer>(blockContainerPrefab.gameObject);
		if( createdBlockContainerList.Contains(newContainer) == false )
		{
			createdBlockContainerList.Add(newContainer);
		}

		newContainer.transform.parent = blockParent.transform;
		newContainer.transform.localScale = Vector3.one;

		return newContainer;
	}

	/// <summary>
	/// 주어진 블럭으로 새로운 BlockContainer를 만든다.
	/// </summary>
	/// <returns>The block container with.</returns>
	/// <param name="block">Block.</param>
	public BlockContainer CreateBlockContainerWith(Block block)
	{
		// Container with the given block centred in it; it is not attached to any tile.
		BlockContainer newContainer = GameObjectPool.Instantiate<BlockContainer>(blockContainerPrefab.gameObject);
		if( createdBlockContainerList.Contains(newContainer) == false )
		{
			createdBlockContainerList.Add(newContainer);
		}

        newContainer.AddBlockToTop(block);
		newContainer.transform.parent = blockParent.transform;
		newContainer.transform.localScale = Vector3.one;

		block.transform.parent = newContainer.transform;
		block.transform.localScale = Vector3.one;
		block.transform.localPosition = Vector3.zero;

		return newContainer;
	}	


    /// <summary>
	/// RawBlockData를 통해 BlockContainer를 생성한다.
	/// </summary>
	public BlockContainer CreateBlockContainerWith(RawBlockData rawBlockData)
	{
		// Entries are walked back to front and pushed on top, so entry 0 ends on top and gets the
		// sprite skin. Empty data gives null, and an unknown name throws at the dictionary
		// indexer.
		if(rawBlockData.Count > 0)
		{
			BlockContainer container = CreateBlockContainer();

			Block orgBlock = null;
			for(int i=rawBlockData.Count - 1; i>=0; --i)
			{
				BlockData blockData = rawBlockData[i];
				GameObject blockPrefab = blockPrefabDictByName[blockData.block];
				Block block = CreateBlock(blockPrefab);
				block.HP = blockData.hp;
				block.Color = blockData.color;
                block.Option = blockData.option;
                container.AddBlockToTop(block);
				orgBlock = block;
			}

			// 스프라이트 스킨 이름이 있다면 교체해준다.
			if(orgBlock != null && !string.IsNullOrEmpty(rawBlockData.spriteName))
			{
				orgBlock.sprite.spriteName = rawBlockData.spriteName;	
			}

			return container;
		}
		return null;
	}

	/// <summary>
	/// RawBlockData를 통해 BlockContainer를 생성한다.
	/// </summary>
	public BlockContainer CreateBlockContainerWith(BlockData blockData)
	{
		// Single-block variant that returns null instead of throwing for an unknown name.
		if(blockPrefabDictByName.ContainsKey(blockData.block))
		{
			BlockContainer container = CreateBlockContainer();

			GameObject blockPrefab = blockPrefabDictByName[blockData.block];
			Block block = CreateBlock(blockPrefab);
			block.HP = blockData.hp;
			block.Color = blockData.color;
            block.Option = blockData.option;

			container.AddBlockToTop(block);

			return container;
		}
		return null;
	}

	/// <summary>
	/// 주어진 블럭으로 새로운 BlockContainer를 만든다.
	/// 주어진 sortingOrderValue를 추가해준다.
	/// </summary>
	/// <returns>The block container with.</returns>
	/// <param name="block">Block.</param>
	public BlockContainer CreateBlockContainerWith(Block block, int addedBlockRenderQueueValue)
	{
		// Called for mirror blocks with -10; the container is built and the block centred just as
		// in the one-argument overload.
		BlockContainer newContainer = GameObjectPool.Instantiate<BlockContainer>(blockContainerPrefab.gameObject);
		if( createdBlockContainerList.Contains(newContainer) == false )
		{
			createdBlockContainerList.Add(newContainer);
		}

		newContainer.AddBlockToTop(block);
		newContainer.transform.parent = blockParent.transform;
		newContainer.transform.localScale = Vector3.one;
		block.transform.parent = newContainer.transform;
		block.transform.localScale = Vector3.one;
		block.transform.localPosition = Vector3.zero;

		return newContainer;
	}

	/// <summary>
	/// 노말 블럭을 생성한다.
	/// </summary>
	/// <returns>The normal block.</returns>
	public Block CreateNormalBlock()
	{
		// Once the mission is complete the color range is 0 to 5 regardless of the map's color
		// count; before that it follows maxBlockColorCount.
		NormalBlock newBlock = CreateBlock<NormalBlock>() as NormalBlock;
		newBlock.transform.parent = blockParent.transform;
		newBlock.transform.localScale = Vector3.one;
		newBlock.transform.localPosition = new Vector3(0, -2000, 0); // 초기 생성 위치가 보이면 안되므로...

		if (gameManager.missionComplete == true)
			newBlock.Color = UnityEngine.Random.Range(0, 6);
		else
			newBlock.Color = UnityEngine.Random.Range(0, maxBlockColorCount);
		newBlock.Score = 1;

		return newBlock;
	}

	/// <summary>
	/// 타일에 블럭을 새로 생성한다.
	/// </summary>
	public Block CreateBlockOnTile(Tile tile, RawBlockData rawBlockData)
	{
		// The last entry is placed on the tile first through the name-based overload, which
		// chooses the container and plays the entry animation. The remaining entries are then
		// pushed on top of the same container from back to front. The returned block is the one
		// for entry 0, the topmost, and it gets the sprite skin. Unknown names among later entries
		// are logged and skipped; empty data is logged and gives null.
		if(rawBlockData.Count > 0)
		{
			BlockData lastBlockData = rawBlockData[rawBlockData.Count - 1];
			Block block = CreateBlockOnTile(tile, lastBlockData.block, lastBlockData.hp, lastBlockData.color, lastBlockData.option);

            // Later entries go into whichever container the first placed block ended up in,
            // kinematic or non-kinematic.
            BlockContainer blockContainer = block.blockContainer;
			for(int i=rawBlockData.Count-2; i>=0; --i)
			{
                BlockData blockData = rawBlockData[i];
				if(blockPrefabDictByName.ContainsKey(blockData.block))
				{
					GameObject blockPrefab = blockPrefabDictByName[blockData.block];
					block = CreateBlock(blockPrefab);

                    block.HP = blockData.hp;
					block.Color = blockData.color;
                    block.Option = blockData.option;                    
                    blockContainer.AddBlockToTop(block);
				}
				else
				{
					Debug.LogError("블럭 이름이 없음!!");
				}
			}

			// 스프라이트 스킨 이름이 있다면 교체해준다.
			if(!string.IsNullOrEmpty(rawBlockData.spriteName))
			{
				block.sprite.spriteName = rawBlockData.spriteName;
			}

			return block;
		}

		Debug.LogError("rawBlockData.Count == 0");
		return null;
	}


	/// <summary>
	/// Checks the name before delegating, so an unknown name is logged here and gives null.
	/// </summary>
	public Block CreateBlockOnTile(Tile tile, BlockData blockData)
	{
		if(blockPrefabDictByName.ContainsKey(blockData.block))
		{
			Block block = CreateBlockOnTile(tile, blockData.block, blockData.hp, blockData.color, blockData.option);

            return block;
		}

		Debug.LogError("블럭 이름이 없음!!");
		return null;
	}

	/// <summary>
	/// Adds an Option to the four-argument overload; the option is set once the block is already on
	/// the tile.
	/// </summary>
	public Block CreateBlockOnTile(Tile tile, string blockName, int hp, int color, object option)
	{
		Block block = CreateBlockOnTile( tile, blockName, hp, color );
		block.Option = option;
		return block;
	}

	public Block CreateBlockOnTileWithDelay(Tile tile, string blockName, int hp, int color, float delay)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("tile", tile);
		dict.Add("blockName", blockName);
		dict.Add("hp", hp);
		dict.Add("color", color);
		dict.Add("delay", delay);

		return null;
	}

	/// <summary>
	/// Non-kinematic blocks go into the tile's non-kinematic container, which is created at the
	/// tile's world position if missing. Trap, decay and bush blocks stack onto the existing
	/// kinematic container. Any other block replaces the tile's current block, is added to an empty
	/// kinematic container, or gets a new container. With a null tile the block is created but left
	/// hidden under blockParent, and an unknown name is logged and gives null.
	/// </summary>
	public Block CreateBlockOnTile(Tile tile, string blockName, int hp, int color)
	{
		if(!blockPrefabDictByName.ContainsKey(blockName))
		{
			Debug.LogError(string.Format("블럭이 없음!! {0}", blockName));
			return null;
		}
		GameObject blockPrefab = blockPrefabDictByName[blockName];

        Block block = CreateBlock(blockPrefab);
        block.HP = hp;
		block.Color = color;

		if(tile != null)
		{
			if( block.IsNonKinematic )
			{
				if( tile.nonKinematicBlockContainer == null )
				{
					BlockContainer container = CreateBlockContainer();
					tile.AddNonKinematicBlockContainer(container);

					container.transform.position = tile.transform.position;
					container.AddBlockToTop(block);
				}
				else
				{
					tile.nonKinematicBlockContainer.AddBlockToTop(block);
				}
				// Set explicitly so callers such as CreateBlockOnTile(Tile, RawBlockData) can
				// reach the container straight from the returned block.
				block.blockContainer = tile.nonKinematicBlockContainer;

				// Carpets wait 1 second before showing; other non-kinematic blocks shrink from
				// scale 2 to 1 while fading from alpha 0.3 to 1 over 0.5 seconds.
				if( block is CarpetBlock == true )
				{
					block.WaitBlockCreateAnimation(1.0f);
				}
				else
				{
					block.PlayScaleAnimation(2.0f, 1.0f, 0.5f);
					block.SetAlphaAnimation(0.3f, 1.0f, 0.5f);
				}
			}
			else
			{
				Block orgBlock = tile.Block;

				// These kinds sit on top of the tile's current block instead of replacing it, and
				// they use kinematicBlockContainer directly, so the tile must already have one.
				if( block is TrapBlock || block is DecayBlock || block is BushBlock)
				{
					tile.kinematicBlockContainer.AddBlockToTop(block);
					block.PlayScaleAnimation(2.0f, 1.0f, 0.5f);
					block.SetAlphaAnimation(0.3f, 1.0f, 0.5f);
				}
				else
				{
					if( tile.kinematicBlockContainer != null )
					{
						if( orgBlock != null )
						{
							// 대치하면서 필요한 상황
							tile.kinematicBlockContainer.ReplaceBlock( orgBlock, block );
							
							// The new block grows from scale 0.5. The displaced block is moved out
							// to blockParent so its out-of-the-way animation runs apart from the
							// tile's container.
							block.PlayScaleAnimation(0.5f, 1.0f, 0.3f);
							block.SetAlphaAnimation(0.3f, 1.0f, 0.3f);

							orgBlock.transform.parent = blockParent.transform;
							orgBlock.PlayOutOfTheWayAnimation();
						}
						else
						{
							tile.kinematicBlockContainer.AddBlockToTop(block);
						}
					}
					else
					{
						// 새로 만들어서 집어넣는 상황
						BlockContainer container = CreateBlockContainer();
						// The new container gets originTile and is placed by localPosition, unlike
						// the non-kinematic branch above, which uses world position.
						tile.AddBlockContainer(container);
                        container.originTile = tile;
                        container.transform.localPosition = tile.transform.localPosition;
						container.AddBlockToTop(block);
					}
				}
			}
		}
		
		return block;
	}

	/// <summary>
	/// Spreads each UnionMasterBlock over the tiles listed in its areaList. A master whose
	/// unionBlockList already has entries is skipped, so calling this again adds no second set of
	/// slaves. A fresh master lists itself first, then a UnionSlaveBlock pointing back to it is
	/// pushed onto each target tile. Example: a master at (2,3) with offsets (0,0), (1,0) and (0,1)
	/// gets slaves on (3,3) and (2,4).
	/// </summary>
	public void CreateUnionSlaveBlock()
	{
		Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;

		foreach (KeyValuePair<Vector2, Tile> pair in tileDict)
		{
			Vector2 coord = pair.Key;
			Tile tile = pair.Value;
			Block block = tile.Block;

			if (block != null)
			{
				if (block is UnionMasterBlock)
				{
					UnionMasterBlock master = block as UnionMasterBlock;
					master.MasterBlock = master;

					if (master.unionBlockList != null && master.unionBlockList.Count > 0)
					{
						continue;
					}
					else
					{
						if (master.unionBlockList == null)
						{
							master.unionBlockList = new List<UnionBlock>();
						}

						master.unionBlockList.Add(master);

						List<Vector2> incList = master.areaList;
						for (int i = 0; i < incList.Count; ++i)
						{
							// A zero offset is the master's own tile and gets no slave.
							if (incList[i] == Vector2.zero)
							{
								continue;
							}

							Vector2 slaveCoord = coord + incList[i];
							// Indexing throws when an offset leads outside tileDict, so area
							// offsets must stay within the map's coordinates.
							Tile existingTile = tileDict[slaveCoord];

							if (existingTile != null)
							{
								if (existingTile.IsBlockStay)
								{

									BlockContainer slaveContainer = existingTile.kinematicBlockContainer;

									if (slaveContainer == null)
									{
										slaveContainer = CreateBlockContainer();
										existingTile.AddBlockContainer(slaveContainer);
									}

									// For an isAlone master, everything already on the slave tile
									// is removed and destroyed with GameObject.Destroy, not
									// returned to the pool, so the slave stands alone there.
									if (master.isAlone)
									{
										while (slaveContainer.blockList.Count > 0)
										{
											Block deletingBlock = slaveContainer.blockList[0];
											slaveContainer.RemoveBlock(deletingBlock);
											GameObject.Destroy(deletingBlock.gameObject);
										}
									}

									UnionSlaveBlock slave = CreateBlock<UnionSlaveBlock>() as UnionSlaveBlock;
									slaveContainer.AddBlockToTop(slave);

									slave.MasterBlock = master;
									master.unionBlockList.Add(slave);
								}
							}
						}

						// Called once unionBlockList holds the master and every slave.
						master.SetSprite();
					}
				}
			}
		}
	}

	/// <summary>
	/// 블럭 셋팅이 모두 완료 된 이후에 치트 여부를 체크하고 현재 값을 증가시킨다.
	/// </summary>
	/// <param name="block">Block.</param>
	public void AddLimitPopulationCount(Block block)
	{
		// Counts only a block whose color equals its entry's color. The Contains check makes
		// repeated calls for one block harmless, which matters because creation paths call this
		// both before and after a color is assigned.
		string blockKey = BlockLimitData.GetKey(block);
		if(blockLimitDataDict.ContainsKey(blockKey))
		{
			BlockLimitData data = blockLimitDataDict[blockKey];

			if(data.color == block.Color)
			{
                if(!data.createdBlockList.Contains(block))
                {
                    data.createdBlockList.Add(block);
                }
			}
		}
	}

	/// <summary>
	/// 생성된 블럭 수 증가시키기
	/// </summary>
	public void AddLimitCreateCount(Block block)
	{
		// Unlike the population list, these counters are not deduplicated, so each call adds one.
		// currentCreateCountInTurn is reset on every Input state, and currentCreateCountInWave
		// whenever a match has tiles.
		string blockKey = BlockLimitData.GetKey(block);
		if(blockLimitDataDict.ContainsKey(blockKey))
		{
			BlockLimitData data = blockLimitDataDict[blockKey];

			data.currentCreateCount++;

			// 생성한 횟수도 증가시킨다.
			data.currentCreateCountInTurn++;
			data.currentCreateCountInWave++;
		}
	}

	/// <summary>
	/// Resets arriveCount on every listed container. An active container that is no longer its
	/// origin tile's kinematic or non-kinematic container is force-destroyed unless it holds an
	/// exploding block. One that still is the tile's kinematic container has its movement state and
	/// the tile's incoming reference cleared.
	/// </summary>
	public void RemoveAloneBlockContainer()
    {
		for (int i = 0; i < createdBlockContainerList.Count; i++)
		{
			BlockContainer container = createdBlockContainerList[i];

			container.arriveCount = 0;

			if (container.gameObject.activeSelf && container.originTile != null)
			{
				if (container.originTile.kinematicBlockContainer != container && container.originTile.nonKinematicBlockContainer != container)
				{
					if (container.HasPlayingExplosiveBlock == false)
					{
						container.ForceDestroy();
					}
				}
				else if (container.originTile.kinematicBlockContainer == container)
				{
					container.isMoving = false;
					container.moveTargetTile = null;
					container.originTile.commingBlockContainer = null;
				}
			}
		}
    }

	/// <summary>
	/// Duplicates weigh the draw: for {-1, 2, 4, 2}, the candidates are 2, 4 and 2, so 2 comes out
	/// two times in three. Returns -1 when no non-negative color is listed.
	/// </summary>
	public int GetRandomMissionOnlyColor()
	{
		List<int> colors = new List<int>(); 
		for(int i=0;i<missionOnlyColorList.Count;i++)
		{
			int color = missionOnlyColorList[i];
			if(color < 0)
				continue;
			colors.Add(color);
		}
			
		if(colors.Count > 0)
		{
			int index = UnityEngine.Random.Range(0,colors.Count);
			int ret = colors[index];
			return ret;
		}
		else
		{
			return -1;
		}
	}

	public bool IsMissionOnlyColor(int color)
	{
		// An empty list gives false either way; the count check only skips the Contains call.
		if(missionOnlyColorList.Count > 0)
		{
			return missionOnlyColorList.Contains(color);
		}
		return false;
	}

	/// <summary>
	/// 스킬 블럭이 생성됨을 알림.
	/// </summary>
	private void PostNotificationSkillBlockCreated()
	{
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.BlockManager_Skill_Block_Created);
	}


	/// <summary>
	/// 블럭의 점수를 감소시킴
	/// </summary>
	void DecreaseBlockScore()
	{
		// Only active NormalBlocks are affected; the amount is up to NormalBlock.DecreaseScore.
		for(int i=0 ; i<createdBlockList.Count ; ++i)
		{
			var block = createdBlockList[i] as Block;
			if(block != null && block.gameObject.activeSelf)
			{
				if(block is NormalBlock)
				{
					NormalBlock normalBlock = block as NormalBlock;
					normalBlock.DecreaseScore();
				}
			}
		}
	}
	
	// 지정한 블럭 색상 값이 아닌 색상을 무작위로 뽑는다.
	int GetRandomColorWithout(int color)
	{
		int randomColor = color;
		while(randomColor == color)
		{
			randomColor = UnityEngine.Random.Range(0, maxBlockColorCount);
		}
		return randomColor;
	}

	/// <summary>
	/// 블럭 스킨 버전 체크를 위한 블럭 Name에 대응하는 기본 spriteName을 가져오는 함수
	/// </summary>
	public static string GetBlockDefaultSpriteName(string blockName)
	{
		// Static and backed by the static dictionary, so it works once some instance's Awake has
		// run; an unknown name gives an empty string.
		if(blockPrefabComponentDictByName.ContainsKey(blockName))
		{
			Block block =  blockPrefabComponentDictByName[blockName];
			return block.sprite.spriteName;
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// 블럭 스킨 버전 체크를 위한 블럭 Name에 대응하는 기본 spriteName을 가져오는 함수. color를 묶어서 처리함.
	/// </summary>
	public static string GetBlockDefaultSpriteNameWithColor(string blockName, int color)
	{
		// Same lookup, but asks the prefab component for the sprite name that goes with the given
		// color.
		if(blockPrefabComponentDictByName.ContainsKey(blockName))
		{
			Block block =  blockPrefabComponentDictByName[blockName];
			return block.GetSpriteNameWithColor(color);
		}
		else
		{
			return string.Empty;
		}		
	}



	/// <summary>
	/// Sets off each active explosive block that sits in a container. If its origin tile has a
	/// kinematic container, the tile is hit; otherwise its own container is hit only when the
	/// tile's block is not explosive. Every such block counts, and with none found
	/// gameManager.wickedFinished is set to true.
	/// </summary>
	void WickedPartyBoom()
	{
  		int createdCount = 0;
		for(int i=0 ; i<createdBlockList.Count ; ++i)
		{
			var block = createdBlockList[i] as Block;
			if(block != null && block.gameObject.activeSelf)
			{
				if(block is ExplosiveBlock)
				{
					if( block.blockContainer != null )
					{
						if( block.blockContainer.originTile.kinematicBlockContainer != null )
						{
							block.blockContainer.originTile.HitBlockContainer();
						}
						else
						{
							Block underloorBlock = block.blockContainer.originTile.Block;
							if( underloorBlock != null )
							{
								if( (underloorBlock is ExplosiveBlock) == false )
								{
									block.blockContainer.Hit();	
								}
							}
						}

						++createdCount;
					}
				}
			}
		}

		// 폭발 횟수가 0이면 끝
		if(createdCount == 0)
		{
			gameManager.wickedFinished = true;
		}
	}

	/// <summary>
	/// Starts one frame later, then inspects only the head of the list: an inactive head is
	/// dropped, and an active one keeps the loop waiting a frame at a time. OnBlockContainerArrive
	/// stops and restarts it by name on each arrival, so one instance runs at a time.
	/// </summary>
	IEnumerator CheckBlockMoveFinishCoroutine()
	{
		yield return null;

		while(moveBlockContainerList.Count > 0)
		{
			if(!moveBlockContainerList[0].gameObject.activeSelf)
				moveBlockContainerList.RemoveAt(0);

			yield return null;
		}

		// 리스트의 블럭이 모두 도착하면 이벤트 강제 발동
		if(moveBlockContainerList.Count == 0)
		{
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_BlockContainer_Move_Finish);
		}
	}

	/// <summary>
	/// Adds the prefab to the notification's own userInfo and forwards that same dictionary. Start
	/// is posted and the touched container removed. After 0.5 seconds the aimed container is
	/// replaced by the new bomb, which fades in over 1 second, and finish is posted a second later.
	/// Nothing happens for an unknown name, and Add throws if userInfo already holds "blockPrefab".
	/// </summary>
	IEnumerator BombBlockAssemblyCoroutine(object obj)
	{
		Notification notification = (Notification)obj;		
		BombBlock touchBombBlock = (BombBlock)notification.userInfo["touchBombBlock"];
		BombBlock aimingBombBlock = (BombBlock)notification.userInfo["aimingBombBlock"];
		string blockName = (string)notification.userInfo["blockName"];
		Tile touchTile = (Tile)notification.userInfo["touchTile"];
		Tile aimingTile = (Tile)notification.userInfo["aimingTile"];
		
		var userInfo = notification.userInfo as Dictionary<string, object>;

		if(blockPrefabDictByName.ContainsKey(blockName))
		{
			GameObject blockPrefab = blockPrefabDictByName[blockName];
			userInfo.Add("blockPrefab", blockPrefab);

			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_BombBlock_Assembly_Start, userInfo);
			touchTile.ForceRemoveBlockContainer();						
			yield return new WaitForSeconds(0.5f);

			aimingTile.ForceRemoveBlockContainer();

			// The assembled bomb gets HP 1 and color -1.
			Block newBlock = SceneSingleton<BlockManager>.Instance.CreateBlockOnTile(aimingTile, blockName, 1, -1);			
			newBlock.blockContainer.Alpha = 0.0f;
			newBlock.blockContainer.PlayAlphaAnimation(1.0f, 1.0f);

			yield return new WaitForSeconds(1.0f);
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_BombBlock_Assembly_Finish, userInfo);
		}
	}

	/// <summary>
	/// Posts the throw animation only for a registered name, but always waits 1 second, plays the
	/// drop sound and creates the stack on the target tile.
	/// </summary>
	IEnumerator MatchPotBlockThrowBlockCoroutine(object obj)
	{		
		Notification notification = (Notification)obj;		
		MatchPotBlock matchPotBlock = (MatchPotBlock)notification.userInfo["matchPotBlock"];
		Tile targetTile = (Tile)notification.userInfo["targetTile"];
		RawBlockData rawBlockData = (RawBlockData)notification.userInfo["rawBlockData"];
		
		Tile originTile = matchPotBlock.blockContainer.originTile;
		if(blockPrefabComponentDictByName.ContainsKey(rawBlockData.Block))
		{
			Block block = blockPrefabComponentDictByName[rawBlockData.Block];

			var userInfo = (Dictionary<string, object>)notification.userInfo;
			userInfo.Add("targetBlock", block);
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_MatchPotBlock_ThrowBlock_Animation, notification.userInfo);
		}
		yield return new WaitForSeconds(1.0f);
		GameSceneSound.Instance.PlaySound(EGameSceneSound.BlockDrop);
		CreateBlockOnTile(targetTile, rawBlockData);
	}	

	/// <summary>
	/// Flight time scales with distance at 600 units per second, so tiles 300 units apart give 0.5
	/// seconds. For an unregistered name no animation is posted, time stays 0, and creation is
	/// still attempted at once.
	/// </summary>
	IEnumerator SpiderBlockSpitCoroutine(object obj)
	{		
		Notification notification = (Notification)obj;		
		SpiderBlock spiderBlock = (SpiderBlock)notification.userInfo["spiderBlock"];
		Tile targetTile = (Tile)notification.userInfo["targetTile"];
		RawBlockData rawBlockData = (RawBlockData)notification.userInfo["rawBlockData"];

		Tile originTile = spiderBlock.blockContainer.originTile;
		float time = 0.0f;

		
		if(blockPrefabComponentDictByName.ContainsKey(rawBlockData.Block))
		{
			float distance = Vector3.Distance(originTile.transform.localPosition, targetTile.transform.localPosition);
			time = distance / 600.0f;
			Block block = blockPrefabComponentDictByName[rawBlockData.Block];
			var userInfo = (Dictionary<string, object>)notification.userInfo;
			userInfo.Add("targetBlock", block);
			userInfo.Add("time", time);
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_SpiderBlock_Spit_Animation, notification.userInfo);
		}

		yield return new WaitForSeconds(time);
		CreateBlockOnTile(targetTile, rawBlockData);
        yield break;
	}	

	/// <summary>
	/// The unboxing casts need exactly int for hp and color and float for delay, or they throw; a
	/// delay of 0 or less creates the block in the same frame.
	/// </summary>
	IEnumerator CreateBlockOnTileWithDelayCoroutine(object obj)
	{		
		Dictionary<string, object> dict = (Dictionary<string, object>)obj;
		Tile tile = (Tile)dict["tile"];
		string blockName = (string)dict["blockName"];
		int hp = (int)dict["hp"];
		int color = (int)dict["color"];
		float delay = (float)dict["delay"];

		if(delay > 0.0f)
		{
			yield return new WaitForSeconds(delay);
		}
		CreateBlockOnTile(tile, blockName, hp, color);
	}

	//
	// Notification Callback Part
	//

	void OnTotalExplosiveArea(Notification notification)
	{
		// Started by name, like the other coroutines here, so StopCoroutine with the same string
		// can reach it.
		StartCoroutine("BombBlockAssemblyCoroutine", notification);	
	}

	/// <summary>
	/// Shows the preview at the aiming block's position, copying the prefab's sprite name and size;
	/// an empty or unregistered name hides it.
	/// </summary>
	void On_AimingManager_TotalExplosiveArea(Notification notification)
	{
		var touchBlock = (Block)notification.userInfo["touchBlock"];
		var aimingBlock = (Block)notification.userInfo["aimingBlock"];
		var blockName = (string)notification.userInfo["assemblyBombBlockName"];

		// 어셈블리 예상 블럭 표시
		if(blockName != string.Empty && blockPrefabComponentDictByName.ContainsKey(blockName))
		{
			assemblyBombBlockDisplaySprite.gameObject.SetActive(true);
			assemblyBombBlockDisplaySprite.transform.position = aimingBlock.transform.position;
			var block = blockPrefabComponentDictByName[blockName] as Block;

			assemblyBombBlockDisplaySprite.spriteName = block.sprite.spriteName;
			assemblyBombBlockDisplaySprite.width = block.sprite.width;
			assemblyBombBlockDisplaySprite.height = block.sprite.height;
		}
		else
		{
			assemblyBombBlockDisplaySprite.gameObject.SetActive(false);
		}
	}	

	/// <summary>
	/// The key is built from the block and the color sent with the notification, and the block
	/// leaves that entry's population list only when the entry's color matches.
	/// </summary>
	void OnBlockDestroyEnd(Notification notification)
	{
		var block = (Block)notification.userInfo["block"];
		var color = (int)notification.userInfo["color"];

		string blockKey = BlockLimitData.GetKey(block, color);

		if(blockLimitDataDict.ContainsKey(blockKey))
		{
			BlockLimitData data = blockLimitDataDict[blockKey];

			if(data.color == color)
			{
				data.createdBlockList.Remove(block);
			}
		}
	}

	/// <summary>
	/// Move_Start is sent only when the first container enters an empty list; a container already
	/// listed is ignored.
	/// </summary>
	void OnBlockContainerMove(Notification notification)
	{
		var container = (BlockContainer)notification.userInfo["blockContainer"];

		if(!moveBlockContainerList.Contains(container))
		{
			if(moveBlockContainerList.Count == 0)
			{
				// 이동 중임을 알림
				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.BlockManager_BlockContainer_Move_Start);			
			}
			moveBlockContainerList.Add(container);
		}
	}

	/// <summary>
	/// Every tracked arrival restarts the finish check, and Move_Finish follows once the list
	/// drains.
	/// </summary>
	void OnBlockContainerArrive(Notification notification)
	{
		var container = (BlockContainer)notification.userInfo["blockContainer"];

		if(moveBlockContainerList.Contains(container))
		{
			moveBlockContainerList.Remove(container);
			StopCoroutine("CheckBlockMoveFinishCoroutine");
			StartCoroutine("CheckBlockMoveFinishCoroutine");
		}
	}

	/// <summary>
	/// ShuffleMove_Finish is posted only when the last listed container finishes; containers not in
	/// the list are ignored.
	/// </summary>
	void OnBlockContainerSimpleMoveFinish(Notification notification)
	{
		var tile = (Tile)notification.userInfo["tile"];
		var container = (BlockContainer)notification.userInfo["blockContainer"];

		if(shuffleMoveBlockContainerList.Count > 0 && shuffleMoveBlockContainerList.Contains(container))
		{
			shuffleMoveBlockContainerList.Remove(container);
			if(shuffleMoveBlockContainerList.Count == 0)
			{
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_ShuffleMove_Finish);
			}
		}
	}

	/// <summary>
	/// An active decaying block is lifted out of its container into blockParent at unit scale
	/// before its decay animation plays.
	/// </summary>
	void OnBlockDecayStart(Notification notification)
	{
		var block = (Block)notification.userInfo["block"];

		if(block.gameObject.activeSelf)
		{
			block.transform.parent = blockParent.transform;
			block.transform.localScale = Vector3.one;
			
            block.PlayDecayAnimation();
        }
    }

	/// <summary>
	/// BlockMerge_Fihish is posted when the last waiting block finishes; blocks not in the list are
	/// ignored.
	/// </summary>
	void OnBlockMergeFinish(Notification notification)
	{
		var block = (Block)notification.userInfo["block"];
		
		if(animationWaitBlockList.Contains(block))
		{
			animationWaitBlockList.Remove(block);
			if(animationWaitBlockList.Count == 0)
			{
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_BlockMerge_Fihish);			
			}
		}
	}

	/// <summary>
	/// 다양한 스킬이 작동한다.
	/// </summary>
	/// <param name="notification">Notification.</param>
	void OnCharacterActorSkillReady(Notification notification)
	{
		// Dispatches on the "type" key. "block" requests carpets, bombs or double blocks on chosen
		// tiles. "missionBlock" adds normal blocks in a mission color. "blockScore" splashes every
		// tile of one mission color. "blockAddon" attaches addons. "homingBroom" posts start and
		// finish messages with the homing tile list.
		string type = (string)notification.userInfo["type"];

		if(type == "block")
		{
			// 새로운 블럭을 생성한다.
			int createBlockCount = (int)notification.userInfo["createBlockCount"];
			RawBlockData rawBlockData = (RawBlockData)notification.userInfo["rawBlockData"];

			if(blockPrefabComponentDictByName.ContainsKey(rawBlockData.Block))
			{
				Block block = blockPrefabComponentDictByName[rawBlockData.Block];

				// These branches do not create blocks themselves; they post
				// BlockCreate_WithAnimation with the tile, the raw block values and type "skill",
				// delayed by 0.5 seconds.
				if(block is CarpetBlock || block is BombBlock)
				{
					for(int i=0; i < createBlockCount; ++i)
					{
						Tile createTile = null;
						// The forced tutorial tile is used once and cleared, so with a count of 3
						// only the first block goes there.
						if(forceTargetedTile != null)
						{
							createTile = forceTargetedTile;
							forceTargetedTile = null;
						}
						else
						{
							createTile = SceneSingleton<TileManager>.Instance.GetRandomTileHasNormalBlockAndHasNoCarpteBlock();
						}

						// 생성 타일이 있다면
						if(createTile != null)
						{
							Dictionary<string, object> dict = new Dictionary<string, object>();
							dict.Add("tile", createTile);
							dict.Add("blockName", rawBlockData.Block);
							dict.Add("hp", rawBlockData.HP);
							dict.Add("color", rawBlockData.Color);
							dict.Add("option", rawBlockData.Option);
							dict.Add("spriteName", rawBlockData.spriteName);

							dict.Add("rawBlockData", rawBlockData);
							dict.Add("type", "skill");
							SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_BlockCreate_WithAnimation, dict, 0.5f);
						}
					}
				}
				else if(block is DoubleBlock)
				{
					// Double block requests carry color -1 and the prefab's sprite name instead of
					// the raw data's values, target tiles filtered by missionColorHashSet, and are
					// sent at once rather than posted with a delay.
					for(int i=0; i < createBlockCount; ++i)
					{
						Tile createTile = null;
						if(forceTargetedTile != null)
						{
							createTile = forceTargetedTile;
							forceTargetedTile = null;
						}
						else
						{
							createTile = SceneSingleton<TileManager>.Instance.GetRandomTileHasNormalBlockWithMissionColorNSkip( missionColorHashSet , null);
						}

						if(createTile != null)
						{

							Dictionary<string, object> dict = new Dictionary<string, object>();
							dict.Add("tile", createTile);
							dict.Add("blockName", "DoubleBlock");
							dict.Add("hp", 1);
							dict.Add("color", -1);
							dict.Add("spriteName", block.sprite.spriteName);
							dict.Add("type", "skill");

							SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.BlockManager_BlockCreate_WithAnimation, dict);

						}
					}
				}
			}
		}
		else if(type == "missionBlock")
		{
			var blockName = "NormalBlock";
			int createBlockCount = (int)notification.userInfo["createBlockCount"];

			if(blockPrefabComponentDictByName.ContainsKey(blockName))
			{
				Block block = blockPrefabComponentDictByName[blockName];

				// One mission color is drawn for the whole batch, so every block of this skill
				// shares it; -1 is passed when no mission color exists.
				int missionInedxColor = GetRandomMissionOnlyColor();

				bool createDone = false;
				for(int i=0; i < createBlockCount; ++i)
				{
					Tile createTile = null;
					if(forceTargetedTile != null)
					{
						createTile = forceTargetedTile;
						forceTargetedTile = null;
					}
					else
					{
						createTile = SceneSingleton<TileManager>.Instance.GetRandomTileHasNormalBlockWithNotMissionColor(missionColorHashSet);
					}

					if(createTile != null)
					{
						Dictionary<string, object> dict = new Dictionary<string, object>();
						dict.Add("tile", createTile);
						dict.Add("blockName", block.name);
						dict.Add("hp", 1);
						dict.Add("color", missionInedxColor);
						dict.Add("spriteName", block.sprite.spriteName);
						dict.Add("type", "skill");

						SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.BlockManager_BlockCreate_WithAnimation, dict);

						createDone = true;
					}
				}

				// When no tile was found, BlockManager_Skill_Block_Created is posted from here
				// after 1 second.
				if(!createDone)
				{
					Invoke("PostNotificationSkillBlockCreated", 1.0f);
				}
			}
		}
		else if(type == "blockScore")
		{
			int increaseCount = (int)notification.userInfo["increaseCount"];

			int missionInedxColor = GetRandomMissionOnlyColor();

			// 현재 그리드에서 해당 색상의 타일 모두 스플래시 효과 재생시킨다.
			var tileDict = SceneSingleton<TileManager>.Instance.tileDict;

			// With no mission color nothing is splashed, but the completion message still follows
			// a second later.
			if(missionInedxColor != -1)
			{
				foreach(Tile curTile in tileDict.Values)
				{
					if(curTile.Color == missionInedxColor)
					{
						curTile.SplashAffectContainer();
					}
				}
			}

			// 임시로 1초 뒤에 끝난다.
			Invoke("PostNotificationSkillBlockCreated", 1.0f);
		}
		else if(type == "blockAddon")
		{	
			int increaseMoveTurnCount = (int)notification.userInfo["increaseMoveTurnCount"];
			int addonCount = (int)notification.userInfo["addonCount"];

			if(addonCount > 0)
			{
				for (int i = 0; i < addonCount; ++i)
				{
					Tile createTile = null;
					if (forceTargetedTile != null)
					{
						createTile = forceTargetedTile;
						forceTargetedTile = null;
					}
					else
					{
						createTile = SceneSingleton<TileManager>.Instance.GetRandomTileHasNormalBlockWithNoBlockAddon();
					}

					if (createTile != null)
					{
						// Each addon comes from the pool and is tied to the chosen tile's current
						// block with the skill's extra move turns.
						var blockAddon = GameObjectPool.Instantiate<BlockAddon>(blockAddonPrefab.gameObject);
						blockAddon.Block = createTile.Block;
						blockAddon.InCreaseMoveTurnCount = increaseMoveTurnCount;
					}
				}
			}

			// 임시로 1초 뒤에 끝난다.
			Invoke("PostNotificationSkillBlockCreated", 1.0f);
		}
		else if(type == "homingBroom")
		{	
			int homingBroomCount = (int)notification.userInfo["homingBroomCount"];

			List<Tile> homingTileList = HomingBombBlock.GetHomingTileList(SceneSingleton<TileManager>.Instance.tileDict);

			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("homingBroomCount", homingBroomCount);
			dict.Add("homingTileList", homingTileList);
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_HomingBroom_Start, dict);
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_HomingBroom_Finish, 2.0f);
		}
	}


	/// <summary>
	/// Each requested block gets a different tile, tracked in alreadyGetList, so fewer blocks
	/// result when too few tiles qualify. Non-kinematic blocks are requested as animated creations
	/// on that tile. Kinematic ones are created and inserted at the front of blockPool, so the next
	/// CreateBlock() refills hand them out first.
	/// </summary>
	void OnUIComboAnimationFinish(Notification notification)
	{
		int combo = (int)notification.userInfo["combo"];	// 플레이어의 현재 콤보
		string blockName = (string)notification.userInfo["blockName"];
		int blockCount = (int)notification.userInfo["blockCount"];
		GameObject blockPrefab  = null;

		if(blockPrefabDictByName.ContainsKey(blockName))
		{
			blockPrefab = blockPrefabDictByName[blockName];
			Block templateBlock = blockPrefabComponentDictByName[blockName];
			List<Tile> alreadyGetList = new List<Tile>();
			for(int i=0; i< blockCount; ++i)
			{
				Tile blockTile = SceneSingleton<TileManager>.Instance.GetRandomTileHasNormalBlockAndHasNoCarpteBlockWithSkip(alreadyGetList);

				if(blockTile != null)
				{
					alreadyGetList.Add(blockTile);
					if(templateBlock.IsNonKinematic == true)
					{
						Dictionary<string, object> dict = new Dictionary<string, object>();
						dict.Add("tile", blockTile);
						dict.Add("blockName", blockName);
						dict.Add("hp", 1);
						dict.Add("color", -1);
						dict.Add("spriteName", templateBlock.sprite.spriteName);
						dict.Add("type", "combo");

						SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.BlockManager_BlockCreate_WithAnimation, dict);
					}
					else
					{
						Block createdBlock = CreateBlock(blockPrefab);
						blockPool.Insert(0, createdBlock);
						// Parented to this manager rather than blockParent and parked at y -2000,
						// out of view until a container takes it.
						createdBlock.transform.parent = this.transform;
						createdBlock.transform.localScale = Vector3.one;
						createdBlock.transform.localPosition = new Vector3(0, -2000, 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// MonsterBlock HP labels switch between font size 36 and 18.
	/// </summary>
	void OnLabelSizeUpButtonClicked(Notification notification)
	{
		var isSizeUp = (bool)notification.userInfo["isSizeUp"];

		int fontSize = 0;
		if(isSizeUp == true)
		{
			fontSize = 36;
		}
		else
		{
			fontSize = 18;
		}

		for(int i=0 ; i<createdBlockList.Count ; ++i)
		{
			var block = createdBlockList[i] as Block;
			if(block is MonsterBlock)
			{
				MonsterBlock mBlock = block as MonsterBlock;
				mBlock.hpFrontLabel.fontSize = fontSize;
			}
		}		
	}

	/// <summary>
	/// Turns merge data into new blocks. A match with tiles resets every limit entry's wave
	/// counter. Each merge other than a normal-color Linear3 gives every tile except the target a
	/// dummy that flies to it. The target gets the merged block chosen from type and color.
	/// </summary>
	void OnMatchMakerHasMatching(Notification notification)
	{
		var mergeDataList = (List<MergeData>)notification.userInfo["mergeDataList"];
		var tileList = (List<Tile>)notification.userInfo["matchTileList"];

		if(tileList.Count > 0)
		{
			for(int i=0; i<blockLimitDataList.Count; ++i)
			{
				BlockLimitData limitData = blockLimitDataList[i];
				limitData.currentCreateCountInWave = 0;
			}
		}

		int decayDataCount = (int)notification.userInfo["decayDataCount"];
		
		for(int i=0 ; i<mergeDataList.Count ; ++i)
		{
			FileLog.Log("BlockManager:OnMatchMakerHasMatching 1");
			MergeData mergeData = mergeDataList[i];
			int color = mergeData.color;
			// Colors below 10 take normal-block sprites; 10 and 11 select egg sprites and prefabs
			// below, and for those even a Linear3 merges.
			if(mergeData.type == MergeData.Type.Linear3 && color < 10)
			{
				continue;
			}

			Tile mergeTargetTile = mergeData.mergeTargetTile; 	// 타겟 타일
			List<Tile> mergeTileList = mergeData.mergeTileList; 	// 합쳐지는 타일들
            
            // 아무것도 포함되지 않은 상태라면 생성될 타일에 합쳐주고, 다른 블럭이 있는 경우 지정된 타일을 타겟으로 합쳐준다.
            if (mergeTargetTile.Block != null)
			{
				// If the target tile is occupied, the last empty tile in mergeTileList becomes the
				// target; if none is empty, the target stays.
				for(int j=0 ; j<mergeTileList.Count ; ++j)
				{
					Tile curTile = mergeTileList[j];

					if(curTile.Block == null)
					{
						mergeTargetTile = curTile;
					}
				}
			}
			
			// 타겟 타일을 제외한 나머지 모든 타일은 더미 블럭을 생성하여 타겟 타일로 이동시킨다.
			for(int j=0 ; j<mergeTileList.Count ; ++j)
			{
				FileLog.Log("BlockManager:OnMatchMakerHasMatching 2");
				Tile curTile = mergeTileList[j];

				if(curTile != mergeTargetTile)
				{
					// 더미 블럭 생성
					Block dummyBlock = CreateBlock<DummyBlock>();

					// The dummy uses the normal block sprite for colors below 10, egg one for 10
					// and egg two for 11; any other color keeps the dummy prefab's sprite.
					if(color < 10)
					{
						dummyBlock.sprite.spriteName = normalBlockPrefab.GetSpriteNameWithColor(color);	
					}
					else if(color == 10)
					{
						dummyBlock.sprite.spriteName = eggOneBlockPrefab.GetSpriteNameWithColor(color);	
					}
					else if(color == 11)
					{
						dummyBlock.sprite.spriteName = eggTwoBlockPrefab.GetSpriteNameWithColor(color);	
					}

					dummyBlock.transform.parent = blockParent.transform;
					dummyBlock.transform.localScale = Vector3.one;
					dummyBlock.transform.localPosition = curTile.transform.localPosition;

					dummyBlock.MoveToAnimation(mergeTargetTile);
				}
				else
				{
					// For normal colors, the merge type picks the prefab. Linear6 gives the
					// all-clear carpet, Cross7 all-sides carpet, Linear5 match-clear carpet,
					// Cross5 cross carpet. Linear4 gives a vertical or horizontal carpet by dir,
					// and Square a homing bomb. Other types keep the plain bomb, and color 10
					// becomes egg two while 11 becomes egg three.
					GameObject blockPrefab = bombBlockPrefab.gameObject;
					int homingColor = -1;

					if(color < 10)
					{
						if(mergeData.type == MergeData.Type.Linear6)
						{
							blockPrefab = allClearCarpetBlockPrefab.gameObject;
						}
						else if(mergeData.type == MergeData.Type.Cross7)
						{
							blockPrefab = allSidesCarpetBlockPrefab.gameObject;
						}
						else if(mergeData.type == MergeData.Type.Linear5)
						{
							blockPrefab = matchClearCarpetBlockPrefab.gameObject;
						}
						else if(mergeData.type == MergeData.Type.Cross5)
						{
							blockPrefab = crossCarpetBlockPrefab.gameObject;
						}
						else if(mergeData.type == MergeData.Type.Linear4)
						{
							if(mergeData.dir == "v")
							{
								blockPrefab = verticalCarpetBlockPrefab.gameObject;	
							}
							else if(mergeData.dir == "h")
							{
								blockPrefab = horizontalCarpetBlockPrefab.gameObject;
							}
							else	// dir 값이 없는 경우
							{
								// Integer Range(0, 2) returns 0 or 1, an even coin flip between
								// the two carpets.
								var rand = UnityEngine.Random.Range(0, 2);
								if(rand == 0)
								{
									blockPrefab = verticalCarpetBlockPrefab.gameObject;
								}
								else
								{
									blockPrefab = horizontalCarpetBlockPrefab.gameObject;
								}
							}
						}
						else if(mergeData.type == MergeData.Type.Square)
						{
							homingColor = mergeData.color;	// 검색속 비행기인 경우
							blockPrefab = homingBombBlockPrefab.gameObject;
						}

					}
					else if(color == 11)
					{
						blockPrefab = eggThreeBlockPrefab.gameObject;
					}
					else if(color == 10)
					{
						blockPrefab = eggTwoBlockPrefab.gameObject;						
					}

					Block createdBlock = CreateBlock(blockPrefab);
					// Only the Square branch sets homingColor, so only homing bombs get the merge
					// color, the merge tile list and the merge's score.
					if(homingColor != -1)
					{
						createdBlock.Color = homingColor;
						if(createdBlock is HomingBombBlock)
						{
							HomingBombBlock hBomb = (HomingBombBlock)createdBlock;
							hBomb.mergeTileList = mergeTileList;
							hBomb.Score = mergeData.mergeBlockScroe;
						}
					}

					BlockContainer blockContainer = CreateBlockContainerWith(createdBlock);
					createdBlock.WaitBlockCreateAnimation(1.0f);

					if(createdBlock.IsNonKinematic == false)
					{
						mergeTargetTile.PutBlockContainer(blockContainer);
					}
					else
					{
						mergeTargetTile.AddNonKinematicBlockContainer(blockContainer);
					}


					// Merge_Start is sent when this is the first waiting block; the block joins
					// animationWaitBlockList after Created_With_Merge is sent.
					if(animationWaitBlockList.Count == 0)
					{
						SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.BlockManager_BlockMerge_Start);		
					}

					Dictionary<string, object> dict = new Dictionary<string, object>();
					dict.Add("block", createdBlock);
					dict.Add("tile", mergeTargetTile);
					dict.Add("mergeData", mergeData);
					dict.Add("decayDataCount", decayDataCount);

					SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.BlockManager_Block_Created_With_Merge, dict);
					animationWaitBlockList.Add(createdBlock);
				}
			}
		}
	}

    /// <summary>
    /// Acts only when exactly two blocks were consumed: their class names are joined and every
    /// "BombBlock" removed. Example: VerticalBombBlock plus DiagonalBombBlock gives
    /// "VerticalDiagonal", which makes a SixVerticalBombBlock on the pot's tile. Two line bombs
    /// make a cross bomb, two M5 a clear bomb, and any unlisted pair an all-sides bomb; the pot is
    /// then reset.
    /// </summary>
    void On_EventBlockManager_MagicPotBlock_Consume(Notification notification)
    {
		MagicPotBlock magicPotBlock = (MagicPotBlock)notification.userInfo["magicPotBlock"];
		List<string> consumeBlockNameList = (List<string>)notification.userInfo["consumeBlockNameList"];
		List<Tile> consumeTileList = (List<Tile>)notification.userInfo["consumeTileList"];
		Tile originTile = (Tile)notification.userInfo["originTile"];

        // 처리되는 로직 안쪽 이다보니 데이터를 조합해서 Check가 수행되도록 함
        if (consumeBlockNameList.Count == 2)
        {
            var bombName = consumeBlockNameList[0] + consumeBlockNameList[1];
            bombName = bombName.Replace("BombBlock", string.Empty);

            if (bombName == "VerticalHorizontal" || bombName == "HorizontalVertical"
                                                  || bombName == "VerticalVertical" || bombName == "HorizontalHorizontal")
            {
                // typeof(...).ToString() yields the same key used at registration, so these names
                // resolve whenever the matching prefab field is assigned.
                CreateBlockOnTile(originTile, typeof(CrossBombBlock).ToString(), 1, -1);
            }
            else if (bombName == "VerticalDiagonal" || bombName == "DiagonalVertical")
            {
                CreateBlockOnTile(originTile, typeof(SixVerticalBombBlock).ToString(), 1, -1);
            }
            else if (bombName == "HorizontalDiagonal" || bombName == "DiagonalHorizontal")
            {
                CreateBlockOnTile(originTile, typeof(SixHorizontalBombBlock).ToString(), 1, -1);
            }
            else if (bombName == "M5Diagonal" || bombName == "DiagonalM5")
            {
                CreateBlockOnTile(originTile, typeof(CheckBombBlock).ToString(), 1, -1);
            }
            else if (bombName == "M5M5")
            {
                CreateBlockOnTile(originTile, typeof(ClearBombBlock).ToString(), 1, -1);
            }
            else
            {
                CreateBlockOnTile(originTile, typeof(AllSidesBombBlock).ToString(), 1, -1);
            }

            magicPotBlock.Reset();
        }
	}

	void OnSquirtMatchPotBlock(Notification notification)
	{
		// The coroutine reads matchPotBlock, targetTile and rawBlockData from the notification.
		StartCoroutine("MatchPotBlockThrowBlockCoroutine", notification);				
	}

	void OnSpiderBlockSpit(Notification notification)
	{
		StartCoroutine("SpiderBlockSpitCoroutine", notification);				
	}

	/// <summary>
	/// Only the Input state resets anything: the score flag and every limit entry's per-turn
	/// counter.
	/// </summary>
	void OnGameManagerStateChaged(Notification notification)
	{
		GameManager.GameState nextState = (GameManager.GameState)notification.userInfo["current"];

        if (nextState == GameManager.GameState.Input)
		{
			blockScoreDecreased = false;

			// 각 턴 마다 생성된 횟수를 초기화 한다.
			for(int i=0; i<blockLimitDataList.Count; ++i)
			{
				BlockLimitData data = blockLimitDataList[i];
				data.currentCreateCountInTurn = 0;
			}
		}
	}

	/// <summary>
	/// With waitAnimation, the explosions start 2 seconds later through Invoke by name.
	/// </summary>
	void OnGameManagerWickedBoom(Notification notification)
	{
		var waitAnimation = (bool)notification.userInfo["waitAnimation"];
		if(waitAnimation)
		{
			Invoke("WickedPartyBoom", 2.0f);
		}
		else
		{
			WickedPartyBoom();
		}
	}

	void OnGameManagerBombBlockAimingEnd(Notification notification)
	{
		assemblyBombBlockDisplaySprite.gameObject.SetActive(false);
	}

	void OnGameManagerBombBlockAimingCancel(Notification notification)
	{
		assemblyBombBlockDisplaySprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// One tile from infectionList is chosen uniformly. The block at index 0 of its kinematic
	/// container's list, read before the new block is added, gets Score 1, and then a block of the
	/// given type is pushed on top. The tile needs a kinematic container holding at least one
	/// block, or the access throws.
	/// </summary>
	void OnInfectionManagerStartInfection(Notification notification)
	{
		var type = (Type)notification.userInfo["type"];
		var infectionList = (List<Tile>)notification.userInfo["infectionList"];

		if(infectionList.Count > 0)
		{
			int randIndex = UnityEngine.Random.Range(0, infectionList.Count);
			Tile infectionTile = infectionList[randIndex];

			Block oldBlock = CreateBlock(type);
			BlockContainer container = infectionTile.kinematicBlockContainer;
			
			Block topBlock = container.blockList[0];
			if(topBlock != null)
			{
				topBlock.Score = 1;
			}
			
			container.AddBlockToTop(oldBlock);

			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.BlockManager_Infection_Block_Created);
		}
	}

	/// <summary>
	/// For "monster", a mission with color -1 adds every color from 0 to maxBlockColorCount-1 and
	/// ends the scan, after any colors added by earlier missions; other missions add their own
	/// color. For "collect", every mission's color is added as given. The HashSet drops duplicates;
	/// the list keeps them.
	/// </summary>
	void OnMissionManagerMissionDataCreated(Notification notification)
	{
		missionType = (string)notification.userInfo["missionType"];
		missionData = (MissionData)notification.userInfo["missionData"];

		if(missionType.Equals("monster"))
		{
			foreach(var mission in missionData.missionDict.Values)
			{
				if ((mission as MissionObjectData).color == -1)
				{
					for (int i = 0; i < maxBlockColorCount; i++)
					{
						missionColorHashSet.Add(i);
						missionOnlyColorList.Add(i);
					}
						
					break;
				}
				else
				{
					missionColorHashSet.Add((mission as MissionObjectData).color);
					missionOnlyColorList.Add((mission as MissionObjectData).color);
				}
			}
		}
		else if(missionType.Equals("collect"))
		{
			foreach(var mission in missionData.missionDict.Values)
			{
				missionColorHashSet.Add((mission as MissionObjectData).color);
				missionOnlyColorList.Add((mission as MissionObjectData).color);
			}
		}
	}

	/// <summary>
	/// Only keys containing "block" count, and each resolved source adds its color to both mission
	/// collections.
	/// </summary>
	void OnMissionManagerEnemyDataCreated(Notification notification)
	{
		enemyData = (EnemyData)notification.userInfo["enemyData"];

		if(enemyData != null)
		{
			for(int i=0 ; i<enemyData.missionBlockList.Count ; ++i)
			{
				string missionSourceKey = enemyData.missionBlockList[i] as string;
				
				if (missionSourceKey.Contains("block"))
				{
					var missionSource = MissionData.GetMissionSourceData(missionSourceKey);

					if (missionSource != null)
					{
						var colorCode = missionSource.color;
						missionColorHashSet.Add(colorCode);
						missionOnlyColorList.Add(colorCode);
					}
				}
			}
		}
	}


	/// <summary>
	/// Stored only; nothing else shown in this class reads it.
	/// </summary>
	void OnMissionManagerMissionMatchDataCreated(Notification notification)
	{
		missionMatchData = (MissionMatchData)notification.userInfo["missionMatchData"];
	}
		
	/// <summary>
	/// Both containers of a swap are tracked as moving, so their arrivals drive Move_Finish. If
	/// either is already moving, the swap is logged and not tracked. Nothing happens when either
	/// tile lacks a kinematic container.
	/// </summary>
	void On_Switch_Tile(Notification notification)
	{
		var touchTile = (Tile)notification.userInfo["touchTile"];
		var switchTile = (Tile)notification.userInfo["switchTile"];

		var touchBlockContainer = touchTile.kinematicBlockContainer;
		var switchBlockContainer = switchTile.kinematicBlockContainer;

		if(touchBlockContainer != null && switchBlockContainer != null)
		{
			if(!moveBlockContainerList.Contains(touchBlockContainer) && !moveBlockContainerList.Contains(switchBlockContainer))
			{
				moveBlockContainerList.Add(touchBlockContainer);
				moveBlockContainerList.Add(switchBlockContainer);

				// 이동 중임을 알림
				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.BlockManager_BlockContainer_Move_Start);			
			}
			else
			{
				Debug.LogError("스위치 할 블럭이 이미 움직이고 있음");
			}
		}
	}

	/// <summary>
	/// A block whose Score is above 100 is replaced in its container by a DoubleBlock of the same
	/// color, and the replaced block goes through its own Destroy.
	/// </summary>
	void OnTileSplashAffected(Notification notification)
	{
		var container = (BlockContainer)notification.userInfo["blockContainer"];
		var block = (Block)notification.userInfo["block"];
		var tile = (Tile)notification.userInfo["tile"];

        if (block != null && block.Score > 100)
		{
			Block newBlock = CreateBlock<DoubleBlock>();
			newBlock.Color = block.Color;
			container.ReplaceBlock(block, newBlock);
			block.Destroy();	// 원래 블럭은 풀링하고
			newBlock.CreateScaleUpDownAnimation();
		}
	}

	void OnTileGrow(Notification notification)
	{
		// Growth is handled exactly like a splash.
		OnTileSplashAffected(notification);
	}

	/// <summary>
	/// 블럭이 셔플 이동 시작할 때 
	/// </summary>
	void OnTileManagerShuffleMoveStart(Notification notification)
	{
		// The list is cleared first, so only the latest shuffle is tracked; tiles without a normal
		// block are left out.
		var tileList = (List<Tile>)notification.userInfo["tileList"];

		shuffleMoveBlockContainerList.Clear();
		for(int i=0; i<tileList.Count; ++i)
		{
			var tile = tileList[i];
			if(tile.Block != null && tile.Block is NormalBlock)
			{
				shuffleMoveBlockContainerList.Add(tile.kinematicBlockContainer);
			}
		}
	}

	/// <summary>
	/// Unknown coordinates leave any previously forced tile in place.
	/// </summary>
	void On_TutorialLayer_Force_TargetTile(Notification notification)
	{
		var coords = (Vector2)notification.userInfo["coords"];

		if(SceneSingleton<TileManager>.Instance.tileDict.ContainsKey(coords))
		{
			forceTargetedTile = SceneSingleton<TileManager>.Instance.tileDict[coords];
		}
	}

	/// <summary>
	/// One random tile with a normal block is targeted; the request carries the prefab's default
	/// sprite name and the enemy, and is posted with a 0.5 second delay.
	/// </summary>
	void OnEnemyAttack(Notification notification)
	{
		var rawBlockData = (RawBlockData)notification.userInfo["rawBlockData"];
		var enemy = (Enemy)notification.userInfo["enemy"];

		// 무작위 블럭 타일을 얻어온다 (여러 개가 아닌 1개만)
		Tile target = SceneSingleton<TileManager>.Instance.GetRandomTileHasNormalBlock();
		// 새로운 블럭을 화면에 생성한다.
		string blockName = rawBlockData.Block;

		if(blockPrefabComponentDictByName.ContainsKey(blockName))
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("tile", target);
			dict.Add("blockName", rawBlockData.Block);
			dict.Add("hp", rawBlockData.HP);
			dict.Add("color", rawBlockData.Color);
			dict.Add("spriteName", GetBlockDefaultSpriteName(rawBlockData.Block));
			dict.Add("type", "enemy");
			dict.Add("enemy", enemy);
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_BlockCreate_WithAnimation, dict, 0.5f);
		}
	}

	/// <summary>
	/// Tiles matching rawBlockData are shuffled by swapping each position with a random one. Then
	/// the first destroyCount tiles, or all if fewer, get a destroy animation request and lose
	/// their container at once. The finish message is posted however many were removed.
	/// </summary>
	void OnEnemyDestroyBlock(Notification notification)
	{
		// 타일 중에서 파괴 시킬 블럭을 무작위로 찾는다.
		var rawBlockData = notification.userInfo["rawBlockData"] as RawBlockData;
		var enemy = notification.userInfo["enemy"] as Enemy;
		var destroyCount = (int)notification.userInfo["destroyCount"];

		List<Tile> tileList = new List<Tile>();
		SceneSingleton<TileManager>.Instance.GetTileList(ref tileList, rawBlockData);

		for(int i=0 ; i<tileList.Count ; ++i)
		{
			int randIndex = UnityEngine.Random.Range(0, tileList.Count);
			Tile tempTile = tileList[i];
			tileList[i] = tileList[randIndex];
			tileList[randIndex] = tempTile;
		}

		for(int i=0 ; (i<tileList.Count) && (i<destroyCount) ; ++i)
		{
			Tile curTile = tileList[i];

			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("tile", curTile);
			dict.Add("blockName", rawBlockData.Block);
			dict.Add("hp", rawBlockData.HP);
			dict.Add("color", rawBlockData.Color);
			dict.Add("spriteName", GetBlockDefaultSpriteNameWithColor(rawBlockData.Block, rawBlockData.Color));
			dict.Add("type", "enemy_block_destroy");
			dict.Add("enemy", enemy);
			dict.Add("rawBlockData", rawBlockData);

			// 블럭 삭제 애니메이션 시작 함구
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_Enemy_BlockDestroy, dict);
			curTile.ForceRemoveBlockContainer();
		}

		// 블럭 제거가 끝났음을 알림
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.BlockManager_Enemy_BlockDestroy_Finish, 1.0f);
	}
	
	/// <summary>
	/// Carpet and item blocks go to a random normal tile without carpet, and bombs to any random
	/// normal tile. Any other block kind returns early, so neither the skill message nor
	/// Item_Use_Finish is sent; an unregistered name also sends nothing.
	/// </summary>
	void OnBeforeItemUse(Notification notification)
	{
		var rawBlockData = (RawBlockData)notification.userInfo["rawBlockData"];
		var itemType = (EItemUID)notification.userInfo["itemType"];

		if(rawBlockData.Block != null && blockPrefabComponentDictByName.ContainsKey(rawBlockData.Block))
		{
			var block = blockPrefabComponentDictByName[rawBlockData.Block];
			if(block is CarpetBlock)
			{
				var carpetTile = SceneSingleton<TileManager>.Instance.GetRandomTileHasNormalBlockAndHasNoCarpteBlock();
				CreateBlockOnTile(carpetTile, rawBlockData.Block, 1, -1);
			}
			else if(block is BombBlock)
			{
				var bombTile = SceneSingleton<TileManager>.Instance.GetRandomTileHasNormalBlock();
				CreateBlockOnTile(bombTile, rawBlockData.Block, 1, -1);
			}
			else if(block is ItemBlock)
			{
				var itemTile = SceneSingleton<TileManager>.Instance.GetRandomTileHasNormalBlockAndHasNoCarpteBlock();
				CreateBlockOnTile(itemTile, rawBlockData.Block, 1, -1);
			}
			// 해당하는 경우가 없는 경우
			else
			{
				return;
			}

			Invoke("PostNotificationSkillBlockCreated", 1.0f);

			var userInfo = new Dictionary<string, object>();
			userInfo.Add("itemType", itemType);

			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.ItemManager_Item_Use_Finish, userInfo);
		}

	}



	/// <summary>
	/// Only bombs are placed, but Item_Use_Finish is sent for any registered name.
	/// </summary>
	void OnInGameItemUse(Notification notification)
	{
		var rawBlockData = (RawBlockData)notification.userInfo["rawBlockData"];
		var itemType = (EItemUID)notification.userInfo["itemType"];
		
		if(rawBlockData.Block != null && blockPrefabComponentDictByName.ContainsKey(rawBlockData.Block))
		{
			var block = blockPrefabComponentDictByName[rawBlockData.Block];
			if(block is BombBlock)
			{
				var bombTile = SceneSingleton<TileManager>.Instance.GetRandomTileHasNormalBlock();
				CreateBlockOnTile(bombTile, rawBlockData.Block, 1, -1);
			}

			var userInfo = new Dictionary<string, object>();
			userInfo.Add("itemType", itemType);
			
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.ItemManager_Item_Use_Finish, userInfo);
		}
	}

	/// <summary>
	/// Finds which of the two swapped tiles holds the item block, returning when neither does. A
	/// parachute drops five normal blocks onto random normal tiles outside the mission colors,
	/// colored like the other tile's block. It then removes the item's container and posts the
	/// skill message after 1 second.
	/// </summary>
	void OnItemBlockActivate(Notification notification)
	{
		var touchTile = notification.userInfo["touchTile"] as Tile;
		var switchTile = notification.userInfo["switchTile"] as Tile;
		

		Tile itemBlockTile = null;
		Tile normalBlockTile = null;

		// 아이템 블럭과 switch
		if(touchTile.Block is ItemBlock)
		{
			itemBlockTile = touchTile;
			normalBlockTile = switchTile;
		}
		else if(switchTile.Block is ItemBlock)
		{
			itemBlockTile = switchTile;
			normalBlockTile = touchTile;
		}
		else
		{
			return;
		}

		if(itemBlockTile.Block is ParachuteItemBlock)
		{
			string createBlockName = "NormalBlock";
			int createBlockCount = 5;

			if(blockPrefabComponentDictByName.ContainsKey(createBlockName))
			{
				Block block = blockPrefabComponentDictByName[createBlockName];
				// The color is read before any creation request, so every dropped block shares the
				// partner tile's color.
				int createColor =  normalBlockTile.Color;

				for(int i=0; i < createBlockCount; ++i)
				{
					Tile createdTile =SceneSingleton<TileManager>.Instance.GetRandomTileHasNormalBlockWithNotMissionColor(missionColorHashSet);


					// 생성 타일이 있다면
					if(createdTile != null)
					{
						Dictionary<string, object> dict = new Dictionary<string, object>();
						dict.Add("tile", createdTile);
						dict.Add("blockName", block.name);
						dict.Add("hp", 1);
						dict.Add("color", createColor);
						dict.Add("spriteName", block.sprite.spriteName);
						dict.Add("type", "item");
						dict.Add("itemTile", itemBlockTile);

						SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.BlockManager_BlockCreate_WithAnimation, dict);

					}
				}

				// 블럭 지우기
				itemBlockTile.ForceRemoveBlockContainer();

				Invoke("PostNotificationSkillBlockCreated", 1.0f);
			}
		}
	}

	/// <summary>
	/// Assigns every created block its own color so that the Color setter runs again for all of
	/// them.
	/// </summary>
	void On_Debug_Reset_Block_Color(Notification notification)
	{
		for(int i=0 ; i<createdBlockList.Count ; ++i)
		{
			var block = createdBlockList[i];
			block.Color = block.Color;
		}
	}

	/// <summary>
	/// Places the thrown block with its option, then applies the raw data's sprite skin when the
	/// notification carries rawBlockData.
	/// </summary>
	void OnUIBlockThrowEffectMoveEnd(Notification notification)
	{
		var tile = (Tile)notification.userInfo["tile"];
		var blockName = (string)notification.userInfo["blockName"];
		var hp = (int)notification.userInfo["hp"];
		var color = (int)notification.userInfo["color"];
		var option = notification.userInfo["option"];

		var createdBlock = CreateBlockOnTile(tile, blockName, hp, color, option);

		if(notification.userInfo.Contains("rawBlockData") == true)
		{
			RawBlockData rawBlockData = (RawBlockData)notification.userInfo["rawBlockData"];
			if(rawBlockData != null && !string.IsNullOrEmpty(rawBlockData.spriteName))
			{
				createdBlock.sprite.spriteName = rawBlockData.spriteName;	
			}
		}
	}

	/// <summary>
	/// Only damage that brings HP to 0 or below counts; destroyed rock and flower blocks each add
	/// one to their achievement category.
	/// </summary>
	void On_Block_Damaged(Notification notification)
	{
		var block = (Block)notification.userInfo["block"];

		if(block.HP <= 0)
		{
			if(block is RockBlock)
			{
				Singleton<AchievementExManager>.Instance.AddValue(AchievementExManager.ACHIV_CATEGORY_ROCK, 1);
			}
			else if(block is FlowerBlock)
			{
				Singleton<AchievementExManager>.Instance.AddValue(AchievementExManager.ACHIV_CATEGORY_VIRUS, 1);
			}
		}
	}
}
