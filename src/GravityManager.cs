using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the direction blocks fall in. A stage lists its directions; each ChangeGravity moves on
/// to the next one, round the list. With no list, blocks fall down.
/// </summary>
public class GravityManager : SceneSingleton<GravityManager>
{
    public static Vector2 gravity = new Vector2(0, -1);
    /// <summary>
    /// True when the last ChangeGravity turned the direction.
    /// </summary>
    public static bool IsGravityChanged;

    private List<Vector2> gravityList = new List<Vector2>();
    private int gravityIndex = -1;

    public void SetGravity(List<Vector2> gravity)
    {
        gravityList = (gravity != null) ? gravity : new List<Vector2>();
        gravityIndex = -1;
        GravityManager.gravity = new Vector2(0, -1);
        IsGravityChanged = false;
    }

    public void ChangeGravity()
    {
        Vector2 last = gravity;
        if (gravityList.Count > 0)
        {
            gravityIndex = (gravityIndex + 1) % gravityList.Count;
            gravity = gravityList[gravityIndex];
        }
        IsGravityChanged = gravity != last;
    }

    /// <summary>
    /// Art only: no arrow object is linked, so this shows nothing.
    /// </summary>
    public void ShowGravityArrow()
    {
    }
}
