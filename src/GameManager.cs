/*
 * Drives one match-3 stage as a state machine. Awake loads the map and block sets, and Start
 * builds the tiles and hands the map to the other scene managers. From then on newState moves only
 * along the edges registered in CreateStateCondition, because ChangeState drops any other request.
 * Most progress comes from NotificationCenter messages: a match start enters MatchCheck, and the
 * HasMatching handler then animates a match, charges a move, reverses a failed swap, runs one
 * turn-end obstacle step, changes gravity, shuffles, ends the stage or reopens input. Input is
 * read by coroutines that loop while the state is Input. Leftover moves after a completed mission
 * become thrown carpet blocks before a final burst message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Most fields are public so other scene code can read turn flags such as gameEnd and
/// missionComplete. Inside this class newState changes only through ChangeState, apart from the one
/// direct write in CheckCheet.
/// </summary>
public class GameManager : SceneSingleton<GameManager>
{
    public static int CHEET_ENABLE_COUNT = 10;
    /// <summary>
    /// Together with Config.IS_TEST_MODE this gates CheckCheet. When both are false, bounced-back
    /// swaps record nothing.
    /// </summary>
    public static bool CHEET_MODE;
    /// <summary>
    /// Set once the recorded swap sequence forces a stage clear. Nothing in this class resets it.
    /// </summary>
    public static bool CLEAR_STAGE_WITH_CHEET;
    /// <summary>
    /// Compared against cheetString, which gains one letter per bounced-back swap. Its twelve
    /// letters mean twelve bounced swaps in a row, with no move charged in between, are needed to
    /// match.
    /// </summary>
    private string CHEET_STRING_CLEAR = "hhvvhhvvhhvv";
    /// <summary>
    /// Gains one letter per bounced swap in CheckCheet and is emptied whenever DecreaseMoveCount
    /// charges a move.
    /// </summary>
    private string cheetString = string.Empty;
    
	public enum GameItemUseState
	{
		Idle,
		ItemBlockSelect
	}
    public GameItemUseState itemUseState;

    /// <summary>
    /// Chosen once in SetGameMoveType. BlockMove counts moveCount down per charged turn, while Time
    /// runs TimerCoroutine until maxTime seconds have passed.
    /// </summary>
    public enum GameMoveType
    {
        BlockMove,
        Time,
    }
    public GameMoveType moveType;

    /// <summary>
    /// Every value is a node in the transition table built by CreateStateCondition. Initialize is
    /// the first value, so newState defaults to it, and its only listed exit is MissionPopup.
    /// </summary>
    public enum GameState
    {
        Initialize,
        MissionPopup,
        Idle,
        Input,
        Switch,
        SwitchBack,
        Aiming,
        BlockDrop,
        MatchAndExplosionAnimation,
        MatchCheck,
        TurnEndProcess,
        //TurnEndProcess Swtich
        CharacterSkill,
        Rotary,
        SwitchColor,
        MagicPot,
        MatchPot,
        Spider,
        Swamp,
        BirdBlock,
        TimerBlock,
        Collect,
        Infection,
        EnemyAttack,
        Combo,
        //TurnEndProcess End
        TurnEndProcessFinish,
        DecreaseMoveCount,
        ResetBlockScore,
        Check_MoveCount,
        Check_Gravity,
        Check_Shuffle,
        Check_WickedParty,
        Check_Tutorial,
        WickedParty,
        UseBeforeGameItem,
        UseInGameItem,
        UseCharacterSkill,
        Shuffle,
        ChangeGravity,
        GameFailPopup,
        GameFail,
        GameSuccess,
        Pause,
    }
    /// <summary>
    /// The current state. ChangeState overwrites it only for listed edges, so after a refused
    /// request it still holds the old state.
    /// </summary>
    public GameState newState;
    public GameState lastNewState;
    /// <summary>
    /// Holds the allowed transitions as strings such as "Input-&gt;Switch", built from the enum
    /// names. CheckStateCondition is a plain lookup in this set.
    /// </summary>
    private HashSet<string> stateConditionHashSet = new HashSet<string>();

    /// <summary>
    /// Records which obstacle step CheckTurnEndProcess ran last. The enemy attack step stores
    /// Boss_Attack.
    /// </summary>
    public enum TurnEndProcess
    { 
        Finish,
        Ready,
        ForceExcute,
        Character_Skill,
        MagicPot,
        MatchPot,
        Spider,
        Rotary,
        Swamp,
        SwitchColor,
        Collect,
        BirdBlock,
        TimerBlock,
        Infection,
        Boss_Attack,
        Combo,
    }
    public TurnEndProcess turnEndProcess;

    /// <summary>
    /// Loaded in Awake. It supplies the move and time limits, the gravity and the extra block sets,
    /// and is handed to the tile, match, block, mission and item UI managers in Start.
    /// </summary>
    public RawMapData rawMapData;
    /// <summary>
    /// Stage metadata for a regular stage. It stays null for star stages and for the fallback debug
    /// map, and is passed as null in every state-change message in those cases.
    /// </summary>
    public MapData mapData;
    /// <summary>
    /// Set when a drag swap or an aim is committed, and cleared when the HasMatching handler
    /// finishes a player turn.
    /// </summary>
    public bool playerTouched;
    public bool blockMatched;
    public bool enableDecreaseMoveCount;
    public bool isTurnEndByGameInitialize = true;
    /// <summary>
    /// Cleared when a drag swap or an aim is committed, and set again at the end of the turn-end
    /// branch of the HasMatching handler.
    /// </summary>
    public bool isTurnEnd = true;
    /// <summary>
    /// Limits each turn to one charged move. StartTouchBeginCoroutine clears it, and the first
    /// match or committed aim sets it after calling DecreaseMoveCount. It starts true, so matches
    /// before the first input phase, such as the opening drop, cost no move.
    /// </summary>
    private bool isMoveCountDecreased = true;
    
    /// <summary>
    /// The map file loaded when no earlier stage choice is recorded. For a chosen stage it is
    /// overwritten with the name of the file actually loaded.
    /// </summary>
    public string debugMapName = "RawMapData";

    public List<string> newStateLogList = new List<string>();

    //TouchBegine
	public Tile touchTile;
    public Tile switchTile;
	public Tile aimingTile;
	/// <summary>
	/// The tile picked by the first tap of a tap-tap swap. It survives TouchBeginCoroutine restarts
	/// and is cleared when the swap is sent or when a non-neighbour is tapped.
	/// </summary>
	public Tile selectedTile;

    //DecreaseMoveCount
    public int totalMoveCount;
    public int moveCount;
    public float accumTime;

    /// <summary>
    /// Set when the timer runs out. While set, TouchBeginCoroutine ignores touches and the
    /// Time-mode branch of the move check fails. The fail-rescue item clears it.
    /// </summary>
    public bool gameEnd;
    /// <summary>
    /// Set by any of the three mission completion handlers. Once true, the next turn end or idle
    /// check goes to the wicked-party or success path instead of the move check.
    /// </summary>
    public bool missionComplete;
    public bool wickedFinished;
    public bool startTurnEndProcess;
    public bool characterSkill;
    public bool infection;
    public bool bossAttack;

    //MatchMaker_Match_End
    private List<MatchCandidateData> matchCandidateDataList;
    private List<Tile> bombBlockTileList;
    
    //Block Touch
    private bool isPlayerTouchBlock;
    private bool isPlayerUseInGameItem;
    /// <summary>
    /// Lets the gravity step run once per turn. It is set after a gravity change and cleared when
    /// control returns to Input in CheckShuffleAndTutorial.
    /// </summary>
    private bool isGravityChanged;
    private bool isBlockScoreReseted;
    /// <summary>
    /// While true, the input coroutines are stopped and DragAndSwitchCoroutine refuses to start a
    /// drag.
    /// </summary>
    private bool isBlockSelectUIEnabled;

    public bool FORCE_FRAMEDROP;
    public int FORCE_FRAMEDROP_COUNT = 1000;

    private InputController inputController;

    /// <summary>
    /// Optional widget found by the object name SwitchArrows. Every use of it checks it for null
    /// first.
    /// </summary>
    private UIWidget switchArrowsWidget;

    /// <summary>
    /// Observers are registered first, so messages sent while the map loads or during Start reach
    /// this class. Then it builds the transition table, loads the base block sets, picks the map
    /// and merges the map's block overrides.
    /// </summary>
    private void Awake()
    {
        NotificationCenter noti = SceneSingleton<NotificationCenter>.Instance;

        noti.AddObserver(On_BlockAddon_Activated, Message.BlockAddon_Activated);
        noti.AddObserver(On_Block_Select_UI_Enabled, Message.Item_Use_Block_Select_UI_Enabled);
        noti.AddObserver(On_Block_Select_UI_Disabled, Message.Item_Use_Block_Select_UI_Disabled);
        noti.AddObserver(On_MatchMaker_Match_Start, Message.MatchMaker_Match_Start);
        noti.AddObserver(On_MatchMaker_HasMatching_CheckState, Message.MatchMaker_HasMatching, null, -1000);
        noti.AddObserver(On_TileManager_Try_BlockDrop, Message.TileManager_Try_BlockDrop);
        noti.AddObserver(On_TileManager_SwitchBack_Finish, Message.TileManager_SwitchBack_Finish);
        noti.AddObserver(On_TileManager_Shuffle_Fail, Message.TileManager_Shuffle_Fail);
        noti.AddObserver(On_ExplosionActor_Enabled, Message.ExplosionActor_Enabled, null, -1000);
        noti.AddObserver(On_MissionManager_Complete_Mission, Message.MissionManager_Complete_Mission);
        noti.AddObserver(On_MissionManager_Complete_Enemy, Message.MissionManager_Complete_Enemy);
        noti.AddObserver(On_MissionManager_Complete_MissionMatch, Message.MissionManager_Complete_MissionMatch);
        noti.AddObserver(On_Character_Skill_Button_Clicked, Message.Character_Skill_Button_Clicked);
        noti.AddObserver(On_Character_Clicked, Message.Character_Clicked);
        noti.AddObserver(On_Character_Skill_Buy_Completed, Message.Character_Skill_Buy_Completed);
        noti.AddObserver(On_Before_Item_Use, Message.BeforeItem_Use);
        noti.AddObserver(On_After_Item_Use, Message.AfterItem_Use);
        noti.AddObserver(On_Item_Use_Noti_Effect_Create, Message.Item_Use_Noti_Effect_Create);
        noti.AddObserver(On_ItemManager_Item_Use_Finish, Message.ItemManager_Item_Use_Finish);
        noti.AddObserver(On_PopupAction_Cancel_BuyMoreChancePopup, Message.PopupAction_Cancel_BuyMoreChancePopup);

        inputController = SceneSingleton<InputController>.Instance;

        // GameObject.Find looks the object up by name at runtime. If no object has that name, the
        // switch-arrow hint is skipped.
        GameObject switchObj = GameObject.Find("SwitchArrows");
        if (switchObj != null)
        {
            switchArrowsWidget = switchObj.GetComponent<UIWidget>();
        }

        //Initialize
        CreateStateCondition();

        // The base block sets are loaded before the map is read, so the map's extra sets below can
        // add to or replace their entries.
        SceneSingleton<DataLoader>.Instance.LoadBlockSet();
        SceneSingleton<DataLoader>.Instance.LoadRandomBlockSet();

        // A previous selection is used only when a positive stage number is recorded and a
        // previous scene name is non-empty. Otherwise debugMapName is loaded and mapData stays
        // null.
        if (UserDataManager.Instance.LastPlayedStageNumber > 0 && SceneTransformManager.lastSceneName != string.Empty)
        {
            if (UserDataManager.Instance.IsStarStage)
            { 
                // A star stage picks its map file by index from the star stage list, and it has no
                // metadata object.
                int starStageIndex = UserDataManager.Instance.starStageIndex;
                string rawMapDataFileName = UserDataManager.Instance.rawStarStageData.MapDataNames[starStageIndex];

                rawMapData = SceneSingleton<DataLoader>.Instance.LoadRawMapData(rawMapDataFileName);

                mapData = null;
                debugMapName = rawMapDataFileName;
            }
            else
            {
                // Stage numbers are 1-based, so stage 1 reads metadata index 0. Index, chapter and
                // level are then copied onto the raw map, so code that holds only rawMapData can
                // read them.
                mapData = Singleton<GameDataManager>.Instance.GetMapData(UserDataManager.Instance.LastPlayedStageNumber - 1);
                rawMapData = SceneSingleton<DataLoader>.Instance.LoadRawMapData(mapData.RawMapDataFileName);
                rawMapData.index = mapData.Index;
                rawMapData.chapter = mapData.Chapter;
                rawMapData.level = mapData.Level;
                debugMapName = mapData.RawMapDataFileName;
            }
        }
        else
        {
            rawMapData = SceneSingleton<DataLoader>.Instance.LoadRawMapData(debugMapName);
            mapData = null;
        }

        // An existing key has its loaded definition replaced, and a new key is added. A null or
        // empty set skips the loop.
        if (rawMapData.extraBlockSet != null && rawMapData.extraBlockSet.Count > 0)
        {
            foreach (KeyValuePair<string, RawBlockData> kv in rawMapData.extraBlockSet)
            {
                if (BlockSet.ContainsKey(kv.Key) == false)
                {
                    BlockSet.dict.Add(kv.Key, kv.Value);
                }
                else
                {
                    BlockSet.dict[kv.Key] = kv.Value;
                }
            }
        }

        // Same merge for ratio-based block sets: an existing key is replaced and a new key is
        // added.
        if (rawMapData.extraRatioBlockSet != null && rawMapData.extraRatioBlockSet.Count > 0)
        {
            foreach (KeyValuePair<string, List<TicketRatioData<string>>> kv in rawMapData.extraRatioBlockSet)
            {
                if (RatioBlockSet.ContainsKey(kv.Key) == false)
                {
                    RatioBlockSet.dict.Add(kv.Key, kv.Value);
                }
                else
                {
                    RatioBlockSet.dict[kv.Key] = kv.Value;
                }
            }
        }

        GameLayerParents.Instance.ResetGameLayerScale(rawMapData);

        // Must follow the map load, because it reads the limits from rawMapData and, in Time mode,
        // starts the countdown right away.
        SetGameMoveType();

        gameEnd = false;
        missionComplete = false;
        isTurnEndByGameInitialize = true;

        FileLog.Clear();
    }

    
    /// <summary>
    /// Runs after Awake, so the map is already loaded. The order is: set gravity, create the edge
    /// and normal tiles, pass the map to the managers, and only then apply the gravity change on
    /// the built board.
    /// </summary>
    private void Start()
    {
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameScene_Initialize_Start);

        SceneSingleton<GravityManager>.Instance.SetGravity(rawMapData.gravity);

        //Create Tile
        SceneSingleton<TileManager>.Instance.CreateEdgeTile(rawMapData);
        SceneSingleton<TileManager>.Instance.CreateTile(rawMapData);
        SceneSingleton<TileManager>.Instance.SetTileEffect(rawMapData);

        SceneSingleton<MatchMaker>.Instance.SetRawData(rawMapData);
        SceneSingleton<BlockManager>.Instance.SetRawData(rawMapData);
        SceneSingleton<MissionManager>.Instance.SetRawData(rawMapData);
        SceneSingleton<ItemUIManager>.Instance.SetRawData(rawMapData);

        ChangeGravity();

        SceneSingleton<ItemManager>.Instance.MakeCurrentStageEquipBeforeItemList();

        // The state leaves Initialize only after this coroutine's one-second wait.
        StartCoroutine(PostGameSceneInitializeFinishNotificationCoroutine());

        // Per-stage counters kept by GameStatusManager start from zero each time the scene starts.
        GameStatusManager.Instance.gameOverCount = 0;
        GameStatusManager.Instance.characterSkillBuyCount = 0;
    }

    
    private void Update()
    {
    }

    /// <summary>
    /// A move limit takes priority over a time limit. For example, maxBlockMoveCount 20 with
    /// extraBlockMoveCount 5 gives 25 moves. If both limits are zero, moveType keeps its previous
    /// value and no timer starts.
    /// </summary>
    private void SetGameMoveType()
    {
        if (rawMapData.maxBlockMoveCount > 0)
        {
            moveType = GameMoveType.BlockMove;
            moveCount = rawMapData.maxBlockMoveCount;
            moveCount += rawMapData.extraBlockMoveCount;
        }
        else if (rawMapData.maxTime > 0)
        {
            moveType = GameMoveType.Time;
            // Started by name so the limit is passed as a boxed object, which TimerCoroutine casts
            // back to int.
            StartCoroutine(nameof(TimerCoroutine), rawMapData.maxTime);
        }

        // The chosen mode and the map are announced together, so listeners can set up either a
        // move counter or a timer.
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("moveType", moveType);
        userInfo.Add("rawMapData", rawMapData);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_MoveType, userInfo);
    }

    /// <summary>
    /// Brackets the gravity change with start and end messages, so listeners can react around the
    /// change made by GravityManager.
    /// </summary>
    private void ChangeGravity()
    {
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Gravity_Change_Start);
        SceneSingleton<GravityManager>.Instance.ChangeGravity();
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Gravity_Change_End);
    }

    /// <summary>
    /// Must run before the first ChangeState call: with an empty set every transition would be
    /// refused. Each edge is directional, so going back and forth between two states needs two
    /// entries.
    /// </summary>
    private void CreateStateCondition()
    {
        //Initialize
        AddStateCondition(GameState.Initialize, GameState.MissionPopup);

        //MissionPopup
        AddStateCondition(GameState.MissionPopup, GameState.BlockDrop);

        //Input
        AddStateCondition(GameState.SwitchBack, GameState.Input);
        AddStateCondition(GameState.Aiming, GameState.Input);
        AddStateCondition(GameState.Check_Tutorial, GameState.Input);

        /*
        State                           to
        Input                           Aiming                                  o
        Input                           Switch                                  o
        Input                           UseInGameItem                           o
        Input                           Shuffle                                 o
        Input                           UseCharacterSkill                       o

        UseInGameItem                   Input                                   o
        UseCharacterSkill               Input                                   o
        UseCharacterSkill               MatchCheck                              o

        Aiming                          MatchAndExplosionAnimation              o
        Aiming                          BlockDrop                               o

        MagicPot                        BlockDrop                               o
        Rotary                          BlockDrop                               o

        BlockDrop                       MatchCheck                              o
        Shuffle                         MatchCheck                              o
        UseBeforeGameItem               MatchCheck                              o
        Switch                          MatchCheck                              o
        Swamp                           MatchCheck                              o
        MatchPot                        MatchCheck                              o
        Spider                          MatchCheck                              o
        SwitchColor                     MatchCheck                              o
        Infection                       MatchCheck                              o
        EnemyAttack                     MatchCheck                              o
        Combo                           MatchCheck                              o
        GameFailPopup                   MatchCheck                              o

        BirdBlock                       MatchCheck                              o
        TimerBlock                      MatchCheck                              o

        EnemyAttack                     BlockDrop                               o
        CharacterSkill                  BlockDrop                               o
        CharacterSkill                  MatchCheck                              o

        Shuffle                         GameFail                                o

        UseInGameItem                   BlockDrop                               o
        UseCharacterSkill               BlockDrop                               o

        MatchAndExplosionAnimation      BlockDrop                               o
        MatchAndExplosionAnimation      ResetBlockScore                         o
        ResetBlockScore                 BlockDrop                               o
        Collect                         BlockDrop                               o

        MatchCheck                      MatchAndExplosionAnimation              o
        MatchCheck                      TurnEndProcess                          o
        MatchCheck                      SwitchBack                              o
        MatchCheck                      Check_Gravity                           o
        MatchCheck                      Check_Shuffle                           o
        MatchCheck                      UseBeforeGameItem                       o
        MatchCheck                      Check_WickedParty                       o
        MatchCheck                      DecreaseMoveCount                       o

        DecreaseMoveCount               MatchAndExplosionAnimation              o

        Check_Gravity                   ChangeGravity                           o
        Check_Gravity                   Check_Shuffle                           o

        Check_Shuffle                   Shuffle                                 o
        Check_Shuffle                   Check_Tutorial                          o
        Check_Shuffle                   Input                                   o
        
        ChangeGravity                   BlockDrop                               o

        TurnEndprocess                  CharacterSkill                          o
        TurnEndprocess                  MagicPot                                o
        TurnEndprocess                  MatchPot                                o
        TurnEndprocess                  Spider                                  o
        TurnEndprocess                  Rotary                                  o
        TurnEndprocess                  Swamp                                   o
        TurnEndprocess                  SwitchColor                             o
        TurnEndprocess                  Collect                                 o
        TurnEndprocess                  Infection                               o
        TurnEndprocess                  EnemyAttack                             o
        TurnEndprocess                  Combo                                   o
        TurnEndprocess                  BirdBlock                               o
        TurnEndprocess                  TimerBlock                              o
        TurnEndprocess                  TurnEndProcessFinish                    o

        TurnEndprocessFinish            Check_WickedParty                       o
        TurnEndprocessFinish            Check_MoveCount                         o
        Check_MoveCount                 Check_Gravity                           o
        Check_MoveCount                 GameFailPopup                           o
        GameFailPopup                   Check_Gravity                           o
        GameFailPopup                   GameFail                                o
        Check_WickedParty               WickedParty                             o
        Check_WickedParty               GameSuccess                             o
        WickedParty                     MatchAndExplosionAnimation              o
        */
        AddStateCondition(GameState.Input, GameState.Aiming);
        AddStateCondition(GameState.Input, GameState.Switch);
        AddStateCondition(GameState.Input, GameState.UseInGameItem);
        AddStateCondition(GameState.Input, GameState.Shuffle);
        AddStateCondition(GameState.Input, GameState.UseCharacterSkill);

        // Item and skill use can return to Input or lead to a drop, and the character skill can
        // also go straight to MatchCheck.
        AddStateCondition(GameState.UseInGameItem, GameState.Input);
        AddStateCondition(GameState.UseCharacterSkill, GameState.Input);
        AddStateCondition(GameState.UseCharacterSkill, GameState.MatchCheck);

        AddStateCondition(GameState.Aiming, GameState.MatchAndExplosionAnimation);
        AddStateCondition(GameState.Aiming, GameState.BlockDrop);

        AddStateCondition(GameState.MagicPot, GameState.BlockDrop);
        AddStateCondition(GameState.Rotary, GameState.BlockDrop);

        // Most actions reach MatchCheck, which is where the HasMatching handler reacts. That
        // handler returns early outside MatchCheck, so an action without an edge here would leave
        // the turn waiting.
        AddStateCondition(GameState.BlockDrop, GameState.MatchCheck);
        AddStateCondition(GameState.Shuffle, GameState.MatchCheck);
        AddStateCondition(GameState.UseBeforeGameItem, GameState.MatchCheck);
        AddStateCondition(GameState.Switch, GameState.MatchCheck);
        AddStateCondition(GameState.Swamp, GameState.MatchCheck);
        AddStateCondition(GameState.MatchPot, GameState.MatchCheck);
        AddStateCondition(GameState.Spider, GameState.MatchCheck);
        AddStateCondition(GameState.SwitchColor, GameState.MatchCheck);
        AddStateCondition(GameState.Infection, GameState.MatchCheck);
        AddStateCondition(GameState.EnemyAttack, GameState.MatchCheck);
        AddStateCondition(GameState.Combo, GameState.MatchCheck);
        AddStateCondition(GameState.GameFailPopup, GameState.MatchCheck);
        AddStateCondition(GameState.BirdBlock, GameState.MatchCheck);
        AddStateCondition(GameState.TimerBlock, GameState.MatchCheck);

        AddStateCondition(GameState.EnemyAttack, GameState.BlockDrop);
        AddStateCondition(GameState.CharacterSkill, GameState.BlockDrop);
        AddStateCondition(GameState.CharacterSkill, GameState.MatchCheck);

        // Used only by the shuffle failure message, which needs the state to be Shuffle.
        AddStateCondition(GameState.Shuffle, GameState.GameFail);

        AddStateCondition(GameState.UseInGameItem, GameState.BlockDrop);
        AddStateCondition(GameState.UseCharacterSkill, GameState.BlockDrop);

        AddStateCondition(GameState.MatchAndExplosionAnimation, GameState.BlockDrop);
        AddStateCondition(GameState.MatchAndExplosionAnimation, GameState.ResetBlockScore);
        AddStateCondition(GameState.ResetBlockScore, GameState.BlockDrop);
        AddStateCondition(GameState.Collect, GameState.BlockDrop);

        // MatchCheck fans out to every outcome the HasMatching handler can choose, including the
        // cascade-path win check and the move charge.
        AddStateCondition(GameState.MatchCheck, GameState.MatchAndExplosionAnimation);
        AddStateCondition(GameState.MatchCheck, GameState.TurnEndProcess);
        AddStateCondition(GameState.MatchCheck, GameState.SwitchBack);
        AddStateCondition(GameState.MatchCheck, GameState.Check_Gravity);
        AddStateCondition(GameState.MatchCheck, GameState.Check_Shuffle);
        AddStateCondition(GameState.MatchCheck, GameState.UseBeforeGameItem);
        AddStateCondition(GameState.MatchCheck, GameState.Check_WickedParty);
        AddStateCondition(GameState.MatchCheck, GameState.DecreaseMoveCount);

        AddStateCondition(GameState.DecreaseMoveCount, GameState.MatchAndExplosionAnimation);

        // Check_Gravity either changes gravity or moves on to the shuffle check.
        AddStateCondition(GameState.Check_Gravity, GameState.ChangeGravity);
        AddStateCondition(GameState.Check_Gravity, GameState.Check_Shuffle);

        AddStateCondition(GameState.Check_Shuffle, GameState.Shuffle);
        AddStateCondition(GameState.Check_Shuffle, GameState.Check_Tutorial);
        AddStateCondition(GameState.Check_Shuffle, GameState.Input);

        AddStateCondition(GameState.ChangeGravity, GameState.BlockDrop);

        // TurnEndProcess can enter any single obstacle step, or TurnEndProcessFinish when none
        // applies.
        AddStateCondition(GameState.TurnEndProcess, GameState.CharacterSkill);
        AddStateCondition(GameState.TurnEndProcess, GameState.MagicPot);
        AddStateCondition(GameState.TurnEndProcess, GameState.MatchPot);
        AddStateCondition(GameState.TurnEndProcess, GameState.Spider);
        AddStateCondition(GameState.TurnEndProcess, GameState.Rotary);
        AddStateCondition(GameState.TurnEndProcess, GameState.Swamp);
        AddStateCondition(GameState.TurnEndProcess, GameState.SwitchColor);
        AddStateCondition(GameState.TurnEndProcess, GameState.Collect);
        AddStateCondition(GameState.TurnEndProcess, GameState.Infection);
        AddStateCondition(GameState.TurnEndProcess, GameState.EnemyAttack);
        AddStateCondition(GameState.TurnEndProcess, GameState.Combo);
        AddStateCondition(GameState.TurnEndProcess, GameState.BirdBlock);
        AddStateCondition(GameState.TurnEndProcess, GameState.TimerBlock);
        AddStateCondition(GameState.TurnEndProcess, GameState.TurnEndProcessFinish);

        // In a player turn, the move check and the win check are both reached through
        // TurnEndProcessFinish.
        AddStateCondition(GameState.TurnEndProcessFinish, GameState.Check_WickedParty);
        AddStateCondition(GameState.TurnEndProcessFinish, GameState.Check_MoveCount);
        AddStateCondition(GameState.Check_MoveCount, GameState.Check_Gravity);

        // GameFailPopup can end in GameFail, or return to play through Check_Gravity or
        // MatchCheck.
        AddStateCondition(GameState.Check_MoveCount, GameState.GameFailPopup);
        AddStateCondition(GameState.GameFailPopup, GameState.Check_Gravity);
        AddStateCondition(GameState.GameFailPopup, GameState.GameFail);
        AddStateCondition(GameState.Check_WickedParty, GameState.WickedParty);
        AddStateCondition(GameState.Check_WickedParty, GameState.GameSuccess);
        AddStateCondition(GameState.WickedParty, GameState.MatchAndExplosionAnimation);
    }
    /// <summary>
    /// Adding the same pair twice has no effect, because the HashSet keeps a single copy.
    /// </summary>
    private void AddStateCondition(GameState current, GameState next)
    {
        string condition = GetStateCondition(current, next);
        stateConditionHashSet.Add(condition);
    }
    /// <summary>
    /// The key is built from the enum names on both the add and lookup sides, so renaming a
    /// GameState value keeps them consistent.
    /// </summary>
    private string GetStateCondition(GameState current, GameState next)
    {
        return string.Format("{0}->{1}", current.ToString(), next.ToString());
    }
    /// <summary>
    /// True only for a pair registered through AddStateCondition.
    /// </summary>
    private bool CheckStateCondition(GameState currnet, GameState next)
    {
        return stateConditionHashSet.Contains(GetStateCondition(currnet, next));
    }

    /// <summary>
    /// A refused transition does nothing: no message, no state change and no error. Callers
    /// therefore step through intermediate states. For example, from MatchCheck the handler goes to
    /// TurnEndProcess before TurnEndProcessFinish, because MatchCheck-&gt;TurnEndProcessFinish is
    /// not listed. The message carries both the old and new states, so observers need not read
    /// newState.
    /// </summary>
    private void ChangeState(GameState next)
    {
        if (CheckStateCondition(newState, next))
        {
            Dictionary<string, object> userInfo = new Dictionary<string, object>();
            userInfo.Add("last", newState);
            userInfo.Add("current", next);
            userInfo.Add("rawMapData", rawMapData);
            userInfo.Add("mapData", mapData);
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_State_Changed, userInfo);

            newState = next;
        }
    }

    /// <summary>
    /// Charges one move. It also empties cheetString, so the swap sequence checked by CheckCheet
    /// must be entered with no charged move in between.
    /// </summary>
    private void DecreaseMoveCount()
    {
        moveCount--;
        totalMoveCount++;
        cheetString = string.Empty;

        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("move", moveCount);
        userInfo.Add("maxMove", rawMapData.maxBlockMoveCount);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_MoveCount_Decrease, userInfo);
    }
    /// <summary>
    /// Publishes the new total with the same message a decrease uses. No bound is applied to count,
    /// so a negative value lowers the moves.
    /// </summary>
    private void IncreaseMoveCount(int count)
    {
        moveCount+= count;

        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("move", moveCount);
        userInfo.Add("maxMove", rawMapData.maxBlockMoveCount);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_MoveCount_Decrease, userInfo);
    }

    /// <summary>
    /// The running hint is stopped before a new one starts, so repeated calls do not stack copies.
    /// Passing false just stops it.
    /// </summary>
    private void StartShowSwitchBlock(bool enable)
    {
        StopCoroutine(nameof(ShowSwitchMatchCoroutine));
        if (enable)
        {
            StartCoroutine(nameof(ShowSwitchMatchCoroutine));
        }
    }

    /// <summary>
    /// The gravity value last shown with an arrow. It starts at zero, so the first input phase
    /// shows the arrow.
    /// </summary>
    Vector2 lastGravity = Vector2.zero;
    
    /// <summary>
    /// Shows the arrow at once only when gravity differs from the last shown value, then repeats it
    /// every 30 seconds through the coroutine.
    /// </summary>
    private void StartShowGravityArrow(bool enable)
    {
        StopCoroutine(nameof(ShowGravityArrowCoroutine));
        if (enable)
        {
            if (this.lastGravity != GravityManager.gravity)
            { 
                SceneSingleton<GravityManager>.Instance.ShowGravityArrow();
                this.lastGravity = GravityManager.gravity;
            }
            StartCoroutine(nameof(ShowGravityArrowCoroutine));
        }
    }
    
    /// <summary>
    /// Stopping by name affects only coroutines started by name, which is how these three are
    /// started.
    /// </summary>
    private void StopInputCoroutine()
    {
        StopCoroutine(nameof(TouchBeginCoroutine));
        StopCoroutine(nameof(DragAndSwitchCoroutine));
        StopCoroutine(nameof(DragAndAimingCoroutine));
    }

    //InputState.begin
    private void StartTouchBeginCoroutine()
    {
        // Entry point into the input phase. When the mission is complete and the block-select UI
        // is open, no input coroutine or hint starts.
        if (missionComplete && isBlockSelectUIEnabled)
        { 
            return;
        }
        // A new input phase is a new turn, so the next match may charge one move again.
        isMoveCountDecreased = false;
        StopCoroutine(nameof(TouchBeginCoroutine));
        StartCoroutine(nameof(TouchBeginCoroutine));
        StartShowSwitchBlock(true);
        StartShowGravityArrow(true);
    }

    //InputState.drag
    private void StartDragAndSwitchCoroutine()
    {
        // The drag has begun, so the hint pulse, the gravity arrow and the switch arrows are
        // hidden.
        StopCoroutine(nameof(DragAndSwitchCoroutine));
        StartCoroutine(nameof(DragAndSwitchCoroutine));
        StartShowSwitchBlock(false);
        StartShowGravityArrow(false);

        if (switchArrowsWidget != null)
        {
            switchArrowsWidget.alpha = 0f;
        }
    }

    //InputState.drag and TouchableButton
    private void StartDragAndAimingCoroutine()
    {
        // Same hiding of hints as the drag swap, for a drag that started on an aiming block.
        StopCoroutine(nameof(DragAndAimingCoroutine));
        StartCoroutine(nameof(DragAndAimingCoroutine));
        StartShowSwitchBlock(false);
        StartShowGravityArrow(false);

        if (switchArrowsWidget != null)
        {
            switchArrowsWidget.alpha = 0f;
        }
    }

    /// <summary>
    /// Called from MatchCheck or Check_Gravity, both of which have an edge to Check_Shuffle. It
    /// returns true when the board was sent to shuffle, and false when play returned to Input.
    /// </summary>
    private bool CheckShuffleAndTutorial(int matchTileCount, int switchMatchCount, int bombBlockTileCount, int playingExplosiveBlockCount)
    {
        ChangeState(GameState.Check_Shuffle);
        // The board has no possible move when all four counts are zero. For example, counts 0, 0,
        // 0, 0 start ShuffleTiles, while any single switch match or bomb tile reopens input.
        if (matchTileCount == 0 && switchMatchCount == 0 && bombBlockTileCount == 0 && playingExplosiveBlockCount == 0)
        {
            ChangeState(GameState.Shuffle);
            SceneSingleton<TileManager>.Instance.ShuffleTiles();
            return true;
        }
        else
        {
            // Board growth runs before input opens, and the gravity flag is cleared so the next
            // turn may change gravity again.
            SceneSingleton<TileManager>.Instance.GrowTiles();
            isGravityChanged = false;
            ChangeState(GameState.Input);
            StartTouchBeginCoroutine();
            // Either announces a newly unlocked item half a second later, or builds a tile
            // tutorial. On a star stage with no unlocked item, neither happens.
            if (SceneSingleton<ItemManager>.Instance.IsExistUnlockedItem())
            {
                SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Item_Unlocked, 0.5f);
            }
            else if (!UserDataManager.Instance.IsStarStage)
            { 
                SceneSingleton<TileTutorialManager>.Instance.MakeTutorial();
            }
            return false;
        }
    }

    /// <summary>
    /// Runs at most one obstacle step per call, checked in a fixed priority: swamp, color switch,
    /// collect, magic pot, rotary, match pot, spider, infection, bird, timer, then the enemy
    /// attack. Each step leads back to MatchCheck or BlockDrop, so the next pass through the
    /// handler checks the list again from the top.
    /// </summary>
    private bool CheckTurnEndProcess()
    {
        if (SceneSingleton<TileManager>.Instance.HasSwampAbleBlock)
        {
            ChangeState(GameState.Swamp);
            SceneSingleton<TileManager>.Instance.SwampTiles();
            turnEndProcess = TurnEndProcess.Swamp;

            //audio
            GameSceneSound.Instance.PlaySound(EGameSceneSound.ObstacleFlower);

            return true;
        }

        //SwitchColorBlock
        if (SceneSingleton<EventBlockManager>.Instance.HasColorSwitchBlock)
        {
            ChangeState(GameState.SwitchColor);
            SceneSingleton<EventBlockManager>.Instance.SwitchColor();

            turnEndProcess = TurnEndProcess.SwitchColor;
            return true;
        }

        if (SceneSingleton<TileManager>.Instance.HasCollectAbleBlock)
        {
            ChangeState(GameState.Collect);
            SceneSingleton<TileManager>.Instance.CollectTiles();
            turnEndProcess = TurnEndProcess.Collect;

            //audio
            GameSceneSound.Instance.PlaySound(EGameSceneSound.ObstacleFlower);

            return true;
        }

        //Magicpot Spawn Block
        if (SceneSingleton<EventBlockManager>.Instance.HasMagicPot)
        {
            ChangeState(GameState.MagicPot);
            SceneSingleton<EventBlockManager>.Instance.Consume();

            turnEndProcess = TurnEndProcess.MagicPot;
            return true;
        }

        //Rotary Block
        if (SceneSingleton<EventBlockManager>.Instance.HasRotaryBlock)
        {
            ChangeState(GameState.Rotary);
            SceneSingleton<EventBlockManager>.Instance.RotateRotaryBlock();

            turnEndProcess = TurnEndProcess.Rotary;
            return true;
        }

        //MatchPotBlock
        if (SceneSingleton<EventBlockManager>.Instance.HasMatchPotBlock)
        {
            ChangeState(GameState.MatchPot);
            SceneSingleton<EventBlockManager>.Instance.MatchPot();

            turnEndProcess = TurnEndProcess.MatchPot;
            return true;
        }

        //Spider Spit Block
        if (SceneSingleton<EventBlockManager>.Instance.HasSpiderBlock)
        {
            ChangeState(GameState.Spider);
            SceneSingleton<EventBlockManager>.Instance.SpiderSpit();

            turnEndProcess = TurnEndProcess.Spider;
            return true;
        }

        if (SceneSingleton<EventBlockManager>.Instance.HasInfection)
        {
            ChangeState(GameState.Infection);
            SceneSingleton<EventBlockManager>.Instance.Infect();

            turnEndProcess = TurnEndProcess.Infection;
            return true;
        }

        if (SceneSingleton<EventBlockManager>.Instance.HasRisingBirdBlock)
        {
            ChangeState(GameState.BirdBlock);
            SceneSingleton<EventBlockManager>.Instance.BirdMove();

            turnEndProcess = TurnEndProcess.BirdBlock;
            return true;
        }
        
        if (SceneSingleton<EventBlockManager>.Instance.HasTimerBlock)
        {
            ChangeState(GameState.TimerBlock);
            SceneSingleton<EventBlockManager>.Instance.TimerBlockCreateBlock();

            turnEndProcess = TurnEndProcess.TimerBlock;
            return true;
        }

        // The enemy singleton may be absent on stages without one, which the null check allows.
        if (SceneSingleton<Enemy>.Instance != null && SceneSingleton<Enemy>.Instance.AttackReady)
        {
            ChangeState(GameState.EnemyAttack);
            SceneSingleton<Enemy>.Instance.Attack();

            turnEndProcess = TurnEndProcess.Boss_Attack;
            return true;
        }

        //Character SkillReady
        if (SceneSingleton<CharacterActor>.Instance != null && SceneSingleton<CharacterActor>.Instance.IsSkillReady && !missionComplete)
        {
            // The skill-ready effect is shown when the skill is ready, the mission is not complete
            // and the ready animation has not played yet. It does not count as a turn-end step.
            if (SceneSingleton<CharacterActor>.Instance.isSkillReadyAnimationPlayed == false)
            { 
                SceneSingleton<UIManager>.Instance.ShowSkillReadyEffect();
            }
        }

        // Returning false lets the caller go on to TurnEndProcessFinish within the same call.
        return false;
    }

    private bool fblog_send = false;
    
    /// <summary>
    /// Chooses between the leftover-move party, a bomb burst and plain success. It returns true
    /// only when WickedProcess was started.
    /// </summary>
    private bool CheckWickedPartyProcess(int bombBlockTileCount)
    { 
        ChangeState(GameState.Check_WickedParty);
		
		if (!CHEET_MODE && fblog_send == false)
		{
			fblog_send = true;
		}
        // Any remaining move starts WickedProcess. For example, with moveCount 3 the three moves
        // become carpet blocks before the burst message.
        if (moveCount > 0)
        {
            ChangeState(GameState.WickedParty);
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_Wicked_Start);
            StartCoroutine(nameof(WickedProcess));
            return true;
        }
        else if (bombBlockTileCount > 0)
        {
            // With no moves left but bombs on the board, the burst is requested at once and
            // without waiting for throw animations.
            ChangeState(GameState.WickedParty);
            Dictionary<string, object> userInfo2 = new Dictionary<string, object>();
            userInfo2.Add("waitAnimation", false);
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_Wicked_Boom, userInfo2);
        }
        else
        {
            // No moves and no bombs left, so the stage is won directly.
            ChangeState(GameState.GameSuccess);
        } 
        return false;
    }



    /// <summary>
    /// Each bounced-back swap adds one letter to cheetString, depending on the axis the two tiles
    /// differ on. This happens only when CHEET_MODE or Config.IS_TEST_MODE is set.
    /// </summary>
    private void CheckCheet(Tile tile1, Tile tile2)
    {
        if (CHEET_MODE || Config.IS_TEST_MODE)
        {
            Vector2 vector = tile1.coords - tile2.coords;

            vector.x = Mathf.Abs(vector.x);
            vector.y = Mathf.Abs(vector.y);

            // A non-zero x difference adds "v" and anything else adds "h". For example, tiles at
            // (2,3) and (3,3) add "v", while tiles at (2,3) and (2,4) add "h".
            if (vector.x > 0)
            {
                cheetString += "v";
            }
            else
            {
                cheetString += "h";
            }

            // Exact equality is required. Once the string is longer than the target it cannot
            // match until DecreaseMoveCount empties it.
            if (cheetString == CHEET_STRING_CLEAR)
            { 
                SceneSingleton<MissionManager>.Instance.ForceClearMission();
                // The state here is SwitchBack, which has no listed edge to Check_WickedParty, so
                // newState is written directly. CheckWickedPartyProcess's own request for
                // Check_WickedParty is then refused as a self-transition, and its next step to
                // WickedParty or GameSuccess is allowed.
                newState = GameState.Check_WickedParty;
                CheckWickedPartyProcess(0);
                CLEAR_STAGE_WITH_CHEET = true;
            }
        }
    }

    /// <summary>
    /// Picks the candidate tile nearest to both the touched tile and the finger, skipping those in
    /// the exclusion set. The winner and its two scores are returned through the ref parameters.
    /// </summary>
    private void GetCloseTileInAimingAreaHashSet(Tile touchTile, HashSet<Tile> aimingAreaHashSet, HashSet<Tile> exAimingAreaHashSet, ref Tile aimingTile, ref float distanceA, ref float distanceB)
    {
        Vector3 touchPoint = inputController.currentHitPoint;
        touchPoint.z = 0f;

        Vector3 touchTilePos = touchTile.transform.position;
        touchTilePos.z = 0f;
        Debug.Log(touchPoint);

        // Starting values larger than any board distance. If no tile passes the filters,
        // aimingTile comes back null and both distances stay 100000.
        float minD = 100000;
        float minDTouchPoint = 100000;
        Tile newTile = null;
        foreach (Tile tile in aimingAreaHashSet)
        {

            // A candidate is skipped when it is the touched tile, is excluded, lacks a kinematic
            // container, has a block that is not staying, is a swamp, or is an edge tile.
            if (tile == touchTile)
            {
                continue;
            }

            if (exAimingAreaHashSet != null && exAimingAreaHashSet.Contains(tile) == true)
            { 
                continue;
            }

            if (tile.HasKinematicBlockContainer == false)
            { 
                continue;
            }

            if (tile.IsBlockStay == false)
            { 
                continue;
            }

            if (tile.IsSwamp)
            {
                continue;
            }

            if (tile is EdgeTile)
            {
                continue;
            }

            Vector3 toucableTilePos = tile.transform.position;
            toucableTilePos.z = 0f;

            // The score is the distance from the touched tile plus the distance from the finger,
            // measured with z flattened. For example, a tile 1 from the touched tile and 2 from
            // the finger scores 3, and it loses to one at 2 and 0.5, which scores 2.5.
            float d1 = Vector3.Distance(touchTilePos, toucableTilePos);
            float d2 = Vector3.Distance(touchPoint, toucableTilePos);
            float d = d2 + d1;

            if (d < minD)
            {
                minD = d;
                minDTouchPoint = d2;
                newTile = tile;
            }
            else if (d == minD)
            {
                // On an equal score, the tile closer to the finger wins.
                if (d2 < minDTouchPoint)
                {
                    minD = d;
                    minDTouchPoint = d2;
                    newTile = tile;
                }
            }
        }
        // The outputs are written even when nothing qualified, which overwrites the caller's
        // previous target with null.
        aimingTile = newTile;
        distanceA = minD;
        distanceB = minDTouchPoint;
    }

    /// <summary>
    /// Waits one second after Start, moves Initialize to MissionPopup, and announces the end of
    /// initialization one frame later.
    /// </summary>
    private IEnumerator PostGameSceneInitializeFinishNotificationCoroutine()
    {
        yield return new WaitForSeconds(1f);
        ChangeState(GameState.MissionPopup);
        yield return null;
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameScene_Initialize_Finish);
    }

    /// <summary>
    /// Handles both input styles: a drag hands over to DragAndSwitchCoroutine, and tap-tap swaps
    /// are handled here. Touching an aiming block starts aiming instead.
    /// </summary>
    private IEnumerator TouchBeginCoroutine()
    {
        // These are cleared first. If the state is not Input, the loop is skipped and
        // DragAndSwitchCoroutine starts with a null touchTile, so it exits at once.
        touchTile = null;
        switchTile = null;
        aimingTile = null;
        // Tile colliders are left as they are while the touch tutorial is showing.
        if (SceneSingleton<TileTutorialManager>.Instance.isShowingTouchableTutorial == false)
        { 
            SceneSingleton<TileManager>.Instance.SetTilesColliderEnabled(true);
        }
        isPlayerTouchBlock = false;
        isPlayerUseInGameItem = false;
        // Polls the input state once per frame until a handover or a committed swap, or until the
        // state leaves Input.
        while (newState == GameState.Input)
        {
            // After the timer ends, touches are ignored, but the loop keeps waiting.
            if (!SceneSingleton<GameManager>.Instance.gameEnd)
            {
                // A press is accepted only on an object whose name contains "Tile" and that has a
                // Tile component. Any other press is skipped for this frame.
                if (inputController.leftState == InputController.InputState.begin)
                {
                    GameObject hitObj = inputController.LeftHitObject;
                    if (hitObj != null && hitObj.name.Contains("Tile"))
                    {
                        touchTile = hitObj.GetComponent<Tile>();
                    }
                    else
                    {
                        yield return null;
                        continue;
                    }
                    
                    if (touchTile == null)
                    {
                        yield return null;
                        continue;
                    }
                    
                    // A press on an aiming tile goes straight to aiming. This coroutine ends so
                    // that aiming and swapping do not run together.
                    if (touchTile.IsAiming)
                    {
                        StartDragAndAimingCoroutine();
                        yield break;
                    }
                }
                else if (inputController.leftState == InputController.InputState.drag)
                {
                    // A drag moves on to DragAndSwitchCoroutine when the pressed tile holds a
                    // block that is not fixed, or holds an ItemBlock even if it is fixed.
                    if (touchTile != null)
                    {
                        Block block = touchTile.Block;
                        if (block != null && !block.IsFixed)
                        {
                            break;
                        }
                        else if (block != null && block is ItemBlock)
                        {
                            break;
                        }
                    }
                }
                else if (inputController.leftState == InputController.InputState.end)
                {
                    // A release with nothing selected selects the pressed tile if its block is
                    // movable and matchable.
                    if (selectedTile == null)
                    {
                        if (touchTile != null)
                        {
                            Block block = touchTile.Block;
                            if (block != null && !block.IsFixed && block.IsMatchable)
                            {
                                selectedTile = touchTile;
                            }
                        }
                    }
                    else
                    {
                        // The second tap must be on one of the four orthogonal neighbours. Tapping
                        // the selected tile itself, or any other tile, clears the selection.
                        if (touchTile == selectedTile.topTile || touchTile == selectedTile.bottomTile || touchTile == selectedTile.leftTile || touchTile == selectedTile.rightTile)
                        {
                            Block block = touchTile.Block;
                            if (block != null && !block.IsFixed && block.IsMatchable)
                            {
                                switchTile = touchTile;
                                touchTile = selectedTile;
                            }
                        }
                        else
                        {
                            selectedTile = null;
                        }
                    }

                    // Select_Tile is posted on every release, with null when the selection was
                    // cleared.
                    Dictionary<string, object> userInfo1 = new Dictionary<string, object>();
                    userInfo1.Add("selectedTile", selectedTile);
                    SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Select_Tile, userInfo1);

                    // Both taps are in place. The pair is sent as a swap and the selection is
                    // cleared for the next turn.
                    if (selectedTile != null && switchTile != null)
                    {
                        Dictionary<string, object> userInfo = new Dictionary<string, object>();
                        userInfo.Add("touchTile", selectedTile);
                        userInfo.Add("switchTile", switchTile);

                        isPlayerTouchBlock = true;
                        ChangeState(GameState.Switch);
                        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Switch_Tile, userInfo);
                        selectedTile = null;
                        yield break;
                    }
                }
            }
            yield return null;
        }
        // Reached either after a qualifying drag or when the state left Input.
        StartDragAndSwitchCoroutine();
    }

    /// <summary>
    /// Follows the drag to the first tile other than the pressed one. It commits a swap for an
    /// adjacent valid tile and otherwise restarts TouchBeginCoroutine.
    /// </summary>
    private IEnumerator DragAndSwitchCoroutine()
    {
        if (touchTile == null || isBlockSelectUIEnabled)
        {
            yield break;
        }

        GameObject lastGo = null;
        while (newState == GameState.Input)
        {
            if (inputController.leftState == InputController.InputState.drag)
            {
                GameObject go = inputController.LeftHitObject;
                // The tile is looked up only when the object under the finger changes, which
                // avoids repeating the lookup every frame.
                if (go != null && lastGo != go)
                {
                    lastGo = go;
                    switchTile = go.GetComponent<Tile>();
                    if (switchTile != null && switchTile != touchTile)
                    {
                        break;
                    }
                }
            }
            else if (inputController.leftState == InputController.InputState.end || inputController.leftState == InputController.InputState.drag_end)
            {
                // On release the loop ends with switchTile holding the last tile under the finger,
                // which may be null or the pressed tile. The checks below send either case back to
                // the touch phase.
                break;
            }
            yield return null;
        }
        if (touchTile == null && isBlockSelectUIEnabled)
        {
            yield break;
        }
        if (switchTile != null)
        {
            // The swap needs a tile distance of exactly 1, and the target must hold a staying,
            // non-fixed block in a kinematic container. Anything else restarts
            // TouchBeginCoroutine.
            float distance = Tile.GetDistanceWith(touchTile, switchTile);
            if (distance == 1 && switchTile.HasKinematicBlockContainer && switchTile.IsBlockStay && !switchTile.HasFixedBlock)
            {
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("touchTile", touchTile);
                userInfo.Add("switchTile", switchTile);

                isPlayerTouchBlock = true;
                ChangeState(GameState.Switch);
                SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Switch_Tile, userInfo);
                // Colliders are disabled so no further touches land while the swap resolves.
                SceneSingleton<TileManager>.Instance.SetTilesColliderEnabled(false);
                isTurnEnd = false;
                playerTouched = true;
                blockMatched = false;
                yield break;
            }
            else
            {
                StartTouchBeginCoroutine();
                yield break;
            }
        }
        else
        {
            StartTouchBeginCoroutine();
            yield break;
        }
        
    }

    /// <summary>
    /// Lets the player drag from a bomb block to pick a target tile inside its aiming area. Release
    /// on a valid tile commits the aim; release elsewhere, or a plain end, cancels it and reopens
    /// input.
    /// </summary>
    private IEnumerator DragAndAimingCoroutine()
    {
        // Reads the pressed block as a BombBlock, since TouchBeginCoroutine starts this only for
        // an aiming tile.
        BombBlock bombBlock = touchTile.Block as BombBlock;
        HashSet<Tile> aimingAreaTileHashSet = new HashSet<Tile>();
        List<Tile> aimingAreaTileList = new List<Tile>();
        TileManager tileManager = SceneSingleton<TileManager>.Instance;
        
        ChangeState(GameState.Aiming);
        // Offsets are added to the pressed tile's coordinates. For example, offset (0,2) from
        // (3,3) gives (3,5), which is kept only if the board has a tile there.
        for (int i = 0; i < bombBlock.AimingArea.Length; i++)
        {
            Vector2 coords = bombBlock.AimingArea[i] + touchTile.coords;
            if (tileManager.tileDict.ContainsKey(coords))
            {
                Tile tile = tileManager.tileDict[coords];
                aimingAreaTileHashSet.Add(tile);
            }
        }

        // One dictionary is reused for the start, change, cancel and end messages. Its aimingTile
        // entry is added or replaced whenever the target moves.
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("touchTile", touchTile);
        userInfo.Add("aimingAreaTileHashSet", aimingAreaTileHashSet);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_BombBlockAiming_Start, userInfo);

        GameObject lastGo = null;
        Tile lastAimingTile = null;
        // The four orthogonal neighbours are tracked separately, so a target next to the bomb can
        // compete with farther tiles in the area.
        HashSet<Tile> touchNearTileHashSet = new HashSet<Tile>();
        //싱글톤 사용은 느림
        touchNearTileHashSet.Add(tileManager.GetTile(touchTile.coords + Vector2.up));
        touchNearTileHashSet.Add(tileManager.GetTile(touchTile.coords + Vector2.down));
        touchNearTileHashSet.Add(tileManager.GetTile(touchTile.coords + Vector2.left));
        touchNearTileHashSet.Add(tileManager.GetTile(touchTile.coords + Vector2.right));

        HashSet<Tile> twoTileHashSet = new HashSet<Tile>();
        // Runs until a release ends the aim one way or the other.
        while (true)
        {
            if (inputController.leftState == InputController.InputState.drag)
            {
                GameObject go = inputController.LeftHitObject;
                if (go == null)
                {
                    yield return null;
                    continue;
                }

                // The finger is over the backing collider rather than a tile, so the target is
                // chosen by distance. The touch tutorial disables this.
                if (go.name == "TileBackBoxCollider" && SceneSingleton<TileTutorialManager>.Instance.isShowingTouchableTutorial == false)
                {
                    Tile newTileF = null;
                    Tile newTileN = null;
                    
                    float distanceFA = 0;
                    float distanceFB = 0;

                    float distanceNA = 0;
                    float distanceNB = 0;

                    // The first search covers the area without the neighbours, and the second
                    // covers only the neighbours.
                    GetCloseTileInAimingAreaHashSet(touchTile, aimingAreaTileHashSet, touchNearTileHashSet, ref newTileF, ref distanceFA, ref distanceFB);
                    GetCloseTileInAimingAreaHashSet(touchTile, touchNearTileHashSet, null, ref newTileN, ref distanceNA, ref distanceNB);
                    if (newTileF != null && newTileN != null)
                    {
                        twoTileHashSet.Clear();
                        twoTileHashSet.Add(newTileF);
                        twoTileHashSet.Add(newTileN);

                        // When both searches find a tile, the neighbour wins if the finger is
                        // closer to it than to the area tile.
                        if (distanceFB > distanceNB)
                        {
                            newTileF = newTileN;
                        }
                    }

                    // A message is sent only when the target actually changes and the new tile
                    // holds a staying block in a non-swamp kinematic container.
                    if (newTileF != null && aimingTile != newTileF && newTileF.HasKinematicBlockContainer && newTileF.IsBlockStay && !newTileF.IsSwamp)
                    {
                        aimingTile = newTileF;
                        userInfo["aimingTile"] = aimingTile;
                        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_BombBlockAiming_Change, userInfo);
                    }
                    yield return null;
                    continue;
                }


                // The finger is over a tile object.
                if (go.name.Contains("Tile"))
            {
                    Tile newTile = go.GetComponent<Tile>();

                    float distanceA = 0;
                    float distanceB = 0;
                    // The tile aimed at directly last time is ignored until the finger moves to a
                    // different tile.
                    if (newTile == lastAimingTile)
                    {
                        yield return null;
                        continue;
                    }
                    // A valid tile inside the area is taken as the target directly, and it is
                    // remembered as lastAimingTile.
                    if (newTile != null && aimingTile != newTile && aimingAreaTileHashSet.Contains(newTile))
                {
                        if (newTile.HasKinematicBlockContainer && newTile.IsBlockStay && !newTile.IsSwamp)
                    {
                            aimingTile = newTile;
                            userInfo["aimingTile"] = aimingTile;
                            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_BombBlockAiming_Change, userInfo);
                            lastAimingTile = newTile;
                            yield return null;
                            continue;
                        }
                        else if (SceneSingleton<TileTutorialManager>.Instance.isShowingTouchableTutorial == false)
                        {
                            // A tile inside the area that cannot be a target falls back to the
                            // same distance choice used over the backing collider.
                            Tile newTileF = null;
                            Tile newTileN = null;

                            float distanceFA = 0;
                            float distanceFB = 0;

                            float distanceNA = 0;
                            float distanceNB = 0;

                            GetCloseTileInAimingAreaHashSet(touchTile, aimingAreaTileHashSet, touchNearTileHashSet, ref newTileF, ref distanceFA, ref distanceFB);
                            GetCloseTileInAimingAreaHashSet(touchTile, touchNearTileHashSet, null, ref newTileN, ref distanceNA, ref distanceNB);

                            if (newTileF != null && newTileN != null)
                            {
                                twoTileHashSet.Clear();
                                twoTileHashSet.Add(newTileF);
                                twoTileHashSet.Add(newTileN);

                                if (distanceFB > distanceNB)
                                {
                                    newTileF = newTileN;
                                }
                            }

                            if (newTileF != null && aimingTile != newTileF && newTileF.HasKinematicBlockContainer && newTileF.IsBlockStay && !newTileF.IsSwamp)
                            {
                                aimingTile = newTileF;
                                userInfo["aimingTile"] = aimingTile;
                                SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_BombBlockAiming_Change, userInfo);
                            }
                        }
                    }
                    // While the touch tutorial is showing, only direct aiming is possible.
                    if (SceneSingleton<TileTutorialManager>.Instance.isShowingTouchableTutorial)
                    {
                        yield return null;
                        continue;
                    }

                    // For any tile the finger is over, the nearest area tile outside the
                    // neighbours becomes the candidate.
                    GetCloseTileInAimingAreaHashSet(touchTile, aimingAreaTileHashSet, touchNearTileHashSet, ref newTile, ref distanceA, ref distanceB);

                    // No change, so no message is sent.
                    if (aimingTile == newTile)
                    {
                        yield return null;
                        continue;
                    }

                    if (newTile != null && newTile.HasKinematicBlockContainer && newTile.IsBlockStay && !newTile.IsSwamp)
                    {
                        aimingTile = newTile;
                        userInfo["aimingTile"] = aimingTile;
                        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_BombBlockAiming_Change, userInfo);
                    }
                    else
                    {
                        // With no valid area tile, the nearest valid neighbour is tried instead.
                        GetCloseTileInAimingAreaHashSet(touchTile, touchNearTileHashSet, null, ref newTile, ref distanceA, ref distanceB);
                        if (newTile != null && newTile.HasKinematicBlockContainer && newTile.IsBlockStay && !newTile.IsSwamp)
                        {
                            aimingTile = newTile;
                            userInfo["aimingTile"] = aimingTile;
                            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_BombBlockAiming_Change, userInfo);
                        }
                    }
                }
                
            }
            else if (inputController.leftState == InputController.InputState.drag_end)
            {
                // Releasing with no target, or on the bomb itself, cancels the aim and restarts
                // the touch phase.
                if (touchTile == aimingTile || aimingTile == null)
                {
                    ChangeState(GameState.Input);
                    StartTouchBeginCoroutine();
                    SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_BombBlockAiming_Cancel, userInfo);
                    yield break;
                }
                else
                {
                    // A committed aim charges the turn's move here, unless one was already charged
                    // or an in-game item is in use.
                    playerTouched = true;
                    blockMatched = true;
                    
                    if (!isMoveCountDecreased && !isPlayerUseInGameItem)
                    {
                        DecreaseMoveCount();
                        isMoveCountDecreased = true;
                    }

                    isPlayerTouchBlock = true;
                    
                    SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_BombBlockAiming_End, userInfo);
                    SceneSingleton<TileManager>.Instance.SetTilesColliderEnabled(false);
                    isTurnEnd = false;
                    // Ending the loop also ends the coroutine. The state stays Aiming until a
                    // message moves it on to MatchAndExplosionAnimation or BlockDrop.
                    break;
                }
            }
            else if (inputController.leftState == InputController.InputState.end)
            {
                // A plain end instead of drag_end also cancels the aim.
                ChangeState(GameState.Input);
                StartTouchBeginCoroutine();
                SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_BombBlockAiming_Cancel, userInfo);
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Counts real frame time up to maxTime seconds, sending a message each time a further second
    /// has passed, and then marks the game as ended.
    /// </summary>
    private IEnumerator TimerCoroutine(object obj)
    {
        int maxTime = (int)obj;
        float accumTime = 0;
        float notifyTime = 0;
        float deltaTime = 0;
        float remainTime = 0;

        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        while (accumTime < maxTime)
        {
            deltaTime = Time.deltaTime;
            accumTime += deltaTime;
            notifyTime += deltaTime;
            remainTime = maxTime - accumTime;
            // A strict comparison with the remainder kept means a message goes out on the first
            // frame after each full second. For example, 1.02 seconds sends one and leaves 0.02.
            if (notifyTime > 1f)
            {
                notifyTime -= 1f;

                userInfo["accumTime"] = accumTime;
                userInfo["maxTime"] = maxTime;
                userInfo["remainTime"] = remainTime;
                SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_Timer_Seconds_Decrease, userInfo);
            }
            yield return null;
        }
        // The end message reuses the last per-second dictionary, which is still empty if maxTime
        // was under a second.
        gameEnd = true;
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_Timer_End, userInfo);
    }
    
    /// <summary>
    /// Re-shows the gravity arrow every 30 seconds until StartShowGravityArrow stops it.
    /// </summary>
    private IEnumerator ShowGravityArrowCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(30f);
            SceneSingleton<GravityManager>.Instance.ShowGravityArrow();
        }
    }
    
    /// <summary>
    /// Pulses the tiles of one possible swap, or a bomb tile, every four seconds while input waits.
    /// It waits four seconds before the first pulse.
    /// </summary>
    private IEnumerator ShowSwitchMatchCoroutine()
    {
        if (matchCandidateDataList == null || bombBlockTileList == null)
        {
            yield break;
        }

        List<Tile> tileList = new List<Tile>();
        List<Tile> soloList = new List<Tile>();
        int count = 0;
        int switchMatchCount = 0;
        MatchCandidateData mcData = null;
        // The candidates are recomputed from the current board, because the cached list may be
        // from an earlier board.
        MatchMaker.GetMatchCandidateDataList(SceneSingleton<TileManager>.Instance.tileDict, ref matchCandidateDataList, ref soloList, ref count, ref switchMatchCount);

        // The first switch-match candidate wins. Its target tile and the movable tiles in its
        // candidate list are pulsed, and mcData keeps it for the arrow.
        for (int i = 0; i < matchCandidateDataList.Count; i++)
        {
            mcData = matchCandidateDataList[i];
            if (mcData.IsSwitchMatch() == true)
            {
                tileList.Add(mcData.targetTile);
                for (int j = 0; j < mcData.candidateTileList.Count; j++)
                {
                    Tile tile = mcData.candidateTileList[j];
                    if (tile.Block != null && tile.Block.IsFixed == false)
                    { 
                        tileList.Add(tile);
                    }
                }
                break;
            }
            mcData = null;
        }

        // With no switch match, the first bomb tile is pulsed. With neither, there is no hint.
        if (tileList.Count == 0 && bombBlockTileList.Count > 0)
        {
            tileList.Add(bombBlockTileList[0]);
        }
        else if (tileList.Count == 0 && bombBlockTileList.Count == 0)
        {
            yield break;
        }

        yield return new WaitForSeconds(4f);
        while (newState == GameState.Input)
        {
            if (!SceneSingleton<TileTutorialManager>.Instance.isShowingTouchableTutorial )
            { 
                for (int i = 0; i < tileList.Count; i++)
                {
                    // A tile that lost its block container ends this run and starts a fresh one,
                    // which picks new tiles.
                    if (tileList[i].kinematicBlockContainer == null)
                    {
                        StartCoroutine(nameof(ShowSwitchMatchCoroutine));
                        yield break;
                    }
                    tileList[i].kinematicBlockContainer.PlayAccentAnimation();
                }

                // The arrow is shown only for a switch match, not for the bomb fallback.
                if (mcData != null)
                { 
                    StartCoroutine(nameof(SwitchArrowWidgetAlphaAnimationCoroutine), mcData);
                }
            }

            yield return new WaitForSeconds(4f);
        }
    }

    /// <summary>
    /// Shows the switch arrows for one second between the two tiles of a candidate, then hides
    /// them.
    /// </summary>
    private IEnumerator SwitchArrowWidgetAlphaAnimationCoroutine(object obj)
    {
        MatchCandidateData mcData = (MatchCandidateData)obj;
        if (switchArrowsWidget != null && mcData != null)
        {
            // The arrow sits halfway between the two tiles and points from the target tile to the
            // key tile. For example, tiles at x 0 and x 2 put it at x 1.
            Vector3 position = mcData.keyTile.transform.position + mcData.targetTile.transform.position;
            Vector3 direction = mcData.keyTile.transform.position - mcData.targetTile.transform.position;
            switchArrowsWidget.transform.position = position / 2f;
            switchArrowsWidget.transform.right = direction;
            switchArrowsWidget.alpha = 1f;
            yield return new WaitForSeconds(1f);
            switchArrowsWidget.alpha = 0f;            
        }
        // Hides the widget again, which also covers the case where no candidate was passed.
        if (switchArrowsWidget != null)
        {
            switchArrowsWidget.alpha = 0f;
        }
        yield break;
    }

    private IEnumerator EndTurnProcessCoroutine()
    {
        startTurnEndProcess = true;
        while(characterSkill)
        {
            yield return null;
        }

        while(infection)
        {
            yield return null;
        }

        while (bossAttack)
        {
            yield return null;
        }

        startTurnEndProcess = false;
    }

    /// <summary>
    /// Turns each leftover move into a thrown carpet block on a random normal block, counting the
    /// move display down, then requests the final burst.
    /// </summary>
    private IEnumerator WickedProcess()
    {
        if (moveCount > 0)
        { 
            yield return new WaitForSeconds(2f);
        }
        bool waitAnimation = false;
        List<NormalBlock> normalBlockList = new List<NormalBlock>();
        SceneSingleton<TileManager>.Instance.GetBlockListTileHas<NormalBlock>(ref normalBlockList);
        // Blocks whose tile already has a carpet, or whose block is not staying, are removed.
        // Stepping the index back keeps the next item from being skipped.
        for (int i = 0; i < normalBlockList.Count; i++)
        {
            Tile tile = normalBlockList[i].blockContainer.originTile;
            Block nonKinematicBlock = tile.NonKinematicBlock;
            if (nonKinematicBlock != null && nonKinematicBlock is CarpetBlock)
            {
                normalBlockList.RemoveAt(i);
                i--;
            }
            else if (tile.IsBlockStay == false)
            {
                normalBlockList.RemoveAt(i);
                i--;
            }
        }
        //suffle
        for (int i = 0; i < normalBlockList.Count; i++)
        {
            // Swaps each position with a random one in the list. Unity's integer Random.Range
            // excludes its upper bound, so the index stays inside the list.
            int newIndex = Random.Range(0, normalBlockList.Count);
            NormalBlock tmp = normalBlockList[i];
            normalBlockList[i] = normalBlockList[newIndex];
            normalBlockList[newIndex] = tmp;
        }

        GameObject turnLabel = SceneSingleton<UIManager>.Instance.basicGamePanel.turnLabel.gameObject;
        // Six or more moves cost four each and throw a cross carpet. Fewer moves cost one each and
        // throw a vertical or horizontal carpet. For example, 9 moves become 5 after a cross, then
        // five single throws: six throws in total.
        while (moveCount > 0)
       {
            Tile tile = null;
			string effectSpriteName = "ui_item_btn_mobile";
			if (moveCount >= 6)
            {
                moveCount -= 4;
                // Once the list is empty, moves are still used up but nothing is thrown.
                if (normalBlockList.Count > 0)
                { 
                    tile = normalBlockList[0].blockContainer.originTile;
                    normalBlockList.RemoveAt(0);
                    string blockFileName = "CrossCarpetBlock";
                    string blockImageName = BlockManager.GetBlockDefaultSpriteName(blockFileName);
                    UIBlockThrowEffect blockThrowEffect = SceneSingleton<UIManager>.Instance.CreateBlockThrowEffect(turnLabel.transform.position, tile, blockFileName, 1, -1, effectSpriteName, "wickedParty");
                }
            }
            else
            {
                moveCount--;
                if (normalBlockList.Count > 0)
                {
                    tile = normalBlockList[0].blockContainer.originTile;
                    normalBlockList.RemoveAt(0);
                    // Random.Range(0, 2) yields 0 or 1, so each orientation has an equal chance.
                    int r = Random.Range(0, 2);
                    if (r == 0)
                    {
                        string blockFileName = "VerticalCarpetBlock";
                        string blockImageName = BlockManager.GetBlockDefaultSpriteName(blockFileName);
                        UIBlockThrowEffect blockThrowEffect = SceneSingleton<UIManager>.Instance.CreateBlockThrowEffect(turnLabel.transform.position, tile, blockFileName, 1, -1, effectSpriteName, "wickedParty");
                    }
                    else
                    {
                        string blockFileName = "HorizontalCarpetBlock";
                        string blockImageName = BlockManager.GetBlockDefaultSpriteName(blockFileName);
                        UIBlockThrowEffect blockThrowEffect = SceneSingleton<UIManager>.Instance.CreateBlockThrowEffect(turnLabel.transform.position, tile, blockFileName, 1, -1, effectSpriteName, "wickedParty");
                    }
                    
                }
            }

            //audio
            SoundManager.PlayGameSceneSound(EGameSceneSound.WickedParty_Create_Carpet);

            // The move display is updated after every throw.
            Dictionary<string, object> userInfo = new Dictionary<string, object>();
            userInfo.Add("move", moveCount);
            userInfo.Add("maxMove", rawMapData.maxBlockMoveCount);
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_MoveCount_Decrease, userInfo);
            // Tells the burst to wait for throw animations, but only if at least one iteration
            // ran.
            waitAnimation = true;
            yield return new WaitForSeconds(0.3f);
        }

        Dictionary<string, object> userInfo2 = new Dictionary<string, object>();
        userInfo2.Add("waitAnimation", waitAnimation);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_Wicked_Boom, userInfo2);
    }

    private IEnumerator CheetModeCoroutine()
    {
        if (!GameManager.CHEET_MODE)
        { 
            yield break;
        }
        while (true)
        {
            yield return null;
        }
    }
    #region Observer Methods
    //BlockAddonManager
    private void On_BlockAddon_Activated(Notification notification)
    {
        // Addon rewards are added to the remaining moves through IncreaseMoveCount.
        int increaseMoveTurnCount = (int)notification.userInfo["increaseMoveTurnCount"];
        IncreaseMoveCount(increaseMoveTurnCount);
    }

    //BlockSelectUIManager
    private void On_Block_Select_UI_Enabled(Notification notification)
	{
		// Input coroutines stop while the block-select UI is open, so a tap on the board is not
		// treated as a swap.
		isBlockSelectUIEnabled = true;
        StopInputCoroutine();
	}

	private void On_Block_Select_UI_Disabled(Notification notification)
    { 
        // Input restarts only if the state is still Input when the UI closes.
        isBlockSelectUIEnabled = false;
        if (newState == GameState.Input)
        { 
            StartTouchBeginCoroutine();
        }
    }
    
	//CharacterActor
    private void On_CharacterActor_Skill_Ready(Notification notificaiton)
    {
        characterSkill = true;
    }

    //MatchMaker
    private void On_MatchMaker_HasMatching_CheckState(Notification notification)
    {
        // Results that arrive outside MatchCheck are ignored, so a match only counts after
        // Match_Start moved the state to MatchCheck.
        if (newState != GameState.MatchCheck)
        {
            return;
        }

        // Every key must be present and of the cast type, or the read throws.
        int matchTileCount = (int)notification.userInfo["matchTileCount"];
        int mergeDataCount = (int)notification.userInfo["mergeDataCount"];
        int decayDataCount = (int)notification.userInfo["decayDataCount"];
        bool nothingMatched = (bool)notification.userInfo["nothingMatched"];
        int switchMatchCount = (int)notification.userInfo["switchMatchCount"];
        int bombBlockTileCount = (int)notification.userInfo["bombBlockTileCount"];
        int playingExplosiveBlockCount = (int)notification.userInfo["playingExplosiveBlockCount"];
        Tile touchTile = (Tile)notification.userInfo["touchTile"];
        Tile switchTile	= (Tile)notification.userInfo["switchTile"];
        int switchMatchtd = (int)notification.userInfo["switchMatchCount"];
        // These are cached for ShowSwitchMatchCoroutine, which reads them on the next input phase.
        matchCandidateDataList = (List<MatchCandidateData>)notification.userInfo["matchCandidateDataList"];
        bombBlockTileList = (List<Tile>)notification.userInfo["bombBlockTileList"];
        
        // Nothing matched. The next step depends on running explosions, then on whether the player
        // acted this turn.
        if (nothingMatched)
        {
            // Explosions still running mean the board is not settled yet.
            if (playingExplosiveBlockCount > 0)
            { 
                ChangeState(GameState.MatchAndExplosionAnimation);
            }
            else if (isPlayerTouchBlock || isPlayerUseInGameItem)
            {
                // After a player action, the turn-end chain runs only if there was a combo, an
                // assembled bomb or an item use. A plain swap that made no match is reversed
                // instead.
                if (SceneSingleton<ComboManager>.Instance.comboCount > 0 || SceneSingleton<AimingManager>.Instance.isAssemblyBombBlock || isPlayerUseInGameItem)
                {
                    // TurnEndProcess is entered first, because the obstacle steps and
                    // TurnEndProcessFinish are listed only as its exits.
                    ChangeState(GameState.TurnEndProcess);
                    if (CheckTurnEndProcess())
                    {
                        return;
                    }

                    // No obstacle step is pending, so the turn is finished.
                    ChangeState(GameState.TurnEndProcessFinish);
                    // A completed mission skips the move check and goes to the win path.
                    if (missionComplete)
                    {
                        if (CheckWickedPartyProcess(bombBlockTileCount))
                        {
                            return;
                        }
                    }
                    else
                    {
                        // In Time mode moves are not counted, so play continues until the timer
                        // sets gameEnd. For example, 0 moves in BlockMove mode opens the fail
                        // popup.
                        ChangeState(GameState.Check_MoveCount);
                        if (moveCount > 0 || (moveType == GameMoveType.Time && !gameEnd))
                        {
                            ChangeState(GameState.Check_Gravity);
                            // The first pass of a turn changes gravity and returns, so the board
                            // drops and is matched again. The later pass, with the flag set, goes
                            // on to the shuffle check.
                            if (!isGravityChanged)
                            {
                                ChangeState(GameState.ChangeGravity);
                                ChangeGravity();
                                isGravityChanged = true;
                                return;
                            }
                            else
                            {
                                CheckShuffleAndTutorial(matchTileCount, switchMatchCount, bombBlockTileCount, playingExplosiveBlockCount);
                            }
                        }
                        else
                        {
                            // GameFailPopup is entered here, and later messages move it to
                            // GameFail or back into play.
                            ChangeState(GameState.GameFailPopup);
                        }
                    }
                    // The turn flags are reset on every branch that reaches here, including the
                    // fail popup.
                    blockMatched = false;
                    playerTouched = false;
                    isTurnEnd = true;
                }
                else
                {
                    // The failed swap is reversed: both containers are queued to move and the
                    // tiles are switched back. On SwitchBack_Finish the state returns to Input.
                    ChangeState(GameState.SwitchBack);
                    CheckCheet(touchTile, this.switchTile);
                    SceneSingleton<BlockManager>.Instance.moveBlockContainerList.Add(touchTile.kinematicBlockContainer);
                    SceneSingleton<BlockManager>.Instance.moveBlockContainerList.Add(this.switchTile.kinematicBlockContainer);
                    SceneSingleton<TileManager>.Instance.SwitchBackTilesBlockContainer();
                    return;
                }
                
            }
            else
            {
                // This is the no-player-action path, reached at stage start or after a cascade. A
                // completed mission goes to the win sequence and skips the item and shuffle checks.
                if (missionComplete)
                {
                    if (CheckWickedPartyProcess(bombBlockTileCount))
                    {
                        return;
                    }
                    return;
                }

                // Equipped pre-game items are used once the board settles, before the first input.
                if (SceneSingleton<ItemManager>.Instance.GetCurrentStageEquipBeforeItemList().Count > 0)
                {
                    ChangeState(GameState.UseBeforeGameItem);
                    SceneSingleton<ItemManager>.Instance.UseBeforeItem();
                    return;
                }
                
                CheckShuffleAndTutorial(matchTileCount, switchMatchCount, bombBlockTileCount, playingExplosiveBlockCount);
            }
        }
        else
        {
            // A match charges one move per turn, unless an in-game item caused it. For example, a
            // swap that triggers three cascades charges one move, because the flag stays set until
            // the next input phase.
            if (!isMoveCountDecreased && !isPlayerUseInGameItem)
            {
                ChangeState(GameState.DecreaseMoveCount);
                DecreaseMoveCount();
                isMoveCountDecreased = true;
            }
            ChangeState(GameState.MatchAndExplosionAnimation);
        }
    }

    private void On_MatchMaker_Match_Start(Notification Notification)
    {
        // Allowed only from states that have an edge into MatchCheck. From any other state the
        // request is dropped.
        ChangeState(GameState.MatchCheck);
    }

    private void On_TileManager_Try_BlockDrop(Notification notification)
     {
        // Entered from any state that has an edge into BlockDrop.
        ChangeState(GameState.BlockDrop);
    }

    private void On_TileManager_SwitchBack_Finish(Notification notification)
    {
        // The reversed swap is finished, so the same turn's input phase reopens.
        ChangeState(GameState.Input);
        StartTouchBeginCoroutine();
    }

    private void On_TileManager_Shuffle_Fail(Notification notification)
    { 
        // Only a Shuffle state can move to GameFail here.
        ChangeState(GameState.GameFail);
    }

    private void On_ExplosionActor_Enabled(Notification notification)
    { 
        // Explosion actors can start from Aiming, MatchCheck, DecreaseMoveCount or WickedParty.
        ChangeState(GameState.MatchAndExplosionAnimation);
    }

    private void On_MissionManager_Complete_Mission(Notification notification)
    {
        MissionData missionData = (MissionData)notification.userInfo["missionData"];
        // A mission counts as complete only at full progress. For example, 0.9 leaves the flag
        // unset.
        if (missionData.progress >= 1f)
        { 
            missionComplete = true;
        }
    }

    private void On_MissionManager_Complete_Enemy(Notification notification)
    {
        Enemy enemy = (Enemy)notification.userInfo["enemy"];
        // Any enemy defeat marks the mission complete, whichever enemy is passed.
        missionComplete = true;
    }

    private void On_MissionManager_Complete_MissionMatch(Notification notification)
    { 
        missionComplete = true;
    }

    private void On_Before_Item_Use(Notification notification)
    {
        // Only the add-move pre-game item is handled here. The finish message it sends is ignored
        // by On_ItemManager_Item_Use_Finish, because that handler checks other item types.
        EItemUID itemType = (EItemUID)notification.userInfo["itemType"];
        if (itemType == EItemUID.BGame_AddMoveCount)
        {
            int increaseMoveTurnCount = (int)notification.userInfo["increaseMoveTurnCount"];
            IncreaseMoveCount(increaseMoveTurnCount);
            Dictionary<string, object> userInfo2 = new Dictionary<string, object>();
            userInfo2.Add("itemType", itemType);
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.ItemManager_Item_Use_Finish, userInfo2);
        }
    }

    private void On_After_Item_Use(Notification notification)
    {
        EAfterItemType etcItemType = (EAfterItemType)notification.userInfo["etcItemType"];
        // The fail-rescue item adds moves and clears gameEnd, so the move check can pass again. It
        // leaves the state as it is.
        if (etcItemType == EAfterItemType.AddMoreMoveWhenFail)
        {
            int increaseMoveTurnCount = (int)notification.userInfo["increaseMoveTurnCount"];
            IncreaseMoveCount(increaseMoveTurnCount);
            SceneSingleton<GameManager>.Instance.gameEnd = false;
        }
    }

    private void On_PopupAction_Cancel_BuyMoreChancePopup(Notification notification)
    { 
        ChangeState(GameState.GameFail);
    }

    private void On_Item_Use_Noti_Effect_Create(Notification notification)
    {
        EItemUID itemType = (EItemUID)notification.userInfo["itemType"];
        // The shuffle item is treated as item use, so the resulting matches skip the move charge
        // and go through the turn-end chain.
        if (itemType == EItemUID.InGame_Shuffle)
        {
            ChangeState(GameState.Shuffle);
            StopInputCoroutine();
            isPlayerUseInGameItem = true;
        }
    }

    private void On_ItemManager_Item_Use_Finish(Notification notification)
    { 
        EItemUID itemType = (EItemUID)notification.userInfo["itemType"];
        // Both removal items enter UseInGameItem, stop input and mark the turn as item use.
        if (itemType == EItemUID.InGame_RemoveOneBlock)
        {
            ChangeState(GameState.UseInGameItem);
            StopInputCoroutine();
            isPlayerUseInGameItem = true;
        }
        else if (itemType == EItemUID.InGame_RemoveOneColor)
        {
            ChangeState(GameState.UseInGameItem);
            StopInputCoroutine();
            isPlayerUseInGameItem = true;
        }
    }

    private void On_Character_Clicked(Notification Notification)
    {
        if (newState == GameState.Input)
        {
            // During Input, normal blocks of the skill's color bounce to 1.5 times their scale
            // over 0.3 seconds. SwitchColorBlocks are excluded.
            RawCharacterData rawCharacterData = SceneSingleton<CharacterActor>.Instance.rawCharacterData;
            int color = rawCharacterData.activeSkillData.BlockColor;
            Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;
            foreach (Tile tile in tileDict.Values)
            {
                Block block = tile.Block;
                if (block != null && block is NormalBlock && (block is SwitchColorBlock) == false && block.Color == color)
                { 
                    // The running scale animation is stopped by name first, so repeated clicks do
                    // not stack animations.
                    block.StopCoroutine(block.scaleFunc.Method.Name);
                    block.PlayAnimation<float>(block.scaleFunc, new TransformData<float>(1f, 1.5f, 0.3f, TransformMethod.Bounce));
                }
            }
        }
    }

	private void On_Character_Skill_Buy_Completed(Notification  notification)
    {
        // Buying the skill shuffles like the shuffle item and is also treated as item use.
        ChangeState(GameState.Shuffle);
        StopInputCoroutine();
        isPlayerUseInGameItem = true;
    }

    private void On_Character_Skill_Button_Clicked(Notification notification)
    {
        // The skill starts only when it is both enabled and ready. Otherwise the click is ignored.
        bool enableActiveSkill = (bool)notification.userInfo["enableActiveSkill"];
        bool isSkillReady = (bool)notification.userInfo["isSkillReady"];
        if (enableActiveSkill == false || isSkillReady == false)
        {
            return;
        }
        ChangeState(GameState.UseCharacterSkill);
        StopInputCoroutine();
    }
    #endregion
}
