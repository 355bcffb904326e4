// Stands in for NGUI's UIProgressBar: a value from 0 to 1 and the widgets that show it.
using System;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    public Transform thumb;
    public UIWidget backgroundWidget;
    [SerializeField] protected float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Math.Clamp(value, 0f, 1f); }
    }
}
