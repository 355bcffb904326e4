// Stands in for NGUI's TweenHeight: tweens a widget's height.
using UnityEngine;

/// <summary>
/// Tweens a widget's height, rounded to whole units, from its height at Begin.
/// </summary>
public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    UIWidget mWidget;

    public UIWidget cachedWidget
    {
        get
        {
            if (mWidget == null) mWidget = GetComponent<UIWidget>();
            return mWidget;
        }
    }

    public int value
    {
        get { return cachedWidget.height; }
        set { cachedWidget.height = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = (int)System.Math.Round(from * (1f - factor) + to * factor);
    }

    public static TweenHeight Begin(UIWidget widget, float duration, int height)
    {
        TweenHeight comp = Begin<TweenHeight>(widget.gameObject, duration);
        comp.mWidget = widget;
        comp.from = widget.height;
        comp.to = height;
        comp.EndAtOnceIfInstant();
        return comp;
    }
}
