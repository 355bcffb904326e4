/*
 * Bomb whose explosion pattern is the shared pointExplosiveArea, applied around the given tile
 * without using originTile.
 */
using System.Collections.Generic;
using UnityEngine;

public class PointBombBlock : BombBlock
{
  public override Vector2[] ExplosiveArea { get { return pointExplosiveArea; } }

  public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
  {
    return GetStaticExplosiveArea(tile, pointExplosiveArea);
  }
}
