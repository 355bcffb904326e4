using UnityEngine;

/// <summary>
/// Fixed barrel obstacle with no colour, broken by splash or blasts; its look follows its hit
/// points.
/// </summary>
public class BarrelBlock : Block
{
    public override int Color
    {
        get { return -1; }
        set { color = value; }
    }

    public override int HP
    {
        get { return hp; }
        set
        {
            hp = value;
            if (hp >= 1)
            {
                sprite.spriteName = "obs_barrel_" + (Mathf.Min(hp, 3) - 1);
            }
        }
    }

    public override bool IsSplashDamaged { get { return true; } }
    public override bool IsFixed { get { return true; } }
    public override bool IsObstacle { get { return true; } }
    public override int HomingScore { get { return 98; } }
}
