/*
 * Block that reports IsAming and IsInfected as true, carries a level taken from its option, and
 * attaches two pooled glow effects to its sprite. The static arrays are cell offsets around the
 * block: a 21-cell aiming area (a 5 by 5 square without its corners), a 5-cell cross, a single
 * cell and a 3 by 3 square. Depth changes are pushed to the back glow through SetBlock.
 */
using System;
using UnityEngine;

public class BombBlock : ExplosiveBlock
{
    public static Vector2[] DefaultAimingArea =
    {
        new Vector2(-1, 2),
        new Vector2(0, 2),
        new Vector2(1, 2),

        new Vector2(-2, 1),
        new Vector2(-1, 1),
        new Vector2(0, 1),
        new Vector2(1, 1),
        new Vector2(2, 1),

        new Vector2(-2, 0),
        new Vector2(-1, 0),
        new Vector2(0, 0),
        new Vector2(1, 0),
        new Vector2(2, 0),

        new Vector2(-2, -1),
        new Vector2(-1, -1),
        new Vector2(0, -1),
        new Vector2(1, -1),
        new Vector2(2, -1),

        new Vector2(-1, -2),
        new Vector2(0, -2),
        new Vector2(1, -2),
    };

    public static Vector2[] m4ExplosiveArea =
    {
        new Vector2(0, 1),
        new Vector2(-1, 0),
        new Vector2(0, 0),
        new Vector2(1, 0),
        new Vector2(0, -1),
    };

    public static Vector2[] m5ExplosiveArea =
    {
        new Vector2(0, 0),
    };

    public static Vector2[] m6ExplosiveArea =
    {
        new Vector2(-1, 1),
        new Vector2(0, 1),
        new Vector2(1, 1),

        new Vector2(-1, 0),
        new Vector2(0, 0),
        new Vector2(1, 0),

        new Vector2(-1, -1),
        new Vector2(0, -1),
        new Vector2(1, -1),
    };

    private BombBlockFrontGlowEffect frontGlowEffect;
    private BombBlockGlowEffect glowEffect;

    /// <summary>
    /// Default level is 8. It is reset to 8 on every enable and whenever an option yields a value
    /// below 1.
    /// </summary>
    public int level = 8;

    public override bool IsAming { get { return true; } }

    public override int Depth
    {
        get
        {
            return base.Depth;
        }
        set
        {
            base.Depth = value;
            // Re-applying the block moves the glow's sprites to one depth below the new sprite
            // depth.
            if (glowEffect != null)
            {
                glowEffect.SetBlock(this);
            }
        }
    }

    public override object Option
    {
        get
        {
            return base.Option;
        }
        set
        {
            base.Option = value;
            // Only int or long options change the level, and other types leave it as it was. An
            // option of 3 gives level 3, while 0 or -2 fall back to 8. A long outside the int
            // range makes Convert.ToInt32 throw an OverflowException.
            if (option != null)
            {
                if (option is int || option is long)
                {
                    level = Convert.ToInt32(option);
                }
            }

            if (level < 1)
            {
                level = 8;
            }
        }
    }

    public override bool IsInfected { get { return true; } }

    public virtual Vector2[] AimingArea
    {
        get
        {
            return DefaultAimingArea;
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        level = 8;

        // Glow effects are created only while glowEffect is unset, so a pooled block reuses them
        // across enables. The front glow is created inside the same check.
        if (glowEffect == null)
        {
            if (SceneSingleton<BlockManager>.Instance.bombBlockGlowEffectPrefab != null)
            {
                glowEffect = GameObjectPool.Instantiate<BombBlockGlowEffect>(SceneSingleton<BlockManager>.Instance.bombBlockGlowEffectPrefab.gameObject);
                glowEffect.transform.parent = sprite.transform;
                glowEffect.transform.localPosition = Vector3.zero;
                glowEffect.transform.localScale = Vector3.one;
                glowEffect.SetBlock(this);
            }

            if (SceneSingleton<BlockManager>.Instance.bombBlockFrontGlowEffectPrefab != null)
            {
                frontGlowEffect = GameObjectPool.Instantiate<BombBlockFrontGlowEffect>(SceneSingleton<BlockManager>.Instance.bombBlockFrontGlowEffectPrefab.gameObject);
                frontGlowEffect.transform.parent = sprite.transform;
                frontGlowEffect.transform.localPosition = Vector3.zero;
                frontGlowEffect.transform.localScale = Vector3.one;
                frontGlowEffect.SetBlock(this);
            }
        }

        // Collected after the glow effects are parented, so their widgets are included.
        widgets = GetComponentsInChildren<UIWidget>();
    }
}
