/*
 * An empty board slot: it has no color (-1), is never aimed at, stayed on or passed through, and
 * reports no block container of any kind.
 */
using UnityEngine;

public class BlankTile : Tile {
    public override int Color {
        get { return -1; }
    }

    public override bool IsAiming {
        get { return false; }
    }
    public override bool IsBlockStay {
        get { return false; }
    }
    public override bool IsBlockPassing {
        get { return false; }
    }
    public override bool HasKinematicBlockContainer {
        get { return false; }
    }
    public override bool HasNoDroppingBlockContainerInTopTiles {
        get {
            return true;
        }
    }
    public override bool HasDropableBlockContainer {
        get { return false; }
    }
    public override bool HasNoBlockContainer {
        get {
            return true;
        }
    }
    /// <summary>
    /// Both setters pass false to the base, so IsSwamp and IsCollect stay false whatever is
    /// assigned.
    /// </summary>
    public override bool IsSwamp {
        get { return false; }
        set { base.IsSwamp = false; }
    }
    public override bool IsCollect {
        get { return false; }
        set { base.IsCollect = false; }
    }
}
