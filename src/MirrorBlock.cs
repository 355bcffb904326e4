/*
 * Defines a fixed, non-kinematic block with no color whose sprite follows its hit points.
 */
using UnityEngine;

public class MirrorBlock : Block
{
    /// <summary>
    /// The getter always returns -1, though the setter stores the value.
    /// </summary>
    public override int Color
    {
        get
        {
            return -1;
        }
        set
        {
            color = value;
        }
    }

    public override bool IsFixed
    {
        get
        {
            return true;
        }
    }

    public override bool IsNonKinematic
    {
        get
        {
            return true;
        }
    }

    public override int HP
    {
        get
        {
            return hp;
        }

        // HP 1 shows mirror_0 and HP above 1 shows mirror_1; zero or below keeps the current
        // sprite.
        set
        {
            hp = value;
            if (hp == 1)
            {
                sprite.spriteName = "mirror_0";
            }
            else if (hp > 1)
            {
                sprite.spriteName = "mirror_1";
            }
        }
    }
}
