using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every block that explodes: bombs, carpets, combo blocks and homing bombs. Areas are
/// cell offsets from the tile the blast is centred on; directions are unit steps.
/// </summary>
public abstract class ExplosiveBlock : Block
{
    /// <summary>
    /// Reach of a full line. Boards are at most 9 cells wide, so 8 cells cover a row from any cell.
    /// </summary>
    const int LineLength = 8;

    /// <summary>
    /// Bomb levels run from 1 to 8 (BombBlock.level defaults to 8); level n reaches n cells.
    /// </summary>
    const int MaxLevel = 8;

    public static Vector2[] horizontalDirection =
    {
        new Vector2(-1, 0),
        new Vector2(1, 0),
    };

    public static Vector2[] verticalDirection =
    {
        new Vector2(0, 1),
        new Vector2(0, -1),
    };

    public static Vector2[] diagonalDirection =
    {
        new Vector2(-1, 1),
        new Vector2(1, 1),
        new Vector2(-1, -1),
        new Vector2(1, -1),
    };

    // A combined bomb's level is its number of directions (AimingManager.GetBlockLevel), so these
    // hold 4, 6, 6 and 8 directions.
    public static Vector2[] crossDirection = Join(horizontalDirection, verticalDirection);
    public static Vector2[] sixHorizontalDirection = Join(horizontalDirection, diagonalDirection);
    public static Vector2[] sixVerticalDirection = Join(verticalDirection, diagonalDirection);
    public static Vector2[] allSidesDirection = Join(crossDirection, diagonalDirection);

    public static Vector2[] pointExplosiveArea =
    {
        new Vector2(0, 0),
    };

    public static Vector2[] smallCrossExplosiveArea = Line(crossDirection, 1);

    // Full lines through the centre, used by carpets and score areas.
    public static Vector2[] horizontalExplosiveArea = Line(horizontalDirection, LineLength);
    public static Vector2[] verticalExplosiveArea = Line(verticalDirection, LineLength);
    public static Vector2[] crossExplosiveArea = Line(crossDirection, LineLength);
    public static Vector2[] diagonalExplosiveArea = Line(diagonalDirection, LineLength);
    public static Vector2[] allSidesExplosiveArea = Line(allSidesDirection, LineLength);

    /// <summary>
    /// A checkerboard over the whole board: every cell whose offsets add up to an even number.
    /// </summary>
    public static Vector2[] checkExplosiveArea = Checker(LineLength);

    // Indexed by level - 1.
    public static Vector2[][] horizontalExplosiveAreas = Levels(horizontalDirection);
    public static Vector2[][] verticalExplosiveAreas = Levels(verticalDirection);
    public static Vector2[][] crossExplosiveAreas = Levels(crossDirection);
    public static Vector2[][] diagonalExplosiveAreas = Levels(diagonalDirection);
    public static Vector2[][] sixHorizontalExplosiveAreas = Levels(sixHorizontalDirection);
    public static Vector2[][] sixVerticalExplosiveAreas = Levels(sixVerticalDirection);
    public static Vector2[][] allSidesExplosiveAreas = Levels(allSidesDirection);

    static Vector2[] noDirection = new Vector2[0];

    /// <summary>
    /// Colours of the line effect (ComboBoomLineEffect.SetColor); set on the prefab.
    /// </summary>
    public UnityEngine.Color bombEffectColor1 = UnityEngine.Color.white;
    public UnityEngine.Color bombEffectColor2 = UnityEngine.Color.white;

    /// <summary>
    /// A hit explosive block is handed to the aiming manager instead of losing hit points.
    /// </summary>
    public override bool IsExplosive
    {
        get { return true; }
    }

    /// <summary>
    /// Directional blasts run along ExplosiveDirection and are cut behind blocks that stop
    /// explosions.
    /// </summary>
    public virtual bool IsDirectionExplosiove
    {
        get { return false; }
    }

    public virtual Vector2[] ExplosiveDirection
    {
        get { return noDirection; }
    }

    public virtual Vector2[] ExplosiveArea
    {
        get { return pointExplosiveArea; }
    }

    public virtual string SpriteName
    {
        get { return sprite.spriteName; }
    }

    /// <summary>
    /// Board coordinates hit when the block goes off on tile; originTile is where it was set off.
    /// </summary>
    public virtual List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
    {
        return GetStaticExplosiveArea(tile, ExplosiveArea);
    }

    /// <summary>
    /// Board coordinates splashed when the block is made or lands. Uses the fixed area only, so
    /// it picks no colour or target.
    /// </summary>
    public virtual List<Vector2> GetIncreaseScoreArea(Tile tile, Tile originTile)
    {
        return GetStaticExplosiveArea(tile, ExplosiveArea);
    }

    public static List<Vector2> GetStaticExplosiveArea(Tile tile, Vector2[] area)
    {
        List<Vector2> coordsList = new List<Vector2>(area.Length);
        for (int i = 0; i < area.Length; i++)
        {
            coordsList.Add(tile.coords + area[i]);
        }
        return coordsList;
    }

    /// <summary>
    /// Joins offset tables, keeping the first copy of each offset.
    /// </summary>
    protected static Vector2[] Join(params Vector2[][] tables)
    {
        List<Vector2> list = new List<Vector2>();
        for (int i = 0; i < tables.Length; i++)
        {
            for (int j = 0; j < tables[i].Length; j++)
            {
                if (!list.Contains(tables[i][j]))
                {
                    list.Add(tables[i][j]);
                }
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// The centre plus length cells along each direction.
    /// </summary>
    protected static Vector2[] Line(Vector2[] directions, int length)
    {
        List<Vector2> list = new List<Vector2>();
        list.Add(Vector2.zero);
        for (int i = 0; i < directions.Length; i++)
        {
            for (int step = 1; step <= length; step++)
            {
                list.Add(directions[i] * step);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// A square of (2 * radius + 1) cells a side around the centre.
    /// </summary>
    protected static Vector2[] Square(int radius)
    {
        List<Vector2> list = new List<Vector2>();
        for (int y = radius; y >= -radius; y--)
        {
            for (int x = -radius; x <= radius; x++)
            {
                list.Add(new Vector2(x, y));
            }
        }
        return list.ToArray();
    }

    static Vector2[] Checker(int radius)
    {
        List<Vector2> list = new List<Vector2>();
        foreach (Vector2 offset in Square(radius))
        {
            if (((int)offset.x + (int)offset.y) % 2 == 0)
            {
                list.Add(offset);
            }
        }
        return list.ToArray();
    }

    static Vector2[][] Levels(Vector2[] directions)
    {
        Vector2[][] areas = new Vector2[MaxLevel][];
        for (int i = 0; i < MaxLevel; i++)
        {
            areas[i] = Line(directions, i + 1);
        }
        return areas;
    }
}
