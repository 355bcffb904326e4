/*
 * Runs the per-turn behaviour of special board blocks: infection spreading, magic pots consuming,
 * rotary blocks rotating, colour switches, match pots and spiders throwing blocks, birds flying
 * and timers spawning blocks. On_GameManager_State_Changed sets a newTurn_ flag for each kind when
 * the game enters the Input state and rebuilds some block lists from TileManager.tileDict. The
 * Has… properties then read, and usually clear, those flags; a true result means the matching
 * action (Infect, Consume, RotateRotaryBlock, SwitchColor, MatchPot, BirdMove,
 * TimerBlockCreateBlock, SpiderSpit) should be called. Each action reports completion through a
 * NotificationCenter message, often after a coroutine delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventBlockManager : SceneSingleton<EventBlockManager>
{
    #region 인펙션
    /// <summary>
    /// Set on entering the Input state; HasInfection clears it, so the infection scan runs at most
    /// once per turn.
    /// </summary>
    public bool newTurn_Infection;

    /// <summary>
    /// True only after SelectInfection picked a type whose skip countdown had reached zero;
    /// HasInfection resets it on every read and Infect clears it.
    /// </summary>
    public bool hasSelectedInfection;

    /// <summary>
    /// Maps each infecting block type to the neighbouring tiles it can infect. Lists are cleared
    /// between scans but keys stay, so a type can be present with an empty list.
    /// </summary>
    private Dictionary<System.Type, List<Tile>> infectionDict = new Dictionary<System.Type, List<Tile>>();

    /// <summary>
    /// Turns each infecting type still has to wait before it may spread. On_Block_Damaged reloads
    /// it from InfectionSkipCount and SelectInfection counts it down by one per scan.
    /// </summary>
    private Dictionary<System.Type, int> infectionCountDict = new Dictionary<System.Type, int>();

    /// <summary>
    /// Tile list of the chosen type, handed to listeners by Infect; it is the same list object
    /// stored in infectionDict, so a later CheckInfectionBlock empties it.
    /// </summary>
    private List<Tile> selectedInfectionList = null;

    private System.Type selectedInfectionType = null;
    #endregion

    #region 소비 블록
    /// <summary>
    /// Set at each Input state and cleared by HasMagicPot once it finds something to consume.
    /// </summary>
    public bool newTurn_MagicPot;

    /// <summary>
    /// Refilled from the board when the game becomes ready and at each Input state.
    /// </summary>
    public List<MagicPotBlock> magicPotBlockList = new List<MagicPotBlock>();
    #endregion

    #region 로테이션 블록
    /// <summary>
    /// Cleared by HasRotaryBlock whenever rotary blocks exist, whether or not any of them will
    /// turn.
    /// </summary>
    public bool newTurn_Rotary;

    public List<RotaryBlock> rotaryBlockList = new List<RotaryBlock>();

    /// <summary>
    /// Rotary blocks with the tiles they turn this turn, rebuilt by CheckRotaryBlock; blocks whose
    /// GetRotateTileList returned null are left out.
    /// </summary>
    private Dictionary<RotaryBlock, List<Tile>> rotaryBlockDict = new Dictionary<RotaryBlock, List<Tile>>();

    /// <summary>
    /// Ordered groups of tiles from the map data; RotaryBlockCoroutine fires the rotary blocks of
    /// one group together and waits 0.5 s before the next group.
    /// </summary>
    public List<List<Tile>> rotaryBlockSequenceList = new List<List<Tile>>();

    #endregion

    #region 스위치컬러블록
    public bool newTurn_SwitchColor;

    /// <summary>
    /// Rebuilt from TileManager every time HasColorSwitchBlock runs on a new turn.
    /// </summary>
    public List<SwitchColorBlock> switchColorBlockList = new List<SwitchColorBlock>();

    #endregion

    #region 매치팟 블록
    public bool newTurn_MatchPot;

    /// <summary>
    /// Filled only in On_GameScene_Game_Ready from the blocks on the board at start.
    /// </summary>
    public List<MatchPotBlock> matchPotBlockList = new List<MatchPotBlock>();

    #endregion

    #region 새 블록
    public bool newTurn_birdBlock;

    /// <summary>
    /// Birds that were hit and are waiting to fly; On_Block_Damaged adds them, and
    /// BirdBlockFlyCoroutine or On_BirdBlock_Fly_Finish removes them.
    /// </summary>
    public List<BirdBlock> birdBlockList = new List<BirdBlock>();

    #endregion

    #region 타이머 블록
    public bool newTurn_timerBlock;

    /// <summary>
    /// Refilled at each Input state; HasTimerBlock counts every entry down once per turn.
    /// </summary>
    public List<TimerBlock> timerblockList = new List<TimerBlock>();
    #endregion

    #region 스파이더 블록
    public bool newTurn_SpiderBlock;

    /// <summary>
    /// Filled only in On_GameScene_Game_Ready.
    /// </summary>
    public List<SpiderBlock> spiderBlockList = new List<SpiderBlock>();
    #endregion

    /// <summary>
    /// Selection state is wiped before the flag test, so a read outside a new turn reports false
    /// and leaves nothing selected. On a new turn it rescans the board and runs one countdown step;
    /// true means a type was chosen and has at least one tile to infect. A second read in the same
    /// turn returns false and wipes the selection, so Infect has to be called before reading again.
    /// </summary>
    public bool HasInfection
    {
        get
        {
            hasSelectedInfection = false;
            selectedInfectionList = null;
            selectedInfectionType = null;

            if (newTurn_Infection)
            {
                newTurn_Infection = false;
                CheckInfectionBlock();
                SelectInfection();

                // infectionDict keys survive clearing, so the list length is checked too: a type
                // with no infectable neighbours can still be selected and must not count.
                if (infectionDict.Count > 0 && selectedInfectionList != null && selectedInfectionList.Count > 0 && hasSelectedInfection)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// 보급품블럭
    /// </summary>
    public bool HasMagicPot
    {
        get
        {
            // CheckConsumeBlock runs only when the flag is set and pots exist. The flag is cleared
            // only on success, so in a turn where no pot can consume, later reads scan again.
            if (newTurn_MagicPot && magicPotBlockList.Count > 0 && CheckConsumeBlock() == true)
            {
                newTurn_MagicPot = false;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    ///  로테이션 블록
    /// </summary>
    public bool HasRotaryBlock
    {
        get
        {
            if (newTurn_Rotary && rotaryBlockList.Count > 0)
            {
                newTurn_Rotary = false;
                // Recomputes each rotary block's tile list; only blocks that returned a list count
                // toward the result.
                CheckRotaryBlock();

                if (rotaryBlockDict.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool HasColorSwitchBlock
    {
        get
        {
            if (newTurn_SwitchColor)
            {
                // The list is rebuilt from scratch each turn rather than kept up to date by
                // events.
                switchColorBlockList.Clear();
                newTurn_SwitchColor = false;

                SceneSingleton<TileManager>.Instance.GetBlockListTileHas(ref switchColorBlockList);

                if (switchColorBlockList.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool HasMatchPotBlock
    {
        get
        {
            // This check leaves newTurn_MatchPot set, so repeated reads within one turn keep
            // returning true while any pot is full; MatchPotProgressCoroutine resets the progress
            // of the pots it fires. Once the mission is complete it always reports false.
            if (newTurn_MatchPot && SceneSingleton<GameManager>.Instance.missionComplete == false)
            {
                for (int i = 0; i < matchPotBlockList.Count; i++)
                {
                    MatchPotBlock matchPotBlock = matchPotBlockList[i];

                    // progress is read as a fraction: 1.0 or more means the pot is full.
                    if (matchPotBlock.progress >= 1.0f)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public bool HasRisingBirdBlock
    {
        get
        {
            if (newTurn_birdBlock && birdBlockList.Count > 0)
            {
                newTurn_birdBlock = false;
                return true;
            }
            return false;
        }
    }

    public bool HasTimerBlock
    {
        get
        {
            // Every timer is decremented exactly once per turn, even after an earlier one has hit
            // zero, and the result is true if any reached zero or below.
            if (newTurn_timerBlock && timerblockList.Count > 0)
            {
                newTurn_timerBlock = false;

                bool returnBool = false;

                for (int i = 0; i < timerblockList.Count; i++)
                {
                    TimerBlock timerBlock = timerblockList[i];

                    timerBlock.DecreaseTimer();

                    if (timerBlock.timerCount <= 0)
                    {
                        returnBool = true;
                    }
                }
                return returnBool;
            }
            return false;
        }
    }

    public bool HasSpiderBlock
    {
        get
        {
            // The flag is cleared before the scan, so later reads in the same turn return false
            // even if a spider is full.
            if (newTurn_SpiderBlock && SceneSingleton<GameManager>.Instance.missionComplete == false)
            {
                newTurn_SpiderBlock = false;

                for (int i = 0; i < spiderBlockList.Count; i++)
                {
                    SpiderBlock spiderBlock = spiderBlockList[i];

                    if (spiderBlock.progress >= 1.0f)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Subscribes to game state changes, block damage, bird landing and scene initialisation; the
    /// handlers below set the newTurn_ flags and fill most of the block lists.
    /// </summary>
    void Awake()
    {
        NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
        notiCenter.AddObserver(On_GameManager_State_Changed, Message.GameManager_State_Changed, null);
        notiCenter.AddObserver(On_Block_Damaged, Message.Block_Damaged, null);
        notiCenter.AddObserver(On_BirdBlock_Fly_Finish, Message.BirdBlock_Fly_Finish, null);
        // GameScene_Initialize_Finish triggers the first board scan in On_GameScene_Game_Ready.
        notiCenter.AddObserver(On_GameScene_Game_Ready, Message.GameScene_Initialize_Finish, null);
    }

    /// <summary>
    /// Empties each type's tile list but keeps the keys, so list objects handed out earlier are
    /// emptied too.
    /// </summary>
    private void ClearInfectionDict()
    {
        foreach (List<Tile> value in infectionDict.Values)
        {
            value.Clear();
        }
    }

    /// <summary>
    /// For each block that can infect others, collects the neighbouring tiles holding an infectable
    /// block into its type's list. Lists are shared per type, so two infecting blocks of the same
    /// type next to one tile add that tile once.
    /// </summary>
    private void CheckInfectionBlock()
    {
        Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;
        ClearInfectionDict();

        foreach (Tile tile in tileDict.Values)
        {
            Block block = tile.Block;

            if (block != null && block.IsInfectOther)
            {
                System.Type type = block.GetType();

                List<Tile> tileList = null;

                if (infectionDict.ContainsKey(type))
                {
                    tileList = infectionDict[type];
                }
                else
                {
                    tileList = new List<Tile>();
                    infectionDict.Add(type, tileList);
                }

            	// Neighbours are visited top, right, bottom, left, which fixes the order of tiles
            	// in the list.
            	AddTileToInfectionList(ref tileList, tile.topTile, block);
                AddTileToInfectionList(ref tileList, tile.rightTile, block);
                AddTileToInfectionList(ref tileList, tile.bottomTile, block);
                AddTileToInfectionList(ref tileList, tile.leftTile, block);
            }
        }
    }

    private void AddTileToInfectionList(ref List<Tile> infectionList, Tile tile, Block infectionBlock)
    {
        // A tile is added only once, only if a block is resting there in a kinematic container,
        // and only if that block is marked IsInfected.
        if (infectionList.Contains(tile) == false && tile.IsBlockStay && tile.HasKinematicBlockContainer)
        {
            Block blockOnTile = tile.Block;

            if (blockOnTile != null && blockOnTile.IsInfected)
            {
                infectionList.Add(tile);
            }
        }
    }

    /// <summary>
    /// Counts each type's skip value down by one, creating a zero entry for unseen types. A type
    /// whose count is already zero is chosen; when several are, the last one in dictionary
    /// enumeration order wins. Example: an InfectionSkipCount of 2 set on damage gives 2→1, then
    /// 1→0, and the third scan selects the type.
    /// </summary>
    private void SelectInfection()
    {
        foreach (KeyValuePair<System.Type, List<Tile>> infectionTilePair in infectionDict)
        {
            System.Type type = infectionTilePair.Key;
            List<Tile> tileList = infectionTilePair.Value;

            int infectionCount = 0;

            if (infectionCountDict.ContainsKey(type))
            {
                infectionCount = infectionCountDict[type];
            }
            else
            {
                infectionCount = 0;
                // A type seen for the first time starts at zero and is therefore selectable at
                // once.
                infectionCountDict.Add(type, 0);
            }

            if (infectionCount > 0)
            {
                infectionCount--;
                infectionCountDict[type] = infectionCount;
            }
            else
            {
                infectionCountDict[type] = 0;

                selectedInfectionList = tileList;
                selectedInfectionType = type;
                hasSelectedInfection = true;
            }
        }
    }

    /// <summary>
    /// Must follow a true HasInfection read, since it publishes the selection that read made; it
    /// clears both flags so the turn cannot infect twice.
    /// </summary>
    public void Infect()
    {
        newTurn_Infection = false;
        hasSelectedInfection = false;

        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("infectionList", selectedInfectionList);
        userInfo.Add("type", selectedInfectionType);

        SoundManager.PlayGameSceneSound(EGameSceneSound.Flower_Infect);

        // Listeners receive the chosen tile list under "infectionList" and the infecting block
        // type under "type".
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EventBlockManager_StartInfection, userInfo);
    }

    /// <summary>
    /// Returns true as soon as any pot's CheckConsumeTile gives a non-empty list; later pots are
    /// not checked.
    /// </summary>
    bool CheckConsumeBlock()
    {
        for (int i = 0; i < magicPotBlockList.Count; i++)
        {
            MagicPotBlock magicPot = magicPotBlockList[i];
            List<Tile> consumeBlockList = magicPot.CheckConsumeTile();

            if (consumeBlockList.Count > 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 소비 블록 연출
    /// </summary>
    public void Consume()
    {
        // Each pot consumes through ConsumeBombBlock and gets its own message only if it took at
        // least one tile.
        for (int i = 0; i < magicPotBlockList.Count; i++)
        {
            MagicPotBlock magicPot = magicPotBlockList[i];
            List<Tile> consumeBlockList = magicPot.ConsumeBombBlock();

            if (consumeBlockList.Count > 0)
            {
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("magicPotBlock", magicPot); //블럭
                userInfo.Add("originTile", magicPot.blockContainer.originTile); //블럭 타일
                userInfo.Add("consumeBlockNameList", magicPot.consumeBlockNameList); //소비 블럭 이름 목록 (뽑을 블럭)
                userInfo.Add("consumeTileList", consumeBlockList); //내가 없앨 타일들 이미 list에서 제거했지만 위에 block이름 list에 넣어서 응용 해야하기 때문에 넣아논거)

                SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EventBlockManager_MagicPotBlock_Consume, userInfo);
            }
        }

        // The finish message is posted once after all pots, even when none consumed, with 1.0f
        // passed along.
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EventBlockManager_MagicPotBlock_Consume_Finish, 1.0f);
    }

    /// <summary>
    /// HasRotaryBlock calls this each new turn before RotateRotaryBlock uses the result.
    /// </summary>
    public void CheckRotaryBlock()
    {
        rotaryBlockDict.Clear();

        for (int i = 0; i < rotaryBlockList.Count; i++)
        {
            RotaryBlock rotaryBlock = rotaryBlockList[i];
            List<Tile> rotateTileList = rotaryBlock.GetRotateTileList();

            if (rotateTileList != null)
            {
                rotaryBlockDict.Add(rotaryBlock, rotateTileList);
            }
        }
    }

    public void RotateRotaryBlock()
    {
        // Starts the coroutine by name; the delegate only turns the method into its name string,
        // so the name stays correct if the method is renamed.
        StartCoroutine(new System.Func<IEnumerator>(RotaryBlockCoroutine).Method.Name);
    }

    public void SwitchColor()
    {
        StartCoroutine(new System.Func<IEnumerator>(ColorSwitchBlockCoroutine).Method.Name);
    }

    public void MatchPot()
    {
        StartCoroutine(new System.Func<IEnumerator>(MatchPotProgressCoroutine).Method.Name);
    }

    public void BirdMove()
    {
        // Started from the enumerator directly, unlike the other actions, which start by name.
        StartCoroutine(BirdBlockFlyCoroutine());
    }

    public void TimerBlockCreateBlock()
    {
        for (int i = 0; i < timerblockList.Count; i++)
        {
            TimerBlock timerBlock = timerblockList[i];

            if (timerBlock.timerCount == 0)
            {
                // Unity's string form of StartCoroutine takes a single object argument, which is
                // why the coroutine receives the timer as object. One coroutine starts per timer
                // at exactly zero.
                StartCoroutine(new System.Func<object, IEnumerator>(TimerBlockCreateBlockCoroutine).Method.Name, timerBlock);
            }
        }
    }

    public void SpiderSpit()
    {
        StartCoroutine(new System.Func<IEnumerator>(SpiderSpitProgressCoroutine).Method.Name);
    }

    /// <summary>
    /// Fires rotary blocks group by group in rotaryBlockSequenceList order, then fires every
    /// remaining block in rotaryBlockDict at once. With two groups the run takes 0.5 + 0.5 + 0.5 =
    /// 1.5 s before the finish message; a group with no active rotary block still costs its 0.5 s.
    /// </summary>
    private IEnumerator RotaryBlockCoroutine()
    {
        HashSet<RotaryBlock> rotatedRotaryBlockHashSet = new HashSet<RotaryBlock>();

        for (int sequenceIndex = 0; sequenceIndex < rotaryBlockSequenceList.Count; sequenceIndex++)
        {
            List<Tile> sequenceTileList = rotaryBlockSequenceList[sequenceIndex];

            for (int tileIndex = 0; tileIndex < sequenceTileList.Count; tileIndex++)
            {
                Tile tile = sequenceTileList[tileIndex];
                RotaryBlock rotaryBlock = tile.Block as RotaryBlock;

                // Only tiles holding a rotary block chosen this turn fire; the hash set records
                // them so the second pass skips them.
                if (rotaryBlock != null && rotaryBlockDict.ContainsKey(rotaryBlock))
                {
                    List<Tile> rotaryTileList = rotaryBlockDict[rotaryBlock];

                    Dictionary<string, object> userInfo = new Dictionary<string, object>();
                    userInfo.Add("rotaryBlock", rotaryBlock);
                    userInfo.Add("tileList", rotaryTileList);

                    SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EventBlockManager_RotaryBlock_Rotate, userInfo);

                    rotaryBlock.animator.Play("RotaryBlock_Active");
                    rotatedRotaryBlockHashSet.Add(rotaryBlock);
                    GameSceneSound.Instance.PlaySound(EGameSceneSound.Wind_Rotor);
                }
            }

            yield return new WaitForSeconds(0.5f);
        }

        // Blocks not fired by any group rotate together here.
        foreach (KeyValuePair<RotaryBlock, List<Tile>> rotaryPair in rotaryBlockDict)
        {
            RotaryBlock rotaryBlock = rotaryPair.Key;
            List<Tile> rotaryTileList = rotaryPair.Value;

            if (rotatedRotaryBlockHashSet.Contains(rotaryBlock) == false)
            {
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("rotaryBlock", rotaryBlock);
                userInfo.Add("tileList", rotaryTileList);

                SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EventBlockManager_RotaryBlock_Rotate, userInfo);

                rotaryBlock.animator.Play("RotaryBlock_Active");
                GameSceneSound.Instance.PlaySound(EGameSceneSound.Wind_Rotor);
            }
        }

        yield return new WaitForSeconds(0.5f);

        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EventBlockManager_RotaryBlock_Rotate_Finish);
    }

    /// <summary>
    /// Starts every switch animation at once and waits a fixed 0.8 s before reporting completion.
    /// </summary>
    private IEnumerator ColorSwitchBlockCoroutine()
    {
        for (int i = 0; i < switchColorBlockList.Count; i++)
        {
            SwitchColorBlock switchBlock = switchColorBlockList[i];

            switchBlock.PlaySwitchColorAnimation();
        }

        yield return new WaitForSeconds(0.8f);

        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EventBlockManager_SwitchColorBlock_Switch_Finish);
    }

    /// <summary>
    /// Shuffles the board's normal blocks once, then lets each full pot throw up to
    /// blockCreateCount blocks at distinct targets taken from the front of that shuffled list.
    /// </summary>
    private IEnumerator MatchPotProgressCoroutine()
    {
        List<NormalBlock> normalBlockList = new List<NormalBlock>();
        SceneSingleton<TileManager>.Instance.GetBlockListTileHas(ref normalBlockList);

        // Swaps each position with a random position anywhere in the list, mixing the order so
        // targets are picked at random.
        for (int i = 0; i < normalBlockList.Count; i++)
        {
            NormalBlock searchBlock = normalBlockList[i];

            int randomIndex = UnityEngine.Random.Range(0, normalBlockList.Count);
            normalBlockList[i] = normalBlockList[randomIndex];
            normalBlockList[randomIndex] = searchBlock;
        }

        for (int matchBlockindex = 0; matchBlockindex < matchPotBlockList.Count; matchBlockindex++)
        {
            MatchPotBlock matchPotBlock = matchPotBlockList[matchBlockindex];

            if (matchPotBlock.progress >= 1.0f)
            {
                matchPotBlock.PlayThrowAnimation();
                // Progress resets right after the throw starts, so the pot no longer counts as
                // full for HasMatchPotBlock.
                matchPotBlock.ResetProgress();

                yield return new WaitForSeconds(0.2f);

                for (int i = 0; i < matchPotBlock.blockCreateCount; ++i)
                {
                    // When the normal blocks run out, remaining iterations do nothing, so a pot
                    // can throw fewer than blockCreateCount.
                    if (normalBlockList.Count > 0)
                    {
                        NormalBlock searchNormalBlock = normalBlockList[0];
                        normalBlockList.RemoveAt(0);

                        // Each draw from the pot's ticketMachine supplies the block data to throw.
                        RawBlockData resultItemData = matchPotBlock.ticketMachine.GetItem();

                        if (resultItemData.Color != searchNormalBlock.Color)
                        {
                            Tile targetTile = searchNormalBlock.blockContainer.originTile;

                            Dictionary<string, object> userInfo = new Dictionary<string, object>();
                            userInfo.Add("matchPotBlock", matchPotBlock);
                            userInfo.Add("targetTile", targetTile);
                            userInfo.Add("rawBlockData", resultItemData);

                            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EventBlockManager_MatchPotBlock_Squirt, userInfo);
                        }
                        else
                        {
                            // If the drawn colour equals the target's colour the throw is retried,
                            // but that target was already removed, so the retry uses the next
                            // block and a new draw. Example: blockCreateCount 2 with a matching
                            // first target uses three targets.
                            --i;
                        }
                    }
                }
            }
        }

        // A fixed 1.5 s wait covers the throws before the finish message, also when no pot fired.
        yield return new WaitForSeconds(1.5f);

        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EventBlockManager_MatchPotBlock_Squirt_Finish);
    }

    /// <summary>
    /// Sends each waiting bird to a different random tile holding a normal block. If there are
    /// none, the finish message goes out at once and the birds stay in birdBlockList.
    /// </summary>
    private IEnumerator BirdBlockFlyCoroutine()
    {
        List<Tile> tileList = new List<Tile>();
        SceneSingleton<TileManager>.Instance.GetTileList(ref tileList, typeof(NormalBlock));

        if (tileList.Count == 0)
        {
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EventBlockManager_BirdBlock_Fly_Finish);
            yield break;
        }

        Utility.Shuffle(tileList);

        // birdIndex is decremented and incremented each pass, so it stays 0; removing the bird
        // just used shifts the next one to index 0. The loop stops when birds or target tiles run
        // out, so three birds and two tiles leave one bird in the list.
        for (int birdIndex = 0, tileIndex = 0; birdIndex < birdBlockList.Count && tileIndex < tileList.Count; birdIndex--, birdIndex++, tileIndex++)
        {
            Tile targetTile = tileList[tileIndex];

            BirdBlock birdBlock = birdBlockList[birdIndex];
            birdBlock.PlayFlyToTileAnimation(targetTile);

            // Removing here keeps a bird from being sent twice; On_BirdBlock_Fly_Finish also
            // removes it if it is still present.
            birdBlockList.Remove(birdBlock);
        }

        yield return new WaitForSeconds(1.0f);

        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EventBlockManager_BirdBlock_Fly_Finish);
    }

    /// <summary>
    /// For OnTile timers, builds a block from the named BlockSet, removes the timer from its
    /// container and stacks the new block chain onto that container in its original order.
    /// </summary>
    private IEnumerator TimerBlockCreateBlockCoroutine(object obj)
    {
        TimerBlock timerBlock = (TimerBlock)obj;

        if (timerBlock.createType == ETimerBlockCreateType.OnTile)
        {
            string setName = timerBlock.createBlockSet;

            RawBlockData blockData = BlockSet.Get(setName);
            Block block = SceneSingleton<BlockManager>.Instance.CreateBlock(blockData);

            BlockContainer blockContainer = timerBlock.blockContainer;
            blockContainer.RemoveBlock(timerBlock);

            // The chain is walked top-down through UnderneathBlock and pushed, so popping adds the
            // lowest block first and the created block ends on top. Example: block A over B gives
            // AddBlockToTop(B), then AddBlockToTop(A).
            Stack<Block> blockStack = new Stack<Block>();

            Block lastBlock = block;
            blockStack.Push(lastBlock);

            while (lastBlock.UnderneathBlock != null)
            {
                lastBlock = lastBlock.UnderneathBlock;

                if (lastBlock != null)
                {
                    blockStack.Push(lastBlock);
                }
            }

            while (blockStack.Count > 0)
            {
                Block popBlock = blockStack.Pop();
                blockContainer.AddBlockToTop(popBlock);
            }
        }

        // This runs for every create type. Only OnTile also places new blocks.
        timerBlock.Destroy();
        // Waits one frame after Destroy before reporting completion.
        yield return null;

        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EventBlockManager_TimerBlock_CreateBlock_Finish);
    }

    /// <summary>
    /// Works like MatchPotProgressCoroutine, except that each throw first turns the spider toward
    /// its target and waits the time PlayRotateAnimationToTarget returns, so spits happen one after
    /// another rather than together.
    /// </summary>
    private IEnumerator SpiderSpitProgressCoroutine()
    {
        List<NormalBlock> normalBlockList = new List<NormalBlock>();
        SceneSingleton<TileManager>.Instance.GetBlockListTileHas(ref normalBlockList);

        for (int i = 0; i < normalBlockList.Count; i++)
        {
            NormalBlock searchBlock = normalBlockList[i];

            int randomIndex = UnityEngine.Random.Range(0, normalBlockList.Count);
            normalBlockList[i] = normalBlockList[randomIndex];
            normalBlockList[randomIndex] = searchBlock;
        }

        for (int blockIndex = 0; blockIndex < spiderBlockList.Count; blockIndex++)
        {
            SpiderBlock spiderBlock = spiderBlockList[blockIndex];

            if (spiderBlock.progress >= 1.0f)
            {
                // Progress resets before any throw, so this spider is not counted as full on a
                // later turn.
                spiderBlock.ResetProgress();

                yield return new WaitForSeconds(0.2f);

                for (int i = 0; i < spiderBlock.blockCreateCount; ++i)
                {
                    if (normalBlockList.Count > 0)
                    {
                        NormalBlock normalBlock = normalBlockList[0];
                        normalBlockList.RemoveAt(0);

                        RawBlockData resultItemData = spiderBlock.ticketMachine.GetItem();

                        if (resultItemData.Color != normalBlock.Color)
                        {
                            Tile targetTile = normalBlock.blockContainer.originTile;
                            float aniTime = spiderBlock.PlayRotateAnimationToTarget(targetTile.gameObject);

                            yield return new WaitForSeconds(aniTime);

                            spiderBlock.PlayThrowAnimation();

                            Dictionary<string, object> userInfo = new Dictionary<string, object>();
                            userInfo.Add("spiderBlock", spiderBlock);
                            userInfo.Add("targetTile", targetTile);
                            userInfo.Add("rawBlockData", resultItemData);

                            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EventBlockManager_SpiderBlock_Spit, userInfo);
                        }
                        else
                        {
                            // Same colour-match retry as the match pot: the skipped target is
                            // already removed, so the next normal block is tried with a new draw.
                            --i;
                        }
                    }
                }
            }
        }

        yield return new WaitForSeconds(1.5f);

        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.EventBlockManager_SpiderBlock_Spit_Finish);
    }

    /// <summary>
    /// On entering Input, marks every event kind as pending and rebuilds the magic pot, rotary and
    /// timer lists from the blocks now on tiles. The match pot, spider, switch colour and bird
    /// lists are not rebuilt here.
    /// </summary>
    void On_GameManager_State_Changed(Notification notification)
    {
        GameManager.GameState state = (GameManager.GameState)notification.userInfo["current"];

        if (state == GameManager.GameState.Input)
        {
            newTurn_Infection = true;

            newTurn_MagicPot = true;
            newTurn_Rotary = true;
            newTurn_SwitchColor = true;
            newTurn_MatchPot = true;
            newTurn_birdBlock = true;
            newTurn_timerBlock = true;
            newTurn_SpiderBlock = true;

            Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;

            magicPotBlockList.Clear();
            rotaryBlockList.Clear();
            timerblockList.Clear();

            foreach (Tile tile in tileDict.Values)
            {
                Block block = tile.Block;

                if (block != null)
                {
                    // Each tile's Block is checked against the three types in turn, so a block
                    // goes into at most one list.
                    if (block is MagicPotBlock)
                    {
                        magicPotBlockList.Add((MagicPotBlock)block);
                    }
                    else if (block is RotaryBlock)
                    {
                        rotaryBlockList.Add((RotaryBlock)block);
                    }
                    else if (block is TimerBlock)
                    {
                        timerblockList.Add((TimerBlock)block);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A damaged infecting block restarts its type's countdown from InfectionSkipCount, delaying
    /// the next spread of every block of that type; types not yet in infectionCountDict are
    /// ignored. A damaged bird that sits on a tile is swapped for a new EggOneBlock and queued as
    /// rising.
    /// </summary>
    void On_Block_Damaged(Notification notification)
    {
        Block damagedBlock = (Block)notification.userInfo["block"];

        if (damagedBlock.IsInfectOther)
        {
            System.Type blockType = damagedBlock.GetType();

            if (infectionCountDict.ContainsKey(blockType))
            {
                infectionCountDict[blockType] = damagedBlock.InfectionSkipCount;
            }
        }
        else if (damagedBlock is BirdBlock && damagedBlock.blockContainer != null && damagedBlock.blockContainer.originTile != null)
        {
            BirdBlock birdBlock = (BirdBlock)damagedBlock;

            Block eggBlock = SceneSingleton<BlockManager>.Instance.CreateBlock<EggOneBlock>();

            // ReplaceBlock puts the egg where the bird was; the bird object lives on under the
            // block layer with Depth 10 and waits in birdBlockList for BirdMove.
            damagedBlock.blockContainer.ReplaceBlock(damagedBlock, eggBlock);

            damagedBlock.transform.parent = GameLayerParents.Instance.effectParent.transform;
            damagedBlock.transform.parent = GameLayerParents.Instance.blockParent.transform;
            damagedBlock.Depth = 10;
            damagedBlock.MarkAsChanged();

            birdBlockList.Add(birdBlock);

            birdBlock.PlayRisingAnimation();
        }
    }

    /// <summary>
    /// Called when a bird lands: it drops out of birdBlockList and takes the place of the normal
    /// block on the target tile, which is then destroyed.
    /// </summary>
    void On_BirdBlock_Fly_Finish(Notification notification)
    {
        BirdBlock flyBlock = (BirdBlock)notification.userInfo["birdBlock"];
        Tile targetTile = (Tile)notification.userInfo["targetTile"];

        if (birdBlockList.Contains(flyBlock))
        {
            birdBlockList.Remove(flyBlock);
        }

        Block targetBlock = targetTile.Block;

        // Only a normal block is replaced; anything else leaves the bird where it is and logs an
        // error.
        if (targetBlock != null && targetBlock is NormalBlock)
        {
            targetTile.kinematicBlockContainer.ReplaceBlock(targetBlock, flyBlock);
            targetBlock.Destroy();
        }
        else
        {
            Debug.LogError("새가 날아가는 목표 타일에 블럭이 없거나 노멀블럭이 아님 " + targetTile);
        }
    }

    /// <summary>
    /// First scan of the board after the scene initialises: fills the magic pot, rotary, match pot
    /// and spider lists, primes infection state, and turns the map's rotary sequence positions into
    /// tile lists.
    /// </summary>
    void On_GameScene_Game_Ready(Notification notification)
    {
        Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;

        magicPotBlockList.Clear();
        rotaryBlockList.Clear();

        foreach (Tile tile in tileDict.Values)
        {
            Block block = tile.Block;

            if (block != null)
            {
                if (block is MagicPotBlock)
                {
                    magicPotBlockList.Add((MagicPotBlock)block);
                }
                else if (block is RotaryBlock)
                {
                    rotaryBlockList.Add((RotaryBlock)block);
                }
                else if (block is MatchPotBlock)
                {
                    matchPotBlockList.Add((MatchPotBlock)block);
                }
                else if (block is SpiderBlock)
                {
                    spiderBlockList.Add((SpiderBlock)block);
                }
            }
        }

        // Running one scan and countdown now gives every infecting type an entry in
        // infectionCountDict, so damage in the first turn can reset its countdown.
        CheckInfectionBlock();
        SelectInfection();

        // Each inner list is one group of map positions; a tile list is added for every group,
        // even an empty one, so group order is kept.
        List<List<Vector2>> seqenceListList = SceneSingleton<GameManager>.Instance.rawMapData.rotaryBlockSequenceList;

        for (int i = 0; i < seqenceListList.Count; i++)
        {
            List<Vector2> sequenceList = seqenceListList[i];
            List<Tile> tileList = new List<Tile>();
            rotaryBlockSequenceList.Add(tileList);

            for (int j = 0; j < sequenceList.Count; j++)
            {
                Vector2 sequence = sequenceList[j];

                Debug.Log(sequence);

                // Positions without a tile are skipped, so a group can hold fewer tiles than
                // positions.
                if (tileDict.ContainsKey(sequence))
                {
                    Tile findTile = tileDict[sequence];
                    tileList.Add(findTile);

                    Debug.Log(findTile);
                }
            }
        }
    }
}
