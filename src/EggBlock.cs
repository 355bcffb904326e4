/*
 * Defines egg blocks, which are matchable and ignore explosions. Each of the three subclasses pins
 * its color to a fixed value, 10, 11 or 12, inside the static MIN_EGG_COLOR to MAX_EGG_COLOR
 * range; the setter stores the same constant whatever is passed.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityRandom = UnityEngine.Random;

public class EggBlock : Block
{
    public static int MIN_EGG_COLOR = 10;
    public static int MAX_EGG_COLOR = 12;

    public override bool IsMatchable { get { return true; } }
    public override bool IsIgnoreExplosion { get { return true; } }
}

public class EggOneBlock : EggBlock
{
    public override int Color
    {
        get
        {
            return 10;
        }

        set
        {
            color = 10;
        }
    }
}

public class EggTwoBlock : EggBlock
{
    public override void OnEnable()
    {
        base.OnEnable();

        // Each time the block is enabled, its alpha is reset to fully opaque after the base setup.
        this.Alpha = 1f;
    }

    public override int Color
    {
        get
        {
            return 11;
        }

        set
        {
            color = 11;
        }
    }
}


public class EggThreeBlock : EggBlock
{
    public override int Color
    {
        get
        {
            return 12;
        }

        set
        {
            color = 12;
        }
    }
}
