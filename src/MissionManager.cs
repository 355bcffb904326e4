/*
 * Tracks mission progress and score for one scene by listening to notifications from blocks, the
 * enemy, the tile manager, the match maker and throw effects. SetRawData picks a mode from the
 * map's missionType and stores that mode's data for the handlers to update. The modes are
 * collect/monster counts, a boss enemy, or a list of match steps. Block damage and collection feed
 * IncreaseMissionCount, and CheckMissionProgress then compares progress with 1 and broadcasts
 * completion. Match and enemy completion are decided in their own handlers, and every result goes
 * out as a NotificationCenter message.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionManager : SceneSingleton<MissionManager>
{
    /// <summary>
    /// Which of these three fields is non-null decides the mission mode; SetRawData assigns one per
    /// call and nothing in this class clears the others.
    /// </summary>
    MissionData missionData;
    EnemyData enemyData;
    List<MissionMatchData> missionMatchDataList;

    /// <summary>
    /// Last value read from missionData.Progress; only CheckMissionProgress writes it, so it stays
    /// 0 for boss and match missions.
    /// </summary>
    public float missionProgress = 0;
    /// <summary>
    /// Accumulated from destroyed blocks, egg-color merges and carpet throw effects, and never
    /// reset in this class.
    /// </summary>
    public int missionScore = 0;

    public int collectedToken = 0;


    public Dictionary<string, List<string>> missionSourceUIDDict = new Dictionary<string, List<string>>();

    void Awake()
    {
        // Every handler is subscribed on wake-up, before SetRawData has run, so events arriving
        // earlier find all mode fields null.
        NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;

        notiCenter.AddObserver(On_Block_Damaged, Message.Block_Damaged);

        notiCenter.AddObserver(On_Enemy_Damaged, Message.Enemy_Damaged);

        notiCenter.AddObserver(On_TileManager_Collect_Block, Message.TileManager_Collect_Block);

        notiCenter.AddObserver(On_MatchMaker_HasMatching, Message.MatchMaker_HasMatching);

        notiCenter.AddObserver(On_MissionMatchManager_Update_MissionMatchProgress, Message.MissionMatchManager_Update_MissionMatchProgress);

        notiCenter.AddObserver(On_UIBlockThrowEffect_Move_End, Message.UIBlockThrowEffect_Move_End);
    }

    public void SetRawData(RawMapData rawMapData)
    {
        // The mode is chosen by exact, case-sensitive string match; an unrecognised missionType
        // sets no data and sends no notification.
        if (string.Equals(rawMapData.missionType, "boss") == true)
        {
            enemyData = rawMapData.enemyData;

            //EnemyData UI 생성 Noti -> MissionManagerUIManager
            Dictionary<string, object> userInfo = new Dictionary<string, object>();
            userInfo.Add("rawMapData", rawMapData);
            userInfo.Add("missionType", rawMapData.missionType);
            userInfo.Add("enemyData", enemyData);
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.MissionManager_EnemyData_Created, userInfo);
        }
        else if (string.Equals(rawMapData.missionType, "collect") == true ||
                 string.Equals(rawMapData.missionType, "monster") == true)
        {
            // A fresh MissionData is built on each collect/monster call, dropping any earlier
            // counts; the map's entries are added in list order.
            missionData = new MissionData();

            for (int i = 0; i < rawMapData.missionObjectDataList.Count; i++)
            {
                MissionObjectData missionObjectData = rawMapData.missionObjectDataList[i];
                missionData.Add(missionObjectData);
            }

            //MissionData UI 생성 Noti -> MissionManagerUIManager
            Dictionary<string, object> userInfo = new Dictionary<string, object>();
            userInfo.Add("rawMapData", rawMapData);
            userInfo.Add("missionType", rawMapData.missionType);
            userInfo.Add("missionData", missionData);
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.MissionManager_MissionData_Created, userInfo);
        }
        else if (string.Equals(rawMapData.missionType, "match") == true)
        {
            missionMatchDataList = rawMapData.missionMatchDataList;

            // MissionMatchManager receives the list before the notification goes out, so listeners
            // find it already set up.
            SceneSingleton<MissionMatchManager>.Instance.Set(missionMatchDataList);

            Dictionary<string, object> userInfo = new Dictionary<string, object>();
            userInfo.Add("rawMapData", rawMapData);
            userInfo.Add("missionType", rawMapData.missionType);
            userInfo.Add("missionMatchDataList", missionMatchDataList);
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.MissionManager_MissionMatchData_Created, userInfo);
        }

        // Within one call only one branch runs, so both fields being set means an earlier call
        // left the other mode's data in place; the check only logs and keeps both.
        if (null != enemyData && null != missionData)
        {
            Debug.LogError("EnemyData와 MissionData는 함께 사용할 수 없음! 맵데이터를 수정하시오!");
        }

    }

    /// <summary>
    /// Only collect/monster missions are judged here, and the completion message is sent on every
    /// call while progress is at or above 1, not just the first time.
    /// </summary>
    public void CheckMissionProgress()
    {
        if (null != missionData)
        {
            missionProgress = missionData.Progress;

            if (missionProgress >= 1.0f)
            {
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("missionData", missionData);
                SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.MissionManager_Complete_Mission, userInfo);
            }
        }
    }

    /// <summary>
    /// The result is in 0..1 for collect missions, for example 6 of 20 gives 0.3. The boss branch
    /// gives attackCount over maxHP whenever maxHP is non-zero. Match missions give the
    /// finished step index over the step count, for example 2 of 5 gives 0.4.
    /// </summary>
    public float GetTotalCollectionCountRate()
    {
        // missionData takes priority: when it exists but TotalMaxCount is 0, the result is 0
        // without the enemy or match data being consulted.
        if (null != missionData)
        {
            if (missionData.TotalMaxCount != 0)
            {
                return (float)missionData.TotalCurrentCount / (float)missionData.TotalMaxCount;
            }
        }
        else if (null != enemyData)
        {
            if (enemyData.maxHP != 0)
            {
                return (float)enemyData.attackCount / (float)enemyData.maxHP;
            }
        }
        else if (null != missionMatchDataList)
        {

            return (float)SceneSingleton<MissionMatchManager>.Instance.currentMissionMatchDataIndex / (float)missionMatchDataList.Count;
        }

        return 0.0f;
    }

    public MissionData GetMissionData()
    {
        return missionData;
    }

    public EnemyData GetEnemyData()
    {
        return enemyData;
    }

    public List<MissionMatchData> GetMissionMatchData()
    {
        return missionMatchDataList;
    }

    /// <summary>
    /// Each MissionObjectData matching the block gains block.Score and sends its own update, so a
    /// block with Score 2 matching two entries adds 2 to both and sends two messages. In boss mode
    /// the block counts as one hit regardless of Score.
    /// </summary>
    void IncreaseMissionCount(Block block)
    {
        if (null != missionData && missionData.HasMission(block) == true)
        {
            List<MissionObjectData> missionObjectDataList = missionData.GetMissionObjectDataList(block);

            for (int i = 0; i < missionObjectDataList.Count; i++)
            {
                MissionObjectData missionObjectData = missionObjectDataList[i];

                missionObjectData.currentCount += block.Score;

                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("missionData", missionData);
                // Listeners read this entry under the key spelled missonObjectData.
                userInfo.Add("missonObjectData", missionObjectData);
                SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.MissionManager_Update_MissionData, userInfo);
            }
        }
        else if (null != enemyData)
        {
            enemyData.attackCount++;
        }

    }

    /// <summary>
    /// Targets one entry by uid instead of matching the block; when the uid isn't found but enemy
    /// data exists, it counts as one boss hit instead.
    /// </summary>
    void IncreaseMissionCount(string uid, Block block)
    {
        if (null != missionData && missionData.ContainsKey(uid) == true)
        {
            MissionObjectData missionObjectData = missionData[uid];

            missionObjectData.currentCount += block.Score;

            Dictionary<string, object> userInfo = new Dictionary<string, object>();
            userInfo.Add("missionData", missionData);
            userInfo.Add("missonObjectData", missionObjectData);
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.MissionManager_Update_MissionData, userInfo);
        }
        else if (null != enemyData)
        {
            enemyData.attackCount++;
        }
    }

    /// <summary>
    /// Drives every active mode to its end. Counts are set to their maxima so CheckMissionProgress
    /// reaches 1 and sends completion. Match mode sends its completion message directly. Boss mode
    /// sets attackCount to maxHP without any message.
    /// </summary>
    public void ForceClearMission()
    {
        if (null != missionData)
        {
            foreach (MissionObjectData missionObjectData in missionData.missionDict.Values)
            {
                missionObjectData.currentCount = missionObjectData.maxCount;
            }

            this.CheckMissionProgress();
        }

        if (null != missionMatchDataList && missionMatchDataList.Count > 0)
        {
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.MissionManager_Complete_MissionMatch, null);
        }

        if (null != enemyData)
        {
            enemyData.attackCount = enemyData.maxHP;
        }

    }
    #region On_Block_Damaged
    /// <summary>
    /// Only a block at 0 HP or below counts. It adds point × Score to the score whether or not it
    /// was a mission block, so point 10 and Score 3 add 30. Progress is rechecked even when the
    /// block survives.
    /// </summary>
    void On_Block_Damaged(Notification notification)
    {
        Block block = (Block)notification.userInfo["block"];

        if (block.HP <= 0)
        {
            if (null != missionData && missionData.HasMission(block) == true)
            {
                this.IncreaseMissionCount(block);
            }
            else if (null != enemyData && SceneSingleton<Enemy>.Instance.HasMissionBlock(block) == true)
            {
                this.IncreaseMissionCount(block);
            }

            missionScore += block.point * block.Score;
        }

        this.CheckMissionProgress();
    }
    #endregion	// On_Block_Damaged
    #region On_TileManager_Collect_Block
    /// <summary>
    /// Collected blocks count toward missions with no HP check and add nothing to missionScore.
    /// </summary>
    void On_TileManager_Collect_Block(Notification notification)
    {
        Block block = (Block)notification.userInfo["block"];

        if (null != missionData && missionData.HasMission(block) == true)
        {
            this.IncreaseMissionCount(block);
        }
        else if (null != enemyData && SceneSingleton<Enemy>.Instance.HasMissionBlock(block) == true)
        {
            this.IncreaseMissionCount(block);
        }

        this.CheckMissionProgress();
    }
    #endregion	// On_TileManager_Collect_Block


    #region On_Enemy_Damaged
    void On_Enemy_Damaged(Notification notification)
    {
        Enemy enemy = (Enemy)notification.userInfo["enemy"];

        if (null != enemy)
        {
            // Completion is signalled only when the enemy's progress bar reads exactly 0; this
            // handler doesn't change enemyData.
            if (enemy.progressBar.value == 0.0f)
            {
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("enemy", enemy);
                SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.MissionManager_Complete_Enemy, userInfo);
            }
        }
    }
    #endregion	// On_Enemy_Damaged

    #region On_MissionMatchManager_Update_MissionMatchProgress
    void On_MissionMatchManager_Update_MissionMatchProgress(Notification notification)
    {
        List<Tile> achieveMissionTileList = (List<Tile>)notification.userInfo["achieveMissionTileList"];
        int achieveMissionIndex = (int)notification.userInfo["achieveMissionIndex"];
        int currentMissionMatchDataIndex = (int)notification.userInfo["currentMissionMatchDataIndex"];

        // This indexes missionMatchDataList, so a match-type SetRawData must have run first.
        MissionMatchData mission = missionMatchDataList[currentMissionMatchDataIndex];

        // Completion needs both the last step and that step's last goal. With 3 steps whose third
        // has 4 types, indices 2 and 3 complete the mission; anything earlier sends nothing.
        if (missionMatchDataList.Count == currentMissionMatchDataIndex + 1 && mission.missionMatchTypeList.Count == achieveMissionIndex + 1)
        {
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.MissionManager_Complete_MissionMatch, null);
        }
    }
    #endregion	// On_MissionMatchManager_Update_MissionMatchProgress


    #region On_MatchMaker_HasMatching

    void On_MatchMaker_HasMatching(Notification notification)
    {
        List<MergeData> mergeDataList = (List<MergeData>)notification.userInfo["mergeDataList"];

        if (null != mergeDataList)
        {
            for (int i = 0; i < mergeDataList.Count; i++)
            {
                MergeData mergeData = mergeDataList[i];

                // Each merge whose color lies in the egg range, bounds included, adds 150, so
                // three such merges add 450.
                if (mergeData.color >= EggBlock.MIN_EGG_COLOR && mergeData.color <= EggBlock.MAX_EGG_COLOR)
                {
                    missionScore += 150;
                }

                // The color one below MAX_EGG_COLOR also plays the collect sound, on top of any
                // score.
                if (mergeData.color == EggBlock.MAX_EGG_COLOR - 1)
                {
                    SoundManager.PlayGameSceneSound(EGameSceneSound.Merge_Bird_Collect, 0.8f);
                }

            }
        }
    }

    #endregion	//On_MatchMaker_HasMatching


    #region On_UIBlockThrowEffect_Move_End
    void On_UIBlockThrowEffect_Move_End(Notification notification)
    {
        UIBlockThrowEffect uiBlockThrowEffect = (UIBlockThrowEffect)notification.userInfo["uiBlockThrowEffect"];
        string blockName = (string)notification.userInfo["blockName"];
        Tile tile = (Tile)notification.userInfo["tile"];
        string type = (string)notification.userInfo["type"];

        // Only throw effects of type wickedParty score, adding 1000, 500 or 100 by carpet block
        // name; other names add nothing.
        if(string.Equals(type, "wickedParty") == true)
        {
            if(blockName == "AllSidesCarpetBlock")
            {
                missionScore += 1000; 
            }
            else if(blockName == "CrossCarpteBlock")
            {
                missionScore += 500; 
            }
            else if(blockName == "VerticalCarpetBlock" || blockName == "HorizontalCarpetBlock")
            {
                missionScore += 100; 
            }

        }
    }
    #endregion
}
