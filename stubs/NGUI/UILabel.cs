// Stands in for NGUI's UILabel: text and font settings kept as state.
using UnityEngine;

/// <summary>
/// Holds text and font settings only; null text is stored as empty.
/// </summary>
public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] int mSpacingX = 0;
    [SerializeField] Color mEffectColor = new Color(0f, 0f, 0f, 1f);

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = value; }
    }

    public int spacingX
    {
        get { return mSpacingX; }
        set { mSpacingX = value; }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set { mEffectColor = value; }
    }
}
