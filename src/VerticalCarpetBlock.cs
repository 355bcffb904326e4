/*
 * Carpet block that explodes vertically over one fixed area regardless of level; GetExplosiveArea
 * builds the tiles from the given tile and ignores originTile.
 */
using UnityEngine;
using System.Collections.Generic;

public class VerticalCarpetBlock : CarpetBlock {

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
			return ExplosiveBlock.verticalExplosiveArea;
		}
	}

	public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile) {

		return ExplosiveBlock.GetStaticExplosiveArea (tile, ExplosiveBlock.verticalExplosiveArea);
	}
}
