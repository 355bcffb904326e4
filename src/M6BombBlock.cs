/*
 * A bomb with the m6 explosion area and a cross-shaped scoring area. It starts with 2 HP on each
 * enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class M6BombBlock : BombBlock
{
	public M6BombBlock() {
	}
	
	public override Vector2 [] ExplosiveArea {
		get {
			return BombBlock.m6ExplosiveArea;
		}
	}
	
	public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
	{
		return ExplosiveBlock.GetStaticExplosiveArea(tile, BombBlock.m6ExplosiveArea);
	}
	
	public override List<Vector2> GetIncreaseScoreArea(Tile tile, Tile originTile)
	{
		return ExplosiveBlock.GetStaticExplosiveArea(tile, ExplosiveBlock.crossExplosiveArea);
	}
	
	/// <summary>
	/// Does not call base.OnEnable, so setting HP is all that happens on enable.
	/// </summary>
	public override void OnEnable()
	{
		HP = 2;
		Debug.Log(HP);
	}
}
