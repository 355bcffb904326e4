/*
 * Runs one decay from a source tile across a list of tiles, nearest first, and announces each step
 * through the notification center. One of the two Set overloads configures it and Play starts it.
 * With an explosive block, Play first pushes that block to the aiming tile and plays its
 * explosion. FinishDecay runs once every tracked block has reported its decay or destroy end. It
 * sends the finish message and returns the object to the pool.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DecayActor : MonoBehaviour
{
	public DecayData decayData;
	public Tile originTile;
	public Tile aimingTile;
	public ExplosiveBlock explosiveBlock;
	public DummyBlock dummyBlock;
	public List<Block> decayBlockList = new List<Block>();
	public List<Block> decayBlockCallbackList = new List<Block>();

	void Awake () 
	{
		NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
		// Decay-end and destroy-end go to the same handler, so a tracked block counts as done
		// either way.
		center.AddObserver(On_Block_Decay_End, Message.Block_Decay_End, null, 1000);
		center.AddObserver(On_Block_Decay_End, Message.Block_Destroy_End, null, 1000);
	}

	void OnEnable()
	{
		// Reset on every enable so that no values from an earlier decay carry over.
		decayData = null;
		decayBlockList.Clear();
		decayBlockCallbackList.Clear();
		originTile = null;
		aimingTile = null;
		dummyBlock = null;
		explosiveBlock = null;
	}

	public void Set(DecayData decayData)
	{
		// This overload clears the explosive block, so Play takes the plain decay path.
		originTile = null;
		aimingTile = null;
		explosiveBlock = null;
		this.decayData = decayData;
	}

	public void Set(Tile originTile, Tile aimingTile, ExplosiveBlock explosiveBlock, List<Tile> decayTileList)
	{
		this.originTile = originTile;
		this.aimingTile = aimingTile;
		this.explosiveBlock = explosiveBlock;
		decayData = new DecayData(decayTileList);
	}

	public void Play()
	{
		if (explosiveBlock == null)
		{
			Func<IEnumerator> func = PlayDecayCoroutine;
			StopCoroutine(func.GetFunctionName());
			StartCoroutine(func.GetFunctionName());
		}
		else
		{
			Tile.PushExplosionBlockToAimingTile(originTile, aimingTile, explosiveBlock);
			Func<IEnumerator> func = PlayDecayWithExplosiveBlockCoroutine;
			StopCoroutine(func.GetFunctionName());
			StartCoroutine(func.GetFunctionName());
		}
	}

	/// <summary>
	/// Orders tiles by their short distance to the decay source, nearest first.
	/// </summary>
	int SortDecayTile(Tile a, Tile b)
	{
		float distanceA = Tile.GetShortDistanceWith(decayData.decayTile, a);
		float distanceB = Tile.GetShortDistanceWith(decayData.decayTile, b);
		if (distanceA > distanceB)
		{
			return 1;
		}
		else if (distanceA < distanceB)
		{
			return -1;
		}
		else
		{
			return 1;
		}
	}

	IEnumerator PlayDecayCoroutine()
	{
		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("decayActor", this);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.DecayActor_Decay_Start, userInfo);

		Tile decayTile = decayData.decayTile;
		List<Tile> decayTileList = decayData.decayTileList;
		// The sort works in place and reorders the DecayData's own list.
		decayTileList.Sort(SortDecayTile);

		float decayMoveTime = 0.1f;
		float decayTime = 1.0f;
		int count = 0;

		// spawn decay partilces
		for (int i = 0; i < decayTileList.Count; i ++)
		{
			Tile tile = decayTileList[i];
			Block block = tile.Block;

			if (block != null && block.IsMatchable)
			{
				// A DecayBlock over another block tracks both, because each one reports its own
				// end. The particle then carries the underneath block.
				decayBlockCallbackList.Add(block);
				if (block is DecayBlock && block.UnderneathBlock != null)
				{
					decayBlockCallbackList.Add(block.UnderneathBlock);
					block = block.UnderneathBlock;
				}
				count += 1;

				Dictionary<string, object> userInfo_DecayParticle = new Dictionary<string, object>();
				userInfo_DecayParticle.Add("actor", this);
				// Particles are staggered by 0.1 s per matchable tile, so the third one gets a
				// move time of 0.3 s.
				userInfo_DecayParticle.Add("moveTime", decayMoveTime * count);
				userInfo_DecayParticle.Add("decayTime", decayTime);
				userInfo_DecayParticle.Add("sourceTile", decayData.decayTile);
				userInfo_DecayParticle.Add("tile", tile);
				userInfo_DecayParticle.Add("block", block);
				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.DecayActor_DecayParticle, userInfo_DecayParticle);
			}
		}

		// Tiles begin to decay only after the full decayTime has passed.
		yield return new WaitForSeconds(decayTime);

		for (int i = 0; i < decayTileList.Count; i ++)
		{
			Tile tile = decayTileList[i];
			Block block = tile.Block;

			// The block is read again after the wait, so a tile whose block is gone or no longer
			// matchable is skipped here.
			if (block != null && block.IsMatchable)
			{
				tile.Decay();
				yield return new WaitForSeconds(decayMoveTime);
			}
		}

		// With no matchable blocks nothing is tracked and no end message will come, so the finish
		// is sent here.
		if (count == 0)
		{
			FinishDecay();
		}
	}

	IEnumerator PlayDecayWithExplosiveBlockCoroutine()
	{
		// Plays the explosion and hands off to the plain decay coroutine; this coroutine itself
		// ends at once.
		explosiveBlock.PlayExplosionAnimation();
		Func<IEnumerator> func = PlayDecayCoroutine;
		StopCoroutine(func.GetFunctionName());
		StartCoroutine(func.GetFunctionName());
		yield break;
	}

	void On_Block_Decay_End(Notification notification)
	{
		Block block = (Block)notification.userInfo["block"];
		// Blocks this actor did not track are ignored, because every actor observes the same
		// messages.
		if (decayBlockCallbackList.Contains(block))
		{
			decayBlockCallbackList.Remove(block);
			// The finish is sent once, when the last tracked block ends; if nothing was tracked it
			// is sent when the decay coroutine ends.
			if (decayBlockCallbackList.Count == 0)
			{
				FinishDecay();
			}
		}
	}

	void FinishDecay()
	{
		// With an explosive block, the aiming tile is asked to check and destroy it before the
		// finish is announced.
		if (explosiveBlock != null)
		{
			aimingTile.CheckAndDestroyExplosiveBlock(explosiveBlock);
		}

		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("decayActor", this);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.DecayActor_Decay_Finish, userInfo);
		GameObjectPool.Destroy(gameObject);
	}
}
