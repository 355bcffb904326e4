/*
 * Tracks the state of a single stage run: which map is loaded, how the player entered it, whether
 * it is playing or over, its cleared, failed or given-up outcome, and per-run counters. A shared
 * instance, created on first read, holds this state. A run follows ReadyGame, which looks up the
 * map and resets flags and counters, then StartGame, which spends the map's life cost. ClearGame,
 * FailGame, SetGameOver and ExitGame then record the outcome. GameStartNextOrCurrent chains ready
 * and start to move on to the next map or replay the current one.
 */
using System;

public class GameStatusManager {
	
	private static GameStatusManager __instance = null;
	/// <summary>
	/// Created on first access and reused after that, so every caller shares the same run state.
	/// </summary>
	public static GameStatusManager Instance {
		get {
			if (__instance == null) {
				__instance = new GameStatusManager();
				if (__instance == null) {
					CGLog.Normal("GameStatusManager make FAIL.");
				}
			}
			return __instance;
		}
	}

	private MapData currentMapData;
    /// <summary>
    /// When no map is loaded, reading this readies chapter 0 level 0 as AlreadyCleared and starts
    /// it, so a first read can spend lives through StartGame.
    /// </summary>
    public MapData CurrentMapData {
        get {
            if (currentMapData == null) {
                ReadyGame(0, 0, EGameEntranceType.AlreadyCleared);
                StartGame();
            }
            return currentMapData;
        }
    }
    private bool mIsGameOver;
    public bool IsGameOver {
        get { return mIsGameOver; }
    }

    private bool mIsGamePlaying;

    public int gameOverCount;
    public int characterSkillBuyCount;

    private EGameEndingStatus mEndingStatus;
    public EGameEndingStatus GameEndingStatus {
        get { return mEndingStatus; }
        set { mEndingStatus = value; }
    }

    private EGameEntranceType entranceType;
    public EGameEntranceType GameEntranceType {
        get { return entranceType; }
    }

    private EGameClearedStatus clearedStatus;
    public EGameClearedStatus GameClearedStatus {
        get { return clearedStatus; }
        set { clearedStatus = value; }
    }

    /// <summary>
    /// Reads the field rather than the property, so a map must already be loaded by ReadyGame; true
    /// when GameDataManager returns a map after the current index.
    /// </summary>
    public bool CanStartNextGame {
        get {
            int index = currentMapData.Index;
            MapData nextMapData = Singleton<GameDataManager>.Instance.GetNextMapData(index);
            if (nextMapData == null) return false;
            return true;
        }
    }

    // Constructor
    public GameStatusManager() {
        clearedStatus = EGameClearedStatus.NotCleared;
    }

    /// <summary>
    /// Replays the current map, which must be non-null. The entrance is RetryAlreadyCleared when
    /// the map's index is below the highest stage reached, else Retry. Example: index 4 with max
    /// reached 7 gives RetryAlreadyCleared; index 7 gives Retry.
    /// </summary>
    public void ReadyGame()
    {
        EGameEntranceType entranceType = EGameEntranceType.Retry;
        if (currentMapData.Index < UserDataManager.Instance.MaxReachedStageNumber)
        {
            entranceType = EGameEntranceType.RetryAlreadyCleared;
        }
        ReadyGame(currentMapData.Chapter, currentMapData.Level, entranceType);
    }

    // STEP 1
	// gameEntranceType : 챕터를 플레이할 때 진입한 경로
    public void ReadyGame(int _chapter, int _level, EGameEntranceType _type) {
        // Resets the outcome, both flags and both counters so each run starts clean;
        // currentMapData takes whatever GetMapData returns, and StartGame checks it for null.
        entranceType = _type;
        clearedStatus = EGameClearedStatus.NotCleared;
        
        currentMapData = Singleton<GameDataManager>.Instance.GetMapData(_chapter, _level);

        mIsGameOver = false;
        mIsGamePlaying = false;

        gameOverCount = 0;
        characterSkillBuyCount = 0;
    }
    // STEP 1.5
    public void ReadyStarStage(EGameEntranceType _type) {
        
    }
    
    // STEP 2
    public bool StartGame() {
        // Returns false when no map was readied.
        if (currentMapData == null) return false;
        // A second call while a run is playing and not over succeeds without charging lives again.
        if (mIsGamePlaying && !IsGameOver) {
            UnityEngine.Debug.LogWarning("IsGamePlaying");
            return true;
        }
        mIsGamePlaying = true;
        GameEndingStatus = EGameEndingStatus.NotEnded;
        
        // 초기화.
        int heart = currentMapData.LifeConsumption;
        CGLog.Normal("HEART: "+heart); 
        
        // If UseLife reports it could not take the cost, the method returns false and the counters
        // are not reset.
        if (!UserDataManager.Instance.UseLife(heart)) {
            return false;
        }

        gameOverCount = 0;
        characterSkillBuyCount = 0;

        return true;
    }

    // 스테이지 묻지마 시작 함수임.
    public bool GameStartNextOrCurrent(bool _isNextLevel) {

        // Needs a loaded map. It finds the map after the current index, readies it as
        // LatestStageOnMap and starts it; it returns false if there is no next map.
        if (_isNextLevel) {
            int index = currentMapData.Index;
            MapData nextMapData = Singleton<GameDataManager>.Instance.GetNextMapData(index);
            if (nextMapData == null) return false;

            ReadyGame(nextMapData.Chapter, nextMapData.Level, EGameEntranceType.LatestStageOnMap);

            if (StartGame()) {
                // Mobile_Game loads the last played stage, which GameStartPopup saves the same way.
                UserDataManager.Instance.SaveStageNumber(nextMapData.Index + 1, false);
                return true;
            }
        } else {
            // With no map loaded, it readies chapter -1 level -1 as Invalid, and StartGame returns
            // false if that lookup yields null.
            if (currentMapData == null) {
                CGLog.Error("MAPDATA NOT FOUND");
                ReadyGame(-1, -1, EGameEntranceType.Invalid);
                return StartGame();
            }
            // Same retry rule as the parameterless ReadyGame.
            EGameEntranceType entranceType = EGameEntranceType.Retry;
            if (currentMapData.Index < UserDataManager.Instance.MaxReachedStageNumber)
            {
                entranceType = EGameEntranceType.RetryAlreadyCleared;
            }
            ReadyGame(currentMapData.Chapter, currentMapData.Level, entranceType);
            return StartGame();
        }

        // Reached only when a next map was readied but StartGame returned false.
        return false;
    }

    /// <summary>
    /// Clearing the playing flag lets the next StartGame get past its already-playing guard.
    /// </summary>
    public void SetGameOver() {
        mIsGameOver = true;
        mIsGamePlaying = false;
    }
    
    public void ExitGame() {
        mIsGameOver = false;
        mIsGamePlaying = false;
        // Records a give-up and clears both flags, so no run is marked as playing or over.
        clearedStatus = EGameClearedStatus.GiveUp;
    }

    public void ClearGame() {
        // For non-star stages this saves index + 1 as the stage number and refunds the map's life
        // cost unless unlimited lives are in use. Example: with LifeConsumption 1, StartGame takes
        // 1 and ClearGame adds 1 back, so a clear costs no net lives. Star stages only get the
        // status and counter reset.
        if (!UserDataManager.Instance.IsStarStage && currentMapData != null)
        {
            UserDataManager.Instance.SaveStageNumber(currentMapData.Index + 1,true);

            if (!UserDataManager.Instance.IsUsedUnlimitedLife)
            {
                int lifeConsumption = currentMapData.LifeConsumption;
                UserDataManager.Instance.AddLife(lifeConsumption);
            }
        }
        clearedStatus = EGameClearedStatus.Cleared;
        gameOverCount = 0;
        characterSkillBuyCount = 0;
    }
    
    public void FailGame() {
        clearedStatus = EGameClearedStatus.Failed;
        // The count grows across retries; ReadyGame, StartGame and ClearGame set it back to 0.
        ++gameOverCount;
    }

    public int GetCurrentMapDataIndex() {
        if (currentMapData != null) {
            return currentMapData.Index;
        }
        // -1 means no map is loaded.
        return -1;
    }    

    public int GetStarCount() {
        if (currentMapData == null) {
            return -1;
        }
        // The map's star count is always asked with 0 remaining hearts; with no map the method
        // returns -1.
        int lastRemainHeart = 0;
        int star = currentMapData.GetStarCount(lastRemainHeart);
        return star;
    }
}
