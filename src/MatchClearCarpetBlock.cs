/*
 * A carpet block that, when triggered, targets every tile on the board sharing one colour. It
 * starts with no colour (-1) on enable, picks a random colour the first time its area is
 * requested, and keeps that colour for later calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchClearCarpetBlock : CarpetBlock
{
    #region 初始化方法
    public MatchClearCarpetBlock()
    {
    }
    #endregion

    #region get/set property
    public override int Color
    {
        get
        {
            return color;
        }

        set
        {
            color = value;
        }
    }

    #endregion

    #region override method


    public override void OnEnable()
    {
        base.OnEnable();
        // Runs after base setup so that -1 marks no colour chosen yet.
        Color = -1;
    }

    public override Vector2[] ExplosiveArea
    {
        get { return ExplosiveBlock.pointExplosiveArea; }
    }

    public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
    {
        Dictionary<Vector2, Tile> tileDict = SceneSingleton<TileManager>.Instance.tileDict;
        // The colour is chosen once and stored, so repeated calls target the same colour until the
        // block is re-enabled.
        if (Color == -1)
        {
            Color = SceneSingleton<AimingManager>.Instance.GetM5RandomColor();
        }
        return GetSameColorCoordsList(tileDict, Color);
    }


    private List<Vector2> GetSameColorCoordsList(Dictionary<Vector2, Tile> tileDict, int color)
    {
        List<Vector2> coordList = new List<Vector2>();
        foreach (var item in tileDict)
        {
            // Matches against the block's Color property and returns an empty list if no tile
            // matches.
            if (item.Value.Color == Color)
            {
                coordList.Add(item.Key);
            }
        }
        return coordList;
    }

    #endregion
}
