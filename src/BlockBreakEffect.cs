/*
 * Maps a block color index to a tint color.
 */
using UnityEngine;

public class BlockBreakEffect : CheckAnimationEffect {
    public UISprite[] parts;
    public UISprite sprite;

	public void Set(NormalBlock block) {
        
	}

    /// <summary>
    /// Indices 0 to 5 return fixed opaque tints, and any other value, including the -1 that
    /// BirdBlock and BlankTile report, returns white.
    /// </summary>
    public static Color GetColor(int color) {
        if (color == 0) {
            return new Color(1f, 0.4f, 0.4f, 1f);
        } else if (color == 1) {
            return new Color(0f, 1f, 0f, 1f);
        } else if (color == 2) {
            return new Color(0f, 0.5f, 1f, 1f);
        } else if (color == 3) {
            return new Color(1f, 0.5f, 0f, 1f);
        } else if (color == 4) {
            return new Color(1f, 0.8f, 0f, 1f);
        } else if (color == 5) {
            return new Color(0.7f, 0.1f, 0.9f, 1f);
        }

        // white
        return Color.white;
    }
}
