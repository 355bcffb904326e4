// Stands in for the project's TweenSize (an NGUI-style tweener): tweens a widget's width and height together.
using UnityEngine;

/// <summary>
/// Tweens a widget's width and height together, rounded to whole units; Begin binds the given
/// widget.
/// </summary>
public class TweenSize : UITweener
{
    public Vector2 from = new Vector2(100f, 100f);
    public Vector2 to = new Vector2(100f, 100f);

    UIWidget mWidget;

    public UIWidget cachedWidget
    {
        get
        {
            if (mWidget == null) mWidget = GetComponent<UIWidget>();
            return mWidget;
        }
    }

    public Vector2 value
    {
        get { return new Vector2(cachedWidget.width, cachedWidget.height); }
        set
        {
            cachedWidget.width = (int)System.Math.Round(value.x);
            cachedWidget.height = (int)System.Math.Round(value.y);
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }

    public static TweenSize Begin(UIWidget widget, float duration, int width, int height)
    {
        TweenSize comp = Begin<TweenSize>(widget.gameObject, duration);
        comp.mWidget = widget;
        comp.from = comp.value;
        comp.to = new Vector2(width, height);
        comp.EndAtOnceIfInstant();
        return comp;
    }
}
