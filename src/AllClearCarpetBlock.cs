using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carpet made from a six-block line; like the match-clear carpet, but for every colour at once.
/// </summary>
public class AllClearCarpetBlock : CarpetBlock
{
    public override Vector2[] ExplosiveArea
    {
        get { return ExplosiveBlock.pointExplosiveArea; }
    }

    /// <summary>
    /// Every tile holding a coloured block; both tile arguments are ignored.
    /// </summary>
    public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
    {
        Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;
        List<Vector2> coordList = new List<Vector2>();
        foreach (var item in tileDict)
        {
            if (item.Value.Color != -1)
            {
                coordList.Add(item.Key);
            }
        }
        return coordList;
    }
}
