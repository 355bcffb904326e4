// Stands in for NGUI's UIBasicSprite: the fill amount shared by sprites and textures.
using System;

public abstract class UIBasicSprite : UIWidget
{
    [UnityEngine.SerializeField] protected float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Math.Clamp(value, 0f, 1f); }
    }
}
