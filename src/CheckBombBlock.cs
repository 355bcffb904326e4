/*
 * A bomb block whose blast always covers the fixed checkExplosiveArea pattern around the given
 * tile; originTile is not used.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckBombBlock : BombBlock
{
    public override Vector2[] ExplosiveArea
    {
        get
        {
            return ExplosiveBlock.checkExplosiveArea;
        }
    }
    
    public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
    {
        return ExplosiveBlock.GetStaticExplosiveArea(tile, ExplosiveBlock.checkExplosiveArea);
    }
}
