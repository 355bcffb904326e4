/*
 * Moves a trail object between two points after an optional delay, posts
 * CarpetRainbowTrail_Arrived with its tile and itself, then waits for the trail to fade and
 * returns to GameObjectPool. Set stores the values and starts the inherited movement coroutine by
 * name; the overridden TMoveLocalCoroutine wraps the base movement with the delay before and the
 * notification and cleanup after.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// じゅうたんレインボー軌跡クラス
/// </summary>
public class CarpetRainbowTrail : TransformBehaviour
{
    #region パブリックメソッド
    /// <summary>
    /// フレームワークメソッド
    /// </summary>
    private void Awake()
    {
        base.Awake();
        // The TrailRenderer must sit on the same GameObject; its time decides how long the object
        // lingers after arriving.
        trailRenderer = GetComponent<TrailRenderer>();
    }

    /// <summary>
    /// セットする
    /// </summary>
    public void Set(Vector3 origin, Vector3 target, Tile tile, float time, float delay)
    {
        //フィールドにセット
        originPosition = origin;
        targetPosition = target;
        this.tile   = tile;
        this.time = time;
        this.delay = delay;
        // delay is read from the field rather than passed in, so it must be set before this line.
        StartCoroutine(moveLocalFunc.Method.Name, TransformData<Vector3>.Init(origin, target, time));
    }

    /// <summary>
    /// じゅうたんレインボー軌跡の移動アニメーション
    /// </summary>
    /// <param name="obj">座標データ</param>
    public override IEnumerator TMoveLocalCoroutine(object obj)
    {
        // With delay 0.3 and time 0.5, arrival is posted about 0.8 seconds after Set.
        if(delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        yield return base.TMoveLocalCoroutine(obj);
        
        //到達通知通報
        var userInfo = new Dictionary<string, object>();
        // Receivers read the keys "tile" and "trail" from the user info.
        userInfo.Add("tile", tile);
        userInfo.Add("trail", this);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.CarpetRainbowTrail_Arrived, userInfo);

        //軌跡を考慮して少し早めに破棄
        yield return new WaitForSeconds(trailRenderer.time);
        // Returns to the pool only after trailRenderer.time, the lifetime of a trail point, so the
        // trail has faded before the object goes.
        GameObjectPool.Destroy(gameObject);
    }
    #endregion

    #region フィールド
    /// <summary>軌跡レンダラー</summary>
    private TrailRenderer trailRenderer;
    /// <summary>開始座標</summary>
    public Vector3 originPosition;
    /// <summary>移動先座標</summary>
    public Vector3 targetPosition;
    /// <summary>対象タイル</summary>
    public Tile tile;
    /// <summary>アニメーション時間</summary>
    public float time;
    /// <summary>開始遅延時間</summary>
    public float delay;
    #endregion
}
