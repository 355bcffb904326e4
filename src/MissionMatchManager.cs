/*
 * Tracks an ordered series of match missions, each a shape and color, and checks each board match
 * against the mission currently due. Set supplies the mission groups and must come before
 * SetBlockSpriteList, which sorts UI sprites by mission type using each group's digit map. Once
 * Awake subscribes, each match notification is handled the same way: the matched tiles become a
 * coordinate lookup, the current mission's shape test runs on it, and a success broadcasts
 * progress and advances the two indices. Those indices are the only progress state, and both
 * Current properties read through them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionMatchManager : SceneSingleton<MissionMatchManager>
{
    /// <summary>
    /// Mission groups in play order. This stays null until Set is called, and the handler and both
    /// getters treat null as "no mission".
    /// </summary>
    private List<MissionMatchData> missionMatchDataList;
    /// <summary>
    /// Position within the current group's missionMatchTypeList. It resets to 0 whenever the group
    /// index advances.
    /// </summary>
    public int currentMissionMatchIndex = 0;
    /// <summary>
    /// Position in missionMatchDataList. Once it reaches Count, every later match event is ignored
    /// and both getters return null.
    /// </summary>
    public int currentMissionMatchDataIndex = 0;

    /// <summary>
    /// Sprites for each mission type, built once by SetBlockSpriteList. The keys are the
    /// MissionMatchTypeData objects taken from missionMatchDataList.
    /// </summary>
    private Dictionary<MissionMatchTypeData, List<UISprite>> missionMatchBlockSpriteDict;

    public MissionMatchTypeData CurrentMissionMatchTypeData
    {
        get
        {
            // Both indices are range-checked, so a position past the end yields null instead of
            // throwing. For example, with two groups and currentMissionMatchDataIndex at 2, the
            // second test fails.
            if (missionMatchDataList != null && missionMatchDataList.Count > currentMissionMatchDataIndex && missionMatchDataList[currentMissionMatchDataIndex].missionMatchTypeList.Count > currentMissionMatchIndex)
                return missionMatchDataList[currentMissionMatchDataIndex].missionMatchTypeList[currentMissionMatchIndex];

            return null;
        }
    }

    /// <summary>
    /// 최상위 null check
    /// </summary>
    public List<UISprite> CurrentMissionBlockSpriteList
    {
        get
        {
            // Resolves the current mission first, so the dictionary lookup is skipped when no
            // mission is due or the sprites were never grouped.
            MissionMatchTypeData data = CurrentMissionMatchTypeData;
            if (data != null && missionMatchBlockSpriteDict != null && missionMatchBlockSpriteDict.ContainsKey(data))
                return missionMatchBlockSpriteDict[data];

            return null;
        }
    }

    void Awake()
    {
        // Subscribes the match handler. From here on, every MatchMaker_HasMatching message is what
        // drives mission progress.
        NotificationCenter.Instance.AddObserver(On_MatchMaker_HasMatching, Message.MatchMaker_HasMatching);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Stores the caller's list reference as is. It must run before SetBlockSpriteList, which
    /// iterates this list.
    /// </summary>
    public void Set(List<MissionMatchData> missionMatchDataList)
    {
        this.missionMatchDataList = missionMatchDataList;
    }

    public void SetBlockSpriteList(List<UISprite> missionMatchBlockSpriteList)
    {
        // The grouping is built only on the first call. Later calls return without reading their
        // argument, so the sprites always come from the first list passed.
        if (missionMatchBlockSpriteDict == null)
        {
            missionMatchBlockSpriteDict = new Dictionary<MissionMatchTypeData, List<UISprite>>();

            // Walks every group, not only the current one, so sprites for all missions are ready
            // before play reaches them.
            for (int i = 0; i < missionMatchDataList.Count; i++)
            {
                MissionMatchData missionMatchData = missionMatchDataList[i];
                // Each character of the map stands for the sprite at the same position in
                // missionMatchBlockSpriteList. The sprite list therefore needs at least as many
                // entries as the map has characters.
                string missionMap = missionMatchData.missionMatchMap;

                for (int j = 0; j < missionMatchData.missionMatchTypeList.Count; j++)
                {
                    MissionMatchTypeData missionMatchTypeData = missionMatchData.missionMatchTypeList[j];
                    // A type object already present keeps its list. If the same object appears in
                    // several groups, it collects sprites from each group's map.
                    if (!missionMatchBlockSpriteDict.ContainsKey(missionMatchTypeData))
                    {
                        missionMatchBlockSpriteDict.Add(missionMatchTypeData, new List<UISprite>());
                    }

                    for (int k = 0; k < missionMap.Length; k++)
                    {
                        char ch = missionMap[k];
                        // Turns a digit character into its number, e.g. '3' gives 3. Slot k goes
                        // to the type whose index equals that number. With map "1120", type index
                        // 1 receives sprites 0 and 1, and type index 2 receives sprite 2.
                        int val = ch - '0';
                        if (val == missionMatchTypeData.index)
                        {
                            List<UISprite> spriteList = missionMatchBlockSpriteDict[missionMatchTypeData];
                            spriteList.Add(missionMatchBlockSpriteList[k]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tests one grid cell. It returns false if no matched tile sits at (row, col), or if color is
    /// not -1 and the tile there has another color. A color of -1 therefore accepts any tile.
    /// </summary>
    private bool IsExistSameColorBlock(Dictionary<Vector2, Tile> matchTileDic, int row, int col, int color)
    {
        Vector2 coord = new Vector2(row, col);
        if (!matchTileDic.ContainsKey(coord))
            return false;

        if (color != -1 && matchTileDic[coord].Color != color)
            return false;

        return true;
    }

    /// <summary>
    /// Every CheckIncludeMatchShape method follows the same plan. It tries each matched tile of the
    /// wanted color as an anchor and tests fixed offsets from it. On the first fit it appends the
    /// anchor, then the other cells in test order, to achieveMissionTileList and returns true, so
    /// at most one shape is reported. This one looks for three in a straight line.
    /// </summary>
    private bool CheckIncludeMatchShapeMatch3(int color, Dictionary<Vector2, Tile> matchTileDic, ref List<Tile> achieveMissionTileList)
    {
        // A set smaller than the shape's cell count cannot contain it, so the scan is skipped.
        if (matchTileDic.Count < 3)
            return false;
        
        foreach (KeyValuePair<Vector2, Tile> pair in matchTileDic)
        {
            Tile tile = pair.Value;
            if (color != -1 && tile.Color != color)
                continue;

            // Offsets are cast to int and looked up as Vector2 keys. Matching therefore assumes
            // tile coords are whole numbers equal to the keys built from them.
            Vector2 coord = tile.coords;
            // Only +x and +y are probed, with the anchor as the lowest cell of the line. Because
            // every tile is tried as anchor, a line anywhere in the set is still found. For
            // example, tiles at (2,5), (3,5) and (4,5) match with anchor (2,5).
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y)]);
                return true;
            }
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 2, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 2)]);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Four in a straight line, probed from the lowest cell along +x and then along +y.
    /// </summary>
    private bool CheckIncludeMatchShapeMatch4(int color, Dictionary<Vector2, Tile> matchTileDic, ref List<Tile> achieveMissionTileList)
    {
        if (matchTileDic.Count < 4)
            return false;

        foreach (KeyValuePair<Vector2, Tile> pair in matchTileDic)
        {
            Tile tile = pair.Value;
            if (color != -1 && tile.Color != color)
                continue;

            Vector2 coord = tile.coords;
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y, color) && 
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 3, (int)coord.y, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 3, coord.y)]);
                return true;
            }
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 1, color) && 
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 2, color) && 
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 3, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 2)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 3)]);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Five in a straight line, probed from the lowest cell along +x and then along +y.
    /// </summary>
    private bool CheckIncludeMatchShapeMatch5(int color, Dictionary<Vector2, Tile> matchTileDic, ref List<Tile> achieveMissionTileList)
    {
        if (matchTileDic.Count < 5)
            return false;

        foreach (KeyValuePair<Vector2, Tile> pair in matchTileDic)
        {
            Tile tile = pair.Value;
            if (color != -1 && tile.Color != color)
                continue;

            Vector2 coord = tile.coords;
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) && 
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y, color) && 
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 3, (int)coord.y, color) && 
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 4, (int)coord.y, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 3, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 4, coord.y)]);
                return true;
            }
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 1, color) && 
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 2, color) && 
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 3, color) && 
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 4, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 2)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 3)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 4)]);
                return true;
            }
        }

        return false;
    }
        
    /// <summary>
    /// A 2x2 square, with the anchor at the corner that has the smallest x and y. The other three
    /// cells are probed at (x+1,y), (x+1,y+1) and (x,y+1).
    /// </summary>
    private bool CheckIncludeMatchShapeMatchS(int color, Dictionary<Vector2, Tile> matchTileDic, ref List<Tile> achieveMissionTileList)
    {
        if (matchTileDic.Count < 4)
            return false;

        foreach (KeyValuePair<Vector2, Tile> pair in matchTileDic)
        {
            Tile tile = pair.Value;
            if (color != -1 && tile.Color != color)
                continue;
                
            Vector2 coord = tile.coords;
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) && 
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y + 1, color) && 
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 1, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y + 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 1)]);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An L of five cells: two three-cell arms that share a corner. The four branches cover the
    /// four turns of the L. The minimum count below matches those five cells.
    /// </summary>
    private bool CheckIncludeMatchShapeMatch6(int color, Dictionary<Vector2, Tile> matchTileDic, ref List<Tile> achieveMissionTileList)
    {
        if (matchTileDic.Count < 5)
            return false;
        
        foreach (KeyValuePair<Vector2, Tile> pair in matchTileDic)
        {
            Tile tile = pair.Value;
            if (color != -1 && tile.Color != color)
                continue;

            Vector2 coord = tile.coords;
            // The corner is at the anchor, with arms running toward +x and +y.
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 2, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 2)]);
                return true;
            }
            // The anchor is the end of an arm running up to y+2. The corner is at (x, y+2), and
            // the second arm runs toward +x.
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 2, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y + 2, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y + 2, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 2)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y + 2)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y + 2)]);
                return true;
            }
            // The anchor is the end of an arm running to x+2. The corner is at (x+2, y), and the
            // second arm runs toward -y.
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y - 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y - 2, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y - 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y - 2)]);
                return true;
            }
            // Same first arm as the previous branch, but the second arm runs from (x+2, y) toward
            // +y.
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y + 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y + 2, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y + 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y + 2)]);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A T of five cells, with the anchor at the junction. A three-cell bar passes through the
    /// anchor and a two-cell stem leaves it. The four branches are the four stem directions.
    /// </summary>
    private bool CheckIncludeMatchShapeMatchT(int color, Dictionary<Vector2, Tile> matchTileDic, ref List<Tile> achieveMissionTileList)
    {
        if (matchTileDic.Count < 5)
            return false;
        
        foreach (KeyValuePair<Vector2, Tile> pair in matchTileDic)
        {
            Tile tile = pair.Value;
            if (color != -1 && tile.Color != color)
                continue;

            Vector2 coord = tile.coords;
            // Bar along x through the anchor; stem toward -y.
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x - 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y - 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y - 2, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x - 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y - 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y - 2)]);
                return true;
            }
            // Stem toward +x; bar along y through the anchor.
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y - 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 1, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y - 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 1)]);
                return true;
            }
            // Bar along x through the anchor; stem toward +y.
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x - 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 2, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x - 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 2)]);
                return true;
            }
            // Stem toward -x; bar along y through the anchor.
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x - 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x - 2, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y - 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 1, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x - 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x - 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y - 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 1)]);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A T of seven cells: a five-cell bar centred on the anchor plus a two-cell stem leaving it.
    /// The four branches cover the four stem directions, as in the five-cell T.
    /// </summary>
    private bool CheckIncludeMatchShapeMatch7(int color, Dictionary<Vector2, Tile> matchTileDic, ref List<Tile> achieveMissionTileList)
    {
        if (matchTileDic.Count < 7)
            return false;

        foreach (KeyValuePair<Vector2, Tile> pair in matchTileDic)
        {
            Tile tile = pair.Value;
            if (color != -1 && tile.Color != color)
                continue;

            Vector2 coord = tile.coords;
            // Bar from x-2 to x+2; stem toward -y.
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x - 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x - 2, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y - 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y - 2, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x - 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x - 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y - 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y - 2)]);
                return true;
            }
            // Bar from y-2 to y+2; stem toward +x.
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y - 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y - 2, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 2, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y - 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y - 2)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 2)]);
                return true;
            }
            // Bar from x-2 to x+2; stem toward +y.
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x - 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x - 2, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x + 2, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 2, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x - 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x - 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x + 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 2)]);
                return true;
            }
            // Bar from y-2 to y+2; stem toward -x.
            if (IsExistSameColorBlock(matchTileDic, (int)coord.x - 1, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x - 2, (int)coord.y, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y - 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 1, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y - 2, color) &&
                IsExistSameColorBlock(matchTileDic, (int)coord.x, (int)coord.y + 2, color))
            {
                achieveMissionTileList.Add(tile);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x - 1, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x - 2, coord.y)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y - 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 1)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y - 2)]);
                achieveMissionTileList.Add(matchTileDic[new Vector2(coord.x, coord.y + 2)]);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs once for each match event. The guards below end quietly when no mission is pending, so
    /// events after the last group are ignored.
    /// </summary>
    private void On_MatchMaker_HasMatching(Notification notification)
    {
        if (missionMatchDataList == null)
            return;

        // Reached once every group has been completed, or before any group was given.
        if (missionMatchDataList.Count <= currentMissionMatchDataIndex)
            return;

        MissionMatchData missionMatchData = missionMatchDataList[currentMissionMatchDataIndex];
        if (missionMatchData == null)
            return;

        if (missionMatchData.missionMatchTypeList.Count <= currentMissionMatchIndex)
            return;

        // Both the group and the type index were checked above, so this fetch is for the mission
        // currently due.
        MissionMatchTypeData missionMatchTypeData = missionMatchData.GetMissionMatchTypeData(currentMissionMatchIndex);
        if (missionMatchTypeData == null)
            return;

        MissionMatchShapeType matchType = missionMatchTypeData.GetMatchType();
        // A color of -1 lets any tile color satisfy the shape, as handled in
        // IsExistSameColorBlock.
        int color = missionMatchTypeData.color;

        List<Tile> matchTileList = (List<Tile>)notification.userInfo["matchTileList"];
        // The smallest shape has three cells, so a smaller match cannot complete any mission.
        if (matchTileList == null || matchTileList.Count < 3)
            return;
            
        bool nothingMatched = (bool)notification.userInfo["nothingMatched"];

        if (nothingMatched)
            return;

        // Keyed by coordinate so the shape tests can probe neighbours directly. Dictionary.Add
        // throws if two tiles share coords, so the list must hold distinct positions.
        Dictionary<Vector2, Tile> matchTileDic = new Dictionary<Vector2, Tile>();
        for (int i = 0; i < matchTileList.Count; i++)
        {
            Tile tile = matchTileList[i];
            matchTileDic.Add(tile.coords, tile);
        }
        bool isIncludeMatchType = false;

        List<Tile> achieveMissionTileList = new List<Tile>();

        // Only the shape named by the current mission is tested. A shape type not listed here
        // leaves isIncludeMatchType false, and nothing advances.
        if (matchType == MissionMatchShapeType.MATCH_SHAPE_MATCH3)
        {
            isIncludeMatchType = CheckIncludeMatchShapeMatch3(color, matchTileDic, ref achieveMissionTileList);
        }
        else if (matchType == MissionMatchShapeType.MATCH_SHAPE_MATCH4)
        {
            isIncludeMatchType = CheckIncludeMatchShapeMatch4(color, matchTileDic, ref achieveMissionTileList);
        }
        else if (matchType == MissionMatchShapeType.MATCH_SHAPE_MATCH5)
        {
            isIncludeMatchType = CheckIncludeMatchShapeMatch5(color, matchTileDic, ref achieveMissionTileList);
        }
        else if (matchType == MissionMatchShapeType.MATCH_SHAPE_MATCHS)
        {
            isIncludeMatchType = CheckIncludeMatchShapeMatchS(color, matchTileDic, ref achieveMissionTileList);
        }
        else if (matchType == MissionMatchShapeType.MATCH_SHAPE_MATCH6)
        {
            isIncludeMatchType = CheckIncludeMatchShapeMatch6(color, matchTileDic, ref achieveMissionTileList);
        }
        else if (matchType == MissionMatchShapeType.MATCH_SHAPE_MATCHT)
        {
            isIncludeMatchType = CheckIncludeMatchShapeMatchT(color, matchTileDic, ref achieveMissionTileList);
        }
        else if (matchType == MissionMatchShapeType.MATCH_SHAPE_MATCH7)
        {
            isIncludeMatchType = CheckIncludeMatchShapeMatch7(color, matchTileDic, ref achieveMissionTileList);
        }

        if (isIncludeMatchType)
        {
            Debug.LogWarning("Make match include " + matchType + " ::: Color -" + color);
            // The indices and both Current properties are read before the advance below. Listeners
            // therefore receive the mission just completed, not the next one.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("achieveMissionTileList", achieveMissionTileList);
            param.Add("achieveMissionIndex", currentMissionMatchIndex);
            param.Add("currentMissionMatchDataIndex", currentMissionMatchDataIndex);
            param.Add("currentMissionMatchTypeData", CurrentMissionMatchTypeData);
            param.Add("currentMissionMatchBlockSpriteList", CurrentMissionBlockSpriteList);
            NotificationCenter.Instance.SendNotification(Message.MissionMatchManager_Update_MissionMatchProgress, param);

            // Advances progress. For example, in a group with three types and
            // currentMissionMatchIndex at 2, the check 2+1 == 3 holds, so the group index moves on
            // and the type index resets to 0. Otherwise the type index steps to the next shape in
            // the same group.
            MissionMatchData currentMissionMatchData = missionMatchDataList[currentMissionMatchDataIndex];
            if (currentMissionMatchData.missionMatchTypeList.Count == currentMissionMatchIndex + 1)
            {
                ++currentMissionMatchDataIndex;
                currentMissionMatchIndex = 0;
            } else
            {
                ++currentMissionMatchIndex;
            }
        }

        // achieveMissionTileList is the same object placed in param. A listener that keeps it past
        // this point will find it empty.
        achieveMissionTileList.Clear();
        matchTileDic.Clear();
    }
}
