/*
 * A bomb block whose blast reaches the whole board. GetExplosiveArea ignores both tile arguments
 * and returns every position in TileManager's tileDict except edge, pass and blank tiles, while
 * ExplosiveArea reports the inherited m4ExplosiveArea.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClearBombBlock : BombBlock
{
    public override Vector2[] ExplosiveArea
    {
        get
        {
            return m4ExplosiveArea;
        }
    }
    
    public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
    {
        var tileDict = SceneSingleton<TileManager>.Instance.tileDict;
        var result = new List<Vector2>();
        
        foreach (var each in tileDict)
        {
            if (each.Value is EdgeTile == false &&
                each.Value is PassTile == false &&
                each.Value is BlankTile == false)
            {
                result.Add(each.Key);
            }
        }
        
        return result;
    }
}
