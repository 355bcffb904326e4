/*
 * Directional bomb using sixHorizontalDirection, with its area pattern chosen by level: level 1
 * reads index 0 of sixHorizontalExplosiveAreas. ExplosiveArea and GetExplosiveArea use the same
 * pattern.
 */
using System.Collections.Generic;
using UnityEngine;

public class SixHorizontalBombBlock : BombBlock
{
  public override bool IsDirectionExplosiove { get { return true; } }
  public override Vector2[] ExplosiveDirection { get { return sixHorizontalDirection; } }
  public override Vector2[] ExplosiveArea { get { return sixHorizontalExplosiveAreas[level - 1]; } }
  
  public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
  {
    return GetStaticExplosiveArea(tile, sixHorizontalExplosiveAreas[level - 1]);
  }
}
