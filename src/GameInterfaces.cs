/*
 * Contracts between game systems: an ad-platform wrapper, a game-manager listener for in-game
 * counters and end of game, an in-app-purchase listener, a user-currency listener, and delegates
 * for network results and cached web textures.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IAdsPlatform
{
    string Name { get; }

    bool IsReady();

    bool IsReady(string zoneId);

    void Show();

    void Show(string zoneId);

    void Load(string zoneId);

    /// <summary>
    /// Write-only property, so an implementation receives its manager here but callers cannot read
    /// it back.
    /// </summary>
    AdsManager AdsManager { set; }
}

/// <summary>
/// Most count callbacks pass both the change and the new total, for example a delta of -1 taking
/// the bomb count from 3 to 2.
/// </summary>
public interface IGameManager
{
    void timeTicked(int _second);

    void addScore(int _addedScore, int _currentScore);

    void addCount(int _addedCount, int _currentCount);

    void phaseCountAdded(int _addedPhaseCount, int _currentPhaseCount, ETileType _explosiveType);

    void bombShootCountChanged(int _delta, int _bombCount);

    void blockCountChanged(int _delta, int _blockCount);

    void marbleCountChanged(int _delta, int _marbleCount, int _marbleID);

    void shadowCountChanged(int _delta, int _alienCount);

    void dwarfCountChanged(int _delta, int _dwarfCount, int _reqDwarfCount);

    void mirrorCountChanged(int _currentMirrorCount, int _maxMirrorCount);

    void endGame(int _finalScore, int _finalMoveCount, bool _isSuccess);

    void tileMoveEnded();

    void eachTileMoveEnded(bool _isSwitch);

    void itemAction(EItemUID _type, EItemStatus _status);

    void endMoveAction();

    void addTimbombCountdown(int _addedCount);
}

/// <summary>
/// Request and purchase each have a success and a failure call; the failure calls carry no reason.
/// </summary>
public interface IIAPHelperListener
{
    void RequestComplete(List<IAPItem> _itemList);

    void RequestFailed();

    void PurchaseComplete(string _sku);

    void PurchaseFailed();
}

public interface IUserDataManager
{
    void heartChanged(int _heart);

    void coinChanged(int _money);

    void gemChanged(int _money);

    void tokenChanged(int _money);
}

public delegate void OnNetworkResult(NetworkResult result);

public delegate void WebTextureCacheCallback(Texture2D texture);
