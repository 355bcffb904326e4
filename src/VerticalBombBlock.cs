/*
 * Bomb that explodes along the vertical direction, with its area chosen by level: level 1 uses the
 * first entry of verticalExplosiveAreas and level 2 the second.
 */
using UnityEngine;
using System.Collections.Generic;

public class VerticalBombBlock : BombBlock {

	public override bool IsDirectionExplosiove {
		get {
			return true;
		}
	}

	public override Vector2[] ExplosiveDirection {
		get {
			return ExplosiveBlock.verticalDirection;
		}
	}

	public override Vector2[] ExplosiveArea {
		get { 
			return ExplosiveBlock.verticalExplosiveAreas [level - 1];
		}
	}

	public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile) {

		return ExplosiveBlock.GetStaticExplosiveArea (tile, ExplosiveBlock.verticalExplosiveAreas [level - 1]);
	}
}
