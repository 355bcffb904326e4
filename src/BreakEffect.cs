/*
 * Spawns a burst of pooled sprite fragments for a broken block, flings each along its own random
 * path under gravity and drag, fades them out and returns everything to GameObjectPool. Awake
 * caches the child sprites and the fragment prefab from EffectManager. OnEnable builds and
 * scatters the fragments, starts one EffectCoroutine per fragment plus the fade, and schedules
 * Destroy maxTime seconds later. SetData copies tuning values and a sprite name from a
 * BreakEffectData entry, and the SpriteName setter renames and resizes fragments already in
 * sprites. The static hashSet is shared by every instance; AddHashSetItem adds an object to it and
 * Destroy takes it out again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ブロック破壊エフェクトクラス
/// </summary>
public class BreakEffect : TransformBehaviour
{
    #region シリアライズセクション
    /// <summary>エフェクトスプライト数</summary>
    public int effectSpriteCount = 10;
    /// <summary>エフェクト用スプリテ名</summary>
    public string defaultSpriteName = "ani_block_part";
    /// <summary>スプライト最小幅</summary>
    public int spriteMinWidth = 20;
    /// <summary>スプライト最大幅</summary>
    public int spriteMaxWidth = 20;
    /// <summary>スプライト最小縦幅</summary>
    public int spriteMinHeight = 20;
    /// <summary>スプライト最大縦幅</summary>
    public int spriteMaxHeight = 20;
#endregion
    
    #region プロパティ
    /// <summary>スプライト色</summary>
    public Color Color
    {
        // Applies one colour to every fragment now in sprites; OnEnable resets newly drawn
        // fragments to white.
        set
        {
            for(var i = 0; i < sprites.Length ; i++)
            {
                sprites[i].color = value;
            }
        }
    }
    /// <summary>スプライトスプリテ名</summary>
    public string SpriteName
    {
        // Renames every fragment, then either snaps it to the sprite's native pixel size or picks
        // a new random size; integer Random.Range never returns its max, so a 20..30 width gives
        // 20 to 29, while the default 20/20 bounds give exactly 20.
        set
        {
            for(var i = 0; i < sprites.Length ; i++)
            {
                sprites[i].GetComponent<UISprite>().spriteName = value;
                if(spritePixelPerpect == true)
                {
                    sprites[i].MakePixelPerfect();
                }
                else
                {
                    sprites[i].width  = UnityEngine.Random.Range(spriteMinWidth, spriteMaxWidth);
                    sprites[i].height = UnityEngine.Random.Range(spriteMinHeight, spriteMaxHeight);
                }   
            }
        }
    }
#endregion

    #region フレームワークメソッド
    /// <summary>
    /// Awake処理
    /// </summary>
    protected void Awake()
    {
        base.Awake();
        // Fragments already placed as children are picked up here; with none, OnEnable allocates
        // an array of effectSpriteCount.
        sprites = GetComponentsInChildren<UISprite>();
        // The fragment prefab comes from the scene's EffectManager, so that manager must exist
        // before this Awake.
        effectSprite = SceneSingleton<EffectManager>.Instance.effectSpritePrefab;
    }

    /// <summary>
    /// 有効状態処理
    /// </summary>
    private void OnEnable()
    {
        if(sprites == null || sprites.Length == 0)
        {
            sprites = new UISprite[effectSpriteCount];
        }

        //オブジェクトプールからスプライトオブジェクトを生成
        for(var i = 0; i < effectSpriteCount; i++)
        {
            // Each enable draws new fragments from the pool, parents them at this effect's origin
            // with unit scale and resets name and colour, so a reused fragment carries nothing
            // over from its last use.
            var obj = GameObjectPool.Instantiate<UISprite>(effectSprite.gameObject);
            obj.transform.parent = transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.spriteName = defaultSpriteName;
            obj.color = Color.white;
            sprites[i] = obj;
            
            //ランダムに大きさを変更
            if(spritePixelPerpect == true)
            {
                sprites[i].MakePixelPerfect();
            }
            else
            {
                sprites[i].width  = UnityEngine.Random.Range(spriteMinWidth, spriteMaxWidth);
                sprites[i].height = UnityEngine.Random.Range(spriteMinHeight, spriteMaxHeight);
            }  
        }
        // Stops coroutines still running on this component, such as from an earlier use of the
        // pooled object, before the new motion and fade start.
        StopAllCoroutines();
        for(var i = 0; i < sprites.Length ; i++)
        {
            // Each fragment starts at a random point within ±size of the centre, e.g. size (30,
            // 10) gives x in -30..30 and y in -10..10; scale is 0.25 to 1 and rotation a whole
            // number of degrees from 0 to 359.
            var pos = Vector3.zero;
            
            //スプライトの初期位置、スケール、角度をランダムで設定
            pos.x = UnityEngine.Random.Range(-size.x, size.x);
            pos.y = UnityEngine.Random.Range(-size.y, size.y);
            sprites[i].transform.localPosition = pos;
            sprites[i].transform.localScale = Vector3.one * UnityEngine.Random.Range(0.25f, 1.0f);
            sprites[i].transform.localRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.forward);
            sprites[i].alpha = 1f;

            //エフェクトデータを生成
            var tfData = TransformData<Vector3, float>.Init();
	        // Velocity is startSpeed plus a random unit direction scaled to a speed between
	        // minMagnitude and maxMagnitude; e.g. startSpeed (0, 0), direction (0.6, 0.8) and
	        // speed 100 give value1 (0.6, 0.8, 0) and value2 100, the Vector2 widening with z = 0.
	        var velocity = startSpeed;
            velocity += new Vector2(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f)).normalized * UnityEngine.Random.Range(minMagnitude, maxMagnitude);
	        tfData.value1 = velocity.normalized;
            tfData.value2 = velocity.magnitude;
            // Each fragment moves for maxTime seconds, the same delay after which Destroy is
            // invoked.
            tfData.time = maxTime;
            tfData.target = sprites[i].gameObject;

            //エフェクトのアニメーション開始
            StartCoroutine(((Func<object, IEnumerator>)EffectCoroutine).Method.Name, tfData);
        }

        //フェードアウトアニメーション開始
        StartCoroutine(((Func<IEnumerator>)AlphaAnimationCoroutine).Method.Name);

        //自身を破棄
        Invoke(((Action)Destroy).Method.Name, maxTime);
    }
    #endregion

    #region パブリックメソッド
    /// <summary>
    /// データをセットする
    /// </summary>
    /// <param name="block">対象ブロック</param>
    /// <param name="scriptableObject">エフェクトパターンデータ</param>
    public void SetData(Block block, BreakEffectScriptableObject scriptableObject)
    {
        // With no pattern data the current settings and sprite names stay as they are.
        if(scriptableObject == null)
        {
            return;
        }
        
        //ブロック名が存在するか
        var data = scriptableObject[block.name];
        // The lookup uses the block's GameObject name; a null result also leaves everything
        // unchanged.
        if(data != null)
        {
            SetData(block, data);
        }
    }
    
    /// <summary>
    /// データをセットする
    /// </summary>
    /// <param name="block">対象ブロック</param>
    /// <param name="data">エフェクトパターンデータ</param>
    public void SetData(Block block, BreakEffectData data)
    {
        // Values are copied into fields; gravity is read every frame by EffectCoroutine, so a new
        // value also bends fragments already in flight. startSpeed is not among the copied values.
        size = data.size;
        minMagnitude = data.minMagnitude;
        maxMagnitude = data.maxMagnitude;
        gravity = data.gravity;
        maxTime = data.maxTime;
        alphaDelayTime = data.alphaDelayTime;
        alphaTime = data.alphaTime;

        if(data.spriteNames.Length > 0)
        {
            //ランダムでスプライト名を決定
            var index = UnityEngine.Random.Range(0, data.spriteNames.Length);
            // Integer Random.Range excludes its upper bound, so the index always lands inside
            // spriteNames.
            var name = data.spriteNames[index];
            // Placeholders take the block's numbers, e.g. "part_[color]_[hp]" for a block with
            // Color 2 and HP 3 becomes "part_2_3".
            if(name.Contains("[color]"))
            {
                name = name.Replace("[color]", block.Color.ToString());
            }
            if(name.Contains("[hp]"))
            {
                name = name.Replace("[hp]", block.HP.ToString());
            }
            // Assigning SpriteName renames and resizes the fragments already in sprites.
            SpriteName = name;
        }
    }

    /// <summary>
    /// 自身を破棄する
    /// </summary>
    private void Destroy()
    {
        // Only this instance's remembered object leaves the shared set, and obj is cleared so it
        // is not removed twice.
        if(obj != null && hashSet.Contains(obj))
        {
            hashSet.Remove(obj);
            obj = null;
        }

        // Colours go back to white before each fragment returns to the pool; the effect's own
        // GameObject follows last.
        for(var i = 0; i < sprites.Length ; i++)
        {
            sprites[i].color = Color.white;
            GameObjectPool.Destroy(sprites[i].gameObject);
        }
        GameObjectPool.Destroy(gameObject);
    }
    
    /// <summary>
    /// Adds obj to the set shared by all instances and remembers it for Destroy; a second call
    /// replaces the remembered object, so only the last one is removed when this effect ends.
    /// </summary>
    public void AddHashSetItem(object obj)
    {
        hashSet.Add(obj);
        this.obj = obj;
    }
#endregion

    #region プライベートメソッド

    /// <summary>
    /// Static, so its contents outlive any single effect and are seen by every instance.
    /// </summary>
    public static HashSet<object> hashSet = new HashSet<object>();
    
    /// <summary>
    /// エフェクトアニメーション
    /// </summary>
    private IEnumerator EffectCoroutine(object obj)
    {
        //エフェクトデータを取得
        var tfData = (TransformData<Vector3, float>)obj;
        var dir = tfData.value1;
        var magnitude = tfData.value2;
        var time = tfData.time;
        var target = tfData.target;
        
        var accumTime = 0f;
        // An upward kick of gravity divided by 4 to 5 is added to the launch, e.g. 80 to 100 with
        // gravity 400.
        var velocity = dir * magnitude;
        velocity += Vector3.up * gravity / UnityEngine.Random.Range(4f, 5f); // 上向きに速度を加算
        while(accumTime < time)
        {
            // Each frame moves by the current velocity, then damps it by 10 % per second and pulls
            // it down by gravity; at 60 fps and gravity 400 the vertical speed drops about 6.7 per
            // frame, until elapsed time reaches time.
            accumTime += Time.deltaTime;
            target.transform.localPosition += velocity * Time.deltaTime;
	        velocity -= velocity * 0.1f * Time.deltaTime; // 空気抵抗
	        velocity += Vector3.down * gravity * Time.deltaTime;	// 重力を加算
            yield return null;
        }
    }

    /// <summary>
    /// フェードアウトアニメーション
    /// </summary>
    private IEnumerator AlphaAnimationCoroutine()
    {
        //遅延時間
        if(alphaDelayTime > 0f)
        {
            // With alphaDelayTime 0 or less the fade begins in the same frame OnEnable runs.
            yield return new WaitForSeconds(alphaDelayTime);
        }
        
        // Starts the inherited alphaFunc coroutine by name once per fragment, passing start 1, end
        // 0, alphaTime and the fragment's GameObject.
        for(var i = 0; i < sprites.Length ; i++)
        {
            //透明度アニメーション
            var tfData = TransformData<float>.Init(1f, 0f, alphaTime, sprites[i].gameObject);
            StartCoroutine(alphaFunc.Method.Name, tfData);
        }
    }
#endregion

    #region フィールド
    /// <summary>エフェクトスプライト</summary>
    private UISprite effectSprite = null;
    /// <summary>ピクセルパーフェクトの有効無効</summary>
    public bool spritePixelPerpect = false;
    /// <summary>エフェクト用スプライト</summary>
    public UISprite[] sprites = null;
    /// <summary>射出ポイント</summary>
    public Vector2 size = Vector2.zero;
    /// <summary>開始速度</summary>
    public Vector2 startSpeed = Vector2.zero;
    /// <summary>重力</summary>
    public float gravity = 400f;
    /// <summary>エフェクトアニメーション時間</summary>
    public float maxTime = 1.0f;
    /// <summary>最低速度</summary>
    public float minMagnitude = 50f;
    /// <summary>最大速度</summary>
    public float maxMagnitude = 200f;
    /// <summary>フェードアウトアニメーション時間</summary>
    public float alphaTime = 0.5f;
    /// <summary>フェードアウト遅延時間</summary> 
    public float alphaDelayTime = 0f;
    /// <summary>エフェクト対象オブジェクト</summary> 
    public object obj = null;
#endregion
}
