/*
 * Tints every sprite in parts with the color of a given NormalBlock. It uses the same
 * index-to-color table as NormalBlock.GetColor, returning white for unknown indices.
 */
using UnityEngine;

public class NormalBlockEffect : CheckAnimationEffect
{
  public UISprite[] parts;

  public void Set(NormalBlock block)
  {
    Color color = GetColor(block.Color);
    for (int i = 0; i < parts.Length; ++i)
    {
      parts[i].color = color;
    }
  }

  public static Color GetColor(int color)
  {
    if (color == 0)
      return new Color(255 / 255f, 102 / 255f, 102 / 255f);//빨
    else if (color == 1)
      return new Color(000f / 255f, 255f / 255f, 000f / 255f);//초
    else if (color == 2)
      return new Color(0f, 0.5f, 1f);//파
    else if (color == 3)
      return new Color(1f, 0.5f, 0f);//주
    else if (color == 4)
      return new Color(255f / 255f, 204f / 255f, 000f / 255f);//노
    else if (color == 5)
      return new Color(0.7f, 0.1f, 0.9f);//보

    return Color.white;
  }
}
