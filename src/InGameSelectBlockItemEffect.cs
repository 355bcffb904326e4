/*
 * An effect for using an item on a chosen tile. Set stores the tile and the item type. Once the
 * animator's base layer enters the named state, the coroutine sends InGame_Item_Use_Animation_End
 * with both and destroys the object through GameObjectPool.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameSelectBlockItemEffect : CheckAnimationEffect 
{
	public Tile targetTile;

	public EItemUID itemType;
	
	public InGameSelectBlockItemEffect() {
	}

	public virtual void Set(Tile tile, EItemUID type)
	{
		this.targetTile = tile;
		this.itemType = type;
	}
	
	private IEnumerator CheckAnimationEnd()
	{
		// Waits only until layer 0 enters animationStateName, not until that state finishes
		// playing.
		while (!animator.GetCurrentAnimatorStateInfo(0).IsName(animationStateName)) {
			yield return null;
		}
		
		var userInfo = new Dictionary<string, System.Object>();
		userInfo.Add("touchTile", targetTile);
		userInfo.Add("itemType", itemType);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.InGame_Item_Use_Animation_End, userInfo);
		GameObjectPool.Destroy(gameObject);
	}
}
