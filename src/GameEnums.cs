/// <summary>
/// Game enums for stage kinds, ticket unlocks, tile colours and types, tutorials, draw layers,
/// match shapes, purchase platforms and easing curves; several reserve -1 for Invalid, NotExist or
/// Unknown. In ETileColor, CountOf_ETileColor is 6, the number of colours from Red 0 to Purple 5,
/// so Gold at 7 is outside that counted range. ETileType uses marker members to bracket ranges:
/// bombs lie between __Bomb_Start__ 2 and __Bomb_End__ 15, with explosive bombs nested from 7 to
/// 14, and obstacles lie between 100 and 201. EZIndexGame rises from Background 0 to AimArea 301,
/// with no member at 19.
/// </summary>
public enum EStageType
{
    Invalid = -1,
    Normal,
    Boss,
    Monster,
    Match,
    Rune,
}

public enum ETicketUnlockType
{
    Invalid = -1,
    Coin,
    LikeAndCoin,
    InviteAndCoin,
    TimerAndGem,
}

public enum ETileColor
{
    Invalid = -1,
    Red,
    Green,
    Blue,
    Orange,
    Yellow,
    Purple,
    CountOf_ETileColor,
    Gold,
}

public enum ETileType
{
    Invalid = -100,
    EmptyOnStart = -3,
    Empty = -2,
    Closed = -1,
    Normal = 0,
    Normal_SameColor = 1,
    __Bomb_Start__ = 2,
    Bomb_M4 = 3,
    Bomb_M5 = 4,
    Bomb_M6 = 5,
    Bomb_Clear = 6,
    __Bomb_Explosive_Start__ = 7,
    Bomb_Explosive_3COMBO = 8,
    Bomb_Explosive_CrossDiagonal = 9,
    Bomb_Explosive_Chess = 10,
    Bomb_Explosive_5COMBO = 11,
    Bomb_Explosive_7COMBO = 12,
    Bomb_Explosive_Clear = 13,
    __Bomb_Explosive_End__ = 14,
    __Bomb_End__ = 15,
    __Bomb_Compose_Start__ = 16,
    Bomb_Edge = 17,
    Bomb_Cross = 18,
    Bomb_BigM6 = 19,
    Bomb_BigM4 = 20,
    Bomb_BiggerM6 = 21,
    Bomb_Special = 22,
    __Explosive_Start__ = 23,
    Explosive_Hor = 24,
    Explosive_Ver = 25,
    Explosive_3COMBO = 26,
    Explosive_CrossDiagonal = 27,
    Explosive_Chess = 28,
    Explosive_5COMBO = 29,
    Explosive_7COMBO = 30,
    __Explosive_End__ = 31,
    Explosive_Line_ForTreasure = 32,
    Explosive_SmallBomb = 33,
    Explosive_BigBomb = 34,
    Explosive_AllBomb = 35,
    Treasure = 40,
    Cauldron = 41,
    Gem = 42,
    Coin = 43,
    Exp_5 = 60,
    Exp_10 = 61,
    Exp_20 = 62,
    Exp_50 = 63,
    Monster = 80,
    Garbage = 81,
    DWARF = 82,
    ClosedCrown = 83,
    Mirror_Target = 84,
    Mirror_Disabled = 85,
    BLOCK = 86,
    TimeBomb = 87,
    __Obstacle_Start__ = 100,
    Metal = 103,
    Virus = 104,
    Torch = 105,
    Rock = 108,
    Wire = 109,
    Crystal = 110,
    WeakVirus = 111,
    CrystalVirus = 112,
    CrystalWeakVirus = 113,
    Stone = 114,
    GearL = 115,
    GearR = 116,
    __Obstacle_WithBlock_Start__ = 200,
    __Obstacle_End__ = 201,
    Bubble = 202,
    __Enemy_Bomb_Value__ = 1100,
}

public enum ETimerBlockCreateType
{
    OnTile,
    OtherTile,
}

public enum ETutorialContinueType
{
    OkButtonClicked,
    BlockMatch,
    SkillUse,
}

public enum ETutorialDataType
{
    Invalid = -1,
    Dialogue,
    Guide,
    BombShoot,
    BombMake,
    UseSkill,
}

public enum ETutorialFaceType
{
    Invalid = -1,
    Normal,
    Smile,
    Sad,
}

public enum ETutorialGuideType
{
    Invalid = -1,
    BombShoot,
    BombMatch,
}

public enum ETutorialStatus
{
    NotExist = -1,
    Ready,
    Paused,
    Processing,
    Completed,
}

public enum EZIndexGame
{
    Background = 0,
    Swamp = 1,
    Jelly = 2,
    AlienFX = 3,
    Alien = 4,
    BackPortal = 5,
    Basket = 6,
    AimRange = 7,
    Tile = 8,
    Marble = 9,
    PortalEffect = 10,
    Obstacle = 11,
    Cover = 12,
    Blind = 13,
    BossAlien = 14,
    Bubble = 15,
    FrontPortal = 16,
    UI = 17,
    Crosshair = 18,
    Effect = 20,
    Popup = 100,
    AimArea = 301,
}

public enum MissionMatchShapeType
{
    MATCH_SHAPE_UNKNOWN = -1,
    MATCH_SHAPE_MATCH3,
    MATCH_SHAPE_MATCH4,
    MATCH_SHAPE_MATCH5,
    MATCH_SHAPE_MATCHS,
    MATCH_SHAPE_MATCH6,
    MATCH_SHAPE_MATCHT,
    MATCH_SHAPE_MATCH7,
}

public enum PurchaseType
{
    PurchaseType_Fake = -1,
    PurchaseType_facebook,
    PurchaseType_iOS,
    PurchaseType_Android,
    PurchaseType_Amazon,
}

public enum TransformMethod
{
    Linear,
    EaseIn,
    EaseOut,
    EaseInOut,
    Bounce,
    EaseOutElastic,
    EaseOutBack,
}
