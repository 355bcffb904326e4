// Stands in for NGUI's TweenWidth: tweens a widget's width.
using UnityEngine;

/// <summary>
/// Tweens a widget's width, rounded to whole units, from its width at Begin.
/// </summary>
public class TweenWidth : UITweener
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
        get { return cachedWidget.width; }
        set { cachedWidget.width = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = (int)System.Math.Round(from * (1f - factor) + to * factor);
    }

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        TweenWidth comp = Begin<TweenWidth>(widget.gameObject, duration);
        comp.mWidget = widget;
        comp.from = widget.width;
        comp.to = width;
        comp.EndAtOnceIfInstant();
        return comp;
    }
}
