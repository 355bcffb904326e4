/*
 * Holds everything that defines one puzzle level: chapter and level numbers, mission type, move
 * and time limits, grid size and color count, tile and block layouts as strings, per-cell obstacle
 * lists, extra block sets, allowed items and coin rewards. The constructor yields a usable default
 * level, a 6x6 collect mission with five colors. It also creates every list, dictionary and nested
 * object, so code filling the level can add to them without null checks.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Raw map data.
/// </summary>
[System.Serializable]
public class RawMapData
{
    public int index;
    public int chapter;
    public int level;

    /// <summary>
    /// 任务类型
    /// </summary>
    public string missionType;

    /// <summary>
    /// The move counts and maxTime are not set by the constructor and start at 0.
    /// </summary>
    public int maxBlockMoveCount;
    public int extraBlockMoveCount;

    // rotary.
    public int maxTime;

    public List<BlockLimitData> blockLimitDataList;

    public List<MissionObjectData> missionObjectDataList;

    public EnemyData enemyData;

    public List<MissionMatchData> missionMatchDataList;

    // Block 확장 데이터 설정.
    public Dictionary<string, RawBlockData> extraBlockSet;

    //regular生成时使用，有些tile需要特殊生成，通过该设置每局关卡可以更改
    public Dictionary<string, List<TicketRatioData<string>>> extraRatioBlockSet;

    public int cols;
    public int rows;

    public int colorCount;

    // Tile 데이터 .json 으로 대체.
    public string rawTileData;

    // Block 데이터 : 최초 레벨 쌓아지는 Block
    // 방해물이나 Tile에 의해 생성된 block은 Generate 파일에서 지정
    public string rawBlockData;

    // Conveyor Tile Data
    public string conveyorTileData;

    public int recommendCharacterId;

    public List<Vector2> gravity;

    public List<RawEdgeTileData> edgeTileData;

    // Tile 데이터 .json 으로 대체.
    public List<RawPortalData> rawPortalDataList;

    // Tile 데이터 .json 으로 대체.
    public List<RawDwarfData> rawDwarfDataList;
    public List<RawMirrorData> rawMirrorDataList;
    public List<RawBalloonData> rawBalloonDataList;
    public List<RawRockData> rawRockDataList;
    public List<RawTrapData> rawTrapDataList;

    public List<RawFlowerData> rawFlowerDataList;

    public List<RawTileSettingData> rawTileSettingDataList;

    public List<List<Vector2>> rotaryBlockSequenceList;

    public List<int> itemBeforeGameList;
    public List<int> itemInGameList;

    /// <summary>
    /// A fresh RewardCoinData holds -1 everywhere, so its getters fall back to the Config coin
    /// amounts until real values are loaded.
    /// </summary>
    public RewardCoinData rewardCoinData;

    /// <summary>
    /// Raws the map data constructor.
    /// </summary>
    public RawMapData()
    {
        index = 0;
        chapter = 0;
        level = 0;
        missionType = "collect";
        rows = 6;
        cols = 6;
        colorCount = 5;
        rawTileData = "nnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnnn";
        // The default block string has 36 characters, equal to rows × cols. It cycles 1 to 5, in
        // step with colorCount 5.
        rawBlockData = "123451234512345123451234512345123451";
        conveyorTileData = "llllllll";
        recommendCharacterId = -1;
        gravity = new List<Vector2>();
        edgeTileData = new List<RawEdgeTileData>();
        rawPortalDataList = new List<RawPortalData>();
        rawDwarfDataList = new List<RawDwarfData>();
        rawMirrorDataList = new List<RawMirrorData>();
        rawRockDataList = new List<RawRockData>();
        rawBalloonDataList = new List<RawBalloonData>();
        rawTrapDataList = new List<RawTrapData>();
        rawFlowerDataList = new List<RawFlowerData>();
        rawTileSettingDataList = new List<RawTileSettingData>();
        extraBlockSet = new Dictionary<string, RawBlockData>();
        extraRatioBlockSet = new Dictionary<string, List<TicketRatioData<string>>>();
        missionObjectDataList = new List<MissionObjectData>();
        enemyData = new EnemyData();
        itemBeforeGameList = new List<int>();
        itemInGameList = new List<int>();
        rewardCoinData = new RewardCoinData();
        missionMatchDataList = new List<MissionMatchData>();
        blockLimitDataList = new List<BlockLimitData>();
        rotaryBlockSequenceList = new List<List<Vector2>>();
    }
}
