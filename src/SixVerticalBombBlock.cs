/*
 * Directional bomb using sixVerticalDirection, with its area pattern chosen by level: level 1
 * reads index 0 of sixVerticalExplosiveAreas. ExplosiveArea and GetExplosiveArea use the same
 * pattern.
 */
using System.Collections.Generic;
using UnityEngine;

public class SixVerticalBombBlock : BombBlock
{
  public override bool IsDirectionExplosiove { get { return true; } }
  public override Vector2[] ExplosiveDirection { get { return sixVerticalDirection; } }
  public override Vector2[] ExplosiveArea { get { return sixVerticalExplosiveAreas[level - 1]; } }
  
  public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
  {
    return GetStaticExplosiveArea(tile, sixVerticalExplosiveAreas[level - 1]);
  }
}
