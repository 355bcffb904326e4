/*
 * Turns gameplay notifications into pooled visual effects, all placed under one effect root: block
 * damage and breaks, bomb and carpet explosions, merges, item use, decay, throws and collection
 * particles. Awake registers one handler per message with the NotificationCenter, sets render
 * queues on particle materials that bypass NGUI, and then pre-creates pooled copies of the most
 * common effects. Three pieces of state last between messages: effectDict ties each carpet block
 * to its idle effect, aimingEffectList holds aim markers until they are cleared, and
 * blockGrowEffectDict holds at most one grow highlight per tile until that tile's block breaks or
 * blocks start dropping. The decay and bomb-assembly sequences run as coroutines, and each waits
 * for one effect to deactivate itself before spawning the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Other code reaches this object through SceneSingleton&lt;EffectManager&gt;.Instance. Every
/// prefab that Awake touches, and effectParent, must be assigned in the inspector before Awake
/// runs, because they are dereferenced there without checks.
/// </summary>
public class EffectManager : SceneSingleton<EffectManager>
{
	/// <summary>
	/// Handed to every BreakEffect that CreateBreakEffect spawns, along with the broken block.
	/// </summary>
	public BreakEffectScriptableObject effectScriptableObject;

	/// <summary>
	/// Parent of nearly every effect spawned here. Each spawn sets localScale to one after
	/// reparenting, so effects render at the parent's scale. The throw effects are the exception
	/// and go under GameLayerParents.Instance.effectParent instead.
	/// </summary>
	public GameObject effectParent;
	
	/// <summary>
	/// Used here only to warm the pool with 600 copies. Those copies are never spawned directly by
	/// this class.
	/// </summary>
	public UISprite effectSpritePrefab;
	public GameObject aimingEffectPrefab;
	public GameObject explosiveBombBoomEffectPrefab;
	public GameObject normalBlockEffectPrefab;
	public GameObject carpetArrowEffectPrefab;
	public GameObject carpteSquareEffectPrefab;
	public GameObject bombBlockExplosionEffectPrefab;
	public GameObject mirrorBreackEffectPrefab;
	public GameObject rockDamageEffectPrefab;
	public GameObject trapDamageEffectPrefab;
	public GameObject bushDamageEffectPrefab;
	public GameObject RainbowBombBoomEffectPrefab;
	public GameObject blockDamageWhiteEffectPrefab;
	public GameObject breakEffectPrefab;
	public GameObject barrelBreakEffectPrefab;
	public GameObject flowerBloomEffectPrefab;
	public GameObject flowerDamageEffectPrefab;
	public GameObject itemHammerEffectPrefab;
	public GameObject itemRollipopEffectPrefab;
	public GameObject itemTornadoEffectPrefab;
	public GameObject blockRainbowEffectPrefab;
	public GameObject rainbowTrailEffectPrefab;
	public GameObject bombCreateEffectPrefab;
	public GameObject carpetCreateEffectPrefab;
	public GameObject decayParticlePrefab;
	public GameObject decayChangeEffectPrefab;
	public GameObject decayBlockBreakEffectPrefab;
	public GameObject collectParticlePrefab;
	public GameObject tileGoldJitterEffectPrefab;
	public GameObject matchPotSquirtEffectPrefab;
	public GameObject magicCircleEffectPrefab;
	public GameObject carpetBoomLineEffectPrefab;
	public GameObject consumeEffectPrefab;
	public GameObject blockThrowEffectPrefab;
	public GameObject collectTileEnabledEffectPrefab;
	public GameObject blockGrowEffectPrefab;
	public GameObject bombPostExplosionEffectPrefab;

	/// <summary>
	/// Maps each carpet block to its idle square or arrow effect. An entry is added when the carpet
	/// is placed on top of a container and is removed, with its effect destroyed, when a damage
	/// message reaches the carpet branch of On_Block_Damaged. Only the first effect recorded for a
	/// block is kept.
	/// </summary>
	public Dictionary<Block, GameObject> effectDict = new Dictionary<Block, GameObject>();

	/// <summary>
	/// Render queue written into the shared materials of particle prefabs that do not use an NGUI
	/// atlas. Because it sets sharedMaterial, every instance of those prefabs gets the change, not
	/// only one copy.
	/// </summary>
	public int NonNGUIRanderQueue = 3060;

	/// <summary>
	/// Aim markers currently on screen. SetAimingEffect only appends to it, so ClearAimingEffect
	/// must run before a new aiming area is shown.
	/// </summary>
	public List<GameObject> aimingEffectList = new List<GameObject>();

	/// <summary>
	/// At most one grow highlight per tile. Entries come from CreateBlockGrowEffectOnTile. They are
	/// removed one at a time when a normal block on that tile breaks, and all at once when a block
	/// drop starts.
	/// </summary>
	public Dictionary<Tile, GameObject> blockGrowEffectDict = new Dictionary<Tile, GameObject>();

	/// <summary>
	/// The order matters: handlers are registered first, material queues are fixed next, and
	/// pooling comes last. PoolingEffects parents its copies under effectParent, so that field must
	/// already be assigned.
	/// </summary>
	void Awake()
    {
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        // Each handler below reads notification.userInfo with direct casts. A missing key or a
        // value of another type therefore throws inside the handler instead of being skipped.
        center.AddObserver(On_AimingManager_TotalExplosiveArea, Message.AimingManager_TotalExplosiveArea);
		center.AddObserver(On_ExplositionActor_ExplosionStart, Message.ExplosionActor_ExplosionStart);
        center.AddObserver(On_Block_Damaged, Message.Block_Damaged);
		center.AddObserver(On_BlockContainer_Block_AddToTop, Message.BlockContainer_Block_AddToTop);
		center.AddObserver(On_Block_Selected_For_Item_Use, Message.Item_Use_Block_Selected_For_Item_Use);
		
		center.AddObserver(On_BlockManager_BombBlock_Assembly_Start, Message.BlockManager_BombBlock_Assembly_Start);
		center.AddObserver(On_BlockManager_Block_Created_With_Merge, Message.BlockManager_Block_Created_With_Merge);
		center.AddObserver(On_BlockManager_MatchPotBlock_ThrowBlock_Animation, Message.BlockManager_MatchPotBlock_ThrowBlock_Animation);
		center.AddObserver(On_BlockManager_SpiderBlock_Spit_Animation, Message.BlockManager_SpiderBlock_Spit_Animation);
		center.AddObserver(On_CarpetRainbowTrail_Arrived, Message.CarpetRainbowTrail_Arrived);
		center.AddObserver(On_DecayActor_DecayParticle, Message.DecayActor_DecayParticle);
		center.AddObserver(On_EventBlockManager_MatchPotBlock_Squirt, Message.EventBlockManager_MatchPotBlock_Squirt);
		center.AddObserver(On_GameManager_BombBlockAiming_End, Message.GameManager_BombBlockAiming_End);
		center.AddObserver(On_GameScene_Initialize_Finish, Message.GameScene_Initialize_Finish);
		center.AddObserver(On_MatchMaker_HasMatching, Message.MatchMaker_HasMatching);
		center.AddObserver(On_TileManager_BlockDrop_Start, Message.TileManager_BlockDrop_Start);
		center.AddObserver(On_TileManager_MagicPot_Consume, Message.TileManager_MagicPot_Consume);
		center.AddObserver(On_UIBlockCollectEffect_Move_End, Message.UIBlockCollectEffect_Move_End);
		center.AddObserver(On_UIMissionMatchEffect_Move_End, Message.UIMissionMatchEffect_Move_End);
		
		// NGUI 아틀라스를 사용하지 않는 파티클 이펙트는 여기서 Queue 설정해준다
		rainbowTrailEffectPrefab.GetComponent<Renderer>().sharedMaterial.renderQueue = NonNGUIRanderQueue;
		// The decay particle's renderer sits on its first child, so the prefab must have at least
		// one child with a Renderer.
		decayParticlePrefab.transform.GetChild(0).GetComponent<Renderer>().sharedMaterial.renderQueue = NonNGUIRanderQueue;
		// This line writes the literal 3060 rather than reading NonNGUIRanderQueue, so changing
		// that field in the inspector does not affect this material.
		tileGoldJitterEffectPrefab.GetComponent<Renderer>().sharedMaterial.renderQueue = 3060;

		PoolingEffects();
    }

	/// <summary>
	/// Takes a pooled instance of go as component T, puts it under effectParent and resets its
	/// scale. Position is left to the caller, which is why the decay coroutine sets localPosition
	/// itself after each call.
	/// </summary>
	public T InstantiateEffect<T>(GameObject go) where T : UnityEngine.Component
	{
		T effect = GameObjectPool.Instantiate<T>(go);
		effect.transform.parent = effectParent.transform;
		effect.transform.localScale = Vector3.one;
		
		return effect;
	}

	/// <summary>
	/// Places a gold jitter effect at the tile's world position. Scale is reset before position so
	/// the effect keeps unit scale under the parent.
	/// </summary>
	public void CreateTileGoldJitterEffect(Tile tile)
	{
		GameObject effect = GameObjectPool.Instantiate(tileGoldJitterEffectPrefab);
		effect.transform.parent = effectParent.transform;
		effect.transform.localScale = Vector3.one;
		effect.transform.position = tile.transform.position;
	}

	/// <summary>
	/// Returns every tracked aim marker to the pool and then empties the list. Without this,
	/// markers would pile up each time the aiming area changes.
	/// </summary>
	public void ClearAimingEffect()
	{
		for (int i = 0; i < aimingEffectList.Count; i++)
		{
			GameObject aimingEffect = aimingEffectList[i];

			GameObjectPool.Destroy(aimingEffect);
		}

		aimingEffectList.Clear();
	}

	/// <summary>
	/// Spawns one marker at each tile's world position and appends it to aimingEffectList. An empty
	/// list spawns nothing, and nothing already in the list is removed.
	/// </summary>
	public void SetAimingEffect(List<Tile> totalExplosiveTileList)
	{
		for (int i = 0; i < totalExplosiveTileList.Count; i++)
		{
			Tile tile = totalExplosiveTileList[i];
			Block block = tile.Block;

			GameObject effectSpriteGO = GameObjectPool.Instantiate(aimingEffectPrefab);
			effectSpriteGO.transform.parent = effectParent.transform;
			effectSpriteGO.transform.localScale = Vector3.one;
			effectSpriteGO.transform.position = tile.transform.position;

			aimingEffectList.Add(effectSpriteGO);
		}
	}

	/// <summary>
	/// Centers the effect on effectParent by setting localPosition to zero, rather than anchoring
	/// it to any tile.
	/// </summary>
	public void CreateShuffleEffect()
	{
		GameObject effect = GameObjectPool.Instantiate(itemTornadoEffectPrefab);
		effect.transform.parent = effectParent.transform;
		effect.transform.localScale = Vector3.one;
		effect.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Draws one line effect per entry in block.ExplosiveDirection, starting at the actor's aiming
	/// tile. Line length is worked out from the bomb level or from a blocking tile. The spriteName
	/// passed in is set on every line, and the block's two bomb colours are applied to each.
	/// </summary>
	void CreateDirectionExplosiveEffect(ExplosionActor actor, ExplosiveBlock block, string spriteName)
	{
		Vector2[] areaArray = block.ExplosiveDirection;
		GameObject prefab = null;
		if (block is CarpetBlock)
		{
			prefab = carpetBoomLineEffectPrefab;
		}
		else
		{
			prefab = carpetBoomLineEffectPrefab;
		}

		for (int i = 0; i < areaArray.Length; i++)
		{
			Vector2 direction = areaArray[i];
			// This default length applies to non-bomb blocks and to bombs of level 8 or above. A
			// blocked direction below can still shorten it.
			float targetDistance = 1000f;
			if (block is BombBlock)
			{
				BombBlock bomb = block as BombBlock;
				int bombLevel = bomb.level;
				Vector2 v2 = direction;
				v2.x = v2.x * Tile.width;
				v2.y = v2.y * Tile.height;
				if (bombLevel < 8)
				{
					// Length is one tile step in pixels times level + 1. For example, with
					// direction (1,1), Tile.width = Tile.height = 80 and level 2: the step
					// magnitude is about 113.1, so the line length is about 339.4.
					targetDistance = v2.magnitude * (bombLevel + 1);
				}
			}

			// 이펙트의 길이가 타일까지 가야하기 때문에, blockContainer가 막혀있을 경우 blockling의 타일을 대상으로 한다
			if (actor.blockedExplosionTileDictionary.ContainsKey(direction))
			{
				Tile targetTile = actor.blockedExplosionTileDictionary[direction];
				// A blocked direction overrides even the level-based length. The distance is
				// measured in local space from the block container's origin tile to the blocking
				// tile.
				targetDistance = (block.blockContainer.originTile.transform.localPosition - targetTile.transform.localPosition).magnitude;
			}
			ComboBoomLineEffect effect = GameObjectPool.Instantiate<ComboBoomLineEffect>(prefab);
			// Play receives the direction and length before the effect is reparented and
			// positioned. The placement lines that follow complete its setup in the same frame.
			effect.Play(direction, targetDistance);
			effect.SetSprite(spriteName);
			effect.transform.parent = effectParent.transform;
			effect.transform.localScale = Vector3.one;
			effect.transform.position = actor.aimingTile.transform.position;
			effect.SetColor(block.bombEffectColor1, block.bombEffectColor2);
		}
	}

	/// <summary>
	/// Spawns one enabled-state effect for each collect tile listed by TileManager. Placement is
	/// left to effect.Set(tile); no position is set here.
	/// </summary>
	void CreateCollectTileEnabledEffect()
	{
		List<Tile> tileList = SceneSingleton<TileManager>.Instance.collectTileList;

		for (int i = 0; i < tileList.Count; i++)
		{
			Tile tile = tileList[i];

			CollectTileEnabledEffect effect = GameObjectPool.Instantiate<CollectTileEnabledEffect>(collectTileEnabledEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.localScale = Vector3.one;
			effect.Set(tile);
		}
	}

	/// <summary>
	/// Creates every listed copy first and only then hands them all to GameObjectPool.Destroy. All
	/// copies therefore exist at the same moment rather than one object being reused. In total that
	/// is 717 objects: 600 sprites plus 117 spread across eleven effect prefabs.
	/// </summary>
	void PoolingEffects()
	{
		List<GameObject> poolingList = new List<GameObject>();
		AddPollingEffectList(ref poolingList, effectSpritePrefab.gameObject, 600);

		AddPollingEffectList(ref poolingList, carpetBoomLineEffectPrefab, 20);
		AddPollingEffectList(ref poolingList, magicCircleEffectPrefab, 10);
		AddPollingEffectList(ref poolingList, breakEffectPrefab, 20);
		AddPollingEffectList(ref poolingList, normalBlockEffectPrefab, 20);
		AddPollingEffectList(ref poolingList, carpetCreateEffectPrefab, 5);
		AddPollingEffectList(ref poolingList, bombCreateEffectPrefab, 2);
		AddPollingEffectList(ref poolingList, blockDamageWhiteEffectPrefab, 10);
		AddPollingEffectList(ref poolingList, carpteSquareEffectPrefab, 5);
		AddPollingEffectList(ref poolingList, carpetArrowEffectPrefab, 5);
		AddPollingEffectList(ref poolingList, RainbowBombBoomEffectPrefab, 10);
		AddPollingEffectList(ref poolingList, rainbowTrailEffectPrefab, 10);

		for (int i = 0; i < poolingList.Count; i++)
		{
			GameObjectPool.Destroy(poolingList[i]);
		}
	}

	/// <summary>
	/// Each copy is parked at local y = -10000 under effectParent, well outside the visible area,
	/// until it is released. A count of zero adds nothing.
	/// </summary>
	void AddPollingEffectList(ref List<GameObject> objList, GameObject prefab, int count)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject go = GameObjectPool.Instantiate(prefab);
			go.transform.parent = effectParent.transform;
			go.transform.localPosition = Vector3.down * 10000f;
			go.transform.localScale = Vector3.one;
			objList.Add(go);
		}
	}

	/// <summary>
	/// Adds a highlight only for a non-null tile holding a NormalBlock whose colour is in
	/// BlockManager's mission colour set. A tile that already has a highlight is skipped, so
	/// repeated calls for the same tile never stack effects.
	/// </summary>
	void CreateBlockGrowEffectOnTile(Tile tile)
	{
		if (tile != null)
		{
			Block block = tile.Block;
			// 블럭이 존재하지 않으면 이펙트를 만들지 않고 함수 리턴, 노말 타일이면서 미션 색상의 블럭일 경우에만 이펙트 생성.
			if (block != null && block is NormalBlock && BlockManager.Instance.missionColorHashSet.Contains(block.Color))
			{
				if(!blockGrowEffectDict.ContainsKey(tile))
				{
					GameObject go = GameObjectPool.Instantiate(blockGrowEffectPrefab);
					go.transform.parent = effectParent.transform;
					go.transform.localScale = Vector3.one;
					go.transform.position = tile.transform.position;
					blockGrowEffectDict.Add(tile, go);
				}
			}
		}
	}

	/// <summary>
	/// Spawns a BreakEffect at the block's world position and gives it the block together with
	/// effectScriptableObject.
	/// </summary>
	void CreateBreakEffect(Block block)
	{
		BreakEffect effect = GameObjectPool.Instantiate<BreakEffect>(breakEffectPrefab);
		effect.transform.parent = effectParent.transform;
		effect.transform.position = block.transform.position;
		effect.transform.localScale = Vector3.one;
		effect.SetData(block, effectScriptableObject);
	}

	/// <summary>
	/// Plays a three-stage sequence driven by one decay message. First a particle flies from the
	/// source tile to the target tile over moveTime. Next, a change effect appears on the target
	/// tile. Last, once the change effect has deactivated itself, a block-break effect appears at
	/// the same spot.
	/// </summary>
	IEnumerator DecayAnimationCoroutine(object obj)
	{
		Notification notification = (Notification)obj;

		Tile srcTile = (Tile)notification.userInfo["sourceTile"];
		Tile tile = (Tile)notification.userInfo["tile"];
		Block block = (Block)notification.userInfo["block"];
		DecayActor actor = (DecayActor)notification.userInfo["actor"];
		float moveTime = (float)notification.userInfo["moveTime"];
		float decayTime = (float)notification.userInfo["decayTime"];

		DecayParticle particle = InstantiateEffect<DecayParticle>(decayParticlePrefab);
		particle.Set(srcTile.transform.localPosition, tile.transform.localPosition, tile, moveTime);

		// The wait equals the particle's travel time, so the change effect appears as the particle
		// arrives.
		yield return new WaitForSeconds(moveTime);
		DecayChangeEffect effect = InstantiateEffect<DecayChangeEffect>(decayChangeEffectPrefab);
		effect.transform.localPosition = tile.transform.localPosition;
		effect.SetBlock(block);

		// Polls once per frame. The loop ends only when the change effect deactivates its own
		// GameObject.
		while (effect.gameObject.activeSelf)
		{
			yield return null;
		}

		DecayBlockBreakEffect effect2 = InstantiateEffect<DecayBlockBreakEffect>(decayBlockBreakEffectPrefab);
		effect2.transform.localPosition = tile.transform.localPosition;
		effect2.SetBlock(block);
	}

	/// <summary>
	/// Throws the touched bomb from the touch tile to the aiming tile, waits for the throw effect
	/// to deactivate itself, and then plays the bomb-creation effect and sound at the aiming tile.
	/// </summary>
	IEnumerator BombBlockAssemblyCoroutine(object obj)
	{
		Notification notification = (Notification)obj;

		BombBlock touchBombBlock = (BombBlock)notification.userInfo["touchBombBlock"];
		BombBlock aimingBombBlock = (BombBlock)notification.userInfo["aimingBombBlock"];
		GameObject blockPrefab = (GameObject)notification.userInfo["blockPrefab"];
		string blockName = (string)notification.userInfo["blockName"];
		Tile originTile = (Tile)notification.userInfo["touchTile"];
		Tile aimingTile = (Tile)notification.userInfo["aimingTile"];


		BlockThrowEffect effect = GameObjectPool.Instantiate<BlockThrowEffect>(blockThrowEffectPrefab);
		effect.transform.parent = GameLayerParents.Instance.effectParent.transform;
		effect.transform.position = originTile.transform.position;
		effect.transform.localScale = Vector3.one;
		effect.Set(originTile.transform.localPosition, aimingTile.transform.localPosition, touchBombBlock);

		while(effect.gameObject.activeSelf)
		{
			yield return null;
		}

		BombCreateEffect assemblyEffect = GameObjectPool.Instantiate<BombCreateEffect>(bombCreateEffectPrefab);
		assemblyEffect.transform.parent = effectParent.transform;
		assemblyEffect.transform.localScale = Vector3.one;
		assemblyEffect.transform.localPosition = aimingTile.transform.localPosition;

		// The creation effect is given the Block component of the prefab named in the message, not
		// a block that is live on the board.
		assemblyEffect.SetBlock(blockPrefab.GetComponent<Block>());

		GameSceneSound.Instance.PlaySound(EGameSceneSound.CreateBomb);
	}


	/// <summary>
	/// Redraws the aim markers for the new explosive area and plays an alpha animation, with values
	/// 1 and 0.1, on each affected block's container. Every tile in the list must hold a block with
	/// a container, because both are dereferenced.
	/// </summary>
	void On_AimingManager_TotalExplosiveArea(Notification notification)
	{
        List<Tile> totalExplosiveTileList = (List<Tile>)notification.userInfo["totalExplosiveTileList"];
		Block touchBlock = (Block)notification.userInfo["touchBlock"];
		Block aimingBlock = (Block)notification.userInfo["aimingBlock"];
		string assemblyBombBlockName = (string)notification.userInfo["assemblyBombBlockName"];

		ClearAimingEffect();

		SetAimingEffect(totalExplosiveTileList);

		for (int i = 0; i < totalExplosiveTileList.Count; i++)
		{
			Tile tile = totalExplosiveTileList[i];
			Block block = tile.Block;
			block.blockContainer.PlayAlphaAnimation(1f, 0.1f);
		}
	}

	/// <summary>
	/// Works in up to three steps. First, carpet and bomb blocks get a post-explosion burst at the
	/// block, and a homing bomb gets a burst plus a magic circle at the centre of its merged tiles.
	/// Next, line-type blocks draw directional lines and return. Last, M5 bombs and match-clear
	/// carpets send rainbow trails ring by ring outward from the aiming tile.
	/// </summary>
	void On_ExplositionActor_ExplosionStart(Notification notification)
	{
		ExplosionActor actor = (ExplosionActor)notification.userInfo["explosionActor"];
		ExplosiveBlock block = actor.explosiveBlock;

		if (block is CarpetBlock || block is BombBlock)
		{
			BombPostExplosiveEffect effect = GameObjectPool.Instantiate<BombPostExplosiveEffect>(bombPostExplosionEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.position = block.transform.position;

			if (block is AllClearCarpetBlock || block is ClearBombBlock)
			{
				// Example: an AllClearCarpetBlock or ClearBombBlock burst is drawn 2.5 times
				// larger, while every other carpet or bomb burst uses unit scale.
				effect.transform.localScale = Vector3.one * 2.5f;
			}
			else
			{
				effect.transform.localScale = Vector3.one;
			}

			effect.PlayExplosionAnimation();
		}
		else if(block is HomingBombBlock)
		{
			HomingBombBlock homingBombBlock = block as HomingBombBlock;
			BombPostExplosiveEffect effect = GameObjectPool.Instantiate<BombPostExplosiveEffect>(bombPostExplosionEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.localScale = Vector3.one;
			effect.transform.position = homingBombBlock.GetMergeTilesCenterPosition();
			effect.PlayExplosionAnimation();

			MagicCircleEffect magicCircleEffect = GameObjectPool.Instantiate<MagicCircleEffect>(magicCircleEffectPrefab);
			magicCircleEffect.transform.parent = effectParent.transform;
			magicCircleEffect.transform.localScale = Vector3.one;
			magicCircleEffect.transform.position = homingBombBlock.GetMergeTilesCenterPosition();
		}
		

		// Type tests run in order and the first match wins. Every directional branch returns, so
		// those blocks never reach the rainbow trail step.
		if(block is VerticalBombBlock)
		{
			// The sprite name is chosen per block type and several types share one name. The
			// mapping lives only in this chain.
			CreateDirectionExplosiveEffect(actor, block, "ani_boom_effect_3");
			return;
		}
		else if (block is HorizontalBombBlock)
		{
			CreateDirectionExplosiveEffect(actor, block, "ani_boom_effect_4");
			return;
		}
		else if (block is DiagonalBombBlock)
		{
			CreateDirectionExplosiveEffect(actor, block, "ani_boom_effect_2");
			return;
		}
		else if(block is CrossBombBlock)
		{
			CreateDirectionExplosiveEffect(actor, block, "ani_boom_effect_5");
			return;
		}
		else if (block is SixVerticalBombBlock)
		{
			CreateDirectionExplosiveEffect(actor, block, "ani_boom_effect_5");
			return;
		}
		else if (block is SixHorizontalBombBlock)
		{
			CreateDirectionExplosiveEffect(actor, block, "ani_boom_effect_5");
			return;
		}
		else if (block is AllSidesBombBlock)
		{
			CreateDirectionExplosiveEffect(actor, block, "ani_boom_effect_6");
			return;
		}
		else if (block is VerticalCarpetBlock)
		{
			CreateDirectionExplosiveEffect(actor, block, "ani_boom_effect_3");
			return;
		}
		else if (block is HorizontalCarpetBlock)
		{
			CreateDirectionExplosiveEffect(actor, block, "ani_boom_effect_4");
			return;
		}
		else if (block is CrossCarpetBlock)
		{
			CreateDirectionExplosiveEffect(actor, block, "ani_boom_effect_5");
			return;
		}
		else if (block is AllSidesCarpetBlock)
		{
			CreateDirectionExplosiveEffect(actor, block, "ani_boom_effect_6");
			return;
		}
		else if (block is DiagonalCarpetBlock)
		{
			CreateDirectionExplosiveEffect(actor, block, "ani_boom_effect_2");
			return;
		}
		else if (block is MatchClearCarpetBlock)
		{
			// This branch does not return, so a MatchClearCarpetBlock gets both this boom effect
			// and the rainbow trails below.
			ExplosiveBombBoomEffect boomEffect = GameObjectPool.Instantiate<ExplosiveBombBoomEffect>(explosiveBombBoomEffectPrefab);
			boomEffect.transform.parent = effectParent.transform;
			boomEffect.transform.position = actor.aimingTile.transform.position;
			boomEffect.transform.localScale = Vector3.one;
			boomEffect.Set(block);
		}


		if(block is M5BombBlock || block is MatchClearCarpetBlock)
		{
			List<Tile> totalExplosiveTileList = actor.explosionTileList;
			Dictionary<int, List<Tile>> totalTileDistanceDict = actor.explosionTileDictWithDistance;

			// The loop covers distances 1 to 10. Tiles the actor groups at distance 11 or more get
			// no trail, and distances with no entry are skipped.
			int maxDistance = 11;
			for (int distance = 1; distance < maxDistance; distance++)
			{
				if (totalTileDistanceDict.ContainsKey(distance))
				{
					List<Tile> tileList = totalTileDistanceDict[distance];
					for (int i = 0; i < tileList.Count; i++)
					{
						Tile targetTile = tileList[i];
						CarpetRainbowTrail trail = GameObjectPool.Instantiate<CarpetRainbowTrail>(rainbowTrailEffectPrefab);
						Debug.Log(trail.GetComponent<Renderer>().sharedMaterial.renderQueue);
						trail.transform.parent = effectParent.transform;
						trail.transform.localScale = Vector3.one;
						// The fourth argument is distance * 0.1f. For example, ring 3 passes 0.3
						// and ring 10 passes 1.0, so farther rings receive proportionally larger
						// values.
						trail.Set(actor.aimingTile.transform.localPosition, targetTile.transform.localPosition, targetTile, distance * 0.1f, 0f);
					}
				}
			}
		}
	}

	/// <summary>
	/// A block at zero or less HP always gets a break effect. A broken NormalBlock also gets its
	/// own break effect, loses its grow highlight and returns early. Every other case, whether the
	/// block still has HP or is a broken block of another type, falls through to the per-type chain
	/// below.
	/// </summary>
	void On_Block_Damaged(Notification notification)
    {
        Block block = (Block)notification.userInfo["block"];

        if (block.HP <= 0)
        {
            CreateBreakEffect(block);

            if (block is NormalBlock)
            {
                BlockBreakEffect effect = GameObjectPool.Instantiate<BlockBreakEffect>(normalBlockEffectPrefab);
				effect.transform.parent = effectParent.transform;
				effect.transform.position = block.transform.position;
				effect.transform.localScale = Vector3.one;
				effect.Set(block as NormalBlock);

				// 블럭 컨테이너가 존재하고, 블럭 컨테이너에 오리진 타일이 존재하고, 블럭 성장 이팩트 딕셔너리에 그 타일이 존재한다면
				if (block.blockContainer != null && block.blockContainer.originTile != null && blockGrowEffectDict.ContainsKey(block.blockContainer.originTile))
				{
					// 그 타일에 종속된 이펙트를 가져와서 삭제하고, 딕셔너리에서도 제거해준다.
					GameObject go = blockGrowEffectDict[block.blockContainer.originTile];
					GameObjectPool.Destroy(go);
					blockGrowEffectDict.Remove(block.blockContainer.originTile);
				}
				return;
			}

        }

		if (block is BombBlock)
		{
			if(block is M5BombBlock){
				GameObject effect = GameObjectPool.Instantiate(RainbowBombBoomEffectPrefab);
				effect.transform.parent = effectParent.transform;
				effect.transform.position = block.transform.position;
				// Integer Random.Range(0, 360) yields a Z rotation from 0 to 359 degrees, so
				// successive explosions do not look identical.
				effect.transform.Rotate(Vector3.forward, UnityEngine.Random.Range(0, 360));
				effect.transform.localScale = Vector3.one;
			}
			else{
				GameObject effect = GameObjectPool.Instantiate(bombBlockExplosionEffectPrefab);
				effect.transform.parent = effectParent.transform;
				effect.transform.position = block.transform.position;
				effect.transform.Rotate(Vector3.forward, UnityEngine.Random.Range(0, 360));
				effect.transform.localScale = Vector3.one;
			}
		}
		else if (block is CarpetBlock)
		{
			// The entry is removed from effectDict before its effect is released, so a later
			// lookup for this block finds nothing.
			if (effectDict.ContainsKey(block))
			{
				GameObject go = effectDict[block];
				effectDict.Remove(block);
				GameObjectPool.Destroy(go);
			}
		}
		else if (block is RockBlock)
		{
			GameObject effect = GameObjectPool.Instantiate(rockDamageEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.position = block.transform.position;
			effect.transform.localScale = Vector3.one;
		}
		else if (block is TrapBlock)
		{
			GameObject effect = GameObjectPool.Instantiate(trapDamageEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.position = block.transform.position;
			effect.transform.localScale = Vector3.one;
		}
		else if (block is BushBlock)
		{
			GameObject effect = GameObjectPool.Instantiate(bushDamageEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.position = block.transform.position;
			effect.transform.localScale = Vector3.one;
		}
		else if (block is BarrelBlock)
		{
			GameObject effect = GameObjectPool.Instantiate(barrelBreakEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.position = block.transform.position;
			effect.transform.localScale = Vector3.one;
		}
		else if (block is FlowerBlock)
		{
			GameObject effect = GameObjectPool.Instantiate(flowerDamageEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.position = block.transform.position;
			effect.transform.localScale = Vector3.one;
		}
		else if (block is MirrorBlock)
		{
			GameObject effect = GameObjectPool.Instantiate(mirrorBreackEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.position = block.transform.position;
			effect.transform.localScale = Vector3.one;
		}
		else if (block is GargoyleBlock)
		{
			// Gargoyle 데미지 입었을 때
			GameObject effect = GameObjectPool.Instantiate(rockDamageEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.position = block.transform.position;
			effect.transform.localScale = Vector3.one;

			// The white flash plays only while the gargoyle still has HP left. A final hit shows
			// just the rock damage effect.
			if (block.HP > 0)
			{
				BlockDamageWhiteEffect white = GameObjectPool.Instantiate(blockDamageWhiteEffectPrefab).GetComponent<BlockDamageWhiteEffect>();

				white.transform.parent = effectParent.transform;
				white.transform.position = block.transform.position;
				white.transform.localScale = Vector3.one;

				white.Play();
			}
		}
		else if (block is MatchPotBlock)
		{
			MatchPotBlock matchPot = block as MatchPotBlock;
			// A match pot gets no spawned effect here; its own shake animation is played instead.
			matchPot.PlayShakeAnimation();
		}
	}


	/// <summary>
	/// Placing a carpet on top of a container spawns its idle effect and records it in effectDict.
	/// MatchClear and AllClear carpets use the square effect and other carpets use the arrow
	/// effect. A creation burst is added only when the container has an origin tile. A flower gets
	/// a bloom effect, and other blocks get nothing.
	/// </summary>
	void On_BlockContainer_Block_AddToTop(Notification notification)
	{
		Block block = (Block)notification.userInfo["block"];
		BlockContainer container = (BlockContainer)notification.userInfo["blockContainer"];

		if (block is CarpetBlock)
		{
			if (block is MatchClearCarpetBlock || block is AllClearCarpetBlock)
			{
				CarpetEffect effect = GameObjectPool.Instantiate<CarpetEffect>(carpteSquareEffectPrefab);
				effect.transform.parent = effectParent.transform;
				effect.transform.position = block.transform.position;
				effect.transform.localScale = Vector3.one;
				effect.Set(block);

				if (!effectDict.ContainsKey(block))
				{
					effectDict.Add(block, effect.gameObject);
				}
			}
			else
			{
				CarpetArrowEffect ufoEffect = GameObjectPool.Instantiate<CarpetArrowEffect>(carpetArrowEffectPrefab);
				ufoEffect.transform.parent = effectParent.transform;
				ufoEffect.transform.position = block.transform.position;
				ufoEffect.transform.localScale = Vector3.one;
				ufoEffect.Set(block);

				if (!effectDict.ContainsKey(block))
				{
					effectDict.Add(block, ufoEffect.gameObject);
				}
			}

			if(container.originTile != null)
			{
				BombCreateEffect effect = GameObjectPool.Instantiate<BombCreateEffect>(carpetCreateEffectPrefab);
				effect.transform.parent = effectParent.transform;
				effect.transform.localScale = Vector3.one;
				effect.transform.position = block.transform.position;
				effect.SetBlock(block);
			}
		}
		else if(block is FlowerBlock)
		{
			BlockCreateEffect effect = GameObjectPool.Instantiate<BlockCreateEffect>(flowerBloomEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.position = block.transform.position;
			effect.transform.localScale = Vector3.one;
			effect.Set(block);
		}
	}

	/// <summary>
	/// Plays the hammer or lollipop effect and sound for the two block-selection items. Any other
	/// item type produces nothing. The touched tile must hold a block, because its position is read
	/// from touchTile.Block.
	/// </summary>
	void On_Block_Selected_For_Item_Use(Notification notification)
	{
		Tile touchTile = (Tile)notification.userInfo["touchTile"];
		EItemUID itemType = (EItemUID)notification.userInfo["itemType"];

		// 블럭 하나 제거 아이템을 사용
		if (itemType == EItemUID.InGame_RemoveOneBlock)
		{
			InGameSelectBlockItemEffect effect = GameObjectPool.Instantiate<InGameSelectBlockItemEffect>(itemHammerEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.position = touchTile.Block.transform.position;
			effect.transform.localScale = Vector3.one;

			effect.Set(touchTile, itemType);
			SoundManager.PlayGameSceneSound(EGameSceneSound.Item_Hammer, 0.7f);
		}
		// 같은 색 블럭 모두 제거 아이템 사용
		else if (itemType == EItemUID.InGame_RemoveOneColor)
		{
			InGameSelectBlockItemEffect effect = GameObjectPool.Instantiate<InGameSelectBlockItemEffect>(itemRollipopEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.position = touchTile.Block.transform.position;
			effect.transform.localScale = Vector3.one;

			effect.Set(touchTile, itemType);
			SoundManager.PlayGameSceneSound(EGameSceneSound.Item_LolliPop, 0.7f);
		}
	}
	


	/// <summary>
	/// Homing bombs are skipped entirely. When decayDataCount is 0, a creation effect is chosen by
	/// block type; an EggBlock reuses the bomb prefab. Then, for carpets and bombs, every tile in
	/// the block's score-increase area gets a grow highlight through CreateBlockGrowEffectOnTile.
	/// </summary>
	void On_BlockManager_Block_Created_With_Merge(Notification notification)
	{
		Block block = (Block)notification.userInfo["block"];
		Tile tile = (Tile)notification.userInfo["tile"];
		int decayDataCount = (int)notification.userInfo["decayDataCount"];
		MergeData mergeData = (MergeData)notification.userInfo["mergeData"];

		// 합쳐진 블럭이 호밍 폭탄 블럭일 경우엔 이펙트 생성하지 않음
		if(block is HomingBombBlock)
		{
			return;
		}
        // 데이터 카운트가 0인 상태 = 부화 중이 아닌 다른 모양으로 변화 중인 데이터
        if (decayDataCount == 0) // 합치기로 인해 생성되었을 경우
		{
			BombCreateEffect effect = null;

			if (block is CarpetBlock)
			{
				effect = GameObjectPool.Instantiate<BombCreateEffect>(carpetCreateEffectPrefab);
			}
            else if (block is BombBlock)
            {
				effect = GameObjectPool.Instantiate<BombCreateEffect>(bombCreateEffectPrefab);
			}
			else if(block is EggBlock)
			{
				effect = GameObjectPool.Instantiate<BombCreateEffect>(bombCreateEffectPrefab);
			}

			if (effect != null)
			{
				effect.transform.parent = effectParent.transform;
				effect.transform.localScale = Vector3.one;
				effect.transform.localPosition = tile.transform.localPosition;
				effect.SetBlock(block);
			}
		}


		if (block is CarpetBlock || block is BombBlock)
		{
			ExplosiveBlock exblock = block as ExplosiveBlock;
			// The same tile is passed as both arguments, so the area is computed around the merge
			// tile alone.
			List<Vector2> increaseScoreArea = exblock.GetIncreaseScoreArea(tile, tile);

			// An M4 bomb replaces that area with a fixed one chosen from mergeData.dir: "v" gives
			// vertical and "h" gives horizontal. Any other value picks one at random, because
			// Random.Range(0, 2) returns 0 or 1 with equal chance.
			if (block is M4BombBlock)
			{
				Vector2[] evArea = null;
				if (mergeData.dir == "v")
				{
					evArea = ExplosiveBlock.verticalExplosiveArea;
				}
				else if (mergeData.dir == "h")
				{
					evArea = ExplosiveBlock.horizontalExplosiveArea;
				}
				else
				{
					int vOrH = UnityEngine.Random.Range(0, 2);
					if (vOrH == 0)
					{
						evArea = ExplosiveBlock.horizontalExplosiveArea;
					}
					else
					{
						evArea = ExplosiveBlock.verticalExplosiveArea;
					}
				}

				increaseScoreArea = ExplosiveBlock.GetStaticExplosiveArea(tile, evArea);
			}

			// Area entries are grid keys into TileManager's tileDict. Keys with no tile, such as
			// positions off the board, are skipped.
			Dictionary<Vector2, Tile> tileDict = TileManager.Instance.tileDict;

			for (int i = 0; i < increaseScoreArea.Count; i++)
			{
				Vector2 direction = increaseScoreArea[i];

				if (tileDict.ContainsKey(direction))
				{
					Tile t = tileDict[direction];
					CreateBlockGrowEffectOnTile(t);
				}
			}

		}
	}

	/// <summary>
	/// The coroutine is started by a method name taken from a delegate, so the string follows any
	/// rename. The string overload of StartCoroutine passes the notification as its single object
	/// argument.
	/// </summary>
	void On_BlockManager_BombBlock_Assembly_Start(Notification notification)
    {
		StartCoroutine(new Func<object, IEnumerator>(BombBlockAssemblyCoroutine).Method.Name, notification);
    }

	/// <summary>
	/// Animates a block thrown from the match pot's origin tile to the target tile, tinted with the
	/// raw data colour. The sprite is replaced only when the raw data names one.
	/// </summary>
	void On_BlockManager_MatchPotBlock_ThrowBlock_Animation(Notification notification)
	{
		MatchPotBlock matchPotBlock = (MatchPotBlock)notification.userInfo["matchPotBlock"];
		Tile targetTile = (Tile)notification.userInfo["targetTile"];
		RawBlockData rawBlockData = (RawBlockData)notification.userInfo["rawBlockData"];

		Block targetBlock = (Block)notification.userInfo["targetBlock"];

		// The pot's container must have an origin tile, because its positions are read without a
		// check.
		Tile originTile = matchPotBlock.blockContainer.originTile;

		BlockThrowEffect effect = GameObjectPool.Instantiate<BlockThrowEffect>(blockThrowEffectPrefab);
		effect.transform.parent = GameLayerParents.Instance.effectParent.transform;
		effect.transform.position = originTile.transform.position;
		effect.transform.localScale = Vector3.one;
		effect.SetSquirt(originTile.transform.localPosition, targetTile.transform.localPosition, targetBlock, rawBlockData.Color, 1f);

		if (!string.IsNullOrEmpty(rawBlockData.spriteName))
		{
			effect.sprite.spriteName = rawBlockData.spriteName;
		}
	}
	
	/// <summary>
	/// Works like the match pot throw, but uses SetSpit with the travel time taken from the message
	/// instead of a fixed value.
	/// </summary>
	void On_BlockManager_SpiderBlock_Spit_Animation(Notification notification)
	{
		SpiderBlock spiderBlock = (SpiderBlock)notification.userInfo["spiderBlock"];
		Tile targetTile = (Tile)notification.userInfo["targetTile"];
		RawBlockData rawBlockData = (RawBlockData)notification.userInfo["rawBlockData"];
		Block targetBlock = (Block)notification.userInfo["targetBlock"];
		float time = (float)notification.userInfo["time"];

		Tile originTile = spiderBlock.blockContainer.originTile;

		BlockThrowEffect effect = GameObjectPool.Instantiate<BlockThrowEffect>(blockThrowEffectPrefab);
		effect.transform.parent = GameLayerParents.Instance.effectParent.transform;
		effect.transform.position = originTile.transform.position;
		effect.transform.localScale = Vector3.one;
		effect.SetSpit(originTile.transform.localPosition, targetTile.transform.localPosition, targetBlock, time);

		if (!string.IsNullOrEmpty(rawBlockData.spriteName))
		{
			effect.sprite.spriteName = rawBlockData.spriteName;
		}
	}

	/// <summary>
	/// When a rainbow trail arrives, a rainbow burst appears on its target tile. A trail with no
	/// tile produces nothing.
	/// </summary>
	void On_CarpetRainbowTrail_Arrived(Notification notification)
	{
		CarpetRainbowTrail trail = (CarpetRainbowTrail)notification.userInfo["trail"];
		if(trail.tile != null)
		{
			GameObject blockRainbowEffect = GameObjectPool.Instantiate(blockRainbowEffectPrefab);
			blockRainbowEffect.transform.parent = effectParent.transform;
			blockRainbowEffect.transform.localScale = Vector3.one;
			blockRainbowEffect.transform.localPosition = trail.tile.transform.localPosition;
		}
	}

	/// <summary>
	/// Starts DecayAnimationCoroutine by name with the notification as its argument, the same way
	/// the bomb assembly coroutine is started.
	/// </summary>
	void On_DecayActor_DecayParticle(Notification notification)
	{
		StartCoroutine(new Func<object, IEnumerator>(DecayAnimationCoroutine).Method.Name, notification);
	}

	/// <summary>
	/// BreakEffect.hashSet guards this handler: while the pot is in that set, further squirt
	/// messages for it spawn nothing. The pot is added through AddHashSetItem. The squirt sits 40
	/// units above the pot's tile.
	/// </summary>
	void On_EventBlockManager_MatchPotBlock_Squirt(Notification notification)
	{
		MatchPotBlock matchPotBlock = (MatchPotBlock)notification.userInfo["matchPotBlock"];
		Tile targetTile = (Tile)notification.userInfo["targetTile"];
		RawBlockData rawBlockData = (RawBlockData)notification.userInfo["rawBlockData"];
		
		if(!BreakEffect.hashSet.Contains(matchPotBlock))
		{
			BreakEffect effect = GameObjectPool.Instantiate<BreakEffect>(matchPotSquirtEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.localPosition = matchPotBlock.blockContainer.originTile.transform.localPosition;
			effect.transform.localPosition += Vector3.up * 40;
			effect.transform.localScale = Vector3.one;

			effect.AddHashSetItem(matchPotBlock);

			// The colour comes from the raw block type name. An exact "NormalBlock" maps through
			// NormalBlock.GetColor. Any name containing "BombBlock", for example
			// "HorizontalBombBlock", uses the magenta constant. Everything else is white.
			if (rawBlockData.Block == typeof(NormalBlock).Name)
			{
				effect.Color = NormalBlock.GetColor(rawBlockData.Color);
			}
			else if (rawBlockData.Block.Contains(typeof(BombBlock).Name))
			{
				effect.Color = MatchPotBlock.ALPHA_MAGENTA_COLOR;
			}
			else
            {
				effect.Color = Color.white;
            }

			GameSceneSound.Instance.PlaySound(EGameSceneSound.MatchPot_Squirt);
		}
	}

	/// <summary>
	/// Aiming has ended, so every remaining aim marker is returned to the pool.
	/// </summary>
	void On_GameManager_BombBlockAiming_End(Notification notification)
    {
		ClearAimingEffect();
    }

	void On_GameScene_Initialize_Finish(Notification notification)
	{
	}

	/// <summary>
	/// Every splash tile from a match is offered a grow highlight. The filters in
	/// CreateBlockGrowEffectOnTile decide which tiles actually get one.
	/// </summary>
	void On_MatchMaker_HasMatching(Notification notification)
	{
		List<Tile> blockSplashList = (List<Tile>)notification.userInfo["splashTileList"];

		for (int i = 0; i < blockSplashList.Count; i++)
		{
			Tile tile = blockSplashList[i];
			CreateBlockGrowEffectOnTile(tile);
		}
	}

	/// <summary>
	/// Releases every grow highlight and empties the dictionary when blocks start to drop, so no
	/// highlight stays on a tile after its block moves away.
	/// </summary>
	void On_TileManager_BlockDrop_Start(Notification notification)
	{
		if (blockGrowEffectDict.Count > 0)
		{
			foreach (GameObject go in blockGrowEffectDict.Values)
			{
				GameObjectPool.Destroy(go);
			}
			blockGrowEffectDict.Clear();
		}
	}

	/// <summary>
	/// Plays a consume effect moving from the block's position to the magic pot's position, both
	/// read from the message as plain values. Nothing plays when either the tile or the block is
	/// null.
	/// </summary>
	void On_TileManager_MagicPot_Consume(Notification notification)
	{
		Tile blockTile = (Tile)notification.userInfo["tile"];
		Block consumeBlock = (Block)notification.userInfo["block"];
        MagicPotBlock magicPotBlock = (MagicPotBlock)notification.userInfo["magicPotBlock"];
        Vector3 blockPosition = (Vector3)notification.userInfo["blockPosition"];
        Vector3 magicPotBlockPosition = (Vector3)notification.userInfo["magicPotBlockPosition"];

        if (blockTile != null && consumeBlock != null)
		{
			ConsumeEffect effect = GameObjectPool.Instantiate<ConsumeEffect>(consumeEffectPrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.localScale = Vector3.one;
			effect.Set(blockPosition, magicPotBlockPosition, consumeBlock);
		}
	}

	/// <summary>
	/// Spawns one collect particle at the target object's world position. The target is read from
	/// the message with a direct cast, so it must be present.
	/// </summary>
	void On_UIBlockCollectEffect_Move_End(Notification notification)
	{
		Vector3 localPosition = (Vector3)notification.userInfo["localPosition"];
		GameObject targetObject = (GameObject)notification.userInfo["target"];

		GameObject effect = GameObjectPool.Instantiate(collectParticlePrefab);
		effect.transform.parent = effectParent.transform;
		effect.transform.localScale = Vector3.one;
		effect.transform.position = targetObject.transform.position;
			
	}

	/// <summary>
	/// Spawns one collect particle at the world position of each enabled sprite in the mission
	/// match effect. An empty sprite list spawns nothing.
	/// </summary>
	void On_UIMissionMatchEffect_Move_End(Notification notification)
	{
		UIMissionMatchEffect uiMissionMatchEffect = (UIMissionMatchEffect)notification.userInfo["uiMissionMatchEffect"];

		for (int i = 0; i < uiMissionMatchEffect.enabledSpriteList.Count; i++)
		{
			GameObject targetObject = uiMissionMatchEffect.enabledSpriteList[i].gameObject;

			GameObject effect = GameObjectPool.Instantiate(collectParticlePrefab);
			effect.transform.parent = effectParent.transform;
			effect.transform.localScale = Vector3.one;
			effect.transform.position = targetObject.transform.position;
		}
	}
}
