/*
 * Grid cell of a falling-block match puzzle. Each cell holds up to three block containers: a
 * resting or falling kinematic one, a non-falling layer, and one on its way in. It also holds
 * eight fixed neighbour links and a top/bottom chain that sets the fall path, plus grow, swamp and
 * collect overlay flags. Gravity queries walk that chain to pick where a container falls next and
 * which upper container follows it down. Notification observers registered in Awake route match,
 * explosion, merge and forced-removal events into HitBlockContainer or ForceRemoveBlockContainer.
 * A static counter shared by every tile stamps the order in which tiles settle.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tile : MonoBehaviour
{
    /// <summary>
    /// Cell size shared by every tile; SetColliderRadiusHalf and SetColliderRadiusOrigin derive the
    /// collider radius from it.
    /// </summary>
    public static int width = 50;
    public static int height = 50;
    /// <summary>
    /// Size given to the gold grow sprite and the swamp sprite when they are shown.
    /// </summary>
    public static int growWidth = 52;
    public static int growHeight = 52;
    /// <summary>
    /// Settle counter shared by all tiles: every Awake resets it to 0, and IncreaseArriveCount
    /// pre-increments it, so the first tile to settle gets 1, the next 2, and so on.
    /// </summary>
    public static int arriveCount = 0;
	
    /// <summary>
    /// Gold overlay driven by IsGrow; when it is null, IsGrow only stores the flag.
    /// </summary>
    public UISprite sprite;
    public GameObject swampObject;
    public UISprite swampSprite;
    public GameObject collectObject;
    public UISprite collectFront;

    /// <summary>
    /// Grid position read by GetDepth, the static distance helpers and the throw-arrive effect
    /// direction.
    /// </summary>
    public Vector2 coords;
    public HashSet<Tile> aroundTileHashSet = new HashSet<Tile>();
    public HashSet<Tile> aroundDiagonalTileHashSet = new HashSet<Tile>();
    public HashSet<Tile> aroundCloseTileHashSet = new HashSet<Tile>();
    bool isGrow;
    /// <summary>
    /// Setting true shows the "tile_gold" sprite at the grow size; setting false clears the sprite
    /// name and hides its object.
    /// </summary>
    public bool IsGrow {
        set {
            isGrow = value;
            if (sprite != null) {
                if (isGrow) {
                    sprite.gameObject.SetActive(true);
                    sprite.spriteName = "tile_gold";
                    sprite.width = growWidth;
                    sprite.height = growHeight;
                }
                else {
                    sprite.spriteName = string.Empty;
                    sprite.gameObject.SetActive(false);
                }
            }
        }
        get {
            return isGrow;
        }
    }
    bool isSwamp;
    /// <summary>
    /// Shows or hides the swamp overlay at the grow size; on a tile already grown it is drawn at
    /// 90% scale and 70% alpha over the gold, so IsGrow must be set before IsSwamp for that to
    /// apply.
    /// </summary>
    public virtual bool IsSwamp {
        set {
            isSwamp = value;
            if (swampObject != null) {
                swampObject.SetActive(isSwamp);
                swampSprite.width = growWidth;
                swampSprite.height = growHeight;
            }
            if (IsGrow) {
                swampSprite.transform.localScale = Vector3.one * 0.9f;
                swampSprite.alpha = 0.7f;
            }
        }
        get {
            return isSwamp;
        }
    }
    bool isCollect;
    /// <summary>
    /// Each set, true or false, reparents collectFront under the shared aiming-tile parent with
    /// depth -100 and toggles the collect object.
    /// </summary>
    public virtual bool IsCollect {
        set {
            isCollect = value;
            if (collectObject != null) {
                collectObject.SetActive(isCollect);
                collectFront.transform.parent = GameLayerParents.Instance.aimingTileParent.transform;
                collectFront.depth = -100;
            }
        }
        get {
            return isCollect;
        }
    }
    /// <summary>
    /// Fixed grid neighbours; HitBlockContainer, the index masks and the throw effect read them,
    /// and they do not change when the fall links below are rewired.
    /// </summary>
    public Tile staticTopTile;
    public Tile staticTopRightTile;
    public Tile staticRightTile;
    public Tile staticRightBottomTile;
    public Tile staticBottomTile;
    public Tile staticBottomLeftTile;
    public Tile staticLeftTile;
    public Tile staticLeftTopTile;
    public Tile[] staticAroundTiles;
    /// <summary>
    /// Neighbours used by the fall-path queries; the diagonal ones are dereferenced there without
    /// null checks, so they must be set wherever those queries run.
    /// </summary>
    public Tile topTile;
    public Tile topRightTile;
    public Tile rightTile;
    public Tile rightBottomTile;
    public Tile bottomTile;
    public Tile bottomLeftTile;
    public Tile leftTile;
    public Tile leftTopTile;
    /// <summary>
    /// Fall chain returned by TopTile and BottomTile, which subclasses may override to redirect the
    /// path.
    /// </summary>
    public Tile linkedTopTile;
    public Tile linkedBottomTile;
    public SphereCollider collider;
    /// <summary>
    /// Container resting on or moving through this tile; Block, Color, IsAiming and IsMatchable all
    /// read it.
    /// </summary>
    public BlockContainer kinematicBlockContainer;
    /// <summary>
    /// Layer that does not fall; AddNonKinematicBlockContainer merges further layers into it.
    /// </summary>
    public BlockContainer nonKinematicBlockContainer;
    /// <summary>
    /// Container already sent toward this tile; while set, HasNoBlockContainer reports the tile as
    /// occupied so nothing else is routed here.
    /// </summary>
    public BlockContainer commingBlockContainer;
    public Tile convoyerFrom;
    public Tile convoyerTo;
    /// <summary>
    /// Copy of arriveCount taken when this tile last settled holding a container.
    /// </summary>
    public int currentArriveCount = 0;
    public virtual int Color
    {
        get
        {
            // No container yields -1.
            if (kinematicBlockContainer != null)
            {
                return kinematicBlockContainer.Color;
            }
            return -1;
        }
    }
    public virtual bool IsAiming {
        get {
            if (kinematicBlockContainer != null) {
                return kinematicBlockContainer.IsAiming;
            }
            return false;
        }
    }
	
    public virtual bool IsMatchable
    {
        get
        {
            if (kinematicBlockContainer != null)
            {
                return kinematicBlockContainer.IsMatchable;
            }
            return false;
        }
    }
	
    //블록이 멈출 수 있는 타일
    public virtual bool IsBlockStay {
        get {
            return true;
        }
    }
	
    //블록이 지나갈 수 있는 타일
    public virtual bool IsBlockPassing {
        get {
            return true;
        }
    }
	
    public virtual bool HasKinematicBlockContainer {
        get {
            if (kinematicBlockContainer == null)
                return false;
            return true;			
        }
    }
	
    public virtual bool HasNonKinematicBlockContainer {
        get {
            if (nonKinematicBlockContainer == null)
                return false;
            return true;			
        }
    }
	
    public virtual bool HasNoBlockContainer {
        get {
            // Empty only when nothing rests here and nothing is incoming.
            if (kinematicBlockContainer == null
                && commingBlockContainer == null) {
                return true;			
            } else {
                return false;
            }
        }
    }
	
    public virtual bool HasDropableBlockContainer {
        get {
            // A container may leave only when its front block is not fixed, it is not already
            // moving, and no other container is coming in.
            if (HasFixedBlock) {
                return false;
            }
            if (kinematicBlockContainer != null
                && !kinematicBlockContainer.isMoving
                && commingBlockContainer == null) {
                return true;			
            } else {
                return false;
            }
        }
    }
	
    public virtual bool HasNoDroppingBlockContainerInTopTiles {
        get {
            // Walks up the fall chain from this tile itself. An EdgeTile reached through empty
            // passable tiles, or an occupied tile, gives false. A fixed block, a non-passing tile
            // or the end of the chain gives true. Example: this empty, above empty, next above
            // holds a fixed block, so the result is true.
            var tmp = this;
            while (tmp != null) {
                if (tmp is EdgeTile) {
                    return false;
                }
                if (tmp.HasFixedBlock) {
                    return true;
                }
                if (!tmp.HasNoBlockContainer) {
                    return false;
                }
                if (!tmp.IsBlockPassing) {
                    return true;
                }
                tmp = tmp.TopTile;
            }
            return true;
        }
    }
	
    public virtual bool HasDroppingBlockInBottomTiles {
        get {
            // Walks down from the tile below, stepping through PassTiles. The first empty tile or
            // moving container gives true, while an edge, a blank or a fixed block that does not
            // pass others gives false; running off the chain also gives true.
            var tmp = BottomTile;
            while (tmp != null) {
                if (tmp is EdgeTile || tmp is BlankTile) {
                    return false;
                }
                if (tmp is PassTile) {
                    tmp = tmp.BottomTile;
                }
                else {
                    var block = tmp.Block;			
                    if (block == null) {
                        return true;
                    }
                    if (block != null) {
                        if (block.IsFixed && !block.IsPassOtherBlocks) {
                            return false;
                        }
                        if (tmp.kinematicBlockContainer.isMoving) {
                            return true;
                        }
                    }
                    tmp = tmp.BottomTile;
                }
            }
            return true;
        }
    }
	
    public virtual Tile LinkedBottomTileToDrop {
        get	{
            // Picks where a container on this tile falls next: straight down first, recursing
            // through PassTiles; otherwise lower-left, then lower-right, each only if it can hold
            // a block and its own column above has nothing that would fall into it. Null means the
            // container stays.
            var bottomTile = BottomTile;
            if (bottomTile == null) return null;
            // All three lower tiles block passage, so nothing can move.
            if (!bottomTile.IsBlockPassing && !bottomLeftTile.IsBlockPassing && !rightBottomTile.IsBlockPassing) {
                return null;
            }			
            if (bottomTile.IsBlockPassing) {
                if (bottomTile is PassTile) {
                    return bottomTile.LinkedBottomTileToDrop;					
                } else if (bottomTile.HasNoBlockContainer) {
                    return bottomTile;
                } else if (bottomTile.kinematicBlockContainer != null
                    && bottomTile.kinematicBlockContainer.isMoving
                    && bottomTile.kinematicBlockContainer.moveTargetTile != bottomTile) {
                    return bottomTile;
                }
			
            }
            if (bottomLeftTile.IsBlockStay && bottomLeftTile.HasNoDroppingBlockContainerInTopTiles) {
                if (bottomLeftTile.HasNoBlockContainer) {
                    return bottomLeftTile;
                } else if (bottomLeftTile.kinematicBlockContainer != null
                    && bottomLeftTile.kinematicBlockContainer.isMoving
                    && bottomLeftTile.kinematicBlockContainer.moveTargetTile != bottomLeftTile) {
                    return bottomLeftTile;
                }
            }
            if (rightBottomTile.IsBlockStay && rightBottomTile.HasNoDroppingBlockContainerInTopTiles) {
                if (rightBottomTile.HasNoBlockContainer) {
                    return rightBottomTile;
                } else if (rightBottomTile.kinematicBlockContainer != null
                    && rightBottomTile.kinematicBlockContainer.isMoving
                    && rightBottomTile.kinematicBlockContainer.moveTargetTile != rightBottomTile) {
                    return rightBottomTile;
                }
            }
            return null;
        }
    }
	
    public virtual Tile LinkedBottomTileNotBlank {
        get	{
            // Like LinkedBottomTileToDrop but only asks which lower tile can hold a block,
            // ignoring occupancy: straight down first, then the two diagonals with the same column
            // check.
            var bottomTile = BottomTile;
            if (bottomTile == null) return null;
            if (!bottomTile.IsBlockStay && bottomLeftTile.IsBlockStay && rightBottomTile.IsBlockStay) {
                return null;
            }			
            if (bottomTile.IsBlockStay) {
                return bottomTile;
            }
            if (bottomLeftTile.IsBlockStay && bottomLeftTile.HasNoDroppingBlockContainerInTopTiles) {
                return bottomLeftTile;
            }
            if (rightBottomTile.IsBlockStay && rightBottomTile.HasNoDroppingBlockContainerInTopTiles) {
                return rightBottomTile;
            }
            return null;
        }
    }
	
    public virtual Tile LinkedTopTileHasDropableBlockContainer {
        get	{
            // Finds the tile whose container should move down into this one. An EdgeTile above is
            // returned as is; the tile straight above counts if it passes blocks and its container
            // can leave; diagonals (upper-right, then upper-left) are tried only when the straight
            // column above holds nothing that will drop.
            var topTile = TopTile;
            if (topTile == null) return null;
            if (topTile is EdgeTile) {
                return topTile;
            }
            if (topTile.IsBlockPassing && topTile.HasDropableBlockContainer) {
                return topTile;
            }
            if (topTile.HasNoDroppingBlockContainerInTopTiles) {
                if (topRightTile.IsBlockStay && topRightTile.HasDropableBlockContainer) {
                    return topRightTile;
                }
                if (leftTopTile.IsBlockStay && leftTopTile.HasDropableBlockContainer) {
                    return leftTopTile;
                }
            }
            return null;
        }
    }
	
    public virtual Tile LinkedTopTileIsBlockStay {
        get	{
            // Finds the tile above holding a non-fixed block or a playing explosive, stepping
            // through PassTiles. A diagonal is used only when the side neighbour's TopTile is that
            // diagonal, meaning the side column links straight up to it.
            var topTile = TopTile;
            if (topTile == null) return null;
            if (topTile.IsBlockPassing) {
				
                if (topTile is PassTile) {
                    return topTile.LinkedTopTileIsBlockStay;
                } else {
                    var block = topTile.Block;
                    if (block != null && !block.IsFixed)
                        return topTile;
                    if (topTile.kinematicBlockContainer != null
                        && topTile.kinematicBlockContainer.HasPlayingExplosiveBlock) {
                        return topTile;
                    }
                }
            }
            if (rightTile.TopTile == topRightTile && topRightTile.IsBlockStay) {
                var block = topRightTile.Block;
                if (block != null && !block.IsFixed)
                    return topRightTile;
                if (topRightTile.kinematicBlockContainer != null
                   && topRightTile.kinematicBlockContainer.HasPlayingExplosiveBlock) {
                    return topRightTile;
                }
            }
            if (leftTile.TopTile == leftTopTile && leftTopTile.IsBlockStay) {
                var block = leftTopTile.Block;
                if (block != null && !block.IsFixed)
                    return leftTopTile;
                if (leftTopTile.kinematicBlockContainer != null
                   && leftTopTile.kinematicBlockContainer.HasPlayingExplosiveBlock) {
                    return leftTopTile;
                }
            }
            return null;
        }
    }
	
    public virtual Tile TopTile {
        get {
            return linkedTopTile;
        }
    }
	
    public virtual Tile BottomTile {
        get {
            return linkedBottomTile;
        }
    }
	
    public virtual Block Block
    {
        get
        {
            // The front block is entry 0 of the container's list; an empty list gives null, as
            // does a missing container.
            if (kinematicBlockContainer != null && kinematicBlockContainer.blockList.Count > 0)
            {
                return kinematicBlockContainer.blockList[0];
            }
            return null;
        }
    }
    public virtual Block NonKinematicBlock {
        get {
            if (nonKinematicBlockContainer != null && nonKinematicBlockContainer.blockList.Count > 0) {
                return nonKinematicBlockContainer.blockList[0];
            }
            return null;
        }
    }
	
    public virtual bool HasFixedBlock
    {
        get
        {
            if (kinematicBlockContainer != null && kinematicBlockContainer.blockList.Count > 0)
            {
                // Only the front block's IsFixed is checked.
                return kinematicBlockContainer.blockList[0].IsFixed;
            }
            return false;
        }
    }

    void Awake () {
        // Observers are registered once per tile; each handler filters the notification down to
        // this tile itself.
        NotificationCenter nc = SceneSingleton<NotificationCenter>.Instance;
        nc.AddObserver(On_BlockManager_Block_Created_With_Merge, Message.BlockManager_Block_Created_With_Merge);
        nc.AddObserver(OnForceRemoveTile, Message.Force_Remove_Tiles);
        nc.AddObserver(On_MatchMaker_HasMatching, Message.MatchMaker_HasMatching, null, 1000);
        nc.AddObserver(On_ExplosionActor_ExplosionTile, Message.ExplosionActor_ExplosionTile, null, 1000);
        nc.AddObserver(On_UIBlockThrowEffect_Move_End, Message.UIBlockThrowEffect_Move_End);
        // Resetting the shared counter here leaves it at 0 once every tile in the scene has woken.
        SetColliderRadiusOrigin ();
        arriveCount = 0;
        currentArriveCount = 0;
    }

    public void SetColliderRadiusHalf () {
        // Radius is a quarter of the cell diagonal: with 50×50 cells, sqrt(5000)≈70.71, giving
        // about 17.68.
        collider.radius = Mathf.Sqrt (width * width + height * height) / 4f * 1f;
    }

    public void SetColliderRadiusOrigin () {
        // Half the cell diagonal: with 50×50 cells, about 35.36.
        collider.radius = Mathf.Sqrt (width * width + height * height) / 2f * 1f;
    }

    public int GetNeighborTileIndex ()
    {
        // Four-bit mask of straight neighbours that are regular grid tiles, with top=1, right=2,
        // bottom=4, left=8.
        int index = GetNeighborTileIndex (staticTopTile, staticRightTile, staticBottomTile, staticLeftTile);
        return index;
    }

    public int GetDiagonalNeighborTileIndex ()
    {
        // Same mask over diagonals, with upper-left=1, upper-right=2, lower-right=4, lower-left=8.
        int index = GetNeighborTileIndex (staticLeftTopTile, staticTopRightTile, staticRightBottomTile, staticBottomLeftTile);
        return index;
    }

    public int GetAimTileIndex (HashSet<Tile> aimHashSet)
    {
        // Four-bit aim mask for straight neighbours; see the static overload for the bit rule.
        int index = GetAimTileIndex (staticTopTile, staticRightTile, staticBottomTile, staticLeftTile, aimHashSet);
        return index;
    }

    public int GetDiagonalAimTileIndex (HashSet<Tile> aimHashSet)
    {
        int index = GetAimTileIndex (staticLeftTopTile, staticTopRightTile, staticRightBottomTile, staticBottomLeftTile, aimHashSet);
        return index;
    }

    /// <summary>
    /// Inverse-style aim mask; see the static overload for the bit rule.
    /// </summary>
    public int GetAimTileIndexObjection (HashSet<Tile> aimHashSet)
    {
        int index = GetAimTileIndexObjection (staticTopTile, staticRightTile, staticBottomTile, staticLeftTile, aimHashSet);
        return index;
    }

    public int GetDiagonalAimTileIndexObjection (HashSet<Tile> aimHashSet)
    {
        int index = GetAimTileIndexObjection (staticLeftTopTile, staticTopRightTile, staticRightBottomTile, staticBottomLeftTile, aimHashSet);
        return index;
    }
    public float GetDepth() {
        // Projects coords onto the gravity vector: with gravity (0,-1) and coords (3,4) the depth
        // is -4.
        var gravity = GravityManager.gravity;
        var depth = coords.x * gravity.x + coords.y * gravity.y;
        return depth;
    }

    static int GetNeighborTileIndex (Tile tile1, Tile tile2, Tile tile4, Tile tile8)
    {
        // Each non-null, non-edge, non-blank, non-pass tile adds its weight, so results range
        // 0–15; for example grid tiles above and to the left give 1+8=9.
        int index = 0;
        if (IsGridArea (tile1))
        {
            index += 1;
        }
        if (IsGridArea (tile2))
        {
            index += 2;
        }
        if (IsGridArea (tile4))
        {
            index += 4;
        }
        if (IsGridArea (tile8))
        {
            index += 8;
        }
		
        return index;
    }

    static int GetAimTileIndex (Tile tile1, Tile tile2, Tile tile4, Tile tile8, HashSet<Tile> aimHashSet)
    {
        // A bit is set when that neighbour is an aiming-area tile (null, edge, blank, pass or
        // swamp) or is missing from aimHashSet, so it stays clear only for a regular non-swamp
        // tile inside the set.
        int index = 0;
        if (IsAimingArea (tile1) || !aimHashSet.Contains (tile1))
        {
            index += 1;
        }
        if (IsAimingArea (tile2) || !aimHashSet.Contains (tile2))
        {
            index += 2;
        }
        if (IsAimingArea (tile4) || !aimHashSet.Contains (tile4))
        {
            index += 4;
        }
        if (IsAimingArea (tile8) || !aimHashSet.Contains (tile8))
        {
            index += 8;
        }
        return index;
    }

    static int GetAimTileIndexObjection (Tile tile1, Tile tile2, Tile tile4, Tile tile8, HashSet<Tile> aimHashSet)
    {
        // A bit is set when the neighbour is a regular non-swamp tile, is absent from aimHashSet,
        // or is null; it stays clear only for an edge, blank, pass or swamp tile that is in the
        // set.
        int index = 0;
        if (!IsAimingArea (tile1) || !aimHashSet.Contains (tile1) || tile1 == null)
        {
            index += 1;
        }
        if (!IsAimingArea (tile2) || !aimHashSet.Contains (tile2) || tile2 == null)
        {
            index += 2;
        }
        if (!IsAimingArea (tile4) || !aimHashSet.Contains (tile4) || tile4 == null)
        {
            index += 4;
        }
        if (!IsAimingArea (tile8) || !aimHashSet.Contains (tile8) || tile8 == null)
        {
            index += 8;
        }
		
        return index;
    }
	
    static bool IsGridArea (Tile tile)
    {
        // Null, edge, blank and pass tiles are outside the playable grid.
        if (tile == null)
            return false;
		
        if (tile is EdgeTile)
            return false;
			
        if (tile is BlankTile)
            return false;

        if (tile is PassTile)
            return false;


        return true;
    }

    static bool IsAimingArea (Tile tile)
    {
        // Unlike IsGridArea, null and the special tiles count as inside, and swamp tiles are added
        // too.
        if (tile == null)
            return true;
		
        if (tile is EdgeTile)
            return true;
			
        if (tile is BlankTile)
            return true;

        if (tile is PassTile)
            return true;

        if (tile.IsSwamp)
            return true;

        return false;
    }
	
    public void AddBlockContainer (BlockContainer container)
    {
        // Only stores the reference; PutBlockContainer also positions the container and sets its
        // originTile.
        kinematicBlockContainer = container;
    }
	
    public virtual void AddNonKinematicBlockContainer (BlockContainer container)
    {
        // The first layer is adopted and placed on this tile. A later one has its blocks copied
        // last-to-first through AddBlockToTop into the existing layer, then it is emptied and
        // force-destroyed.
        if (nonKinematicBlockContainer == null) {
            nonKinematicBlockContainer = container;
            nonKinematicBlockContainer.transform.localPosition = transform.localPosition;
            nonKinematicBlockContainer.originTile = this;
        } else {
            var blockList = container.blockList;
            for( int i=blockList.Count -1; i>=0; --i ) {
                nonKinematicBlockContainer.AddBlockToTop(blockList[i]);
            }	
            // The list is emptied before ForceDestroy so the discarded container no longer lists
            // blocks that now sit in the existing layer.
            container.blockList.Clear();
            container.ForceDestroy();

        }
    }
	
    public void RemoveDummyBlock( DummyBlock dummyblock ) {
        // Acts only when the dummy is the front block of this tile's container.
        if(dummyblock != null && Block == dummyblock) {
            var bc = this.kinematicBlockContainer;

            bc.blockList.Remove(dummyblock);
            dummyblock.Destroy();

            // The container is dropped from this tile only if CheckAndDestroy reports it was
            // destroyed.
            var destroyd = bc.CheckAndDestroy();
            if(destroyd) {
                RemoveBlockContainer(bc);
            }
        }
    }
	
    public void RemoveBlockContainer (BlockContainer blockContainer)
    {
        // A container that is not the current one is ignored.
        if (kinematicBlockContainer == blockContainer)
        {
            kinematicBlockContainer = null;
			
            // With the base property this is always true after the line above, so the incoming
            // reference is cleared too.
            if (!HasKinematicBlockContainer) {
                commingBlockContainer = null;
            }
        }
    }

    public void ForceRemoveBlockContainer() {
        if (kinematicBlockContainer != null) {
            var bc = kinematicBlockContainer;
            // The field is cleared before ForceDestroy so the tile no longer points at the
            // destroyed container.
            kinematicBlockContainer = null;
            bc.ForceDestroy();

            if (!HasKinematicBlockContainer) {
                commingBlockContainer = null;
            }
        }
    }

    public void HitBlockContainer ()
    {
        // The front block is captured before the hit, and its colour and IsObstacle are read
        // afterwards, even if the container has been destroyed.
        var block = Block;
        if (block != null) {
            var kbc = kinematicBlockContainer;
            kbc.Hit ();
            var hp = kbc.HP;
            // Only a container whose HP has reached 0 or below is checked for destruction.
            if (hp <= 0) {
                bool ret = kbc.CheckAndDestroy();
                if (ret) {
                    RemoveBlockContainer (kbc);


                    // On destruction, neighbours are pushed outward: 10 on all eight fixed
                    // neighbours and 5 on the second tile along each straight direction. The eight
                    // direct neighbours are dereferenced without checks, so they must all be
                    // assigned.
                    staticTopTile.PlayBlockDestroyMoveEffect (Vector3.up, 10f);
                    if(staticTopTile.staticTopTile != null)
                        staticTopTile.staticTopTile.PlayBlockDestroyMoveEffect (Vector3.up, 5f);
                    staticBottomTile.PlayBlockDestroyMoveEffect (Vector3.down, 10f);
                    if(staticBottomTile.staticBottomTile != null)
                        staticBottomTile.staticBottomTile.PlayBlockDestroyMoveEffect (Vector3.down, 5f);
                    staticLeftTile.PlayBlockDestroyMoveEffect (Vector3.left, 10f);
                    if(staticLeftTile.staticLeftTile != null)
                        staticLeftTile.staticLeftTile.PlayBlockDestroyMoveEffect (Vector3.left, 5f);
                    staticRightTile.PlayBlockDestroyMoveEffect (Vector3.right, 10f);
                    if(staticRightTile.staticRightTile != null)
                        staticRightTile.staticRightTile.PlayBlockDestroyMoveEffect (Vector3.right, 5f);
                    staticTopRightTile.PlayBlockDestroyMoveEffect (new Vector3 (1, 1, 0), 10f);
                    staticLeftTopTile.PlayBlockDestroyMoveEffect (new Vector3 (-1, 1, 0), 10f);
                    staticRightBottomTile.PlayBlockDestroyMoveEffect (new Vector3 (1, -1, 0), 10f);
                    staticBottomLeftTile.PlayBlockDestroyMoveEffect (new Vector3 (-1, -1, 0), 10f);
					
                }
            }
			
            // Obstacle blocks do not damage the layer beneath.
            if (nonKinematicBlockContainer != null && !block.IsObstacle) {
                var blockColor = block.Color;
                var nonKBlock = NonKinematicBlock;
                // A match-clear carpet takes the colour of the block that hit it before the layer
                // is hit.
                if(nonKBlock!= null && nonKBlock is MatchClearCarpetBlock) {
                    var matchCarpetBlock = nonKBlock as MatchClearCarpetBlock;
                    matchCarpetBlock.Color = blockColor;
                }
                nonKinematicBlockContainer.Hit ();
                // An explosive block in the layer can destroy the container on this hit and clear
                // the field.
                if (nonKinematicBlockContainer == null) return;
                hp = nonKinematicBlockContainer.HP;
                if (hp <= 0) {
                    bool ret = nonKinematicBlockContainer.CheckAndDestroy();
                    if (ret) {
                        // A destroyed layer is dropped so later calls see no layer.
                        nonKinematicBlockContainer = null;
                    }
                }
            }
        }
    }

    public Block SplashAffectContainer () {
        // Only a tile with a front block is affected; otherwise null is returned and nothing is
        // sent.
        if (Block != null) {
            var kbc = kinematicBlockContainer;
            var block = kbc.SplashAffect();
            // The notification fires only when the resulting block is a NormalBlock; other results
            // are returned silently.
            if (block != null && block is NormalBlock) {
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("tile", this);
                userInfo.Add ("blockContainer", kinematicBlockContainer);
                userInfo.Add ("block", block);
                SceneSingleton<NotificationCenter>.Instance.SendNotification (Message.Tile_SplashAffected, userInfo);
            }
            return block;
        }
        return null;

    }

    public Block GrowContainer(int count) {
        // Same pattern as SplashAffectContainer, but with Grow(count) and the Tile_Grow message.
        if (Block != null) {
            var kbc = kinematicBlockContainer;
            var block = kbc.Grow(count);
            if (block != null && block is NormalBlock) {
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("tile", this);
                userInfo.Add ("blockContainer", kinematicBlockContainer);
                userInfo.Add ("block", block);
                SceneSingleton<NotificationCenter>.Instance.SendNotification (Message.Tile_Grow, userInfo);
            }
            return block;
        }
        return null;
    }
	
    public virtual void PutBlockContainer (BlockContainer container)
    {
        AddBlockContainer (container);
        // The container is snapped to this tile's position and records this tile as its origin,
        // which SendBlockContainer later reads.
        container.transform.localPosition = transform.localPosition;
        container.originTile = this;
    }
	
    //도착 후
    public virtual void BlockContainerArrived (BlockContainer container)
    {
        // Clearing the incoming reference first frees the tile for routing. If the arrived
        // container is this tile's own, it either keeps falling to LinkedBottomTileToDrop or, with
        // no lower target, stamps the settle order.
        commingBlockContainer = null;
		
        if (kinematicBlockContainer == container) {
            var targetTile = LinkedBottomTileToDrop;
            if (targetTile == null) {
                IncreaseArriveCount();
            } else {
                SendBlockContainer(targetTile, container);
            }
        } else {
            IncreaseArriveCount();
        }
    }
	
    public virtual void SendBlockContainer (Tile targetTile, BlockContainer container)
    {
        // Origin is read before MoveTo, which may change it.
        var originTile = container.originTile;
        // The container is detached from this tile before moving, so the tile becomes free for the
        // chain pulled down below.
        if (kinematicBlockContainer == container) {
            kinematicBlockContainer = null;
        }
        container.MoveTo (targetTile);
		
        // Pulls the column down. The origin tile's container moves into this tile, then each tile
        // above sends its container into the one below, until an EdgeTile or null is reached.
        // Example: origin A with B above it moves A→this, then B→A.
        if (originTile != null && originTile.HasDropableBlockContainer) {
            var preTile = originTile;
            var curTile = this;
            while(preTile != null && !(preTile is EdgeTile)) {
                // Skipped when the origin is this tile, so a container is not sent onto its own
                // tile.
                if(preTile != curTile) {
                    preTile.SendCurrentBlockContainerTo(curTile);
                }
                curTile = preTile;
                preTile = preTile.LinkedTopTileHasDropableBlockContainer;
            }
        }
    }
	
    public virtual void SendCurrentBlockContainerTo (Tile targetTile)
    {
        if (kinematicBlockContainer != null) {
            var container = kinematicBlockContainer;
            // Fixed containers never move.
            if (container.IsFixed) {
                return;
            } else {
                container.MoveTo (targetTile);
            }
        }
    }
	
    public void MoveShuffleContainerToMe ()
    {
        if (kinematicBlockContainer != null) {
            // The container moves to this tile as part of a shuffle; nothing happens on an empty
            // tile.
            kinematicBlockContainer.ShuffleMoveTo (this);
        }
    }
	
    public void PlayBlockDestroyMoveEffect (Vector3 dir, float distance)
    {
        var block = Block;
        // Fixed or missing blocks get no push effect; the effect lasts 0.2.
        if (block != null && !block.IsFixed) {
            kinematicBlockContainer.PlayExplosionSideEffect (dir, distance, 0.2f);
        }
    }
	
    public void CheckAndDestroyExplosiveBlock (ExplosiveBlock explosiveBlock)
    {
        BlockContainer container = null;
        // Non-kinematic explosives live in the layer container, others in the kinematic one;
        // either may be missing, and then nothing happens.
        if (explosiveBlock.IsNonKinematic) {
            container = nonKinematicBlockContainer;
        } else if (kinematicBlockContainer != null) {
            container = kinematicBlockContainer;
        }
        if (container == null)
            return;
		
        // The underneath block is read before the explosive is removed; a MirrorBlock beneath
        // takes one extra hit.
        var underBlock = explosiveBlock.UnderneathBlock;
        container.HitExplosiveBlock (explosiveBlock);
        if (underBlock != null && underBlock is MirrorBlock) {
            container.Hit();
        }

        // An emptied container is destroyed and cleared from whichever field held it.
        if (!container.HasBlock) {
            var ret = container.CheckAndDestroy ();
            if (ret) {
                RemoveBlockContainer (container);
                if (nonKinematicBlockContainer == container) {
                    nonKinematicBlockContainer = null;
                }
            }
        }
    }

    public void Decay() {
        if (kinematicBlockContainer != null) {
            // Decays and removes the front block. For a DecayBlock, the block underneath it is
            // decayed and removed as well, then the container is destroyed if it reports itself
            // empty.
            var block = Block;
            block.Decay();
            kinematicBlockContainer.RemoveBlock(block);
            if(block is DecayBlock && block.UnderneathBlock != null) {
                block.UnderneathBlock.Decay();
                kinematicBlockContainer.RemoveBlock(block.UnderneathBlock);
            }
            var ret = kinematicBlockContainer.CheckAndDestroy();
            if (ret) {
                RemoveBlockContainer (kinematicBlockContainer);
            }
        }
    }

    public bool HasMissionBlock(MissionData missionData) {
        // The kinematic front block is tested first, and a tile without one returns false even if
        // its layer holds a mission block.
        var block = Block;
        if (block == null) {
            return false;
        }
        if (missionData.IsMissionBlockAndNotComplete(block)) {
            return true;
        }
        Block nonKtBlock = null;
        if (nonKinematicBlockContainer != null && nonKinematicBlockContainer.blockList.Count > 0) {
            // The layer is checked at its last entry, whereas NonKinematicBlock reads entry 0.
            nonKtBlock = nonKinematicBlockContainer.blockList[nonKinematicBlockContainer.blockList.Count - 1];
        }
        if (nonKtBlock == null) {
            return false;
        }
        if (missionData.IsMissionBlockAndNotComplete(nonKtBlock)) {
            return true;
        }
        return false;
    }

    public static float GetSpeedWith (Tile a, Tile b) {
        // The larger of the two axis gaps is used. A gap under 2 gives 1; otherwise it is scaled
        // by 1.1, so (0,0)-(3,1) gives 3.3.
        float d1 = a.coords.x - b.coords.x;
        float d2 = a.coords.y - b.coords.y;
        d1 = Mathf.Abs(d1);
        d2 = Mathf.Abs(d2);
        var max = Mathf.Max(d1, d2);
        if(max < 2) {
            max = 1;
        }else {
            max *= 1.1f;
        }
        return max;
    }

    public static float GetDistanceWith (Tile a, Tile b) {
        // Manhattan distance: (0,0)-(3,1) gives 4.
        float d1 = a.coords.x - b.coords.x;
        float d2 = a.coords.y - b.coords.y;
        d1 = Mathf.Abs(d1);
        d2 = Mathf.Abs(d2);
        var total = d1 + d2;
        return total;
    }

    public static float GetShortDistanceWith (Tile a, Tile b) {
        // Larger axis gap: (0,0)-(3,1) gives 3.
        float d1 = a.coords.x - b.coords.x;
        float d2 = a.coords.y - b.coords.y;
        d1 = Mathf.Abs(d1);
        d2 = Mathf.Abs(d2);
        var max = Mathf.Max(d1,d2);
        return max;
    }
	
    public static void PushExplosionBlockToAimingTile (Tile originTile, Tile aimingTile, ExplosiveBlock block)
    {

        // A kinematic explosive moves from the origin's container into the aiming tile's
        // container, and is reparented at zero offset when the two differ.
        if (!block.IsNonKinematic) {
            //kinematic block push
            var originBlockContainer = originTile.kinematicBlockContainer;
            var aimingBlockContainer = aimingTile.kinematicBlockContainer;
            var originBlock = originTile.Block;
            // Without a front block on the origin only a warning is logged.
            if (originBlock == null) {
                Debug.LogWarning("originBlock is null !!");
            } else {
                if (originBlockContainer.blockList.Contains (block)) {
                    originBlockContainer.blockList.Remove (block);
                    aimingBlockContainer.PushExplosiveBlock (block);
                }
			
                if (originBlockContainer != aimingBlockContainer) {
                    block.transform.parent = aimingBlockContainer.transform;
                    block.transform.localPosition = Vector3.zero;
                    aimingBlockContainer.ResetBlockDepth ();
                }
            }
        } else {
            //non kinematic push
            var originBlockContainer = originTile.nonKinematicBlockContainer;
            // For a non-kinematic explosive the target is the origin's own layer, so the block is
            // removed and pushed back into the same container.
            var aimingBlockContainer = originBlockContainer;

            if(originBlockContainer == null) {
                return;
            }
            if (originBlockContainer.blockList.Contains (block)) {
                originBlockContainer.blockList.Remove (block);
                aimingBlockContainer.PushExplosiveBlock (block);
            }
        }
    }
	
	
    /// <summary>
    /// Weighted pool from which GetSwampBlockData draws.
    /// </summary>
    protected TicketMachine<RawBlockData> ticketMachine;
    /// <summary>
    /// Block definitions IsCollectBlock matches against; must be filled before it runs on a tile
    /// holding a block.
    /// </summary>
    protected List<RawBlockData> collectBlockList;
	
    public void SetCollectBlockData (List<string> list) {
        // Appends to any earlier list; every name goes through BlockSet.Get with no key check.
        if (collectBlockList == null)
            collectBlockList = new List<RawBlockData>();
        for (int i=0; i<list.Count; ++i) {
            RawBlockData blockData = BlockSet.Get(list[i]);
            collectBlockList.Add(blockData);
        }
    }
	
    public void SetTicketMachine (List<TicketRatioData<string>> list) {
        if (ticketMachine == null)
            ticketMachine = new TicketMachine<RawBlockData>();
		
        for (int i=0; i<list.Count; ++i) {
            var itemName = list[i].item;
            var ratio = list[i].ratio;
			
            // Names missing from BlockSet are skipped rather than added.
            if (BlockSet.ContainsKey(itemName)) {
                RawBlockData blockData = BlockSet.Get (itemName);
                ticketMachine.AddItem(ratio, blockData);
            }
        }
    }
	
    protected void IncreaseArriveCount ()
    {
        // Only tiles holding a container take a stamp, and each stamp is one higher than the last
        // across all tiles.
        if (HasKinematicBlockContainer) {
            currentArriveCount = ++arriveCount;
        }
    }
	
    public RawBlockData GetSwampBlockData () {
        // An empty or unset pool gives null.
        if (ticketMachine != null && ticketMachine.HasItem) {
            return ticketMachine.GetItem();
        }
        return null;
    }
	
    public bool IsCollectBlock () {
        var block = Block;
        if (block != null) {
            for (int i=0; i<collectBlockList.Count; ++i) {
                var blockData = collectBlockList[i];
                // A match needs both the same block name and the same colour.
                if (blockData.Block == block.name
                    && blockData.Color == block.Color) {
                    return true;
                }
            }
        }
        return false;
    }
	
    void PlayBlockThrowArriveEffect (Tile tile) {
        if (tile != null && tile.kinematicBlockContainer != null) {
            // Pushes the neighbour away from this tile: for the right neighbour at x+1 the
            // direction is (1,0).
            tile.kinematicBlockContainer.PlayExplosionSideEffect ((Vector3)(tile.coords - coords), 10f, 0.2f);
        }
    }
	
    #region	notifications
	
    void On_BlockManager_Block_Created_With_Merge (Notification notification) {
        var block = (Block)notification.userInfo["block"];
        var tile = (Tile)notification.userInfo["tile"];
        // Only a merged EggBlock on this tile that has reached MAX_EGG_COLOR is hit; the hit runs
        // 0.9 later through Invoke by method name.
        if (tile == this && block is EggBlock) {
            if (block.Color == EggBlock.MAX_EGG_COLOR) {
                System.Action hit = HitBlockContainer;
                Invoke (hit.Method.Name, 0.9f);
            }
        }
    }

    void OnForceRemoveTile( Notification notification ) {
        var tiles = (Tile[])notification.userInfo["tiles"];
        // Handled once for each time this tile appears in the array.
        for (int i=0; i<tiles.Length; ++i) {
            if( tiles[i] == this ) {
                ForceRemoveBlockContainer();
            }
        }
    }
	
    void On_MatchMaker_HasMatching (Notification notification) {
        var matchTileList = (List<Tile>)notification.userInfo["matchTileList"];
        var splashTileList = (List<Tile>)notification.userInfo["splashTileList"];

        var block = Block;
        if (block != null) {
            // A tile in both lists takes only the splash path, and is hit there only if its block
            // takes splash damage.
            if (splashTileList.Contains (this)) {
                if (block.IsSplashDamaged) {
                    HitBlockContainer();
                }
            } else if (matchTileList.Contains (this)) {
                // A DoubleBlock's score becomes the sum of every matched tile's front block score
                // before it is hit.
                if (block is DoubleBlock) {
                    int score = 0;
                    for (int i=0; i<matchTileList.Count; ++i) {
                        score += matchTileList[i].Block.Score;
                    }
                    block.Score = score;
                } else if (block is NormalBlock) {
                    // A NormalBlock's score is taken off the PreHP of each splashed MonsterBlock
                    // that has colour -1 or the same colour and PreHP above 0; with score 10 and
                    // PreHP 25, PreHP becomes 15.
                    foreach( var it in splashTileList ) {
                        if( it.Block != null && it.Block is MonsterBlock ) {
                            if( it.Block.Color == -1 || it.Block.Color == block.Color ) {
                                var monsterBlock = it.Block as MonsterBlock;
                                if(monsterBlock.PreHP>0) {
                                    monsterBlock.PreHP -= block.Score;
                                    var userInfo = new Dictionary<string, object>();
                                    userInfo.Add("block", block );
                                    userInfo.Add("score", block.Score );
                                    userInfo.Add("monster_block", monsterBlock );
                                    userInfo.Add("tile", it );
                                    SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Block_Attacked_To_MonsterBlock, userInfo);
                                }
                            }

                        }
                    }
                }
                // Every matched tile with a block is hit, whatever its block type.
                HitBlockContainer();
            }
        }
    }
	
    void On_ExplosionActor_ExplosionTile (Notification notification) {
        var targetTile = (List<Tile>)notification.userInfo["explosionTileList"];
        var blockList = (List<Block>)notification.userInfo["explosionBlockList"];
        var monsterTileHashSet = (HashSet<Tile>)notification.userInfo["monsterTileHashSet"];
        // Monster tiles are not hit directly; they take score damage below instead.
        if (targetTile.Contains (this) && !monsterTileHashSet.Contains(this)) {
            // A block that ignores explosions has its HP raised by one before the hit.
            if(Block != null && Block.IsIgnoreExplosion) {
                Block.HP++;
            }
            HitBlockContainer();
        }
        if( monsterTileHashSet.Contains(this) ) {
            for (int i=0; i<blockList.Count; ++i) {
                var block = blockList[i];
                // Each exploded NormalBlock whose colour matches this tile's monster, or when that
                // colour is -1, takes its score off the monster's PreHP while PreHP stays above 0.
                if( block != null && block is NormalBlock && Block != null ) {
                    if( Block.Color == -1 || Block.Color == block.Color) {
                        var monsterBlock = Block as MonsterBlock;
                        if (monsterBlock.PreHP > 0) {
                            monsterBlock.PreHP -= block.Score;
                            var userInfo = new Dictionary<string, object>();
                            userInfo.Add("block", block);
                            userInfo.Add("score", block.Score);
                            userInfo.Add("monster_block", monsterBlock);
                            userInfo.Add("tile", this);
                            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Block_Attacked_To_MonsterBlock, userInfo);
                        }
                    }
                    
                }
            }
        }
    }
	
    void On_UIBlockThrowEffect_Move_End (Notification notification) {
        var tile = (Tile)notification.userInfo["tile"];
        // When a thrown block lands on this tile, all eight neighbours are pushed outward.
        if (tile == this) {
            PlayBlockThrowArriveEffect (staticTopTile);
            PlayBlockThrowArriveEffect (staticTopRightTile);
            PlayBlockThrowArriveEffect (staticRightTile);
            PlayBlockThrowArriveEffect (staticRightBottomTile);
            PlayBlockThrowArriveEffect (staticBottomTile);
            PlayBlockThrowArriveEffect (staticBottomLeftTile);
            PlayBlockThrowArriveEffect (staticLeftTile);
            PlayBlockThrowArriveEffect (staticLeftTopTile);
        }
    }
    #endregion
}
