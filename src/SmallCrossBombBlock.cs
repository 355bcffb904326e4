/*
 * Bomb whose explosion pattern is the shared smallCrossExplosiveArea, applied around the given
 * tile without using originTile.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmallCrossBombBlock : BombBlock
{
  public override Vector2[] ExplosiveArea { get { return smallCrossExplosiveArea; } }

  public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
  {
    return GetStaticExplosiveArea(tile, smallCrossExplosiveArea);
  }
}
