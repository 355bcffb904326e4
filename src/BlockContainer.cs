/*
 * Manages a stack of blocks that sits on one board tile, and animates the stack as one unit as it
 * moves between tiles. blockList holds the stack with index 0 as the top, so the single-value
 * getters read the top block while HP sums the whole list. Explosive blocks live in a separate
 * list that still counts toward HasBlock. MoveTo and TeleportTo start a move coroutine at once
 * when the container is idle, and queue the request while isMoving is set.
 * MoveCoroutineFinishProcess then hands the container to the arriving tile, and either starts the
 * next queued move or clears the moving flags and posts an arrive notification.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Coroutines are started and stopped by method-name string. A StopCoroutine by name therefore
/// halts every instance started under that name on this behaviour, not just one.
/// </summary>
public class BlockContainer : TransformBehaviour
{
    #region PROPERTY

    private int depth;
    /// <summary>
    /// Tile the container currently rests on. MoveCoroutineFinishProcess sets it on arrival, and
    /// every move animation and effect uses it as its start point.
    /// </summary>
    public Tile originTile;
    /// <summary>
    /// Destination of the move in progress; it is set back to null once the move finishes.
    /// </summary>
    public Tile moveTargetTile;
    /// <summary>
    /// True while a move or teleport coroutine runs. While it is set, MoveTo and TeleportTo queue
    /// their request instead of starting it.
    /// </summary>
    public bool isMoving;
    /// <summary>
    /// When set, MoveTo and TeleportTo skip the BlockContainer_Move notification, and the final
    /// arrival clears isPlayerSwitch. The final arrival also resets this flag to false.
    /// </summary>
    public bool isMoveBack;
    /// <summary>
    /// While set, the landing bounce is not played and MoveToCoroutine does not pull a queued
    /// gravity-direction move forward.
    /// </summary>
    public bool isPlayerSwitch;
    /// <summary>
    /// Counts arrivals in the current chain of queued moves. GetMoveTime shortens later legs with
    /// it, and it returns to 0 when the queue empties.
    /// </summary>
    public int arriveCount;
    public List<Block> blockList;
    /// <summary>
    /// Name of the move coroutine most recently started, or empty after the finish step runs with
    /// nothing queued.
    /// </summary>
    public string playingCoroutine = string.Empty;
    /// <summary>
    /// Kept apart from blockList. PopExplosiveBlock treats the last element as the top of this
    /// stack.
    /// </summary>
    public List<Block> playingExplosiveBlockStack = new List<Block>();
    /// <summary>
    /// Moves requested while isMoving was true. MoveCoroutineFinishProcess starts them one by one,
    /// in the order they were queued.
    /// </summary>
    Queue<MoveTargetData> moveTargetDataQueue = new Queue<MoveTargetData>();
    /// <summary>
    /// Direction of the last drop, used by the landing bounce. The explosion and bounce effects
    /// reset it to zero when they finish.
    /// </summary>
    private Vector3 lastDropDirection;
    /// <summary>
    /// Running sum of explosion push directions that PlayExplosionSideEffect compares and
    /// accumulates.
    /// </summary>
    private Vector3 lastExplosionSideDirection;
    public List<Tile> moveLogList = new List<Tile>();
    /// <summary>
    /// Added in OnEnable when absent. ResetBlockDepth marks it changed after it reassigns depths.
    /// </summary>
    public UIWidget widget;
	public static float BLOCK_MOVE_TIME = 0.137f;
	/// <summary>
	/// Shared scale data for PlayShowUnderneathBlockAnimation, built from 0f, 1f, 0.3f with
	/// EaseOut.
	/// </summary>
	static TransformData<float> showUnderneathBlockTransformData = new TransformData<float>(0f, 1f, 0.3f, TransformMethod.EaseOut);

    #endregion

    #region GETTER & SETTER

    /// <summary>
    /// Only the top block decides; an empty stack reports false.
    /// </summary>
    public bool IsFixed
    {
        get
        {
            if (blockList.Count > 0)
            {
                return blockList[0].IsFixed;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Only the top block decides; an empty stack reports false.
    /// </summary>
    public bool IsAiming
    {
        get
        {
            if (blockList.Count > 0)
            {
                return blockList[0].IsAming;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Only the top block decides; an empty stack reports false.
    /// </summary>
    public bool IsMatchable
    {
        get
        {
            if (blockList.Count > 0)
            {
                return blockList[0].IsMatchable;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Color of the top block, or -1 when the stack is empty.
    /// </summary>
    public int Color
    {
        get
        {
            if (blockList.Count > 0)
            {
                return blockList[0].Color;
            }
            else
            {
                return -1;
            }
        }
    }

    ///<summary>
    /// 把塔里所有的方块的HP加起来
    ///</summary>
    public int HP
    {
        // Returns 0 for an empty stack. Explosive blocks in playingExplosiveBlockStack are not
        // counted.
        get
        {
            int ret = 0;
            for (int i = 0; i < blockList.Count; i++)
            {
                ret += blockList[i].HP;
            }
            return ret;
        }
    }

    /// <summary>
    /// The getter reads the top block and returns -1 when empty. The setter writes every block in
    /// blockList but none of the explosive blocks.
    /// </summary>
    public float Alpha
    {
        get
        {
            if (blockList.Count > 0)
            {
                return blockList[0].Alpha;
            }
            else
            {
                return -1;
            }
        }
        set
        {
            for (int i = 0; i < blockList.Count; i++)
            {
                blockList[i].Alpha = value;
            }
        }
    }

    /// <summary>
    /// Explosive blocks count here. So a container whose blockList is empty but which still holds a
    /// playing explosive block is not released by CheckAndDestroy.
    /// </summary>
    public bool HasBlock
    {
        get
        {
            int count = 0;
            count += playingExplosiveBlockStack.Count;
            count += blockList.Count;

            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public bool HasPlayingExplosiveBlock
    {
        get
        {
            if (playingExplosiveBlockStack.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    #endregion

    #region UNITY_FUNC

    /// <summary>
    /// Resets tile links, flags and both block lists each time the object is enabled. The widget is
    /// added only once and is kept across later enables.
    /// </summary>
    void OnEnable()
    {
        if (widget == null)
        {
            widget = gameObject.AddComponent<UIWidget>();
        }
        originTile = null;
        moveTargetTile = null;
        isMoving = false;
        isMoveBack = false;
        isPlayerSwitch = false;
        playingExplosiveBlockStack.Clear();
        blockList.Clear();
    }

    /// <summary>
    /// Being disabled mid-move only logs. The container then leaves originTile's two container
    /// slots only where they still point at this one, so a different container already placed there
    /// is left alone.
    /// </summary>
    void OnDisable()
    {
        if (isMoving)
        {
            Debug.LogWarning("OnDisable   isMoveing == true ");
        }
        if (isMoveBack)
        {
            Debug.LogError("OnDisable   isMoveBack == true ");
        }
        if (originTile != null)
        {
            if (originTile.kinematicBlockContainer == this)
            {
                originTile.kinematicBlockContainer = null;
            }
            if (originTile.nonKinematicBlockContainer == this)
            {
                originTile.nonKinematicBlockContainer = null;
            }
        }
    }

    #endregion

    #region PUBLIC_FUNC

	/// <summary>
	/// Consecutive arrivals speed the movement up. With a base of 0.2, the first leg takes 0.2, the
	/// second 0.16, and the third and later ones 0.12.
	/// </summary>
	private float GetMoveTime()
	{
		var ret = Config.BLOCK_MOVE_TIME;
		if(arriveCount==0)
		{
			ret *= 1.0f;
		}
		else if(arriveCount==1)
		{
			ret *= 0.8f;
		}
		else if(arriveCount>=2)
		{
			ret *= 0.6f;
		}
		return ret;
	}

    ///<summary>
    /// 添加方块到塔的顶部
    ///</summary>
    public void AddBlockToTop(Block block)
    {
        // Adding a block that is already in the stack does nothing.
        if (blockList.Contains(block) == false)
        {
            block.blockContainer = this;

            Block oldTopBlock = null;
            if (blockList.Count > 0)
            {
                oldTopBlock = blockList[0];
            }

            // The new block goes to index 0 and links to the previous top as its UnderneathBlock,
            // so each block's link points one index deeper.
            blockList.Insert(0, block);
            block.UnderneathBlock = oldTopBlock;

            // The block is reparented and snapped to the container's origin, so it follows the
            // container's own movement.
            block.transform.parent = transform;
            block.transform.localScale = Vector3.one;
            block.transform.localPosition = Vector3.zero;

            var userInfo = new Dictionary<string, object>();
            userInfo.Add("block", block);
            userInfo.Add("blockContainer", this);
            NotificationCenter.Instance.SendNotification(Message.BlockContainer_Block_AddToTop, userInfo);

            // Depths are recomputed because every existing block shifted one index down.
            ResetBlockDepth();
        }
    }

    /// <summary>
    /// 代替方块
    /// </summary>
    public void ReplaceBlock(Block originBlock, Block newBlock)
    {
        // An originBlock not in the stack leaves everything unchanged.
        if (blockList.Contains(originBlock))
        {
            int index = blockList.IndexOf(originBlock);
            blockList.Remove(originBlock);
            // The replacement takes the position originBlock had in the stack.
            blockList.Insert(index, newBlock);
            // The block above (index - 1) pointed at originBlock, so its link moves to the
            // replacement. At index 0 there is nothing above to relink.
            if (index > 0)
            {
                blockList[index - 1].UnderneathBlock = newBlock;
            }

            // The replacement inherits originBlock's downward link, and originBlock is unlinked
            // and released from this container.
            newBlock.UnderneathBlock = originBlock.UnderneathBlock;
            originBlock.UnderneathBlock = null;

            newBlock.transform.parent = transform;
            newBlock.transform.localScale = Vector3.one;
            newBlock.transform.localPosition = Vector3.zero;

            originBlock.blockContainer = null;
            newBlock.blockContainer = this;

            ResetBlockDepth();
        }
    }

    /// <summary>
    /// Returns the remaining count even when the block was absent, so callers can test for an empty
    /// stack. ResetBlockDepth is skipped when nothing remains.
    /// </summary>
    public int RemoveBlock(Block block)
    {
        if (blockList.Contains(block))
        {
            blockList.Remove(block);
            block.blockContainer = null;
            block.UnderneathBlock = null;
            if (blockList.Count > 0)
            {
                ResetBlockDepth();
            }
        }

        return blockList.Count;
    }

    public void MoveTo(Tile tile)
    {
        var moveTargetData = new MoveTargetData();
        moveTargetData.moveTarget = tile;
        moveTargetData.func = MoveToCoroutine;
        // The coroutine name is taken from the delegate, so StartCoroutine by string follows the
        // method if it is renamed.
        if (isMoving == false)
        {
            // Moves flagged as isMoveBack are not announced.
            if (isMoveBack == false)
            {
                var userInfo = new Dictionary<string, object>();
                userInfo.Add("blockContainer", this);
                NotificationCenter.Instance.SendNotification(Message.BlockContainer_Move, userInfo);
            }
            StartCoroutine(moveTargetData.func.Method.Name, moveTargetData.moveTarget);
            playingCoroutine = moveTargetData.func.Method.Name;
        }
        else
        {
            moveTargetDataQueue.Enqueue(moveTargetData);
        }
    }

    public void MoveToOriginTile(float time)
    {
        // Reads originTile directly, so it needs a non-null originTile. It does not touch isMoving
        // or the queue.
        StartCoroutine(moveLocalFunc.Method.Name,
            TransformData<Vector3>.Init(transform.localPosition, originTile.transform.localPosition, time, gameObject)
        );
    }

    public void ShuffleMoveTo(Tile tile)
    {
        Func<object, IEnumerator> func = ShuffleMoveToTileCoroutine;
        // Any running shuffle is stopped first, so a repeated shuffle restarts from the current
        // position instead of two running at once.
        StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name, tile);
    }

    public void MoveWorldTo(Vector3 position, float moveTime = 1f)
    {
        StartCoroutine(moveWorldFunc.Method.Name,
            TransformData<Vector3>.Init(transform.position, position, moveTime)
        );
    }

    public void MoveWorldToLegacy(Vector3 position, float moveTime = 1f)
    {
        StartCoroutine(moveWorldFuncLegacy.Method.Name,
            TransformData<Vector3>.Init(transform.position, position, moveTime)
        );
    }

    public void RotateAround(Vector3 point, float angle, float time)
    {
        StartCoroutine(rotateAroundFunc.Method.Name,
            TransformData<Vector3, float>.Init(point, angle, time)
        );
    }

    ///<summary>
    /// 把方块塔从当前格子移动到目标格子
    ///</summary>
    public void TeleportTo(Tile tile)
    {
        // Queues the same way as MoveTo. Each queued entry keeps its own coroutine, so a teleport
        // queued behind a roll still runs as a teleport.
        var moveTargetData = new MoveTargetData();
        moveTargetData.moveTarget = tile;
        moveTargetData.func = TeleportToCoroutine;
        if (isMoving == false)
        {
            if (isMoveBack == false)
            {
                var userInfo = new Dictionary<string, object>();
                userInfo.Add("blockContainer", this);
                NotificationCenter.Instance.SendNotification(Message.BlockContainer_Move, userInfo);
            }
            StartCoroutine(moveTargetData.func.Method.Name, moveTargetData.moveTarget);
            playingCoroutine = moveTargetData.func.Method.Name;
        }
        else
        {
            moveTargetDataQueue.Enqueue(moveTargetData);
        }
    }

    public void ClearBlockList()
    {
        // Each block goes through Block.Destroy before the list is emptied. Explosive blocks are
        // untouched and depths are not reset.
        for (int i = 0; i < blockList.Count; i++)
        {
            var block = blockList[i];
            block.Destroy();
        }
        blockList.Clear();
    }

    public void ClearBlockListWithOut(Block keepBlock)
    {
        // Each block other than keepBlock is destroyed and removed; i is stepped back after a
        // removal so the block shifted into index i is not skipped. keepBlock stays in blockList.
        for (int i = 0; i < blockList.Count; i++)
        {
            var block = blockList[i];
            if (block == keepBlock)
            {
                continue;
            }
            block.Destroy();
            blockList.Remove(block);
            i--;
        }
    }

    /// <summary>
    /// Tears down whatever the container holds. Blocks are released through GameObjectPool.Destroy
    /// rather than Block.Destroy, and the explosive list is not released here.
    /// </summary>
    public void ForceDestroy()
    {
        originTile = null;
        moveTargetTile = null;
        isMoving = false;
        isPlayerSwitch = false;
        for (int i = 0; i < blockList.Count; i++)
        {
            GameObjectPool.Destroy(blockList[i].gameObject);
        }
        blockList.Clear();
        moveTargetDataQueue.Clear();

        GameObjectPool.Destroy(gameObject);
    }

    public bool CheckAndDestroy()
    {
        // Proceeds only when HasBlock is false, so held explosive blocks keep the container alive.
        // Running move and teleport coroutines are stopped first, so MoveCoroutineFinishProcess
        // does not run for a released container.
        if (this.HasBlock == false)
        {
            if (isMoving)
            {
                StopMoveAndTeleportCoroutine();
            }
            originTile = null;
            moveTargetTile = null;
            isPlayerSwitch = false;
            isMoving = false;
            blockList.Clear();
            moveTargetDataQueue.Clear();

            GameObjectPool.Destroy(gameObject);
            return true;
        }
        return false;
    }

    ///<summary>
    /// 被击: 塔的方块挨个受击
    ///</summary>
    public void Hit()
    {
        // A block removed at HP <= 0 shifts the next block down to index i, so i is stepped back
        // and that block is hit next.
        for (int i = 0; i < blockList.Count; i++)
        {
            var block = blockList[i];
            // Explosive blocks take no damage here. The hit is posted as a notification carrying
            // the block, this container and originTile, for a listener to act on.
            if (block.IsExplosive)
            {
                ///如果是爆炸块: 通知爆炸块管理器执行
                var userInfo = new Dictionary<string, object>();
                userInfo.Add("explosiveBlock", block as ExplosiveBlock);
                userInfo.Add("blockContainer", this);
                userInfo.Add("tile", originTile);

                NotificationCenter.Instance.PostNotification(
                    global::Message.BlockContainer_Hit_ExplosiveBlock,
                    userInfo);
            }
            else
            {
                ///如果是普通块

                ///执行本块被击特效(或损失血量)
                block.HitBlock();

                ///执行被击后, 当血量小于0就从塔中移除
                if (block.HP <= 0)
                {
                    blockList.Remove(block);
                    block.Destroy();
                    i--;
                }

                ///通知被击成功
                var userInfo = new Dictionary<string, object>();
                // When HP reached 0, the notification still carries the block that was just
                // destroyed.
                userInfo.Add("block", block);
                userInfo.Add("blockContainer", this);
                userInfo.Add("tile", originTile);
                NotificationCenter.Instance.SendNotification(
                    global::Message.BlockContainer_Hit_Block,
                    userInfo);
            }

            ///检测: 继续被击下一个方块? 或 中断被击
            if (block.IsHitWithUnderneathBlock == false)
            {
                // The loop ends at the first block whose IsHitWithUnderneathBlock is false. For a
                // stack [A, B, C] where A passes hits down and B does not, A and B are hit and C
                // is not.
                break;
            }
        }
    }

    ///<summary>
    /// 受爆炸溅射: 
    ///</summary>
    public Block SplashAffect()
    {
        // Only the top block is affected; the method returns null when the stack is empty.
        if (blockList.Count > 0)
        {
            Block block = blockList[0];
            block.SplashAffect();
            return block;
        }
        return null;
    }

    ///<summary>
    /// 血量增长效果
    ///</summary>
    public Block Grow(int count)
    {
        // Only the top block grows; the method returns null when the stack is empty.
        if (blockList.Count > 0)
        {
            Block block = blockList[0];
            block.Grow(count);
            return block;
        }
        return null;
    }

    ///<summary>
    /// 被击爆炸块
    ///</summary>
    public int HitExplosiveBlock(ExplosiveBlock explosiveBlock)
    {
        // Returns the block's HP after the hit, which is 0 or below when the block was removed. A
        // block not held here is left untouched and 0 is returned.
        if (playingExplosiveBlockStack.Contains(explosiveBlock))
        {
            explosiveBlock.HitBlock();
            if (explosiveBlock.HP <= 0)
            {
                playingExplosiveBlockStack.Remove(explosiveBlock);
                GameObjectPool.Destroy(explosiveBlock.gameObject);
            }
            else
            {
                // A surviving block is announced and replays its explosion animation.
                var userInfo = new Dictionary<string, object>();
                userInfo.Add("explosiveBlock", explosiveBlock);
                userInfo.Add("blockContainer", this);
                NotificationCenter.Instance.SendNotification(
                    global::Message.BlockContainer_ExplosiveBlock_Remain,
                    userInfo);
                explosiveBlock.PlayExplosionAnimation();
            }

            return explosiveBlock.HP;
        }
        return 0;
    }

    ///<summary>
    /// 爆炸块减少血量
    ///</summary>
    public int DecayExplosiveBlock(ExplosiveBlock explosiveBlock)
    {
        // Same steps as HitExplosiveBlock, but a surviving block does not replay its explosion
        // animation.
        if (playingExplosiveBlockStack.Contains(explosiveBlock))
        {
            explosiveBlock.HitBlock();
            if (explosiveBlock.HP <= 0)
            {
                playingExplosiveBlockStack.Remove(explosiveBlock);
                GameObjectPool.Destroy(explosiveBlock.gameObject);
            }
            else
            {
                var userInfo = new Dictionary<string, object>();
                userInfo.Add("explosiveBlock", explosiveBlock);
                userInfo.Add("blockContainer", this);
                NotificationCenter.Instance.SendNotification(
                    global::Message.BlockContainer_ExplosiveBlock_Remain,
                    userInfo);
            }

            return explosiveBlock.HP;
        }
        return 0;
    }

    #endregion

    #region PRIVATE_FUNC

    /// <summary>
    /// Runs at the end of every move and teleport, including when the wait for an occupied tile
    /// gave up. The tile is told of the arrival before originTile switches to it.
    /// </summary>
    private void MoveCoroutineFinishProcess(Tile moveTargetTile)
    {
        moveTargetTile.BlockContainerArrived(this);
        originTile = moveTargetTile;
        this.moveTargetTile = null;
        playingCoroutine = string.Empty;
        if (this.moveTargetDataQueue.Count > 0)
        {
            // A queued move starts directly, without a BlockContainer_Move notification and with
            // isMoving still true. Outside callers therefore see the chain as one move, and
            // arriveCount keeps growing across it.
            var moveTargetData = this.moveTargetDataQueue.Dequeue();
            StartCoroutine(moveTargetData.func.Method.Name, moveTargetData.moveTarget);
            playingCoroutine = moveTargetData.func.Method.Name;
        }
        else
        {
            //回归重定义
            if (isMoveBack)
            {
                // Returning home clears isPlayerSwitch, which lets the bounce below play.
                isPlayerSwitch = false;
            }
            isMoving = false;
            isMoveBack = false;
            this.moveTargetTile = null;

            if (!isPlayerSwitch)
            {
                // Bounces 7.5 units over 0.2 seconds along the last drop direction; a zero
                // direction normalizes to zero and gives no visible push.
                var direction = lastDropDirection;
                direction.Normalize();
                PlayBounceEffect(direction, 7.5f, 0.2f);
            }

            arriveCount = 0;

            var userInfo = new Dictionary<string, object>();
            userInfo.Add("blockContainer", this);
            NotificationCenter.Instance.SendNotification(Message.BlockContainer_Arrive, userInfo);
        }
    }

    #endregion








    #region FOR EXPLOSIVE BLOCK

    /// <summary>
    /// Appends to the end of the list, which PopExplosiveBlock treats as the top.
    /// </summary>
    public void PushExplosiveBlock(ExplosiveBlock explosiveBlock)
    {
        explosiveBlock.blockContainer = this;
        playingExplosiveBlockStack.Add(explosiveBlock);
        ResetBlockDepth();
    }

    public ExplosiveBlock PopExplosiveBlock()
    {
        if (playingExplosiveBlockStack.Count > 0)
        {
            // Returns null on an empty stack; otherwise the last element is removed and returned.
            var ret = playingExplosiveBlockStack[playingExplosiveBlockStack.Count - 1] as ExplosiveBlock;
            playingExplosiveBlockStack.Remove(ret);
            return ret;
        }
        else
        {
            return null;
        }
    }

    #endregion









    #region EFFECT

    /// <summary>
    /// Draw depths fall by one per index, with the top block highest. A common container holding
    /// three blocks and two explosive blocks gets depths 0, -1, -2 and 10, 9. A container sitting
    /// in its tile's non-kinematic slot starts at -10 instead. With no originTile, depths and
    /// positions are left as they are but the widget is still marked changed.
    /// </summary>
    public void ResetBlockDepth()
    {
        bool originTileIsCommon = true;
        int topDepth = 0;

        // 块塔的方块们
        if (originTile != null && originTile.nonKinematicBlockContainer == this)
        {
            originTileIsCommon = false;
            topDepth = -10;
        }

        for (var i = 0; i < playingExplosiveBlockStack.Count; i++)
        {
            var block = playingExplosiveBlockStack[i];
            if (originTile != null)
            {
                block.Depth = -i + 10;
                // Each block is snapped back to the container's origin along with its depth.
                block.transform.localPosition = Vector3.zero;
            }
        }

        for (var i = 0; i < blockList.Count; i++)
        {
            var block = blockList[i];

            if (originTile != null)
            {
                block.Depth = -i + topDepth;
                block.transform.localPosition = Vector3.zero;
            }

        }

        widget.MarkAsChanged();
    }

    public void StopMoveAndTeleportCoroutine()
    {
        // Stops both move coroutines by name and clears isMoving. moveTargetTile, the queue and
        // the tile links are left as they were.
        Func<object, IEnumerator> moveFunc = MoveToCoroutine;
        StopCoroutine(moveFunc.Method.Name);

        Func<object, IEnumerator> teleportFunc = TeleportToCoroutine;
        StopCoroutine(teleportFunc.Method.Name);

        this.isMoving = false;
    }

    public void PlayExplosionSideEffect(Vector3 dir, float distance, float time)
    {
        // Both values are |x + y|. An axis-aligned unit direction such as (1,0) or (0,-1) gives 1;
        // diagonals such as (1,1) or (1,-1) give 2 or 0.
        float lastDir = Mathf.Abs(lastExplosionSideDirection.x + lastExplosionSideDirection.y);
        float currDir = Mathf.Abs(dir.x + dir.y);

        ///当上一次不是对角轴向: 新轴向是对角轴向: 就直接扭转朝向
        ///当上一次是对角轴向: 新轴向不是对角轴向: 就屏蔽输入
        if (currDir != 1 && lastDir == 1)
        {
            // While the stored direction sums to 1, any new push that does not sum to 1 is
            // dropped.
            return;
        }

        // Directions accumulate: a stored (1,0) plus a new (0,1) gives (1,1). From zero, the
        // normalized zero adds nothing, so the first push is stored as given.
        lastExplosionSideDirection = dir.normalized + lastExplosionSideDirection.normalized;

        // The sum is not normalized, so the (1,1) case pushes about 1.41 times the distance.
        var transformData = TransformData<Vector3, float>.Init(lastExplosionSideDirection, distance, time);
        Func<object, IEnumerator> func = MoveEffectCoroutine;
        // Restarting the effect keeps overlapping pushes from running side by side.
        StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name, transformData);
    }

    ///<summary>
    /// 播放回弹效果
    ///</summary>
    public void PlayBounceEffect(Vector3 dir, float distance, float time)
    {
        var transformData = TransformData<Vector3, float>.Init(dir, distance, time);
        Func<object, IEnumerator> func = BounceEffectCoroutine;
        // Unlike the side effect, a running bounce is not stopped first.
        StartCoroutine(func.Method.Name, transformData);
    }

	///<summary>
	/// 透明度动画
	///</summary>
	public void PlayAlphaAnimation(float targetAlpha, float time)
	{
		// All running alpha coroutines are halted by name, then one is started for each widget of
		// each block, each from that widget's current alpha.
		StopCoroutine(alphaFunc.Method.Name);
		for(int i=0; i<blockList.Count; i++)
		{
			var block = blockList[i];
			for(int j=0; j<block.widgets.Length; j++)
			{
				StartCoroutine(alphaFunc.Method.Name,
					TransformData<float>.Init(block.widgets[j].alpha, targetAlpha, time, block.widgets[j].gameObject)
				);
			}
		}
	}

    ///<summary>
    /// 点击动画
    ///</summary>
    public void PlayAccentAnimation()
    {
        Func<IEnumerator> func = AccentAnimationCoroutine;
        StartCoroutine(func.Method.Name);
    }

    ///<summary>
    /// 腐化动画
    ///</summary>
    public void PlaySwampAnimation()
    {
        Func<IEnumerator> func = SwampAnimationCoroutine;
        StartCoroutine(func.Method.Name);
    }

    ///<summary>
    /// 收集动画
    ///</summary>
    public void PlayCollectAnimation()
    {
        Func<IEnumerator> func = CollectAnimationCoroutine;
        StartCoroutine(func.Method.Name);
    }

    public void PlayShowUnderneathBlockAnimation()
    {
        // Scales the container up from 0 using the shared static data.
        StartCoroutine(scaleFunc.Method.Name, BlockContainer.showUnderneathBlockTransformData);
    }

    #endregion EFFECT

    #region COROUTINE

    private IEnumerator WaitMoveTargetTileCoroutine()
    {
        var delayTime = 0f;
        var framelate = 1 / Time.deltaTime;
        // Waits while the target still holds a kinematic container, for a little over one second
        // at most.
        while (moveTargetTile != null && this.moveTargetTile.HasKinematicBlockContainer)
        {
            delayTime += Time.deltaTime;
            if (delayTime > 1f)
            {
                // On timeout the target falls back to originTile, so the calling move ends in
                // place.
                moveTargetTile = originTile;
                break;
            }
            yield return null;
        }
    }

    ///<summary>
    /// 下滚: 从origin格子滚到target格子
    ///</summary>
    private IEnumerator MoveToCoroutine(object obj)
    {
        isMoving = true;
        moveTargetTile = (Tile)obj;
        var gra = (Vector3)GravityManager.gravity;
        ///在队列中寻找出一个符合当前重力方向的格子
        if (this.moveTargetDataQueue.Count == 1)
        {
            // With exactly one move queued, it is pulled forward when it lies one gravity step
            // from originTile. This move then heads straight there and the queued entry is
            // consumed. With gravity (0,-1) and origin (3,5), a queued tile at (3,4) matches.
            var moveTargetData = this.moveTargetDataQueue.Dequeue();
            var checkTile = moveTargetData.moveTarget;
            var checkPos = checkTile.coords - originTile.coords;
            if (!this.isPlayerSwitch && gra.x == checkPos.x && gra.y == checkPos.y)
            {
                moveTargetTile = checkTile;
            }
            else
            {
                // A non-matching entry is put back unchanged.
                this.moveTargetDataQueue.Enqueue(moveTargetData);
            }
        }

        ///如果目标格子有方块
        if (moveTargetTile.kinematicBlockContainer != null)
        {
            Func<IEnumerator> waitFunc = WaitMoveTargetTileCoroutine;
            yield return StartCoroutine(waitFunc.Method.Name);
            if (moveTargetTile == null)
            {
                MoveCoroutineFinishProcess(originTile);
                yield break;
            }
        }

        isMoving = true;
        moveTargetTile.commingBlockContainer = this;

		// Tile ownership switches before the animation runs. After a timed-out wait the target
		// equals originTile, so neither tile changes.
		if (moveTargetTile != originTile) {
			moveTargetTile.AddBlockContainer (this);
			originTile.RemoveBlockContainer (this);
		}

		var trans = transform;
		var targetTransform = moveTargetTile.transform;
		var targetLocalPosition = targetTransform.localPosition;
        var localPosition = trans.localPosition;
		var time = GetMoveTime ();


		// Slides in two legs through the midpoint, each taking time/2 and awaited in order.
		var halfPos1 = (originTile.transform.localPosition + moveTargetTile.transform.localPosition) / 2;
        yield return StartCoroutine(moveLocalFunc.Method.Name,
			TransformData<Vector3>.Init(originTile.transform.localPosition, halfPos1, time/2)
        );
        yield return StartCoroutine(moveLocalFunc.Method.Name,
			TransformData<Vector3>.Init(halfPos1, moveTargetTile.transform.localPosition, time/2)
        );
		++arriveCount;

        // Measured from the position before the move, so it gives the direction from the old tile
        // to the new one.
        lastDropDirection = targetLocalPosition - localPosition;
        lastDropDirection.Normalize();

        MoveCoroutineFinishProcess(moveTargetTile);
    }

    private IEnumerator TeleportToCoroutine(object obj)
    {
        isMoving = true;
        moveTargetTile = (Tile)obj;
        moveTargetTile.commingBlockContainer = this;

        // Unlike MoveToCoroutine, commingBlockContainer is set before waiting, and no queued move
        // is pulled forward.
        if (moveTargetTile.kinematicBlockContainer != null)
        {
            Func<IEnumerator> waitFunc = WaitMoveTargetTileCoroutine;
            yield return StartCoroutine(waitFunc.Method.Name);
            if (moveTargetTile == null)
            {
                MoveCoroutineFinishProcess(originTile);
                yield break;
            }
        }

        if (moveTargetTile != originTile)
        {
            moveTargetTile.AddBlockContainer(this);
            originTile.RemoveBlockContainer(this);
        }

        var trans = transform;
        var targetTileTransform = moveTargetTile.transform;
        var targetTileLocalPosition = targetTileTransform.localPosition;
        var direction = (Vector3)GravityManager.gravity;
        var localPosition = trans.localPosition;
		var time = GetMoveTime ();


        // Exits half a tile along gravity from originTile while shrinking to 0. It then re-enters
        // half a tile before the target on the gravity side and grows back to 1. With gravity
        // (0,-1) and Tile.height 100, it exits at origin y - 50 and enters at target y + 50.
        var halfPos1 = originTile.transform.localPosition;
        halfPos1.x += GravityManager.gravity.x * Tile.width / 2;
        halfPos1.y += GravityManager.gravity.y * Tile.height / 2;
		// Scaling is not awaited; it runs alongside the slide of the same length.
		StartCoroutine (scaleFunc.Method.Name,
			TransformData<float>.Init (1f, 0f, time/2, gameObject));
        yield return StartCoroutine(
            moveLocalFunc.Method.Name,
			TransformData<Vector3>.Init(originTile.transform.localPosition, halfPos1, time/2)
        );

        var halfPos2 = targetTileLocalPosition;
        halfPos2.x -= GravityManager.gravity.x * Tile.width / 2;
        halfPos2.y -= GravityManager.gravity.y * Tile.height  / 2;
		StartCoroutine (scaleFunc.Method.Name,
			TransformData<float>.Init(0f, 1f, time/2, gameObject));
		yield return StartCoroutine(
			moveLocalFunc.Method.Name,
			TransformData<Vector3>.Init(halfPos2, targetTileLocalPosition, time/2)
		);
		++arriveCount;

        // The landing bounce after a teleport follows gravity, not the jump between tiles.
        lastDropDirection.x = GravityManager.gravity.x;
        lastDropDirection.y = GravityManager.gravity.y;

        MoveCoroutineFinishProcess(moveTargetTile);
    }

    ///<summary>
    /// 洗牌: 从格子滚到目标格子
    ///</summary>
    private IEnumerator ShuffleMoveToTileCoroutine(object obj)
    {
        // The target tile gets the container and originTile is updated before any animation.
        // isMoving and the queue are not touched.
        moveTargetTile = (Tile)obj;

        moveTargetTile.AddBlockContainer(this);

        // A random 0.1 to 0.4 second duration, so shuffled containers arrive at different moments.
        var transformData = TransformData<Vector3>.Init(
            transform.localPosition,
            moveTargetTile.transform.localPosition,
            UnityEngine.Random.Range(0.1f, 0.4f));

        originTile = moveTargetTile;

        moveTargetTile = null;

        // One frame passes before the slide starts.
        yield return null;

        yield return StartCoroutine(moveLocalFunc.Method.Name, transformData);

        ///本次滚动完毕: 发送通知
        var userInfo = new Dictionary<string, object>();
        userInfo.Add("tile", originTile);
        userInfo.Add("blockContainer", this);
        NotificationCenter.Instance.SendNotification(Message.BlockContainer_SimpleMove_Finish, userInfo);
    }

    ///<summary>
    /// 爆炸散开
    ///</summary>
    IEnumerator MoveEffectCoroutine(object obj)
    {
        // Pushes out from originTile for a third of the time and returns over the remaining two
        // thirds.
        var tfData = (TransformData<Vector3, float>)obj;
        var dir = tfData.value1;
        var distance = tfData.value2;
        var time = tfData.time;

        var originPosition = originTile.transform.localPosition;
        var targetPosition = originPosition + dir * distance;
        var goData = TransformData<Vector3>.Init(originPosition, targetPosition, time * 1 / 3);
        var backData = TransformData<Vector3>.Init(targetPosition, originPosition, time * 2 / 3);

        // Stopping every local-move coroutine by name also cuts short a leg of a move in progress.
        StopCoroutine(moveLocalFunc.Method.Name);

        yield return StartCoroutine(moveLocalFunc.Method.Name, goData);
        yield return StartCoroutine(moveLocalFunc.Method.Name, backData);

        lastDropDirection = Vector3.zero;
    }

    IEnumerator BounceEffectCoroutine(object obj)
    {
        // Same shape as MoveEffectCoroutine but with equal halves; a time of 0.2 gives 0.1 out and
        // 0.1 back.
        var tfData = (TransformData<Vector3, float>)obj;
        var dir = tfData.value1;
        var distance = tfData.value2;
        var time = tfData.time;

        var originPosition = originTile.transform.localPosition;
        var targetPosition = originPosition + dir * distance;
        var goData = TransformData<Vector3>.Init(originPosition, targetPosition, time * 1 / 2);
        var backData = TransformData<Vector3>.Init(targetPosition, originPosition, time * 1 / 2);

        StopCoroutine(moveLocalFunc.Method.Name);

        yield return StartCoroutine(moveLocalFunc.Method.Name, goData);
        yield return StartCoroutine(moveLocalFunc.Method.Name, backData);

        lastDropDirection = Vector3.zero;
    }

    IEnumerator AccentAnimationCoroutine()
    {
        // Grows to 1.3 while swinging 0, 20, -20, 20, -20, 20, 0 in six 0.2-second legs, then
        // shrinks back. The final shrink is not awaited.
        StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(1f, 1.3f, 0.2f));
        yield return StartCoroutine(localRotateFunc.Method.Name, TransformData<float>.Init(0f, 20f, 0.2f));
        yield return StartCoroutine(localRotateFunc.Method.Name, TransformData<float>.Init(20f, -20f, 0.2f));
        yield return StartCoroutine(localRotateFunc.Method.Name, TransformData<float>.Init(-20f, 20f, 0.2f));
        yield return StartCoroutine(localRotateFunc.Method.Name, TransformData<float>.Init(20f, -20f, 0.2f));
        yield return StartCoroutine(localRotateFunc.Method.Name, TransformData<float>.Init(-20f, 20f, 0.2f));
        yield return StartCoroutine(localRotateFunc.Method.Name, TransformData<float>.Init(20f, 0f, 0.2f));
        StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(1.3f, 1f, 0.2f));
    }

    IEnumerator SwampAnimationCoroutine()
    {
        // Makes three full turns while shrinking to 0 over one second, then three more while
        // growing back, so the coroutine lasts about two seconds.
        StartCoroutine(localRotateFunc.Method.Name,
            TransformData<float>.Init(0f, 360f * 3, 1f, gameObject)
        );
        StartCoroutine(scaleFunc.Method.Name,
            TransformData<float>.Init(1f, 0f, 1f, gameObject)
        );
        yield return new WaitForSeconds(1f);

        StartCoroutine(localRotateFunc.Method.Name,
            TransformData<float>.Init(0f, 360 * 3, 1f, gameObject)
        );
        StartCoroutine(scaleFunc.Method.Name,
            TransformData<float>.Init(0f, 1f, 1f, gameObject)
        );
        yield return new WaitForSeconds(1f);
    }

    IEnumerator CollectAnimationCoroutine()
    {
        // Bounces the scale toward 1.2 over 0.4 seconds, and the coroutine ends when that time has
        // passed.
        StartCoroutine(scaleFunc.Method.Name,
            TransformData<float>.Init(1f, 1.2f, 0.4f, gameObject, TransformMethod.Bounce)
        );
        yield return new WaitForSeconds(0.4f);
    }

    #endregion COROUTINE
}
