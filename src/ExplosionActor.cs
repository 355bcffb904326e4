/*
 * Stages one explosive block's blast on the board as a pooled object. Set stores the origin and
 * aiming tiles and the tiles the blast covers. It also groups those tiles into rings by distance
 * from the aiming tile and notes which hold monsters or explosion-blocking blocks. Play chooses a
 * delay between rings from the bomb type and starts a coroutine. The regular coroutine may animate
 * a throw, announces the start, removes the explosive, posts each ring in turn, then announces the
 * finish and releases the object. Homing bombs instead finish when the last UIHomingEffect tied to
 * this actor ends its move.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExplosionActor : MonoBehaviour
{
    public GameObject blockThrowEffectPrefab;
    public GameObject blockThrowPostExplosionEffectPrefab;
    public Tile originTile;
    public Tile aimingTile;
    public BlockContainer aimingBlockContainer;
    
    /// <summary>
    /// Set replaces this with the caller's list instead of copying it.
    /// </summary>
    public List<Tile> explosionTileList = new List<Tile>();
    public HashSet<Tile> monsterTileHashSet = new HashSet<Tile>();
    /// <summary>
    /// Keyed by unit direction from the aiming tile, so each direction holds one tile; Add throws
    /// if a second blocking tile maps to the same direction.
    /// </summary>
    public Dictionary<Vector2, Tile> blockedExplosionTileDictionary = new Dictionary<Vector2, Tile>();

    public ExplosiveBlock explosiveBlock;

    /// <summary>
    /// Keys are shortest distances from the aiming tile, truncated to int; values are the blast
    /// tiles at that distance.
    /// </summary>
    public Dictionary<int, List<Tile>> explosionTileDictWithDistance;

    public DummyBlock dummyBlock;
    /// <summary>
    /// Chosen in Play and handed to the coroutine as its object argument.
    /// </summary>
    [HideInInspector]
    public float relayExplosionTime;

    private void Awake()
    {
        // Registered in Awake, which runs once per object, so the observers stay in place across
        // pool reuse while OnEnable only resets per-blast state.
        NotificationCenter center = NotificationCenter.Instance;
        center.AddObserver(On_UIHomingEffect_Move_Start, Message.UIHomingEffect_Move_Start);
        center.AddObserver(On_UIHomingEffect_Move_End, Message.UIHomingEffect_Move_End);
    }
    private void OnEnable()
    {
        originTile = null;
        aimingTile = null;
        aimingBlockContainer = null;
        explosiveBlock = null;
        explosionTileList.Clear();
        monsterTileHashSet.Clear();
        blockedExplosionTileDictionary.Clear();

        // Sent after the reset, so listeners see an actor with no tiles or block yet; Set must
        // follow before Play.
        NotificationCenter.Instance.SendNotification(Message.ExplosionActor_Enabled);
    }

    public void Set (Tile originTile, Tile aimingTile, ExplosiveBlock explosiveBlock, List<Tile> explosionTileList)
    {
        this.originTile = originTile;
        this.aimingTile = aimingTile;
        this.explosiveBlock = explosiveBlock;
        this.explosionTileList = explosionTileList;
        // Must run after explosionTileList and aimingTile are assigned, because the grouping reads
        // both fields.
        this.explosionTileDictWithDistance = this.CreateExplosionTileDictionaryWithDistance();

        for (int i = 0; i < explosionTileList.Count; i++)
        {
            Tile tile = explosionTileList[i];
            Block block = tile.Block;
            if (block != null)
            {
                if (block is MonsterBlock)
                {
                    this.monsterTileHashSet.Add(tile);
                }

                if (block.IsBlockedExplosion)
                {
                    if (explosiveBlock.IsDirectionExplosiove)
                    {
                        // UI에서는 연쇄된듯한 애니메이션 구현을 위해 방향을 단순화한다.
                        Vector2 differenceCoords = tile.coords - aimingTile.coords;
                        // Each nonzero axis is reduced to its sign: aiming (2,3) and tile (5,3)
                        // give (3,0) and then (1,0); a diagonal difference (-2,4) becomes (-1,1).
                        if (differenceCoords.x != 0)
                        {
                            differenceCoords.x = differenceCoords.x / Mathf.Abs(differenceCoords.x);
                        }
                        if (differenceCoords.y != 0)
                        {
                            differenceCoords.y = differenceCoords.y / Mathf.Abs(differenceCoords.y);
                        }
                        this.blockedExplosionTileDictionary.Add(differenceCoords, tile);
                    }
                }
            }
        }
        // A thrown bomb is dimmed to dummyBlockAlpha (0.5 by default) until its throw animation
        // plays; an in-place bomb keeps its alpha.
        if (originTile != aimingTile)
        {
            this.explosiveBlock.Alpha = this.dummyBlockAlpha;
        }
    }

    public float dummyBlockAlpha = 0.5f;
    public void Play()
    {
        // M4 and M6 bombs get 0, M5 and MatchClearCarpet get 0.2 s, and all other types get 0.1 s.
        // At 0, every ring is posted in the same frame.
        this.relayExplosionTime = 0.0f;
        if(explosiveBlock is M4BombBlock)
        {
            this.relayExplosionTime = 0.0f;
        }
        else if(explosiveBlock is M6BombBlock)
        {
            this.relayExplosionTime = 0.0f;
        }
        else if(explosiveBlock is M5BombBlock || explosiveBlock is MatchClearCarpetBlock)
        {
            this.relayExplosionTime = 0.2f;
        }
        else
        {
            this.relayExplosionTime = 0.1f;
        }
        
        if(explosiveBlock is HomingBombBlock)
        {
            // The method group is cast to a delegate only to read its name. The string overload
            // lets StopCoroutine by name cancel an earlier run before a new one starts with the
            // delay argument.
            StopCoroutine(((System.Func<IEnumerator, object>)PlayHomingExplosionProcess).Method.Name);
            StartCoroutine(((System.Func<IEnumerator, object>)PlayHomingExplosionProcess).Method.Name, relayExplosionTime);
        }
        else
        {
            StopCoroutine(((System.Func<IEnumerator, object>)PlayExplosionProcess).Method.Name);
            StartCoroutine(((System.Func<IEnumerator, object>)PlayExplosionProcess).Method.Name, relayExplosionTime);
        }
    }

    private void PostNotificationExplosionStart(Tile originTile, Tile aimingTile, ExplosiveBlock explosiveBlock)
    {
        // The block is pushed to the aiming tile before listeners hear the start, so they see it
        // already in place.
        Tile.PushExplosionBlockToAimingTile(originTile, aimingTile, explosiveBlock);

        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("explosionActor", this);
        NotificationCenter.Instance.SendNotification(Message.ExplosionActor_ExplosionStart, userInfo);
    }

    private Dictionary<int, List<Tile>> CreateExplosionTileDictionaryWithDistance()
    {
        Dictionary<int, List<Tile>> tileListDictionaryWithDistance = new Dictionary<int, List<Tile>>();

        for (int i = 0; i < explosionTileList.Count; i++)
        {
            Tile tile = explosionTileList[i];
            // Truncation merges fractional distances, for example 2.7 into ring 2.
            int shortestDistance = (int) Tile.GetShortDistanceWith(this.aimingTile, tile);
            if (tileListDictionaryWithDistance.ContainsKey(shortestDistance))
            {
                List<Tile> tileList = tileListDictionaryWithDistance[shortestDistance];
                tileList.Add(tile);
            }
            else
            {
                List<Tile> tileList = new List<Tile>();
                tileList.Add(tile);
                tileListDictionaryWithDistance.Add(shortestDistance, tileList);
            }
        }

        return tileListDictionaryWithDistance;
    }

    private void PostNotficationExplosionTile(List<Tile> explosionTileList)
    {
        List<Block> explosionBlockList = new List<Block>();
        for (int i = 0; i < explosionTileList.Count; i++)
        {
            Block block = explosionTileList[i].Block;
            if (block != null)
            {
                explosionBlockList.Add(block);
            }
        }

        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("actor", this);
        // The "originTile" entry carries the aiming tile, the centre the rings are measured from.
        userInfo.Add("originTile", this.aimingTile);
        userInfo.Add("explosiveBlock", this.explosiveBlock);
        userInfo.Add("explosionTileList", explosionTileList);
        userInfo.Add("explosionBlockList", explosionBlockList);
        // The same monster set goes with every ring, not only the tiles in this ring.
        userInfo.Add("monsterTileHashSet", this.monsterTileHashSet);
        NotificationCenter.Instance.SendNotification(Message.ExplosionActor_ExplosionTile, userInfo);
    }

    private IEnumerator PlayExplosionProcess(object obj)
    {
        // Shadows the field of the same name with the value passed by Play.
        float relayExplosionTime = (float)obj;
        if (this.explosiveBlock is CarpetBlock)
        {
            this.PostNotificationExplosionStart(originTile, aimingTile, explosiveBlock);
            aimingTile.CheckAndDestroyExplosiveBlock(explosiveBlock);
        }
        else if(this.explosiveBlock is BombBlock)
        {
            if (this.aimingTile != this.originTile)
            {
                
                // Waits one frame before spawning the throw effect.
                yield return null;
                // 블록이 날아가는 연출
                BlockThrowEffect effect = GameObjectPool.Instantiate<BlockThrowEffect>(this.blockThrowEffectPrefab);
                effect.transform.parent = GameLayerParents.Instance.effectParent.transform;
                effect.transform.position = originTile.transform.position;
                effect.transform.localScale = Vector3.one;
                effect.Set(originTile.transform.localPosition, aimingTile.transform.localPosition, (Block)explosiveBlock);

                // Timing follows the throw effect: wait its post-animation time, fade the dimmed
                // block, then wait three quarters of AnimationTime before the landing effect
                // appears at the aiming tile.
                yield return new WaitForSeconds(effect.PostAnimationTime);
                this.explosiveBlock.PlayAlphaAnimation(0.5f, 0.0f, 0.5f);
                yield return new WaitForSeconds(effect.AnimationTime * 3f / 4f);

                BombPostExplosiveEffect effect2 = GameObjectPool.Instantiate<BombPostExplosiveEffect>(this.blockThrowPostExplosionEffectPrefab);
                effect2.transform.parent = GameLayerParents.Instance.effectParent.transform;
                effect2.transform.position = aimingTile.transform.position;
                effect2.transform.localScale = Vector3.one;
                effect2.PlayCompressAnimation();
                // The last quarter of AnimationTime overlaps the compress animation; the loop
                // below then polls each frame until that effect deactivates itself.
                yield return new WaitForSeconds(effect.AnimationTime / 4f);

                // 다 끝나기를 기다림
                while (effect2.gameObject.activeSelf)
                {
                    yield return null;
                }
                this.PostNotificationExplosionStart(originTile, aimingTile, explosiveBlock);
                aimingTile.CheckAndDestroyExplosiveBlock(explosiveBlock);
            }
            else
            {
                this.PostNotificationExplosionStart(originTile, aimingTile, explosiveBlock);
                aimingTile.CheckAndDestroyExplosiveBlock(explosiveBlock);
                // Alpha goes back to 1 after 0.3 s, once start and removal have been announced.
                yield return new WaitForSeconds(0.3f);
                this.explosiveBlock.Alpha = 1.0f;
            }
        }
        else
        {
            this.PostNotificationExplosionStart(originTile, aimingTile, explosiveBlock);
            aimingTile.CheckAndDestroyExplosiveBlock(explosiveBlock);
            yield return null;
            this.explosiveBlock.Alpha = 1.0f;
        }

        // Only rings 0 through 10 are posted; tiles at distance 11 or more are never sent out.
        int maxDistance = 11;
        for(int i = 0 ; i<maxDistance; i++)
        {
            if(explosionTileDictWithDistance.ContainsKey(i))
            {
                List<Tile> tileList = explosionTileDictWithDistance[i];
                this.PostNotficationExplosionTile(tileList);
                // A ring with no tiles adds no delay, so gaps in distance do not slow the chain.
                if(relayExplosionTime > 0.0f)
                {
                    yield return new WaitForSeconds(relayExplosionTime);
                }
            }
        }

        yield return null;
        // One frame plus 0.6 s passes after the last ring before the finish notification and
        // release.
        yield return new WaitForSeconds(0.6f);
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("explosionActor", this);
        NotificationCenter.Instance.SendNotification(Message.ExplosionActor_ExplostionFinish, userInfo);
        GameObjectPool.Destroy(this.gameObject);
    }

    /// <summary>
    /// The argument is ignored. This coroutine neither posts rings nor releases the object;
    /// finishing is left to On_UIHomingEffect_Move_End.
    /// </summary>
    private IEnumerator PlayHomingExplosionProcess(object obj)
    {
        yield return null;
        this.PostNotificationExplosionStart(originTile, aimingTile, explosiveBlock);
        aimingTile.CheckAndDestroyExplosiveBlock(explosiveBlock);
        yield return new WaitForSeconds(0.8f);

        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("explosionActor", this);
        NotificationCenter.Instance.SendNotification(Message.ExplosionAcotr_Homing_Start, userInfo);
    }

    /// <summary>
    /// Holds the homing effects currently moving on behalf of this actor; the actor finishes when
    /// it empties.
    /// </summary>
    public List<UIHomingEffect> homingEffectList = new List<UIHomingEffect>();
    private void On_UIHomingEffect_Move_Start(Notification notification)
    {
        UIHomingEffect effect = (UIHomingEffect)notification.userInfo["effect"];
        // Every live actor receives each notification, so only effects whose actor is this one are
        // tracked, and each at most once.
        if (effect.actor == this && !this.homingEffectList.Contains(effect))
        {
            this.homingEffectList.Add(effect);
        }
    }

    private void On_UIHomingEffect_Move_End(Notification notification)
    {
        UIHomingEffect effect = (UIHomingEffect)notification.userInfo["effect"];
        if (effect.actor == this && this.homingEffectList.Contains(effect))
        {
            this.homingEffectList.Remove(effect);
            // The actor finishes only when the last tracked effect ends, so overlapping homing
            // effects keep it alive.
            if (this.homingEffectList.Count == 0)
            {
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("explosionActor", this);
                NotificationCenter.Instance.SendNotification(Message.ExplosionActor_ExplostionFinish, userInfo);

                // Clears the static targetTileDict shared by all UIHomingEffect instances before
                // this actor is released.
                UIHomingEffect.targetTileDict.Clear();
                GameObjectPool.Destroy(this.gameObject);
            }
        }
    }
}
