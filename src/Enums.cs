public delegate void ButtonClickedDelegate();
public enum AndroidPlatformType{
    None,
    PlayGames,
    GameCircle,
}

public enum EAchievementRewardType
{
    Invalid = -1,
    Coin	= 0,
    Gem		= 1,
    Live	= 2,
    BGameItem = 3,
    InGameItem = 4,
    Character = 5,
    Roulette = 6,
}

public enum EAdRewardType
{
    Invalid = -1,
    Stamina		= 0,
    Money		= 1,
    Item_BeforeGame	= 2,
    Item_InGame	= 3,
}

public enum EAdsReadyState
{
    NotInitialized = -1,
    Ready,
    NotReady,
    Loading,
    Limited,    //In android, means AdMobImplNotLoaded
}

public enum EAdsResult
{
    Finished,   //means resumed as unity developer specified event..not because of skip! 
    Skipped,    //means user chose to skip.. not occured in android
    Failed      //currently, can be occured only on android
}

public enum EAfterItemType
{
    Invalid = -1,
    AddMoreMoveWhenFail,            //That's "revive"
    AddMoreTimeWhenFail,            //Not used
    BuyCharacterSkillNow,           //Buy skill clearly
    ResetRoulette,                  //Roulette-related
}

public enum EAutoPositionType
{
    LeftUpperPos,
    LeftUpperScale,
    LeftLowerPos,
    CenterXScale,
    RightUpperPos,
}

public enum EConstant
{
    Default_ColorCount = 0,

    IntMin,

    /// <summary>
    /// Equals the number of members before it while they start at 0 and stay contiguous, so new
    /// constants go above it.
    /// </summary>
    _CountOf_Constant,
}

public enum ECurrencyType
{
    Coin,
    Gem,
    Token,
}

public enum EDailyBonusType
{
    Invalid = -1,
    Coin,
    Gem,
    BGameItem,
    InGameItem,
    Token,
    Character,
}

public enum EDailyMissionRewardType
{
    BeforeItem,
    InGameItem,
    AfterItem,
    Gem,
    Coin,
    Token,
    Life,
}

public enum EGameClearedStatus
{
    NotCleared = -1,
    GiveUp,
    Failed,
    Cleared,
}

public enum EGameDataLoadingType
{
    InResource,
    InWeb,
}

public enum EGameEndingStatus
{
    NotEnded = -1,
    _Ended_ = 0,
    Failed = 1,
    Succeeded_Initial = 2,
    Succeeded_Explosive = 3,
    Succeeded_Replace = 4,
}

public enum EGameEntranceType
{
    Invalid = -1,
    LatestStageOnMap,   //After clear or start on level 1.
    AlreadyCleared,
    Retry,
    RetryAlreadyCleared,
}

public enum EGameSceneSound
{
    BlockTouch,
    BlockMatched,
    BlockMatched2,
    BlockMatched3,
    BlockMatched4,
    BlockMatched5,
    BlockMatched6,
    BlockMatched7,
    BlockMatched8,
    BarAppear,
    CoinCollection,
    TimeAttack,
    FreeDwarf,
    ItemButtonClick,
    CreateBomb,
    CreateHomingBomb,
    Bomb_Jump,
    M4Shoot,
    M5Shoot,
    M6Shoot_1st,
    ExplosiveShoot,             //유성
    ExplosiveCompress,
    PopupAppear,
    ResultStarAppear,
    ResultFail,                 //Fire-Draw에서 사용.
    ResultSuccess,              //Fire-Draw에서 사용.
    AimNormal,
    GetStar,
    BlockDrop,
    Homing_Fly,
    Homing_Arrive,
    TutorialPopupAppear,
    CommonButtonClick,
    SettingButtonClick,
    Shuffle,
    PartyTime,
    ObstacleWeb,
    ObstacleFlower,
    ObstacleStone,
    ObstacleMirror,             //부서지는 소리
    ObstacleBush,
    Combo_Great,
    Combo_Ozzz,
    Combo_OverTheRainbow,
    Character_0_Attack,
    BossAttacked,
    BossAttack,
    BossDefeat,
    ObstacleBalloon,
    ObstacleMonsterEat,
    FireBall,
    Squirt,
    Wind_Rotor,
    ObstacleBirdHit,
    ObstacleBirdFly,
    WickedParty_Create_Carpet,
    WickedParty_Arrive_Carpet,
    MissionObject_Ani_End,
    MissionStart_Character_Up,
    MissionStart_Character_Down,
    SkillReady_CutScene,
    Skill_Block_Up,
    Skill_Block_Down,
    MatchMode_Target_Arrive,
    MatchMode_Target_Next,
    Score_Star,
    AttackedEffect,
    Merge_Egg,
    Merge_Bird,
    Merge_Bird_Collect,
    Monster_Attacked,
    MatchPot_Squirt,
    Flower_Infect,

    Item_Button_Clicked,
    Item_Hammer,
    Item_LolliPop,

    MGlass,
}	//EGameSceneSound

/// <summary>
/// BeforeGame, InGame and AfterGame map to the _BGame_Start_, _InGame_Start_ and _Etc_Start_ ranges
/// of EItemUID. Other and Undefined have no range and resolve to -1.
/// </summary>
public enum EItemCategory
{
    BeforeGame = 0,
    InGame,
    AfterGame,
    Other,
    Undefined
}

public enum EItemStatus
{
    NotThere = -1,          //Not purchased, not unlocked
    Stocked = 0,            //Purchased but not used/unlocked
    Ready = 1,              //GameItem Only
    Used = 2,               //Not in use currently (=not applied) 
}

//Looks better namespaced, but unity didn't seem to support namespaced enum.
//If this type is changed, must see codes related to sticky dringing bug. (MessageQuickBar에 관련됨)
public enum EItemUID
{
    Invalid = -2,
    /// <summary>
    /// Each *_Start_ marker must stay exactly one below its first item, and items must stay
    /// contiguous. FindItemType and FindItemIndex compute index = uid - start - 1.
    /// </summary>
    _BGame_Start_ = -1,
    BGame_AddMoveCount = 0,
    BGame_MakeSameColor = 1,
    BGame_RainbowCarpet = 2,
    BGame_8_Combo = 3,
    _BGame_End_ = 4,

    _InGame_Start_ =     99,
    InGame_RemoveOneBlock = 100,
    InGame_Cross_Combo = 101,        //Not Used anywhere.
    InGame_RemoveOneColor = 102,
    InGame_AddBlockCount = 103,
    InGame_Shuffle = 104,           //Not used anywhere. (not merchendised, not implement _currently_.)
    _InGame_End = 105,

    //Last Hope itmes
    _Etc_Start_ = 199,
    ETC_Extra_Move1 = 200,
    ETC_Extra_Move2 = 201,
    ETC_Extra_Move3 = 202,
    ETC_Extra_Move4 = 203,
    ETC_Extra_Time1 = 204,
    ETC_Extra_Time2 = 205,
    ETC_Extra_Time3 = 206,
    ETC_Extra_Time4 = 207,
    ETC_Skill1 = 208,
    ETC_Skill2 = 209,
    ETC_Skill3 = 210,
    ETC_Skill4 = 211,
    Etc_ResetRoulette = 212,
    _Etc_End_ = 213
}

public enum EItemUIType
{
    Invalid = -1,
    MapItem,    //Before
    GameItem,   //InGame
}

public enum ELogPlace
{
    Initial,
    Achievement,
    Stage,
    Roulette,
    Gift,
    DailyBonus,
    DailyMission,
    CharacterUpgrade,
    Store,
    Unlock,
    Item,
    Continue,
    Coin,
    Stamina,
}

public enum EMapPlateStatus
{
    Stopped = -1,
    DataLoading = 0,
    MovingNext = 1,
    Zooming = 2,
    Started = 3,
} // EMapPlateStatus

public enum EMapSceneSound
{
    MapOpen,
    PopupAppear,
    MapClick,
    MapUnlock,
    CoinUse,
    GemUse,
    LifeGet,
    CommonButtonClick,
    MirrorAppear,
    MirrorDisappear,
    TicketOpen,
    Hand_Apear,
    MoveCurrentPosition,
    ItemButtonClick,
    MoveNewChapterCurrentPosition,		//CK_DLF.
    SettingButtonClick,             //CK_SOUND.
    IntroStartButton,
    RollDown,
    ShopTapClick,
    NewFeature,
    
    Roulette_Spin,
    Roulette_Result,

    Chapter_Unlocked,
    Chapter_Move,
    Character_Collect,
    Character_Upgrade,
    StartPopup_Swipe,
    StartPopup_StartButton,
    EndPopup_Button,
    Item_Unlock_Popup,
    Star1,
    Star2,
    Star3,
    Map_Opening,
} 

/// <summary>
/// Numbered member for member like EAdRewardType. A cast between the two keeps its meaning only
/// while the values stay in step.
/// </summary>
public enum EOnMapRewardType
{
    Invalid = -1,
    Stamina		= 0,
    Money		= 1,
    Item_BeforeGame	= 2,
    Item_InGame	= 3,
}

public enum EScoreAddType
{
    Invalid = -1,
    Match3	= 0,
    Match4	= 1,
    Match5	= 2,
    Match6	= 3,
    Match6Big = 4,
    
    BombHit = 5,
    BombM5Hit = 6,
    BombM6BigHit = 7,
    
    ShootM4 = 8,
    ShootM5 = 9,
    ShootM6 = 10,
    ShootM6Big = 11,
    
    ExpLineShoot = 12,
    ExpCrossShoot = 13,
    ExpDiagShoot = 14,
    ExpCheckShoot = 15,
    BombExplosiveHit = 16,
    
    Ending_M4 = 17,
    Ending_M5 = 18,
    Ending_M6 = 19,
    Ending_Nuke = 20,
    Ending_Line = 21,
    Ending_Cross = 22,
    Ending_CrossDiagonal = 23,
    Ending_Check = 24,
    Ending_Star_Normal = 25,
    
    MonsterAttack = 26,
    BasketIn = 27,
    RemoveOil = 28,
    RemoveWire = 29,
    RemoveStone = 30,
    HitDwarf = 31,
    TimeBomb = 32,
}

/// <summary>
/// Scene ES_X 중에 이벤트 관련해서 췤.
/// cf> StageMissionState : Tutorial in each stage.
/// </summary>
public enum EStageEventType
{
    Invalid = -1,
    EventAnimation,     //2015.05.05 => XML이 간단해짐 & WickedStage에서만 쓰임.
    EventReviewPopup,   //Used in ES_STAGE... doesn't do anything after reviewd
    EventWickedStagePopup,
    EventAnimationStageStart
}
