/*
 * Spawns block containers into the tile beneath this edge tile and shows a drop indicator pointing
 * the way blocks fall. SetRawEdgeTileData builds one ticket machine per gravity direction, and
 * CheckBottomCreateBlock draws block keys from the machine for the gravity in force when it
 * starts. Notifications drive the lifecycle: TileManager_Try_BlockDrop starts the creation
 * coroutine, while decay start, explosion start and TileManager_Nothing_Moved stop it.
 * Gravity-related notifications re-aim the tile sprite and refresh the indicator, and entering the
 * Input state restarts the indicator's periodic wobble.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityRandom = UnityEngine.Random;

public class EdgeTile : Tile
{
    /// <summary>
    /// Holds one ticket machine per gravity vector, filled only by SetRawEdgeTileData. A direction
    /// whose key and default key both give no ratio list has no entry here, so creation under that
    /// gravity falls back to BlockManager.CreateBlock.
    /// </summary>
    private Dictionary<Vector2, TicketMachine<string>> gravityTicketMachineDict = new Dictionary<Vector2, TicketMachine<string>>();
    public GameObject dropObject;
    /// <summary>
    /// Set true once the creation loop passes its entry checks, and cleared only by
    /// StopCreateBlock. The coroutine's early exits leave it unchanged.
    /// </summary>
    public bool blockCreateCoroutineRunning;
    RawEdgeTileData rawEdgeTileData;
    GameManager gameManager;
	/// <summary>
	/// TransformBehaviour added in Awake to the UISprite child of dropObject. It drives the
	/// indicator's scale pop, alpha fades and wobble.
	/// </summary>
	TransformBehaviour dropObjTB;
	public bool hatAnimation;
    public override int Color { get { return -1; } }
    public override bool IsAiming { get { return false; } }
    public override bool IsBlockStay { get { return false; } }
    public override bool IsBlockPassing { get { return false; } }
    public override bool HasKinematicBlockContainer { get { return true; } }
    public override bool HasNoBlockContainer { get { return false; } }
    public override bool HasDropableBlockContainer { get { return false; } }
    public override bool HasNoDroppingBlockContainerInTopTiles { get { return true; } }
    /// <summary>
    /// Yields null when the bottom tile is missing or is a BlankTile, which makes
    /// CheckBottomCreateBlock exit without creating anything.
    /// </summary>
    public override Tile LinkedBottomTileToDrop { get { var tile = BottomTile; if (tile == null) return null; if(tile is BlankTile) return null; return tile; } }
    public string DropVisibleStr
    {
        get
        {
            // Returns an empty string until SetRawEdgeTileData has been called.
            if (rawEdgeTileData != null)
            {
                return rawEdgeTileData.dropVisible;
            }
            return String.Empty;
        }
    }

    void Awake()
    {
        var nc = SceneSingleton<NotificationCenter>.Instance;
        nc.AddObserver(StartDropBlock, Message.TileManager_Try_BlockDrop);
        nc.AddObserver(On_TileManager_AroundTile_With_Gravity, Message.TileManager_AroundTile_With_Gravity);
        nc.AddObserver(On_TileManager_Wait_Gravity_Changed, Message.TileManager_Wait_Gravity_Changed);
        nc.AddObserver(StopDropBlock, Message.DecayActor_Decay_Start, null, -1000);
        nc.AddObserver(StopDropBlock, Message.ExplosionActor_ExplosionStart, null, -1000);
        nc.AddObserver(StopDropBlock, Message.TileManager_Nothing_Moved);

        nc.AddObserver(On_GameManager_State_Changed, Message.GameManager_State_Changed);
        gameManager = SceneSingleton<GameManager>.Instance;

        // The indicator starts hidden, so SetDropSprite's activeSelf comparison begins from "not
        // visible".
        dropObject.SetActive(false);
        dropObjTB = dropObject.transform.GetComponentInChildren<UISprite>(true).gameObject.AddComponent<TransformBehaviour>();
    }

    void OnDestroy()
    {
        // Unregistering is skipped when no NotificationCenter instance is left.
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            var nc = SceneSingleton<NotificationCenter>.Instance;
            nc.RemoveObserver(StartDropBlock);
            nc.RemoveObserver(StopDropBlock);
            nc.RemoveObserver(On_TileManager_AroundTile_With_Gravity);
            nc.RemoveObserver(On_TileManager_Wait_Gravity_Changed);
            nc.RemoveObserver(On_GameManager_State_Changed);   
		}
		Destroy(sprite.gameObject);
    }

    /// <summary>
    /// Stops any running copy before starting a new one, so at most one creation loop runs per
    /// tile. Unity's string overload of StopCoroutine only stops coroutines started by name, which
    /// is why both calls pass the method name.
    /// </summary>
    public void StartCreateBlock()
    {
        Func<IEnumerator> func = this.CheckBottomCreateBlock;

        StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
    }

    public void StopCreateBlock()
    {
        blockCreateCoroutineRunning = false;
        Func<IEnumerator> func = this.CheckBottomCreateBlock;
        StopCoroutine(func.Method.Name);
    }

    /// <summary>
    /// Must run once per instance before creation can use data-driven blocks, because SetGravity
    /// adds its gravity keys with Dictionary.Add, which throws on a repeated key.
    /// </summary>
    public void SetRawEdgeTileData(RawEdgeTileData rawEdgeTileData)
    {
        this.rawEdgeTileData = rawEdgeTileData;

        SetGravity(rawEdgeTileData.defaultDrop, rawEdgeTileData.upDrop, Vector2.up);
        SetGravity(rawEdgeTileData.defaultDrop, rawEdgeTileData.downDrop, Vector2.down);
        SetGravity(rawEdgeTileData.defaultDrop, rawEdgeTileData.leftDrop, Vector2.left);
        SetGravity(rawEdgeTileData.defaultDrop, rawEdgeTileData.rightDrop, Vector2.right);
    }

    /// <summary>
    /// Picks the direction key first and falls back to the default key when the direction key is
    /// empty or has no ratio list. For example, with upDrop empty and defaultDrop "A", the up
    /// machine is built from RatioBlockSet.Get("A"). Each list entry is added to the machine with
    /// its ratio and item.
    /// </summary>
    void SetGravity(string defaultKey, string gravityKey, Vector2 gravity)
    {
        List<TicketRatioData<string>> ticketRatioDataList = null;
        if (!string.IsNullOrEmpty(gravityKey))
        {
            ticketRatioDataList = RatioBlockSet.Get(gravityKey);
        }
        if (ticketRatioDataList == null && !string.IsNullOrEmpty(defaultKey))
        {
            ticketRatioDataList = RatioBlockSet.Get(defaultKey);
        }
        if (ticketRatioDataList != null && ticketRatioDataList.Count > 0)
        {
            TicketMachine<string> ticketMachine = new TicketMachine<string>();
            for (int i = 0; i < ticketRatioDataList.Count; i++)
            {
                ticketMachine.AddItem(ticketRatioDataList[i].ratio, ticketRatioDataList[i].item);

            }
            gravityTicketMachineDict.Add(gravity, ticketMachine);
        }
    }

    /// <summary>
    /// Decides whether the drop indicator is visible and which way it faces. It needs dropVisible
    /// data and a bottom tile that keeps blocks, links back to this tile and is not another edge
    /// tile. A direction is chosen only when dropVisible contains its letter, gravity points that
    /// way, and either the default key or that direction's own key is set. For example, dropVisible
    /// "dl" with gravity (-1,0) and leftDrop set gives "l".
    /// </summary>
    void SetDropSprite()
    {
        if (dropObject == null || sprite == null)
        {
            return;
        }

        bool dropVisible = false;
        string dirStr = string.Empty;

        if (rawEdgeTileData != null && !string.IsNullOrEmpty(rawEdgeTileData.dropVisible) && BottomTile != null)
        {
            if (BottomTile.IsBlockStay && BottomTile.TopTile == this && !(BottomTile is EdgeTile))
            {
                if (rawEdgeTileData.defaultDrop != string.Empty)
                {
                    if (rawEdgeTileData.dropVisible.Contains("d") && GravityManager.gravity.y == -1)
                    {
                        dirStr = "d";
                        dropVisible = true;
                    }
                    else if (rawEdgeTileData.dropVisible.Contains("u") && GravityManager.gravity.y == 1)
                    {
                        dirStr = "u";
                        dropVisible = true;
                    }
                    else if (rawEdgeTileData.dropVisible.Contains("l") && GravityManager.gravity.x == -1)
                    {
                        dirStr = "l";
                        dropVisible = true;
                    }
                    else if (rawEdgeTileData.dropVisible.Contains("r") && GravityManager.gravity.x == 1)
                    {
                        dirStr = "r";
                        dropVisible = true;
                    }
                }

                if (rawEdgeTileData.dropVisible.Contains("d") && GravityManager.gravity.y == -1 && rawEdgeTileData.downDrop != string.Empty)
                {
                    dirStr = "d";
                    dropVisible = true;
                }
                if (rawEdgeTileData.dropVisible.Contains("u") && GravityManager.gravity.y == 1 && rawEdgeTileData.upDrop != string.Empty)

                {
                    dirStr = "u";
                    dropVisible = true;
                }
                if (rawEdgeTileData.dropVisible.Contains("l") && GravityManager.gravity.x == -1 && rawEdgeTileData.leftDrop != string.Empty)
                {
                    dirStr = "l";
                    dropVisible = true;
                }
                if (rawEdgeTileData.dropVisible.Contains("r") && GravityManager.gravity.x == 1 && rawEdgeTileData.rightDrop != string.Empty)

                {
                    dirStr = "r";
                    dropVisible = true;
                }
            }
        }

        // Starts a fade only when visibility actually changes. The fade coroutine repeats the same
        // check when it begins.
        if (dropObject.activeSelf != dropVisible)
        {
            StartCoroutine(DropObjectShowHideAnimationCoroutine(new object[] { dropObject, dropObjTB, dropVisible }));
        }

        if (dropVisible)
        {
            // While visible, the indicator is moved under the block layer parent. The tile's own
            // sprite is hidden and the indicator is turned toward the chosen direction.
            if(dropObject.transform.parent != GameLayerParents.Instance.blockParent.transform){            
                dropObject.transform.parent = GameLayerParents.Instance.blockParent.transform;
            }

            sprite.enabled = false;
			StartCoroutine(DropObjectRotateAnimationCoroutine(dirStr));
		}
    }

    /// <summary>
    /// Overridable hook for how a new container reaches its destination. The default moves it with
    /// MoveTo.
    /// </summary>
    public virtual void SendBlockContainer(Tile dstTile, BlockContainer container)
    {
        container.MoveTo(dstTile);
    }

    /// <summary>
    /// Creates blocks for as long as it runs. It exits at once, without setting
    /// blockCreateCoroutineRunning, if there is no bottom tile, the bottom is an edge tile or a
    /// BlankTile, or the bottom tile's TopTile is some other tile. Otherwise it loops until
    /// StopCreateBlock stops it by name.
    /// </summary>
    IEnumerator CheckBottomCreateBlock()
    {
        Tile myBottomTile = LinkedBottomTileToDrop;
        if(BottomTile == null || BottomTile is EdgeTile || myBottomTile == null)
        {
            yield break;
        }        
        if(BottomTile.TopTile != this)
        {
            yield break;
        }

        blockCreateCoroutineRunning = true;
         
        // Announces the loop start with this tile under the "edgeTile" key.
        var info = new Dictionary<string, object>();
        info.Add("edgeTile", this);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EdgeTile_CreateCoroutine_Start, info);

        float accumTime = 0f;

        // The machine is chosen once from the gravity at start, so a later gravity change takes
        // effect only after the coroutine is restarted.
        TicketMachine<string> ticketMachinByGravity = null;
        if (gravityTicketMachineDict.ContainsKey(GravityManager.gravity))
        {
            ticketMachinByGravity = gravityTicketMachineDict[GravityManager.gravity];
        }

        while (true)
        {
            // A container is created only when the bottom tile has neither a resting kinematic
            // container nor one on its way in.
            if (myBottomTile.kinematicBlockContainer == null)
            {
                if (myBottomTile.commingBlockContainer == null)
                {
                    Tile createSpotTile = LinkedBottomTileToDrop;
                    if (createSpotTile != null)
                    {
                        // Creation happens one frame after the emptiness checks, and the loop then
                        // yields again. Consecutive creations are therefore at least two frames
                        // apart.
                        yield return null;
                        BlockContainer container = null;
                        // Falls back to a generic block when no edge data is set, the mission is
                        // complete, or there is no machine for the current gravity.
                        if (rawEdgeTileData == null || gameManager.missionComplete || ticketMachinByGravity == null)
                        {
                            container = SceneSingleton<BlockManager>.Instance.CreateBlock();
                        }
                        else
                        {
                            RawBlockData rawBlockData = null;
                            BlockLimitData blockLimitData = null;
                            string blockLimitKey = String.Empty;
                            // Redraws until a key has no limit entry or its limit is not reached;
                            // after a limited key it waits a frame before drawing again.
                            while (true)
                            {
                                // Each pass draws a fresh key from this gravity's machine, so a
                                // limited key can be replaced by a different one on the next
                                // frame.
                                string blockKey = ticketMachinByGravity.GetItem();
                                rawBlockData = BlockSet.Get(blockKey);
                                blockLimitKey = BlockLimitData.GetKey(rawBlockData);
                                if (SceneSingleton<BlockManager>.Instance.blockLimitDataDict.ContainsKey(blockLimitKey))
                                {
                                    blockLimitData = SceneSingleton<BlockManager>.Instance.blockLimitDataDict[blockLimitKey];
                                    if (!blockLimitData.IsLimited)
                                    {
                                        break;
                                    }
                                    yield return null;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            container = SceneSingleton<BlockManager>.Instance.CreateBlockContainerWith(rawBlockData);
                            // Population and creation counts are recorded against the container's
                            // first block when a limit entry was looked up during drawing.
                            if (blockLimitData != null)
                            {
                                SceneSingleton<BlockManager>.Instance.AddLimitPopulationCount(container.blockList[0]);
                                SceneSingleton<BlockManager>.Instance.AddLimitCreateCount(container.blockList[0]);
                            }
                        }
                        // The bottom tile's TopTile was checked at the start to be this tile, so
                        // the new container appears at this edge tile's position before moving
                        // down.
                        createSpotTile = createSpotTile.TopTile;
                        container.transform.localPosition = createSpotTile.transform.localPosition;
                        container.originTile = this;

                        SendBlockContainer(myBottomTile, container);
                        if(dropObject != null && dropObject.activeSelf)
                        {
                            // Gives the indicator a quick bounce in scale, from 1 to 1.6 over 0.1
                            // s, for each block sent.
                            dropObjTB.PlayAnimation(dropObjTB.scaleFunc, TransformData<float>.Init(1f, 1.6f, 0.1f, TransformMethod.Bounce));
                        }
                        accumTime = 0f;
                    }
                }
            }
            accumTime += Time.deltaTime;

            yield return null;
        }
    }

    /// <summary>
    /// Runs only if the indicator is active when it starts. Every 3 s it swings the sprite's z
    /// rotation through 0, -10, 10, -10, 10, -10 and back to 0 in 0.1 s steps, about 0.6 s of
    /// wobble. It stops as soon as either the indicator or its sprite object is deactivated.
    /// </summary>
    IEnumerator DropObjectAnimationCoroutine()
    {
		if(dropObject != null && dropObject.activeSelf)
        {
			dropObjTB.StopCoroutine("localRotateFunc");
            while (true)
            {
                yield return new WaitForSeconds(3f);
                if(!dropObjTB.gameObject.activeSelf || !dropObject.activeSelf)
                {
                    yield break;
                }
                dropObjTB.PlayAnimation(dropObjTB.localRotateFunc, TransformData<float>.Init(0f, -10f, 0.1f));
                yield return new WaitForSeconds(0.1f);
                if (!dropObjTB.gameObject.activeSelf || !dropObject.activeSelf)
                {
                    yield break;
                }
                dropObjTB.PlayAnimation(dropObjTB.localRotateFunc, TransformData<float>.Init(-10f, 10f, 0.1f));
                yield return new WaitForSeconds(0.1f);
                if (!dropObjTB.gameObject.activeSelf || !dropObject.activeSelf)
                {
                    yield break;
                }
                dropObjTB.PlayAnimation(dropObjTB.localRotateFunc, TransformData<float>.Init(10f, -10f, 0.1f));
                yield return new WaitForSeconds(0.1f);
                if (!dropObjTB.gameObject.activeSelf || !dropObject.activeSelf)
                {
                    yield break;
                }
				dropObjTB.PlayAnimation(dropObjTB.localRotateFunc, TransformData<float>.Init(-10f, 10f, 0.1f));
                yield return new WaitForSeconds(0.1f);
                if (!dropObjTB.gameObject.activeSelf || !dropObject.activeSelf)
                {
                    yield break;
                }
                dropObjTB.PlayAnimation(dropObjTB.localRotateFunc, TransformData<float>.Init(10f, -10f, 0.1f));
                yield return new WaitForSeconds(0.1f);
                if (!dropObjTB.gameObject.activeSelf || !dropObject.activeSelf)
                {
                    yield break;
                }
				dropObjTB.PlayAnimation(dropObjTB.localRotateFunc, TransformData<float>.Init(-10f, 0f, 0.1f));
                yield return new WaitForSeconds(0.1f);
			}
		}
    }

    /// <summary>
    /// Expects objs as [GameObject, TransformBehaviour, bool]. Showing activates the object first
    /// and fades alpha from 0 to 1. Hiding fades from 1 to 0, waits the same 0.5 s, and only then
    /// deactivates, so the fade is visible before the object disappears.
    /// </summary>
    IEnumerator DropObjectShowHideAnimationCoroutine(object[] objs)
    {
        GameObject go = objs[0] as GameObject;
        TransformBehaviour tb = objs[1] as TransformBehaviour;
        bool enable = (bool)objs[2];

        float aniTime = 0.5f;

        if (go.activeSelf == enable)
        {
            yield break;
        }

        if (enable)
        {
            go.SetActive(true);
            tb.StopAllCoroutines();
            tb.PlayAnimation(dropObjTB.alphaFunc, TransformData<float>.Init(0, 1f, aniTime));
        }
        else
        {
            tb.PlayAnimation(dropObjTB.alphaFunc, TransformData<float>.Init(1f, 0, aniTime));
            yield return new WaitForSeconds(aniTime);
            tb.StopAllCoroutines();
            go.SetActive(false);
        }

    }

    /// <summary>
    /// Rotates dropObject from its current z angle to 0 for "d", 180 for "u", -90 for "l" or 90 for
    /// "r", and ignores an empty direction. This uses the TransformBehaviour on dropObject itself.
    /// If it has none, one is added and the first turn snaps in 0.001 s instead of animating over
    /// 0.5 s.
    /// </summary>
    IEnumerator DropObjectRotateAnimationCoroutine(object obj)
    {

        string dirStr = obj as string;
        if (string.IsNullOrEmpty(dirStr))
        {
            yield break;
        }

        float fromRot = dropObject.transform.localRotation.eulerAngles.z;
        float toRot = 0f;
		TransformBehaviour tb = dropObject.GetComponent<TransformBehaviour>();
        float aniTime = 0.5f;
		if (tb == null)
		{
			tb = dropObject.AddComponent<TransformBehaviour>();
            aniTime = 0.001f;
        }
        if (dirStr == "u")
        {
            toRot = 180;
        }
        else if (dirStr == "d")
        {
            toRot = 0;
        }
        else if (dirStr == "l")
        {
            toRot = -90;
        }
        else if (dirStr == "r")
        {
            toRot = 90;
        }

		tb.PlayAnimation(tb.localRotateFunc, TransformData<float>.Init(fromRot, toRot, aniTime));
    }

    void StartDropBlock(Notification notification)
    {
        StartCreateBlock();
    }

    void On_GameManager_State_Changed(Notification notification)
    {
		GameManager.GameState state = (GameManager.GameState)notification.userInfo["current"];
		// Each entry into Input restarts the wobble by name, so only one wobble loop runs.
		if(state == GameManager.GameState.Input)
        {
			Func<IEnumerator> func = this.DropObjectAnimationCoroutine;
            StopCoroutine(func.Method.Name);
            StartCoroutine(func.Method.Name);
        }
    }

    /// <summary>
    /// Points the sprite's right axis against gravity and offsets it 13 units toward gravity. For
    /// gravity (0,-1), it sits at (0,-13,0) with right along (0,1).
    /// </summary>
    void On_GameScene_Game_Ready(Notification notification)
    {
        if(sprite == null)
        {
            return;
        }
        sprite.transform.right = -GravityManager.gravity;
        sprite.transform.localPosition = new Vector3(GravityManager.gravity.x * 13f, GravityManager.gravity.y * 13f, 0f);

        SetDropSprite();
    }

    void StopDropBlock(Notification notification)
    {
        StopCreateBlock();
    }

	void On_TileManager_AroundTile_With_Gravity(Notification notification)
	{
        if (sprite == null)
        {
            return;
        }
        // The sprite is shown only under the same bottom-tile conditions SetDropSprite uses for
        // the indicator.
        if (BottomTile != null && BottomTile.IsBlockStay && BottomTile.TopTile == this && !(BottomTile is EdgeTile))
		{
            sprite.enabled = true;
            sprite.transform.right = -GravityManager.gravity;
            sprite.transform.localPosition = new Vector3(GravityManager.gravity.x * 13f, GravityManager.gravity.y * 13f, 0f);
        }
		else
        {
            sprite.enabled = false;
        }

		SetDropSprite();
	}

	void On_TileManager_Wait_Gravity_Changed(Notification notification)
    {
		// Pulses the sprite's scale: the curve climbs from 0 to 1 at the midpoint and returns to
		// 0, so the tween goes toward twice its size and back over 0.5 s.
		if (sprite.gameObject.activeSelf)
        {
            TweenScale tween = TweenScale.Begin(sprite.gameObject, 0.5f, Vector3.one);
            tween.to = Vector3.one * 2;
            tween.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 2f, 2f), new Keyframe( 0.5f, 1f, 0f, 0f),  new Keyframe(1f, 0f, -2f, -2f));
		}
    }
}
