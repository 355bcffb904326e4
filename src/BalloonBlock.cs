using UnityEngine;

/// <summary>
/// Balloon obstacle with no colour. It falls with the other blocks and pops when its hit points,
/// taken by splash or blasts, run out.
/// </summary>
public class BalloonBlock : Block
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
            // One sprite per remaining hit, up to three.
            if (hp >= 1)
            {
                sprite.spriteName = "obs_balloon_" + (Mathf.Min(hp, 3) - 1);
            }
        }
    }

    public override bool IsSplashDamaged { get { return true; } }
    public override bool IsObstacle { get { return true; } }
    public override int HomingScore { get { return 98; } }
}
