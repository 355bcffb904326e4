/*
 * Finds every straight, crossing and 2x2 same-colour match on the tile board, decides which merge
 * or decay each match turns into, collects hint candidates for possible next moves, and broadcasts
 * the whole result as one notification. Awake subscribes to board, item and effect messages, and
 * most of them lead to StartCheckMatchCoroutine, which restarts a coroutine that waits one frame,
 * so several triggers in one frame end in a single CheckMatch. CheckMatch runs the line scanners,
 * splits matched tiles into match and decay lists, lets the merge builders claim tiles from the
 * largest shape to the smallest through one shared HashSet, moves decaying results into DecayData
 * and adds splash neighbours. The board size used by the static scanners comes from SetRawData,
 * which has to run before the first check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton, reached through SceneSingleton&lt;MatchMaker&gt;.Instance. Its working
/// collections are public instance fields that are reused from run to run, so both the end of
/// CheckMatch and the item-swap path in On_Tilemanager_Switch_Finish have to clear them.
/// </summary>
public class MatchMaker : SceneSingleton<MatchMaker>
{   
    /// <summary>
    /// Board width, height and colour count, shared by every instance and by the static scanners.
    /// All three stay 0 until SetRawData runs, and with 0 columns or rows none of the scan loops
    /// executes, so a check would report nothing matched.
    /// </summary>
    public static int MAX_COLS = 0;
    public static int MAX_ROWS = 0;
    public static int MAX_COLOR_COUNT = 0;

    /// <summary>
    /// The tile the player touched and the tile it was swapped with, copied from GameManager when a
    /// switch finishes. CheckMatch passes them to the merge data and to the notification, then sets
    /// both to null, so later runs started by other events skip CheckMatchDataHasSwitchTile.
    /// </summary>
    public Tile touchTile = null;
    public Tile switchTile = null;

    // Match 및 Merge가 가능한 Tile의 List
    public List<Tile> matchTileList = new List<Tile>();
    // Merge 된 블럭 근처에, 혹은 일반 블럭 근처에 파괴되는 블럭들의 List
    public List<Tile> splashTileList = new List<Tile>();
    // 파괴될 Decay Block들이 담기는 List
    public List<Tile> decayTileList = new List<Tile>();

    // decay data들을 담는 List
    public List<DecayData> decayDataList = new List<DecayData>();

    // match data들을 담는 List
    public List<MatchData> horizontalMatchDataList = new List<MatchData>();
    // key : Tile, value : match data의 delegate match data는 Tile기준. 딕셔너리의 key는 match matchTileList의 끝을 가리킨다.
    public Dictionary<Tile, MatchData> horizontalMatchDataDict = new Dictionary<Tile, MatchData>(); 

    // 세로로 match 된 data가 담기는 List
    public List<MatchData> verticalMatchDataList = new List<MatchData>();
    // key : Tile, value : match data의 delegate match data는 Tile기준. 딕셔너리의 key는 match matchTileList의 끝을 가리킨다.
    public Dictionary<Tile, MatchData> verticalMatchDataDict = new Dictionary<Tile, MatchData>(); 

    // 사각형으로 match된 data가 담긴 딕셔너리, key : 기준블럭 merge data를 생성하는 블럭이다.
    public Dictionary<Tile, MergeData> squareMergeDataDict = new Dictionary<Tile, MergeData>();
    public List<MergeData> squareMergeDataList = new List<MergeData>();
    
    // 새로운 대각선 match들에 대한 merge정보가 담기는 딕셔너리. key : 기준블럭. merge data를 생성하는 블럭이다.
    public Dictionary<Tile, MergeData> mergeDataDict = new Dictionary<Tile, MergeData>();
    /// <summary>
    /// Holds every merge built during one CheckMatch, in the order the builders ran. Larger shapes
    /// are added first, so the index order also follows shape priority. CreateDecayDataList takes
    /// the decaying merges back out before the notification is sent.
    /// </summary>
    public List<MergeData> mergeDataList = new List<MergeData>();

    // 특수블럭에 대한 정보가 담기는 리스트. 실행중인 폭발 블럭 정보를 담는다.
    public List<Block> playingExplosiveBlockList = new List<Block>();
    // 스킬효과에 대한 정보가 담기는 리스트. 
    public List<UIBlockThrowEffect> blockThrowEffectList = new List<UIBlockThrowEffect>();
    
    // 옵저버를 등록하는 함수이다.
    private void Awake()
    {
        // The observers are registered in Awake so that they are in place before any Start runs.
        // Each registration maps one message to one handler, and every animation or board-change
        // "finish" message ends in a new match scan.
        NotificationCenter instance = SceneSingleton<NotificationCenter>.Instance;
        instance.AddObserver(new NotificationCenter.Observer(On_BlockContainer_ExplosionBlock_Remain), Message.BlockContainer_ExplosiveBlock_Remain, null); // BlockContainer에 폭발블럭의 여부 체크
        // All of these messages share one handler, which ignores the notification's contents and
        // restarts the match check.
        instance.AddObserver(new NotificationCenter.Observer(StartCheckMatchCoroutine), Message.BlockManager_Infection_Block_Created, null);
        instance.AddObserver(new NotificationCenter.Observer(StartCheckMatchCoroutine), Message.EventBlockManager_SwitchColorBlock_Switch_Finish, null);
        instance.AddObserver(new NotificationCenter.Observer(StartCheckMatchCoroutine), Message.EventBlockManager_MatchPotBlock_Squirt_Finish, null);
        instance.AddObserver(new NotificationCenter.Observer(StartCheckMatchCoroutine), Message.EventBlockManager_BirdBlock_Fly_Finish, null);
        instance.AddObserver(new NotificationCenter.Observer(StartCheckMatchCoroutine), Message.EventBlockManager_TimerBlock_CreateBlock_Finish, null);
        instance.AddObserver(new NotificationCenter.Observer(StartCheckMatchCoroutine), Message.EventBlockManager_SpiderBlock_Spit_Finish, null);
        // Item use goes through a filtering handler because only some item types re-scan the
        // board.
        instance.AddObserver(new NotificationCenter.Observer(On_ItemManager_Item_Use_Finish), Message.ItemManager_Item_Use_Finish, null);
        instance.AddObserver(new NotificationCenter.Observer(StartCheckMatchCoroutine), Message.PopupAction_Continue_BuyMoreChancePopup, null);
        instance.AddObserver(new NotificationCenter.Observer(StartCheckMatchCoroutine), Message.TileManager_Nothing_Moved, null); // TileManager에 블럭이 움직이지 않았을 시 Call됨
        instance.AddObserver(new NotificationCenter.Observer(StartCheckMatchCoroutine), Message.TileManager_Shuffle_Finish, null);
        instance.AddObserver(new NotificationCenter.Observer(StartCheckMatchCoroutine), Message.TileManager_Swamp_Finish, null);
        // Swaps have their own handler, which chooses between activating an item block and running
        // the ordinary match check.
        instance.AddObserver(new NotificationCenter.Observer(On_Tilemanager_Switch_Finish), Message.TileManager_Switch_Finish, null);// TileManager 블럭이 Switch 된 후 Call 됨
        // Unlike the other registrations, this one passes an extra argument, 100. Its handler
        // skips the check while the game is in the character-skill state.
        instance.AddObserver(new NotificationCenter.Observer(On_UIBlockThrowEffect_Move_End), Message.UIManager_UIBlockThrowEffect_Move_End, null, 100); // 블럭을 넣을 때 CheckMatch를 function하도록함.
    }

    /// <summary>
    /// Copies the board size and colour count into the static fields. Because the fields are
    /// static, loading a new map changes the limits for every caller of the static scanners at
    /// once, so this must run before the first match check of each map.
    /// </summary>
    public void SetRawData(RawMapData rawMapData)
    {
        MatchMaker.MAX_COLS = rawMapData.cols;
        MatchMaker.MAX_ROWS = rawMapData.rows;
        MatchMaker.MAX_COLOR_COUNT = rawMapData.colorCount;
    }

    // tile들을 체크해서 match, merge의 중첩을 해결하고 decay의 data를 생성하는 표현 로직이다
    private void CheckMatch(Dictionary<Vector2, Tile> tileDict)
    {
        // The steps run in a fixed order. First the lines are scanned and matched tiles are split
        // into match and decay lists. Then the builders claim tiles through mergeTileHashSet in
        // this order: six-line, cross with a five-line, five-line, cross of 3/4-lines, four-line,
        // square, plain line. Finally decay merges are removed. decayTileList is cleared here
        // because CreateMatchList only appends to it.
        this.decayTileList.Clear();

        // 폭발 타일에 대한 정보를 표현할 리스트.
        List<Tile> bombBlockTileList = new List<Tile>();
        // 병합을 위한 해쉬셋.
        HashSet<Tile> mergeTileHashSet = new HashSet<Tile>();

        // Bomb tiles are gathered from the whole board, whether or not they match, and are only
        // passed on in the notification. The list is local and rebuilt on every run.
        foreach (var tile in tileDict.Values)
        {
            // A cell's Block may be null. The type test below is false for null, so empty cells
            // are simply passed over.
            Block block = tile.Block;
            
            // 해당 타일이 Explosive 블럭인지 체크하는 코드.
            if (block != null && block is BombBlock) {
                bombBlockTileList.Add(tile);
            }
        }

        // 가로로 match된 데이터를 생성함. tile 기준으로 match 데이터를 생성함.
        CheckMatchHorizontal(tileDict, ref this.horizontalMatchDataList, ref this.horizontalMatchDataDict);
        // 세로로 match된 데이터를 생성함. tile 기준으로 match 데이터를 생성함.
        CheckMatchVertical(tileDict, ref this.verticalMatchDataList, ref this.verticalMatchDataDict);

        // match matchTileList와 splash matchTileList를 생성함. 가로, 세로를 구분해야해서 matchDataDict에서 match, splash, decay에 대한 타일 정보를 가져옴
        this.CreateMatchList(ref this.matchTileList, ref this.splashTileList, ref this.decayTileList);

        // 가로 또는 세로 6줄인 matchData를 merge하지만 새 matchData를 생성하진 않음.
        this.CreateLinear6MergeData(ref this.mergeDataList, ref this.mergeDataDict, this.horizontalMatchDataList, this.verticalMatchDataList, ref mergeTileHashSet);
        // 십자 7점 merge. 생성됨과 동시에 match가 끝남. -> merge 리스트에 담음.
        this.CreateCross7MergeData(ref this.mergeDataList, ref this.mergeDataDict, this.horizontalMatchDataList, this.horizontalMatchDataDict, this.verticalMatchDataList, this.verticalMatchDataDict, ref mergeTileHashSet);
        // 5줄 특수 스킬
        this.CreateLinear5MergeData(ref this.mergeDataList, ref this.mergeDataDict, this.horizontalMatchDataList, this.verticalMatchDataList, ref mergeTileHashSet);
        // 십자 5줄 스킬
        this.CreateCross5MergeData(ref this.mergeDataList, ref this.mergeDataDict, this.horizontalMatchDataList, this.horizontalMatchDataDict, this.verticalMatchDataList, this.verticalMatchDataDict, ref mergeTileHashSet);
        // 4줄 특수 스킬  생성
        this.CreateLinear4MergeData(ref this.mergeDataList, ref this.mergeDataDict, this.horizontalMatchDataList, this.verticalMatchDataList, ref mergeTileHashSet);
        // 사각형 merge. mergeDataDict에 생성됨
        this.CreateSquareMergeData(tileDict, ref this.mergeDataList, ref this.mergeDataDict, ref this.splashTileList, ref this.matchTileList, ref mergeTileHashSet);
        // 3줄 일반 블럭들 matchData merge
        this.CreateLinear3MergeData(ref this.mergeDataList, ref this.mergeDataDict, this.horizontalMatchDataList, this.verticalMatchDataList, ref mergeTileHashSet);

        // decay data를 생성
        this.decayDataList = this.CreateDecayDataList(ref this.decayTileList, ref this.mergeDataList, ref this.mergeDataDict, ref this.matchTileList, this.horizontalMatchDataDict, this.verticalMatchDataDict);

        // matchList에 있는 타일들 중 주위에 폭파되는 Tile들을 splashList에 add
        for (int i = 0; i < this.matchTileList.Count; i++) {
            // This runs after decay extraction, so tiles already handed to DecayData no longer
            // spread splash. Each pass also removes the tile itself from splashTileList, so a
            // match tile that an earlier neighbour had splashed ends up only in the match list.
            Tile tile = this.matchTileList[i];
            AddSplashList(tile, this.matchTileList, ref this.splashTileList);
        }

        // ToArray copies the tiles as they are at this point. The list itself also goes into
        // userInfo and can still change later, for example when On_BlockContainer_Hit_Block
        // removes from it, while this array keeps its contents.
        Tile[] tiles = this.matchTileList.ToArray();
        // Starts false and is set true only when all three result lists below are empty.
        bool isNothingMatched = false;

        // Runs before the empty test and the scoring, so each merge is told about the swapped pair
        // first. With no recorded swap it returns at once.
        this.CheckMatchDataHasSwitchTile(touchTile, switchTile, ref this.mergeDataList);

        // The run counts as nothing matched only when all three lists are empty. A board that
        // yields only decay data still counts as a match.
        if (this.matchTileList.Count == 0 && this.mergeDataList.Count == 0 && this.decayDataList.Count == 0)
        {
            isNothingMatched = true;
        }
        // 일반 블럭은 최소 3개 이상 폭파해야 나온다. 근데 이 3개는 아이템, 특수 블럭에 의해서도 나올 수 있음.
        else {
            // Scores are computed only when something matched, and only after decay merges were
            // removed, so just the merges that remain in mergeDataList get a score.
            for (int i = 0; i < this.mergeDataList.Count; i++) {
                MergeData mergeData = this.mergeDataList[i];
                mergeData.CalcMergeBlockScore();
            }
        }

        // 움직일 cadidate tile에 대한 정보가 담김.
        List<MatchCandidateData> matchCandidateDataList = new List<MatchCandidateData>();
        List<Tile> soloList = new List<Tile>();
        int count = 0;
        int switchMatchCount = 0;
        // Also fills soloList and count. Of the outputs, userInfo carries the candidate list and
        // switchMatchCount.
        GetMatchCandidateDataList(tileDict, ref matchCandidateDataList, ref soloList, ref count, ref switchMatchCount);

        // 매칭에 대한 정보를 담고 있는 딕셔너리
        Dictionary<string, object> userInfo = new Dictionary<string, object>();

        // Receivers look these string keys up by name, so renaming a key here needs the same
        // change wherever MatchMaker_HasMatching is handled. The count entries are plain ints
        // taken now, which matters because several of these lists are cleared right after sending.
        userInfo.Add("tiles", tiles);
        userInfo.Add("matchTileList", this.matchTileList);
        userInfo.Add("matchTileCount", this.matchTileList.Count);
        userInfo.Add("splashTileList", this.splashTileList);
        // This is the same list object that is cleared at the end of this method. A receiver that
        // keeps the reference past SendNotification will find it empty, so mergeDataCount is the
        // value that lasts.
        userInfo.Add("mergeDataList", this.mergeDataList);
        userInfo.Add("mergeDataCount", this.mergeDataList.Count);
        userInfo.Add("decayDataList", this.decayDataList);
        userInfo.Add("decayDataCount", this.decayDataList.Count);
        userInfo.Add("nothingMatched", isNothingMatched);
        userInfo.Add("matchCandidateDataList", matchCandidateDataList);
        userInfo.Add("switchMatchCount", switchMatchCount);
        // A new local list on every run, so its contents stay as they were sent.
        userInfo.Add("bombBlockTileList", bombBlockTileList);
        userInfo.Add("bombBlockTileCount", bombBlockTileList.Count);
        // This is the live field, so its contents can still grow after sending as more explosive
        // blocks are reported.
        userInfo.Add("playingExplosiveBlockList", this.playingExplosiveBlockList);
        userInfo.Add("playingExplosiveBlockCount", this.playingExplosiveBlockList.Count);
        userInfo.Add("touchTile", this.touchTile);
        userInfo.Add("switchTile", this.switchTile);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.MatchMaker_HasMatching, userInfo); // MatchMaker도 Action처럼 일단 데이터 만들어서 던져줌

        // Cleared after sending so that the next run, which another event may start, does not see
        // this swap.
        touchTile = null;
        switchTile = null;

        // The intermediate match and merge collections are emptied for the next run.
        // matchTileList, splashTileList and decayDataList are not cleared here, so receivers keep
        // their contents until the next run rebuilds them.
        this.horizontalMatchDataList.Clear();
        this.horizontalMatchDataDict.Clear();

        this.verticalMatchDataList.Clear();
        this.verticalMatchDataDict.Clear();

        this.squareMergeDataDict.Clear();
        this.squareMergeDataList.Clear();

        this.mergeDataDict.Clear();
        this.mergeDataList.Clear();
    }

    // decay data에 대한 리스트를 생성해주는 코드. renderTool에 넘겨서 renderTool에서 match끼리 싸움을 붙인다.
    private List<DecayData> CreateDecayDataList(ref List<Tile> decayTileList, ref List<MergeData> mergeDataList, ref Dictionary<Tile, MergeData> mergeDataDict, ref List<Tile> matchTileList, Dictionary<Tile, MatchData> horizontalMatchDataDict, Dictionary<Tile, MatchData> verticalMatchDataDict) {
        // Moves every result that touches a decay block out of the merge and match results and
        // into DecayData. The first loop handles merges whose HasDecayTile is set. The second
        // handles decay tiles that are still left: each is looked up in the horizontal dictionary,
        // then the vertical one. Tiles found in neither stay in decayTileList. A new list is
        // returned on each call, so the list sent by the previous run is left untouched.
        List<DecayData> _decayDataList = new List<DecayData>();

        for (int i = 0; i < mergeDataList.Count; i++) {
            MergeData mergeData = mergeDataList[i];

            if (mergeData.HasDecayTile) {
                // Removing by value and then stepping i back keeps the loop on the element that
                // slid into this slot. For example, removing index 2 of 5 moves the old index 3 to
                // index 2, and i-- followed by the loop's i++ visits it.
                mergeDataList.Remove(mergeData);
                i--;

                // Tiles of the removed merge are dropped from mergeDataDict, so they no longer map
                // to a merge that has left mergeDataList.
                for (int j = 0; j < mergeData.mergeList.Count; j++) {
                    Tile tile = mergeData.mergeTileList[j];
                    mergeDataDict.Remove(tile);
                }

                // The merge's decay tiles are taken out of the shared decay list, so the second
                // loop does not build another DecayData for the same tiles.
                this.RemoveContainsTiles(mergeData.decayTileList, ref decayTileList);

                DecayData decayData = new DecayData(mergeData);
                _decayDataList.Add(decayData);

                // Its tiles leave matchTileList, so they are neither splashed around nor reported
                // as plain match tiles.
                this.RemoveContainsTiles(mergeData.mergeTileList, ref matchTileList);
            }
        }

        // When a decay tile is a key in both dictionaries, the horizontal match wins, so only the
        // horizontal DecayData is built from this tile.
        for (int i = 0; i < decayTileList.Count; i++) {
            Tile tile = decayTileList[i];

            if (horizontalMatchDataDict.ContainsKey(tile)) {
                MatchData matchData = horizontalMatchDataDict[tile];
                DecayData decayData = new DecayData(matchData);
                _decayDataList.Add(decayData);

                this.RemoveContainsTiles(matchData.matchTileList, ref matchTileList);
                // count is how many tiles left decayTileList, and i is pulled back by that many.
                // For example, at i = 3 with one tile removed, i becomes 2 and the loop increment
                // brings it back to 3.
                int count = this.RemoveContainsTiles(matchData.decayTileList, ref decayTileList);
                i = i - count;
            }
            else if (verticalMatchDataDict.ContainsKey(tile)) {
                // This lookup runs only when the tile has no horizontal entry.
                MatchData matchData = verticalMatchDataDict[tile];
                DecayData decayData = new DecayData(matchData);
                _decayDataList.Add(decayData);

                RemoveContainsTiles(matchData.matchTileList, ref matchTileList);
                int count = this.RemoveContainsTiles(matchData.decayTileList, ref decayTileList);
                i = i - count;
            }
        }

        return _decayDataList;
    }


    /// <summary>
    /// Turns every match of six or more tiles into a Linear6 merge, as long as ContainsHashSet does
    /// not report it overlapping tiles already claimed. Claiming its tiles here keeps the smaller
    /// shapes, built later, from reusing them. This builder runs first.
    /// </summary>
    private void CreateLinear6MergeData(ref List<MergeData> mergeDataList, ref Dictionary<Tile, MergeData> mergeDataDict, List<MatchData> hMatchDataList, List<MatchData> vMatchDataList, ref HashSet<Tile> mergeTileHashSet)
    {
        List<MatchData>[] matchDataLists = new List<MatchData>[2];

        // If gravity has any x component, horizontal matches are tried before vertical ones;
        // otherwise vertical ones come first. Since each accepted match claims its tiles, this
        // order decides which of two crossing lines wins.
        if (Mathf.Abs(GravityManager.gravity.x) > 0f)
        {
            matchDataLists[0] = hMatchDataList;
            matchDataLists[1] = vMatchDataList;
        }
        else
        {
            matchDataLists[0] = vMatchDataList;
            matchDataLists[1] = hMatchDataList;
        }

        for (int h = 0; h < matchDataLists.Length; h++)
        {
            List<MatchData> list = matchDataLists[h];
            for (int i = 0; i < list.Count; i++)
            {
                MatchData matchData = list[i];

                // Lines of seven or more pass this test as well, and all of them become Linear6.
                if (matchData.matchTileList.Count >= 6) 
                {
                    // Tested before claiming, so a match overlapping an earlier merge is skipped
                    // here and left for the builders that run later.
                    if (!matchData.ContainsHashSet(mergeTileHashSet))
                    {
                        // 합쳐져서 터질 블럭은 홀딩
                        matchData.AddMatchTilesToMergeTileHashSet(mergeTileHashSet);

                        MergeData mergeData = new MergeData();
                        mergeData.Add(matchData, ref mergeDataDict);
                        mergeData.type = MergeData.Type.Linear6;
                        mergeDataList.Add(mergeData);
                    }
                }
            }
        }
    }

    // matchData를 merge Data에 담는 코드. 십자 5점 match됨 (7 스킬)
    private void CreateCross7MergeData(ref List<MergeData> mergeDataList, ref Dictionary<Tile, MergeData> mergeDataDict, List<MatchData> hMatchDataList, Dictionary<Tile, MatchData> hMatchDataDict, List<MatchData> vMatchDataList, Dictionary<Tile, MatchData> vMatchDataDict, ref HashSet<Tile> mergeTileHashSet)
    {
        // The lists and dictionaries are paired crosswise: when lists[0] holds horizontal matches,
        // dicts[0] holds the vertical ones, so each match is looked up in the perpendicular
        // direction.
        List<MatchData>[] matchDataLists = new List<MatchData>[2];
        Dictionary<Tile, MatchData>[] matchDataDicts = new Dictionary<Tile, MatchData>[2];

        if (Mathf.Abs(GravityManager.gravity.x) > 0f)
        {
            matchDataLists[0] = hMatchDataList;
            matchDataLists[1] = vMatchDataList;
            matchDataDicts[0] = vMatchDataDict;
            matchDataDicts[1] = hMatchDataDict;
        }
        else
        {
            matchDataLists[0] = vMatchDataList;
            matchDataLists[1] = hMatchDataList;
            matchDataDicts[0] = hMatchDataDict;
            matchDataDicts[1] = vMatchDataDict;
        }

        for (int h = 0; h < matchDataLists.Length; h++)
        {
            List<MatchData> list = matchDataLists[h];
            Dictionary<Tile, MatchData> dict = matchDataDicts[h];
            for (int i = 0; i < list.Count; i++)
            {
                MatchData matchData = list[i];
                // Exactly five tiles. Lines of six or more belong to CreateLinear6MergeData.
                if (matchData.matchTileList.Count == 5)
                {
                    if (!matchData.ContainsHashSet(mergeTileHashSet))
                    {
                        // Only the entry at index 2 of the five is looked up. For example, a
                        // horizontal five whose index-2 tile is also a key of the vertical
                        // dictionary forms a Cross7 with that vertical match. A line crossing any
                        // other entry is left for the later builders.
                        Tile key = matchData.matchTileList[2];
                        if (dict.ContainsKey(key))
                        {
                            MatchData matchData2 = dict[key];
                            // Both matches must be free. The perpendicular one may be of any
                            // length. Both are claimed together, so neither can join another
                            // merge.
                            if (!matchData2.ContainsHashSet(mergeTileHashSet))
                            {
                                // 합쳐져서 터질 블럭은 홀딩
                                matchData.AddMatchTilesToMergeTileHashSet(mergeTileHashSet);
                                matchData2.AddMatchTilesToMergeTileHashSet(mergeTileHashSet);

                                MergeData mergeData = new MergeData();
                                mergeData.Add(matchData, ref mergeDataDict);
                                mergeData.Add(matchData2, ref mergeDataDict);
                                mergeData.type = MergeData.Type.Cross7;
                                mergeDataList.Add(mergeData);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns five-lines still unclaimed after CreateCross7MergeData into Linear5 merges. Because it
    /// runs after Cross7, a five-line with a line through its middle entry becomes Cross7 instead.
    /// </summary>
    private void CreateLinear5MergeData(ref List<MergeData> mergeDataList, ref Dictionary<Tile, MergeData> mergeDataDict, List<MatchData> hMatchDataList, List<MatchData> vMatchDataList, ref HashSet<Tile> mergeTileHashSet)
    {
        List<MatchData>[] matchDataLists = new List<MatchData>[2];

        if (Mathf.Abs(GravityManager.gravity.x) > 0f)
        {
            matchDataLists[0] = hMatchDataList;
            matchDataLists[1] = vMatchDataList;
        }
        else
        {
            matchDataLists[0] = vMatchDataList;
            matchDataLists[1] = hMatchDataList;
        }

        for (int h = 0; h < matchDataLists.Length; h++)
        {
            List<MatchData> list = matchDataLists[h];
            for (int i = 0; i < list.Count; i++)
            {
                MatchData matchData = list[i];
                
                if (matchData.matchTileList.Count == 5)
                {
                    // A five-line that is still free here had no perpendicular line through its
                    // index-2 tile, or that line was already claimed.
                    if (!matchData.ContainsHashSet(mergeTileHashSet))
                    {
                        matchData.AddMatchTilesToMergeTileHashSet(mergeTileHashSet);

                        MergeData mergeData = new MergeData();
                        mergeData.Add(matchData, ref mergeDataDict);
                        mergeData.type = MergeData.Type.Linear5;
                        mergeDataList.Add(mergeData);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pairs a 3- or 4-long match with a perpendicular 3- or 4-long match that shares any of its
    /// tiles, making a Cross5 merge. It runs after the five-line builders, so longer lines never
    /// form a Cross5. It runs before CreateLinear4MergeData, so a four-line crossing a short line
    /// becomes a cross, not a straight four.
    /// </summary>
    private void CreateCross5MergeData(ref List<MergeData> mergeDataList, ref Dictionary<Tile, MergeData> mergeDataDict, List<MatchData> hMatchDataList, Dictionary<Tile, MatchData> hMatchDataDict, List<MatchData> vMatchDataList, Dictionary<Tile, MatchData> vMatchDataDict, ref HashSet<Tile> mergeTileHashSet)
    {
        List<MatchData>[] matchDataLists = new List<MatchData>[2];
        Dictionary<Tile, MatchData>[] matchDataDicts = new Dictionary<Tile, MatchData>[2];

        if (Mathf.Abs(GravityManager.gravity.x) > 0f)
        {
            matchDataLists[0] = hMatchDataList;
            matchDataLists[1] = vMatchDataList;
            matchDataDicts[0] = vMatchDataDict;
            matchDataDicts[1] = hMatchDataDict;
        }
        else
        {
            matchDataLists[0] = vMatchDataList;
            matchDataLists[1] = hMatchDataList;
            matchDataDicts[0] = hMatchDataDict;
            matchDataDicts[1] = vMatchDataDict;
        }

        for (int h = 0; h < matchDataLists.Length; h++)
        {
            List<MatchData> list = matchDataLists[h];
            Dictionary<Tile, MatchData> dict = matchDataDicts[h];
            for (int i = 0; i < list.Count; i++)
            {
                MatchData matchData = list[i];
                // Only lengths 3 and 4; five-lines were handled by the builders before this one.
                if (matchData.matchTileList.Count == 3 || matchData.matchTileList.Count == 4)
                {
                    if (!matchData.ContainsHashSet(mergeTileHashSet))
                    {
                        // Tiles are tried in list order and the first qualifying crossing wins.
                        // The break is needed because this match was checked against the claimed
                        // set before the loop; without it, a second crossing line could form
                        // another Cross5 with the same tiles.
                        for (int j = 0; j < matchData.matchTileList.Count; j++)
                        {
                            Tile matchTile = matchData.matchTileList[j];
                            if (dict.ContainsKey(matchTile))
                            {
                                MatchData matchData2 = dict[matchTile];
                                // The crossing line must also be 3 or 4 long, so a longer
                                // perpendicular line through this tile gives no Cross5.
                                if (matchData2.matchTileList.Count == 3 || matchData2.matchTileList.Count == 4)
                                {
                                    if (!matchData2.ContainsHashSet(mergeTileHashSet))
                                    {
                                        // 합쳐져서 터질 블럭은 홀딩
                                        matchData.AddMatchTilesToMergeTileHashSet(mergeTileHashSet);
                                        matchData2.AddMatchTilesToMergeTileHashSet(mergeTileHashSet);

                                        MergeData mergeData = new MergeData();
                                        mergeData.Add(matchData, ref mergeDataDict);
                                        mergeData.Add(matchData2, ref mergeDataDict);
                                        mergeData.type = MergeData.Type.Cross5;
                                        mergeDataList.Add(mergeData);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns straight four-lines still unclaimed after the cross builders into Linear4 merges.
    /// </summary>
    private void CreateLinear4MergeData(ref List<MergeData> mergeDataList, ref Dictionary<Tile, MergeData> mergeDataDict, List<MatchData> hMatchDataList, List<MatchData> vMatchDataList, ref HashSet<Tile> mergeTileHashSet)
    {
        List<MatchData>[] matchDataLists = new List<MatchData>[2];

        if (Mathf.Abs(GravityManager.gravity.x) > 0f)
        {
            matchDataLists[0] = hMatchDataList;
            matchDataLists[1] = vMatchDataList;
        }
        else
        {
            matchDataLists[0] = vMatchDataList;
            matchDataLists[1] = hMatchDataList;
        }

        for (int h = 0; h < matchDataLists.Length; h++)
        {
            List<MatchData> list = matchDataLists[h];
            for (int i = 0; i < list.Count; i++)
            {
                MatchData matchData = list[i];

                // A four-line that is still free here crossed no perpendicular 3- or 4-line that
                // was still free when CreateCross5MergeData looked at it.
                if (matchData.matchTileList.Count == 4)
                {
                    if (!matchData.ContainsHashSet(mergeTileHashSet))
                    {
                        matchData.AddMatchTilesToMergeTileHashSet(mergeTileHashSet);

                        MergeData mergeData = new MergeData();
                        mergeData.Add(matchData, ref mergeDataDict);
                        mergeData.type = MergeData.Type.Linear4;
                        mergeDataList.Add(mergeData);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes every remaining free match, with no length test, and makes each a Linear3 merge. The
    /// scanners only record runs of three or more, and this builder runs last, after the square
    /// builder, so any line that no larger shape claimed ends up here.
    /// </summary>
    private void CreateLinear3MergeData(ref List<MergeData> mergeDataList, ref Dictionary<Tile, MergeData> mergeDataDict, List<MatchData> hMatchDataList, List<MatchData> vMatchDataList, ref HashSet<Tile> mergeTileHashSet)
    {
        List<MatchData>[] matchDataLists = new List<MatchData>[2];

        if (Mathf.Abs(GravityManager.gravity.x) > 0f)
        {
            matchDataLists[0] = hMatchDataList;
            matchDataLists[1] = vMatchDataList;
        }
        else
        {
            matchDataLists[0] = vMatchDataList;
            matchDataLists[1] = hMatchDataList;
        }

        for (int h = 0; h < matchDataLists.Length; h++)
        {
            List<MatchData> list = matchDataLists[h];
            for (int i = 0; i < list.Count; i++)
            {
                MatchData matchData = list[i];
                if (!matchData.ContainsHashSet(mergeTileHashSet))
                {
                    matchData.AddMatchTilesToMergeTileHashSet(mergeTileHashSet);

                    MergeData mergeData = new MergeData();
                    mergeData.Add(matchData, ref mergeDataDict);
                    mergeData.type = MergeData.Type.Linear3;
                    mergeDataList.Add(mergeData);
                }
            }
        }
    }

    /// <summary>
    /// Finds 2x2 same-colour blocks directly on the board, not from the line scans, and makes each
    /// one a Square merge. It runs after the line and cross builders, so a square can only use
    /// tiles they left free. Unlike the other builders, it also appends its four tiles to
    /// matchTileList, since a square that lies on no three-line was never added by CreateMatchList.
    /// </summary>
    private void CreateSquareMergeData(Dictionary<Vector2, Tile> tileDict, ref List<MergeData> mergeDataList, ref Dictionary<Tile, MergeData> mergeDataDict, ref List<Tile> splashTileList, ref List<Tile> matchTileList, ref HashSet<Tile> mergeTileHashSet)
    {
        Vector2 coords = Vector2.zero;
        HashSet<Tile> sameColorTileHashSet = new HashSet<Tile>();
        // Both loops stop one short of MAX_COLS and MAX_ROWS, and each cell is grouped with its
        // static top, top-right and right neighbours. The tileDict indexer throws if a coordinate
        // inside that range is absent.
        for (int col = 0; col < MAX_COLS - 1; col++)
        {
            for (int row =0; row < MAX_ROWS - 1; row++)
            {
                coords.x = col;
                coords.y = row;
                Tile tile = tileDict[coords];
                Tile topTile = tile.staticTopTile;
                Tile topRightTile = tile.staticTopRightTile;
                Tile rightTile = tile.staticRightTile;

                if (tile != null && topTile != null && topRightTile != null && rightTile != null)
                {
                    // A square touching an earlier square or a claimed tile is skipped, so in a
                    // 2x3 block of one colour only the first square found is made.
                    // mergeDataDict.Add below throws on a key that is already present, so the
                    // first test also keeps it from seeing a tile of an earlier square again.
                    if (sameColorTileHashSet.Contains(tile) || sameColorTileHashSet.Contains(rightTile) || sameColorTileHashSet.Contains(topTile) || sameColorTileHashSet.Contains(topRightTile)) continue;
                    if (mergeTileHashSet.Contains(tile) || mergeTileHashSet.Contains(rightTile) || mergeTileHashSet.Contains(topTile) || mergeTileHashSet.Contains(topRightTile)) continue;

                    Block block = tile.Block;
                    Block block2 = topTile.Block;
                    Block block3 = topRightTile.Block;
                    Block block4 = rightTile.Block;

                    // All four blocks must exist, be IsMatchable and share one colour. Colour -1
                    // is excluded explicitly, so four tiles that all report -1 never form a
                    // square.
                    if (block != null && block2 != null && block3 != null && block4 != null && block.IsMatchable && block2.IsMatchable && block3.IsMatchable && block4.IsMatchable && block.Color != -1 && block.Color == block2.Color && block2.Color == block3.Color && block3.Color == block4.Color)
                    {
                        sameColorTileHashSet.Add(tile);
                        sameColorTileHashSet.Add(topTile);
                        sameColorTileHashSet.Add(topRightTile);
                        sameColorTileHashSet.Add(rightTile);

                        // new merge data
                        MergeData mergeData = new MergeData();
                        mergeData.color = block.Color;
                        mergeData.mergeTargetTile = tile;
                        mergeData.mergeTileList.Add(tile);
                        mergeData.mergeTileList.Add(topTile);
                        mergeData.mergeTileList.Add(topRightTile);
                        mergeData.mergeTileList.Add(rightTile);
                        mergeData.SetMergeTargetTile();
                        mergeData.type = MergeData.Type.Square;
                        mergeDataDict.Add(tile, mergeData);
                        mergeDataDict.Add(topTile, mergeData);
                        mergeDataDict.Add(topRightTile, mergeData);
                        mergeDataDict.Add(rightTile, mergeData);
                        mergeDataList.Add(mergeData);

                        // Claiming the four tiles here means that CreateLinear3MergeData, which
                        // runs next, skips any line that overlaps this square.
                        mergeTileHashSet.Add(tile);
                        mergeTileHashSet.Add(topTile);
                        mergeTileHashSet.Add(topRightTile);
                        mergeTileHashSet.Add(rightTile);

                        // add normal match list
                        AddMatchList(tile, ref matchTileList);
                        AddMatchList(topTile, ref matchTileList);
                        AddMatchList(topRightTile, ref matchTileList);
                        AddMatchList(rightTile, ref matchTileList);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds one merge for each crossing of a horizontal match with a vertical match. For each
    /// tile of a horizontal match that is a key of the vertical dictionary and not yet a key of
    /// mergeDataDict, a new merge takes both matches, MergeMore may extend it, and its tiles are
    /// claimed. The merge is added to mergeDataList before it is filled, so the list holds the
    /// object that Add and MergeMore then change.
    /// </summary>
    private void MergeCrossMatchWithMatchData(ref List<MergeData> mergeDataList, ref Dictionary<Tile, MergeData> mergeDataDict, List<MatchData> horizontalMatchDataList, Dictionary<Tile, MatchData> verticalMatchDataDict, ref HashSet<Tile> mergeTileHashSet)
    {
        for (int i = 0; i < horizontalMatchDataList.Count; i++)
        {
            // Logs on every outer and inner pass, so the log volume grows with the number of match
            // tiles.
            FileLog.Log("MatchMaker : MergeCrossMatch 1");
            MatchData matchData = horizontalMatchDataList[i];

            for (int j = 0; j < matchData.matchTileList.Count; j++)
            {
                FileLog.Log("MatchMaker : MargeCrossMatch 2");
                Tile tile = matchData.matchTileList[j];
                if (verticalMatchDataDict.ContainsKey(tile))
                {
                    // 가로 세로 docay 합치는 코드
                    MatchData vMatchData = verticalMatchDataDict[tile];
                    if (!mergeDataDict.ContainsKey(tile))
                    {
                        MergeData mergeData = new MergeData();

                        mergeDataList.Add(mergeData);
                        mergeData.Add(matchData, ref mergeDataDict);
                        mergeData.Add(vMatchData, ref mergeDataDict);
                        mergeData.MergeMore(ref mergeDataDict, horizontalMatchDataDict, verticalMatchDataDict);

                        // match된 mergeDataBlock를 mergeTileHashSet에 저장해줌.
                        for (int i2 = 0; i2 < mergeData.mergeTileList.Count; i2++)
                        {
                            if (!mergeTileHashSet.Contains(mergeData.mergeTileList[i2]))
                            {
                                mergeTileHashSet.Add(mergeData.mergeTileList[i2]);
                            }
                        }
                    }
                }
            }
        }
    }


    // 새로 merge 되지 않은 가로, 세로 tile들에 대한 merge하는 코드. (swap매칭)
    private void MergeLinearMatch(ref List<MergeData> mergeDataList, ref Dictionary<Tile, MergeData> mergeDataDict, List<MatchData> matchDataList, ref HashSet<Tile> mergeTileHashSet)
    {
        // Only lines of four or more are considered. A line sharing any tile with a merge in
        // mergeDataDict is left as it is; otherwise it becomes a new merge and its tiles are
        // claimed.
        for (int i = 0; i< matchDataList.Count; i++)
        {
            FileLog.Log("MatchMaker : MergeLinearMatch 1");
            MatchData matchData = matchDataList[i];

            if(matchData.matchTileList.Count >= 4)
            {
                MergeData mergeData = null;

                for (int j = 0; j < matchData.matchTileList.Count; j++)
                {
                    FileLog.Log("MatchMaker : MergeLinearMatch 2");
                    Tile tile = matchData.matchTileList[j];
                    if (mergeDataDict.ContainsKey(tile))
                    {
                        mergeData = mergeDataDict[tile];
                        break;
                    }
                }

                // A new merge is made only when no tile of the line was found in mergeDataDict. A
                // merge that is found is not changed.
                if (mergeData == null)
                {
                    mergeData = new MergeData();

                    mergeDataList.Add(mergeData);
                    mergeData.Add(matchData, ref mergeDataDict);

                    // match된 mergeDataBlock를 mergeTileHashSet에 저장해줌.
                    for (int j = 0; j < mergeData.mergeTileList.Count; j++)
                    {
                        if (!mergeTileHashSet.Contains(mergeData.mergeTileList[j]))
                        {
                            mergeTileHashSet.Add(mergeData.mergeTileList[j]);
                        }
                    }
                }
            }
        }
    }

    // 가로와 세로에 담겨있는 타일들을 해쉬셋에 담아주는 코드. 레인저랑 십자박격 레이저를 구별하기 위해사용된다.
    private void CretaeCrossTileHashSet(Dictionary<Tile, MatchData> horizontalMatchDataDict, Dictionary<Tile, MatchData> verticalMatchDataDict, ref HashSet<Tile> crossTileHashSet)
    {
        // Compares every horizontal key with every vertical key, so the cost is the product of the
        // two dictionary sizes. A tile goes into crossTileHashSet only when it is a key of both,
        // that is, where a horizontal and a vertical match cross.
        foreach (Tile hTile in horizontalMatchDataDict.Keys)
        {
            foreach (Tile vTile in verticalMatchDataDict.Keys)
            {
                if (hTile == vTile) 
                {
                    crossTileHashSet.Add(hTile);
                }
            }
        }
    }

    // matchList를 생성해주는 코드.
    private void CreateMatchList(ref List<Tile> matchTileList, ref List<Tile> splashTileList, ref List<Tile> decayTileList)
    {
        // Rebuilds the match and splash lists from scratch but only appends to decayTileList,
        // which CheckMatch cleared earlier. Each dictionary key is routed by its match. If the
        // match has a decay block, only the match's decayTile is recorded; otherwise the key tile
        // itself goes into matchTileList.
        matchTileList.Clear();
        splashTileList.Clear();

        foreach (Tile hTile in this.horizontalMatchDataDict.Keys)
        {
            MatchData matchData = horizontalMatchDataDict[hTile];
            if (matchData.HasDecayBlock)
            {
                if (!decayTileList.Contains(matchData.decayTile))
                {
                    decayTileList.Add(matchData.decayTile);
                }
            }
            else 
            {
                // The Contains test prevents duplicates, since a tile where two lines cross is a
                // key in both dictionaries. Each test is a linear scan of the list.
                if (!matchTileList.Contains(hTile))
                {
                    matchTileList.Add(hTile);
                }
            }
            
        }

        foreach (Tile vTile in this.verticalMatchDataDict.Keys)
        {
            MatchData matchData = verticalMatchDataDict[vTile];
            if (matchData.HasDecayBlock)
            {
                if (!decayTileList.Contains(matchData.decayTile))
                {
                    decayTileList.Add(matchData.decayTile);
                }
            }
            else 
            {
                if (!matchTileList.Contains(vTile))
                {
                    matchTileList.Add(vTile);
                }
            }
        }
    }

    // 주위에 폭발시켜야 할 타일들을 splashTileList에 담아주는 코드.
    private void AddSplashTile(List<Tile> matchTileList, ref List<Tile> splashTileList, Tile tile)
    {
        // Adds the tile only if it is in neither list, so a tile is never both a match tile and a
        // splash tile through this path.
        if (!splashTileList.Contains(tile) && !matchTileList.Contains(tile))
        {
            splashTileList.Add(tile);
        }
    }

    // Tile의 field값을 통과시켜서 가로로 match될 수 있는 Tile을 체크해주는 코드.
    public static void CheckMatchHorizontal(Dictionary<Vector2, Tile> tileDict, ref List<MatchData> horizontalMatchDataList, ref Dictionary<Tile, MatchData> horizontalMatchDataDict)
    {
        Tile prevTile = null;
        Tile iTile = null;

        bool prevTileMatchable = true;
        bool iTileMatchable = true;

        // Scans each row left to right while keeping a run. prevTile and prevCoords stay on the
        // run's first tile while equal colours follow, and count holds the run's length. A run of
        // three or more is recorded from prevCoords when it breaks or reaches the last column.
        // Example with MAX_COLS 4 and colours 2,1,1,1: column 1 breaks the run and a new one
        // starts there, columns 2 and 3 raise count to 3, and the last column records three tiles
        // from (1, row).
        for (int row = 0; row < MAX_ROWS; row++)
        {
            Vector2 prevCoords = new Vector2(0, row);
            int count = 1;

            if (tileDict.ContainsKey(prevCoords))
            {
                prevTile = tileDict[prevCoords];
                prevTileMatchable = prevTile.IsMatchable;
            }

            for (int col = 1; col < MAX_COLS; col++)
            {
                // 인접한 두 타일을 비교함. 
                Vector2 iTileCoords = new Vector2(col, row);
                // An absent cell is skipped without ending the run, so count carries on past it.
                if (tileDict.ContainsKey(iTileCoords))
                {
                    iTile = tileDict[iTileCoords];
                    iTileMatchable = iTile.IsMatchable;
                }
                else{
                    continue;
                }

                int prevTileColor = prevTile.Color;
                int iTileColor = iTile.Color;

                // A run cannot start on a colourless (-1) or unmatchable tile. The run's start
                // simply moves to the current tile, and count is not changed.
                if (prevTileColor == -1 || !prevTileMatchable)
                {
                    prevTile = iTile;
                    prevCoords = iTileCoords;
                    
                    prevTileMatchable = iTileMatchable;
                }
                // 인접한 두 타일의 색이 같다면
                else if (prevTileColor == iTileColor && iTileMatchable)
                {
                    // Only iTile's matchability is tested here, because prevTile's was tested in
                    // the branch above. prevTile is not advanced, so each tile is compared with
                    // the run's first tile.
                    count++;

                    // 보드판의 반대편까지 타일이 같았다면 add한다.
                    if (col == MAX_COLS - 1)
                    {
                        // Without this end-of-row test, a run reaching the last column would never
                        // be recorded, because the else branch fires only when a run breaks.
                        if (count >= 3)
                        {
                            MatchData matchData = CreateHorizontalMatchData(tileDict, prevCoords, count);
                            matchData.AddThisToList(ref horizontalMatchDataList);
                            matchData.AddThisToDict(ref horizontalMatchDataDict);
                        }
                    }
                }
                // 연속한 타일이 끊길 때마다, 그리고 연속한 타일이 3개 이상이라면 add.
                else
                {
                    // The finished run is recorded before a new one starts at iTile. For example,
                    // colours 1,1,1,2 record three tiles from (0, row) at column 3, and a new run
                    // then starts at column 3.
                    if(count >= 3)
                    {
                        MatchData matchData = CreateHorizontalMatchData(tileDict, prevCoords, count);
                        matchData.AddThisToList(ref horizontalMatchDataList);
                        matchData.AddThisToDict(ref horizontalMatchDataDict);
                    }

                    prevTile = iTile;
                    prevCoords = iTileCoords;

                    prevTileMatchable = iTileMatchable;
                    
                    count = 1;
                }
            }
        }
    }
    // Tile의 field값을 통과시켜서 세로로 match될 수 있는 Tile을 체크해주는 코드.
    public static void CheckMatchVertical(Dictionary<Vector2, Tile> tileDict, ref List<MatchData> verticalMatchDataList, ref Dictionary<Tile, MatchData> verticalMatchDataDict)
    {
        Tile prevTile = null;
        Tile iTile = null;
        bool prevTileMatchable = true;
        bool iTileMatchable = true;

        // Same algorithm as CheckMatchHorizontal with the axes swapped. Each column is walked in
        // increasing row order, and each run is recorded from its lowest row.
        for (int col = 0; col < MAX_COLS; col++)
        {
            Vector2 prevCoords = new Vector2(col, 0);
            int count = 1;

            if (tileDict.ContainsKey(prevCoords))
            {
                prevTile = tileDict[prevCoords];
                prevTileMatchable = prevTile.IsMatchable;
            }

            for (int row = 1; row < MAX_ROWS; row++)
            {
                // 인접한 두 타일을 비교함.
                Vector2 iTileCoords = new Vector2(col, row);
                if (tileDict.ContainsKey(iTileCoords))
                {
                    iTile = tileDict[iTileCoords];
                    iTileMatchable = iTile.IsMatchable;
                }
                else
                {
                    continue;
                }

                int prevTileColor = prevTile.Color;
                int iTileColor = iTile.Color;

                if (prevTileColor == -1 || !prevTileMatchable)
                {
                    prevTile = iTile;
                    prevCoords = iTileCoords;

                    prevTileMatchable = iTileMatchable;
                }
                // 인접한 두 타일의 색이 같다면
                else if (prevTileColor == iTileColor && iTileMatchable)
                {
                    count++;

                    // 보드판의 반대편까지 타일이 같았다면 add한다.
                    if (row == MAX_ROWS - 1)
                    {
                        // The end-of-column counterpart of the last-column test in the horizontal
                        // scan.
                        if (count >= 3)
                        {
                            MatchData matchData = CreateVerticalMatchData(tileDict, prevCoords, count);
                            matchData.AddThisToList(ref verticalMatchDataList);
                            matchData.AddThisToDict(ref verticalMatchDataDict);
                        }
                    }
                }
                // 연속한 타일이 끊길 때마다, 그리고 연속한 타일이 3개 이상이라면 add.
                else
                {
                    if (count >= 3)
                    {
                        MatchData matchData = CreateVerticalMatchData(tileDict, prevCoords, count);
                        matchData.AddThisToList(ref verticalMatchDataList);
                        matchData.AddThisToDict(ref verticalMatchDataDict);
                    }

                    prevTile = iTile;
                    prevCoords = iTileCoords;

                    prevTileMatchable = iTileMatchable;
                    
                    count = 1;
                }

            }
        }
    }
    private void AddMatchList(Tile tile, ref List<Tile> matchTileList)
    {
        // Keeps matchTileList free of duplicates. This is needed because a square's tile may
        // already be in the list from a line that no builder had claimed yet.
        if (!matchTileList.Contains(tile))
        {
            matchTileList.Add(tile);
        }
    }
    private void AddSplashList(Tile tile, List<Tile> matchTileList, ref List<Tile> splashTileList)
    {
        // The tile itself is removed first, since it is being matched. Each of its four static
        // neighbours (top, right, bottom, left) is then added unless it is already splashed or
        // matched. For example, for the middle tile of a horizontal three-line, the left and right
        // neighbours are match tiles and are skipped, so only the top and bottom cells are added.
        if (splashTileList.Contains(tile))
        {
            splashTileList.Remove(tile);
        }

        if (!splashTileList.Contains(tile.staticTopTile) && !matchTileList.Contains(tile.staticTopTile))
        {
            splashTileList.Add(tile.staticTopTile);
        }
        if (!splashTileList.Contains(tile.staticRightTile) && !matchTileList.Contains(tile.staticRightTile))
        {
            splashTileList.Add(tile.staticRightTile);
        }
        if (!splashTileList.Contains(tile.staticBottomTile) && !matchTileList.Contains(tile.staticBottomTile))
        {
            splashTileList.Add(tile.staticBottomTile);
        }
        if (!splashTileList.Contains(tile.staticLeftTile) && !matchTileList.Contains(tile.staticLeftTile))
        {
            splashTileList.Add(tile.staticLeftTile);
        }
    }

    // 수직방향 match set을 check해주는 코드.
    public static void CheckVertical(Dictionary<Vector2, Tile> tileDict, ref List<List<Tile>> ccList, ref List<List<Tile>> cpcList, ref List<Tile> sList, ref List<Tile> notSoloList, ref int count)
    {
        Tile prevTile = null;
        Tile iTile = null;
        bool prevTileMatchable = true;
        bool iTileMatchable = true;

        // For every cell, compares its tile with the tiles at row + 1 and row + 2. Each
        // same-coloured matchable pair becomes a two-tile list, and both kinds of pair go into
        // ccList here. Both tiles of a pair leave sList and join notSoloList. count ends up as the
        // largest number of pairs any single start tile produced, from 0 to 2, and is shared with
        // CheckHorizontal through ref.
        for (int col = 0; col < MAX_COLS; col++)
        {
            for (int row = 0; row < MAX_ROWS; row++)
            {
                Vector2 prevCoords = new Vector2(col, row);
                int tempCount = 0;
                
                if (tileDict.ContainsKey(prevCoords))
                {
                    prevTile = tileDict[prevCoords];
                    prevTileMatchable = prevTile.IsMatchable;

                    // 비매칭 타일은 제외
                    if (!prevTileMatchable)
                    {
                        continue;
                    }
                }

                Vector2 iTileCoords = new Vector2(col, row + 1);
                Vector2 i2TileCoords = new Vector2(col, row + 2);

                // 한줄 건너뛰어서 match할 수 있는지를 체크
                if (tileDict.ContainsKey(iTileCoords))
                {
                    iTile = tileDict[iTileCoords];
                    iTileMatchable = iTile.IsMatchable;

                    int prevTileColor = prevTile.Color;
                    int iTileColor = iTile.Color;

                    // The -1 test on prevTile means two colourless tiles never pair. iTile's
                    // colour has to equal prevTile's, so it cannot be -1 either.
                    if (prevTileColor != -1 && prevTileColor == iTileColor && iTileMatchable)
                    {
                        List<Tile> list = new List<Tile>();
                        list.Add(prevTile);
                        list.Add(iTile);

                        ccList.Add(list);

                        if (!notSoloList.Contains(prevTile))
                        {
                            notSoloList.Add(prevTile);
                        }

                        if (!notSoloList.Contains(iTile))
                        {
                            notSoloList.Add(iTile);
                        }

                        if (sList.Contains(prevTile))
                        {
                            sList.Remove(prevTile);
                        }

                        if (sList.Contains(iTile))
                        {
                            sList.Remove(iTile);
                        }

                        tempCount++;
                    }
                }

                if (tileDict.ContainsKey(i2TileCoords))
                {
                    iTile = tileDict[i2TileCoords];
                    iTileMatchable = iTile.IsMatchable;

                    int prevTileColor = prevTile.Color;
                    int iTileColor = iTile.Color;

                    if (prevTileColor != -1 && prevTileColor == iTileColor && iTileMatchable)
                    {
                        List<Tile> list = new List<Tile>();
                        list.Add(prevTile);
                        list.Add(iTile);

                        ccList.Add(list);

                        if (!notSoloList.Contains(prevTile))
                        {
                            notSoloList.Add(prevTile);
                        }

                        if (!notSoloList.Contains(iTile))
                        {
                            notSoloList.Add(iTile);
                        }

                        if (sList.Contains(prevTile))
                        {
                            sList.Remove(prevTile);
                        }

                        if (sList.Contains(iTile))
                        {
                            sList.Remove(iTile);
                        }

                        tempCount++;
                    }
                }

                // A running maximum, not a sum. A tile that pairs with both cells ahead gives 2,
                // and the value passed in from earlier scans is kept if it is larger.
                count = Mathf.Max(tempCount, count);

                // 매칭 가능하지 않은 타일은 solist에 넣지 않는다.
                if (tempCount == 0 && !sList.Contains(prevTile) && !notSoloList.Contains(prevTile))
                {
                    sList.Add(prevTile);
                }
            }
        }
    }

    // 수평방향 match set을 check해주는 코드. 한 칸 떨어진 쌍은 cpcList에 담는다.
    public static void CheckHorizontal(Dictionary<Vector2, Tile> tileDict, ref List<List<Tile>> ccList, ref List<List<Tile>> cpcList, ref List<Tile> sList, ref List<Tile> notSoloList, ref int count)
    {
        Tile prevTile = null;
        Tile iTile = null;
        bool prevTileMatchable = true;
        bool iTileMatchable = true;

        // Same as CheckVertical along rows, with one difference: pairs two columns apart go to
        // cpcList instead of ccList. GetMatchCandidateDataList joins both lists again, so the
        // split does not change which candidates are produced.
        for (int row = 0; row < MAX_ROWS; row++)
        {
            for (int col = 0; col < MAX_COLS; col++)
            {
                Vector2 prevCoords = new Vector2(col, row);
                int tempCount = 0;

                if (tileDict.ContainsKey(prevCoords))
                {
                    prevTile = tileDict[prevCoords];
                    prevTileMatchable = prevTile.IsMatchable;

                    // 비매칭 타일은 제외
                    if (!prevTileMatchable)
                    {
                        continue;
                    }
                }

                Vector2 iTileCoords = new Vector2(col + 1, row);
                Vector2 i2TileCoords = new Vector2(col + 2, row);

                if (tileDict.ContainsKey(iTileCoords))
                {
                    iTile = tileDict[iTileCoords];
                    iTileMatchable = iTile.IsMatchable;

                    int prevTileColor = prevTile.Color;
                    int iTileColor = iTile.Color;

                    if (prevTileColor != -1 && prevTileColor == iTileColor && iTileMatchable)
                    {
                        List<Tile> list = new List<Tile>();
                        list.Add(prevTile);
                        list.Add(iTile);

                        ccList.Add(list);

                        if (!notSoloList.Contains(prevTile))
                        {
                            notSoloList.Add(prevTile);
                        }

                        if (!notSoloList.Contains(iTile))
                        {
                            notSoloList.Add(iTile);
                        }

                        if (sList.Contains(prevTile))
                        {
                            sList.Remove(prevTile);
                        }

                        if (sList.Contains(iTile))
                        {
                            sList.Remove(iTile);
                        }

                        tempCount++;
                    }
                }

                if (tileDict.ContainsKey(i2TileCoords))
                {
                    iTile = tileDict[i2TileCoords];
                    iTileMatchable = iTile.IsMatchable;

                    int prevTileColor = prevTile.Color;
                    int iTileColor = iTile.Color;

                    if (prevTileColor != -1 && prevTileColor == iTileColor && iTileMatchable)
                    {
                        List<Tile> list = new List<Tile>();
                        list.Add(prevTile);
                        list.Add(iTile);

                        cpcList.Add(list);

                        if (!notSoloList.Contains(prevTile))
                        {
                            notSoloList.Add(prevTile);
                        }

                        if (!notSoloList.Contains(iTile))
                        {
                            notSoloList.Add(iTile);
                        }

                        if (sList.Contains(prevTile))
                        {
                            sList.Remove(prevTile);
                        }

                        if (sList.Contains(iTile))
                        {
                            sList.Remove(iTile);
                        }

                        tempCount++;
                    }
                }

                count = Mathf.Max(tempCount, count);

                // 매칭 가능하지 않은 타일은 solist에 넣지 않는다.
                if (tempCount == 0 && !sList.Contains(prevTile) && !notSoloList.Contains(prevTile))
                {
                    sList.Add(prevTile);
                }
            }
        }
    }

    // 수직방향 match 후보 타일들을 반환하는 코드.
    public static List<Tile> GetVerticalMatchCantidateTiles(List<Tile> tileList)
    {
        // Takes a two-tile pair from the scanners, orders it so that topTile has the larger y, and
        // returns four neighbouring tiles. For a pair with a gap cell, these are the cell below
        // the lower tile, the lower tile's left-top and top-right diagonals, and the cell above
        // the upper tile. For touching tiles, they are the two lower diagonals of the lower tile
        // and the two upper diagonals of the upper tile.
        Tile tile = tileList[0];
        Tile topTile = tileList[1];

        if (tile.coords.y > topTile.coords.y)
        {
            Tile swapTile = topTile;
            topTile = tile;
            tile = swapTile;
        }

        List<Tile> newTileList = new List<Tile>();


        float distance = Tile.GetDistanceWith(topTile, tile);

        // The result of Tile.GetDistanceWith picks the branch: 2 or more is the pair with a cell
        // between its tiles, anything less is the touching pair.
        if (distance >= 2)
        {
            // matchTemp에 들어가는 타일들의 순서는 상관이 없음.
            newTileList.Add(tile.staticBottomTile);        // bottom
            newTileList.Add(tile.staticLeftTopTile);       // left 
            newTileList.Add(tile.staticTopRightTile);      // right

            newTileList.Add(topTile.staticTopTile);        // top
        }
        else {
            newTileList.Add(tile.staticBottomLeftTile); // left
            newTileList.Add(tile.staticRightBottomTile); // right

            newTileList.Add(topTile.staticLeftTopTile);
            newTileList.Add(topTile.staticTopRightTile);
        }

        return newTileList;
    }

    public static List<Tile> GetHorizontalMatchCantidateTiles(List<Tile> tileList)
    {
        // The same as the vertical version, along x. rightTile ends up with the larger x. For a
        // pair with a gap cell, it returns the left neighbour, the first tile's top-right and
        // right-bottom diagonals, and the cell right of the second tile. For touching tiles, it
        // returns the outer diagonals at each end.
        Tile tile = tileList[0];
        Tile rightTile = tileList[1];

        if (tile.coords.x > rightTile.coords.x)
        {
            Tile swapTile = rightTile;
            rightTile = tile;
            tile = swapTile;
        }

        List<Tile> newTileList = new List<Tile>();


        float distance = Tile.GetDistanceWith(rightTile, tile);

        if (distance >= 2)
        {
            newTileList.Add(tile.staticLeftTile);        // left
            newTileList.Add(tile.staticTopRightTile);       // top right 
            newTileList.Add(tile.staticRightBottomTile);      // right bottom

            newTileList.Add(rightTile.staticRightTile);        // right
        }
        else {
            newTileList.Add(tile.staticLeftTopTile); // left top
            newTileList.Add(tile.staticBottomLeftTile); // bottom left

            newTileList.Add(rightTile.staticTopRightTile);
            newTileList.Add(rightTile.staticRightBottomTile);
        }

        return newTileList;
    }

    // 수평 수직방향에 대한 match 후보들을 match cadndidate에 추가해주는 코드.
    public static void GetVerticalMatchCantidateTiles(List<Tile> tileList, ref List<MatchCandidateData> matchCandidateDataList)
    {
        // Instead of returning tiles, this overload adds four MatchCandidateData entries per pair;
        // after the swap, bottomTile holds the larger y. For a gap pair, the first two entries
        // combine each tile and its outward neighbour with the other tile and the gap cell. The
        // other two combine the pair with a diagonal of the gap and the gap cell. For a touching
        // pair, each entry combines the pair with one end diagonal and the end cell beside it.
        Tile tile = tileList[0];
        Tile bottomTile = tileList[1];

        if (tile.coords.y > bottomTile.coords.y)
        {
            Tile swapTile = bottomTile;
            bottomTile = tile;
            tile = swapTile;
        }

        // Same branch rule as the tile-returning version above.
        float distance = Tile.GetDistanceWith(bottomTile, tile);

        // 동떨어진 블럭
        if (distance >= 2)
        {
            // add top, bottom
            matchCandidateDataList.Add(new MatchCandidateData(tile, tile.staticBottomTile, bottomTile, bottomTile.staticBottomTile));
            matchCandidateDataList.Add(new MatchCandidateData(bottomTile, bottomTile.staticTopTile, tile, tile.staticTopTile));

            matchCandidateDataList.Add(new MatchCandidateData(tile, bottomTile, tile.staticTopRightTile, tile.staticTopTile));
            matchCandidateDataList.Add(new MatchCandidateData(tile, bottomTile, tile.staticLeftTopTile, tile.staticTopTile));

        }
        else {
            matchCandidateDataList.Add(new MatchCandidateData(tile, bottomTile, tile.staticBottomLeftTile, tile.staticBottomTile));
            matchCandidateDataList.Add(new MatchCandidateData(tile, bottomTile, tile.staticRightBottomTile, tile.staticBottomTile));

            matchCandidateDataList.Add(new MatchCandidateData(tile, bottomTile, bottomTile.staticTopRightTile, bottomTile.staticTopTile));
            matchCandidateDataList.Add(new MatchCandidateData(tile, bottomTile, bottomTile.staticLeftTopTile, bottomTile.staticTopTile));
        }
    }
    /// <summary>
    /// Mirror of the vertical overload along x, with rightTile holding the larger x. For a gap
    /// pair, two entries combine each tile's outward neighbour with the gap cell, and two combine
    /// the first tile's top-right or right-bottom diagonal with the gap cell. For a touching pair,
    /// each entry combines one end diagonal with the end cell beside it.
    /// </summary>
    public static void GetHorizontalMatchCantidateTiles(List<Tile> tileList, ref List<MatchCandidateData> matchCandidateDataList)
    {
        Tile tile = tileList[0];
        Tile rightTile = tileList[1];

        if (tile.coords.x > rightTile.coords.x)
        {
            Tile swapTile = rightTile;
            rightTile = tile;
            tile = swapTile;
        }

        float distance = Tile.GetDistanceWith(rightTile, tile);

        if (distance >= 2)
        {
            // add left, right
            matchCandidateDataList.Add(new MatchCandidateData(tile, tile.staticLeftTile, rightTile, rightTile.staticLeftTile));
            matchCandidateDataList.Add(new MatchCandidateData(rightTile, rightTile.staticRightTile, tile, tile.staticRightTile));

            matchCandidateDataList.Add(new MatchCandidateData(tile, rightTile, tile.staticTopRightTile, tile.staticRightTile));
            matchCandidateDataList.Add(new MatchCandidateData(tile, rightTile, tile.staticRightBottomTile, tile.staticRightTile));
        }
        else {
            matchCandidateDataList.Add(new MatchCandidateData(tile, rightTile, tile.staticLeftTopTile, tile.staticLeftTile));
            matchCandidateDataList.Add(new MatchCandidateData(tile, rightTile, tile.staticBottomLeftTile, tile.staticLeftTile));

            matchCandidateDataList.Add(new MatchCandidateData(tile, rightTile, rightTile.staticTopRightTile, rightTile.staticRightTile));
            matchCandidateDataList.Add(new MatchCandidateData(tile, rightTile, rightTile.staticRightBottomTile, rightTile.staticRightTile));
        }
    }

    // 사각형에 대한 매칭 후보들을 match cadndidate에 추가해주는 코드.
    public static void GetSquareMatchCandidateTiles(Dictionary<Vector2, Tile> tileDict, ref List<MatchCandidateData> matchCandidateDataList)
    {
        Vector2 coords = Vector2.zero;
        // Unlike CreateSquareMergeData, this visits every cell, because each tile looks at
        // neighbours on all sides. It reads tileDict with the indexer, so every coordinate inside
        // the board has to be present or the lookup throws.
        for (int col = 0; col < MAX_COLS; col++)
        {
            for (int row = 0; row < MAX_ROWS; row++)
            {
                coords.x = col;
                coords.y = row;

                Tile tile = tileDict[coords];

                if (tile != null && tile.Block != null)
                {
                    // Eight checks per tile: for each of the four 2x2 quadrants around it, the
                    // three other cells of that quadrant are tried with each of the two straight
                    // neighbours outside that quadrant as the key tile. For example, the left,
                    // left-top and top quadrant is tried with the bottom and right neighbours as
                    // keys.
                    CheckSquareMatchCandidate(tile, tile.staticLeftTile, tile.staticLeftTopTile, tile.staticTopTile, tile.staticBottomTile, ref matchCandidateDataList);
                    CheckSquareMatchCandidate(tile, tile.staticLeftTile, tile.staticLeftTopTile, tile.staticTopTile, tile.staticRightTile, ref matchCandidateDataList);

                    CheckSquareMatchCandidate(tile, tile.staticTopTile, tile.staticTopRightTile, tile.staticRightTile, tile.staticLeftTile, ref matchCandidateDataList);
                    CheckSquareMatchCandidate(tile, tile.staticTopTile, tile.staticTopRightTile, tile.staticRightTile, tile.staticBottomTile, ref matchCandidateDataList);

                    CheckSquareMatchCandidate(tile, tile.staticRightTile, tile.staticRightBottomTile, tile.staticBottomTile, tile.staticLeftTile, ref matchCandidateDataList);
                    CheckSquareMatchCandidate(tile, tile.staticRightTile, tile.staticRightBottomTile, tile.staticBottomTile, tile.staticTopTile, ref matchCandidateDataList);

                    CheckSquareMatchCandidate(tile, tile.staticBottomTile, tile.staticBottomLeftTile, tile.staticLeftTile, tile.staticTopTile, ref matchCandidateDataList);
                    CheckSquareMatchCandidate(tile, tile.staticBottomTile, tile.staticBottomLeftTile, tile.staticLeftTile, tile.staticRightTile, ref matchCandidateDataList);
                }

            }
        }
    }

    // 사각형에 대한 match 후보들을 체크한다.
    public static void CheckSquareMatchCandidate(Tile targetTile, Tile aTile1, Tile aTile2, Tile aTile3, Tile keyTile, ref List<MatchCandidateData> matchCandidateDataList)
    {
        // The target block's colour is never compared; only it and the key block must not be
        // IsFixed. The three quadrant blocks and the key block must all be matchable and share one
        // colour other than -1. targetTile and its block are not null-tested here; the caller only
        // passes tiles that have a block.
        if (aTile1 != null && aTile2 != null && aTile3 != null && keyTile != null)
        {
            Block targetBlock = targetTile.Block;
            Block block1 = aTile1.Block;
            Block block2 = aTile2.Block;
            Block block3 = aTile3.Block;
            Block keyBlock = keyTile.Block;

            // 일반 블럭인 4 개의 블럭이 매칭될 때
            if (block1 != null && block2 != null && block3 != null && keyBlock != null)
            {
                if (block1.IsMatchable && block2.IsMatchable && block3.IsMatchable && keyBlock.IsMatchable && block1.Color != -1 && block1.Color == block2.Color && block2.Color == block3.Color && block3.Color == keyBlock.Color && !targetBlock.IsFixed && !keyBlock.IsFixed)
                {
                    MatchCandidateData matchCandidateData;
                    // Uses the five-argument constructor with the target tile last, unlike the
                    // four-argument entries made for line pairs.
                    matchCandidateData = new MatchCandidateData(aTile1, aTile2, aTile3, keyTile, targetTile);

                    matchCandidateDataList.Add(matchCandidateData);
                }
            }
        }
    }
    
    // bomb에 대한 터치블럭을 체크해주는 코드.
    private void CheckMatchDataHasSwitchTile(Tile touchTile, Tile switchTile, ref List<MergeData> mergeDataList)
    {
        // Returns at once unless both swap tiles are known. type is "h" when the two tiles differ
        // in x, otherwise "v" when they differ in y, and it stays empty when the coordinates are
        // equal. For example, touch (3,2) and switch (4,2) give a difference of (-1,0), so "h".
        // Each merge then checks the pair itself in that direction.
        if (touchTile == null || switchTile == null) return;

        string type = string.Empty;
        Vector2 tempDirection = touchTile.coords - switchTile.coords;
        if (Mathf.Abs(tempDirection.x) > 0f) type = "h";
        else if (Mathf.Abs(tempDirection.y) > 0f) type = "v";

        for (int i = 0; i < mergeDataList.Count; i++)
        {
            mergeDataList[i].CheckHasSwitchTile(touchTile, switchTile, type);
        }
    }

    // match된 timeList를 placeType과 같이 생성해준다.(Horizontal)
    private List<Tile> CreateHorizontalMatchTiles(Dictionary<Vector2, Tile> tileDict, Vector2 selectCoords, int matchCount)
    {
        // Collects matchCount tiles, starting at selectCoords and stepping +1 in x. Vector2 is a
        // struct passed by value, so the caller's coordinates do not move. The indexer throws if a
        // stepped coordinate is absent.
        List<Tile> baseTiles = new List<Tile>();

        for (int i = 0; i < matchCount; i++)
        {
            FileLog.Log("MatchMaker : CreateHorizontalMatchTiles");
            Tile tile = tileDict[selectCoords];
            baseTiles.Add(tile);

            selectCoords.x += 1;
        }

        return baseTiles;
    }
    // match된 timeList를 placeType과 같이 생성해준다.(Vertical)
    private List<Tile> CreateVerticalMatchTiles(Dictionary<Vector2, Tile> tileDict, Vector2 selectCoords, int matchCount)
    {
        // The same walk, stepping along +y.
        List<Tile> baseTiles = new List<Tile>();

        for (int i = 0; i < matchCount; i++)
        {
            FileLog.Log("MatchMaker : CreateVerticalMatchTiles");
            Tile tile = tileDict[selectCoords];
            baseTiles.Add(tile);

            selectCoords.y += 1;
        }

        return baseTiles;
    }

    // match Data 생성 코드. 가로로 match Data를 초기화 해줌.
    public static MatchData CreateHorizontalMatchData(Dictionary<Vector2, Tile> tileDict, Vector2 selectCoords, int matchCount)
    {
        // Builds the MatchData for a run found by CheckMatchHorizontal, where selectCoords is the
        // run's first cell and matchCount its length. For example, (1,4) with 3 adds the tiles at
        // (1,4), (2,4) and (3,4) through AddTile, in that order.
        MatchData matchData = new MatchData();

        for (int i = 0; i < matchCount; i++)
        {
            FileLog.Log("MatchMaker : CreateHorizontalMatchTiles");
            Tile tile = tileDict[selectCoords];
            matchData.AddTile(tile);

            selectCoords.x += 1;
        }

        return matchData;
    }
    // match Data 생성 코드. 세로로 match Data를 초기화 해줌.
    public static MatchData CreateVerticalMatchData(Dictionary<Vector2, Tile> tileDict, Vector2 selectCoords, int matchCount)
    {
        // Vertical counterpart: for example, (2,0) with 4 adds the tiles at (2,0), (2,1), (2,2)
        // and (2,3).
        MatchData matchData = new MatchData();

        for (int i = 0; i < matchCount; i++)
        {
            FileLog.Log("MatchMaker : CreateVerticalMatchTiles");
            Tile tile = tileDict[selectCoords];
            matchData.AddTile(tile);

            selectCoords.y += 1;
        }

        return matchData;
    }

    // match cadidate tile의 정보를 matchCandidateDataList에 담아주는 코드.
    public static void GetMatchCandidateDataList(Dictionary<Vector2, Tile> tileDict, ref List<MatchCandidateData> matchCandidateDataList, ref List<Tile> soloList, ref int count, ref int switchMatchCount)
    {
        // cc, cp에 대한 리스트
        List<List<Tile>> vCCList = new List<List<Tile>>();
        // CheckVertical runs first, then CheckHorizontal, with soloList, notSoloList and count
        // shared between them, so solo status and the pair maximum cover both axes. Square
        // candidates are added first, then four entries for each vertical pair, then four for each
        // horizontal pair, so the list is grouped by kind in that order.
        List<List<Tile>> vCPCList = new List<List<Tile>>();

        List<List<Tile>> hCCList = new List<List<Tile>>();
        List<List<Tile>> hCPCList = new List<List<Tile>>();

        // 솔로 타일 리스트
        List<Tile> notSoloList = new List<Tile>();

        // 수직 수평방향에 대해 CheckVertical, CheckHorizontal을 함으로 cc, cp에 대한 정보를 가져온다.
        CheckVertical(tileDict, ref vCCList, ref vCPCList, ref soloList, ref notSoloList, ref count);
        CheckHorizontal(tileDict, ref hCCList, ref hCPCList, ref soloList, ref notSoloList, ref count);

        List<List<Tile>> vcList = new List<List<Tile>>();
        vcList.AddRange(vCCList);
        vcList.AddRange(vCPCList);

        // 사각형 모양 match 후보 타일에 대해 체크한다.
        GetSquareMatchCandidateTiles(tileDict, ref matchCandidateDataList);

        // 2개 이상의 인접블럭들에 대해 MatchCandidate에 업데이트. 일단 나는 CC, CP, CCP, CPC모양. -> 다른 색의 블럭 3개 인접함
        for (int i = 0; i < vcList.Count; i++)
        {
            List<Tile> tileList = vcList[i];
            GetVerticalMatchCantidateTiles(tileList, ref matchCandidateDataList);
        }

        List<List<Tile>> hcList = new List<List<Tile>>();
        hcList.AddRange(hCCList);
        hcList.AddRange(hCPCList);

        // 2개 이상의 인접블럭들에 대해 MatchCandidate에 업데이트. 일단 나는 CC, CP, CCP, CPC모양. -> 다른 색의 블럭 3개 인접함
        for (int i = 0; i < hcList.Count; i++)
        {
            List<Tile> tileList = hcList[i];
            GetHorizontalMatchCantidateTiles(tileList, ref matchCandidateDataList);
        }

        // switchMatchCount is increased but never reset, so it adds to whatever value the caller
        // passed in; CheckMatch starts it at 0.
        for (int i = 0; i < matchCandidateDataList.Count; i++) {
            MatchCandidateData matchCandidateData = matchCandidateDataList[i];

            if (matchCandidateData.switchMatch) {
                switchMatchCount++;
            }
        }
    }

    #region 유틸함수
    private int RemoveContainsTiles(List<Tile> sourceTileList, ref List<Tile> targetTileList)
    {
        // Removes one occurrence of each source tile found in the target and returns how many were
        // removed. For example, source [A, B, C] and target [B, D, C] leave [D] and return 2.
        // CreateDecayDataList uses the count to pull its loop index back.
        int count = 0;
        for (int i = 0; i < sourceTileList.Count; i++) {
            Tile tile = sourceTileList[i];
            if (targetTileList.Contains(tile)) {
                targetTileList.Remove(tile);
                count++;
            }
        }

        return count;
    }
    #endregion

    #region 옵저버 함수

    // 매칭 검색 코루틴 실행
    private void StartCheckMatchCoroutine()
    {
        // Match_Start is sent on every request, even when a pending check is then replaced.
        // Stopping by name before starting means only the newest request survives. The coroutine
        // gets TileManager's own tileDict object, so the scan sees the board as it is when the
        // coroutine resumes.
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.MatchMaker_Match_Start);
        // Taking the name from a delegate keeps the string in step with the method's name. The
        // string forms of StopCoroutine and StartCoroutine are used as a pair, since Unity stops
        // by name only what was started by name.
        System.Func<IEnumerator, object> checkMatchCoroutine = CheckMatchCoroutine;
        StopCoroutine(checkMatchCoroutine.Method.Name);
        StartCoroutine(checkMatchCoroutine.Method.Name, SceneSingleton<TileManager>.Instance.tileDict);
    }

    // 매칭 검색 코루틴
    private IEnumerator CheckMatchCoroutine(object obj)
    {
        // Yields once, so CheckMatch runs on a later frame, and a StopCoroutine issued in between
        // cancels it.
        yield return null;

        // obj를 타일맵으로 캐스팅해서 CheckMatch 실행
        Dictionary<Vector2, Tile> tileDict = (Dictionary<Vector2, Tile>)obj;
        CheckMatch(tileDict);
    }

    // 새로운 Block이 추가될 경우 StartCheckMatchCoroutine 호출
    private void StartCheckMatchCoroutine(Notification notification)
    {
        // Adapter with the observer signature; the notification's contents are ignored.
        StartCheckMatchCoroutine();
    }

    // TileManager가 Act를 하여 폭발 블럭을 BlockContainer에 넣은 이후 호출
    private void On_BlockContainer_ExplosionBlock_Remain(Notification notification)
    {
        // Both userInfo keys must be present and of these types, or the lookups or casts throw.
        // The explosive block is appended to playingExplosiveBlockList, which every CheckMatch
        // reports together with its count.
        BlockContainer blockContainers = (BlockContainer)notification.userInfo["blockContainer"];
        ExplosiveBlock explosiveBlock = (ExplosiveBlock)notification.userInfo["explosiveBlock"];

        playingExplosiveBlockList.Add(explosiveBlock);
    }

    // BlockContainer에 Block이 Hit 되어 파괴되었을 때 호출
    private void On_BlockContainer_Hit_Block(Notification notification)
    {
        // Removes the hit tile from the current match list. Match_Finish is sent only when that
        // removal empties the list, so hits on tiles outside the list, or hits after it is already
        // empty, send nothing.
        Tile tile = (Tile)notification.userInfo["tile"];

        if (matchTileList.Contains(tile)) {
            matchTileList.Remove(tile);

            if (matchTileList.Count == 0) {
                SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.MatchMaker_Match_Finish);
            }
        }
    }
    
    // 아이템 사용을 끝냈을 때 호출
    private void On_ItemManager_Item_Use_Finish(Notification notification)
    {
        // The itemType entry must be an EItemUID. Shuffle returns early, and of the remaining
        // types only the three listed start a match check; every other item finishes without one.
        EItemUID itemType = (EItemUID)notification.userInfo["itemType"];

        // Shuffle 아이템은 예외
        if (itemType == EItemUID.InGame_Shuffle) return;


        if (itemType == EItemUID.BGame_8_Combo ||
            itemType == EItemUID.BGame_MakeSameColor ||
            itemType == EItemUID.BGame_RainbowCarpet)
        {
            StartCheckMatchCoroutine();
        }
    }

    // TileManager에서 TileSwitch가 마친 경우
    private void On_Tilemanager_Switch_Finish(Notification notification)
    {
        // The swap tiles are read from GameManager at this moment and kept in the fields until
        // CheckMatch, or the item branch below, resets them.
        touchTile = SceneSingleton<GameManager>.Instance.touchTile;
        switchTile = SceneSingleton<GameManager>.Instance.switchTile;

        // 아이템 일 경우 블럭이 switchComplete까지만 실행시키고 싹리턴함
        // Item_Block_Activate로 아이템 블럭 활성화시켜 ActionManager로 넘기고 
        // 체크 없이 종료함

        // 터치타일이나 스위치 타일이 null일 경우는 스킬 블럭이 실행되지 않기 때문에
        // 각각 item 블럭이 아닌지 확인해주는 조건식을 추가해줬음
        if (touchTile != null
            && switchTile != null
            && ((touchTile.Block is ItemBlock && !(switchTile.Block is ItemBlock))
            || (!(touchTile.Block is ItemBlock) && switchTile.Block is ItemBlock)))
        {
            // Reached only when both tiles are known and exactly one holds an ItemBlock. For
            // example, an item swapped with a normal block goes here, while two items or two
            // normal blocks run the ordinary check. No matching happens on this path, so the
            // fields CheckMatch would otherwise clear are cleared here, and nothing is left over
            // for the next run.
            Dictionary<string, object> itemBlockInfo = new Dictionary<string, object>();

            itemBlockInfo.Add("touchTile", touchTile);
            itemBlockInfo.Add("switchTile", switchTile);

            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Item_Block_Activate, itemBlockInfo);

            touchTile = null;
            switchTile = null;

            horizontalMatchDataList.Clear();
            horizontalMatchDataDict.Clear();
            verticalMatchDataList.Clear();
            verticalMatchDataDict.Clear();
            squareMergeDataDict.Clear();
            squareMergeDataList.Clear();
            mergeDataDict.Clear();
            mergeDataList.Clear();
        }
        else
        {
            // Normal swaps, swaps of two items and switches where either tile is null all run the
            // ordinary check, which reads the fields set above.
            StartCheckMatchCoroutine();
        }
    }

    // 스킬 효과가 다 끝난 경우 활성화됨
    private void On_UIBlockThrowEffect_Move_End(Notification notification)
    {
        // 스킬로 발동하는 CheckMatch는 실행 안함
        if (SceneSingleton<GameManager>.Instance.newState == GameManager.GameState.CharacterSkill)
        {
            // While GameManager reports the CharacterSkill state, the end of a throw effect starts
            // no check; in any other state it starts one.
            return;
        }

        // 블럭을 넣을 때 이 곳에서 CheckMatch 실행
        StartCheckMatchCoroutine();
    }
    #endregion
}
