/*
 * Inverts the gauge: a cover pivoted on the right gets narrower as the percent rises, so
 * setPercent(0.25) sets the cover to 75% of its width.
 */
using UnityEngine;

public class GaugeSpriteCover : GaugeSprite {

	protected override void initSprite() {
		base.initSprite ();
		sprite.pivot = UIWidget.Pivot.Right;
	}

	public override void setPercent(float _percent, bool _animated) {
		base.setPercent (1.0f - _percent, _animated);
	}
}
