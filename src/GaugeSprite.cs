/*
 * Shows a progress gauge by resizing a UISprite's width from a left pivot, so the bar grows from
 * its left edge. Awake caches the full width, and setPercent scales that width either at once or
 * with a 0.8-second ease-out tween.
 */
using UnityEngine;

// The gauge is on this class
public class GaugeSprite : MonoBehaviour {

    protected UISprite sprite = null;
	protected float width = 0f;

    private void Awake() {
		initSprite ();
    }

	protected virtual void initSprite() {
		sprite = gameObject.GetComponent<UISprite> ();
		if (sprite == null) {
			CGLog.Error ("ATTACH THIS COMPONENT TO SPRITE");
			return;
		}
		sprite.pivot = UIWidget.Pivot.Left;
		// The width at Awake counts as 100%, and later percents are taken relative to it.
		width = sprite.width;
	}

    public virtual void setPercent(float _percent, bool _animated) {
        // The result is kept within 1 and the full width. Example: with width 200, 0.3 gives 60,
        // 1.5 gives 200 and 0 gives 1.
        float setWidth = width * _percent;
        if (setWidth > width) { setWidth = width; }
        if (setWidth < 1.0f) { setWidth = 1.0f; }

        if (_animated) {
            TweenWidth tw = TweenWidth.Begin(sprite, 0.8f, (int)setWidth);
            tw.steeperCurves = true;
			tw.method = UITweener.Method.EaseOut;
			tw.callWhenFinished = "biggerAnimationEnded";
			tw.eventReceiver = this.gameObject;
			
        } else {
            sprite.width = (int)setWidth;
        }
    }
}
