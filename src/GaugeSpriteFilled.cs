/*
 * Drives a UISprite's fillAmount, either set at once or eased toward a target. The ease starts
 * fast and slows under constant deceleration each Update, lasting about aniTime seconds.
 */
using UnityEngine;

public class GaugeSpriteFilled : MonoBehaviour {

	private UISprite filledSprite;
	private float aniTime;
	private float acceleration;
	private float velocity;
	private float destPercent;
	private float direction;
	private bool animating;

    private void Awake() {
        aniTime = 0.5f;
        filledSprite = gameObject.GetComponent<UISprite>();
    }

    private void Update() {
        // Animation also stops advancing once the fill reaches 1.
        if (animating && percent<1.0f) {
            float dt = Time.deltaTime;
            // x = 1/2 at^2 + vt
            float dx = velocity * dt;
            percent += dx;
            // Direction is +1 or -1, so this single check detects passing the target whether the
            // fill rises or falls.
            if (filledSprite.fillAmount * direction > destPercent * direction) {
                percent = destPercent;
                animating = false;
            } else {
                // v = at
				velocity += acceleration * dt;
            }
        }
    }

    public float percent {
        get { return filledSprite.fillAmount; }
        set { filledSprite.fillAmount = value; }
    }

	
    public void setPercent(float _percent, bool _animated) {
        if (!_animated) {
            percent = _percent;
        } else {
			float diff = _percent - percent;
			// Nothing to do
			if (diff == 0.0) {
				setPercent (_percent, false);
				return;
			}
			// If it is animation
			if( animating ) {
				setPercent (_percent, false);
			}
			// Gives +1 or -1; a zero diff returned above, so this never divides by zero.
			direction = diff / Mathf.Abs (diff);
			// With v0 = 2·diff/T and a = -v0/T, the distance covered by time T is v0·T/2 = diff.
			// The 2.01 factor slightly overshoots so the stop check is reached. Example: diff 0.4
			// and T 0.5 give v0 1.608 and a -3.216.
			velocity = (2.01f * diff)/aniTime;
			acceleration = (velocity / aniTime) * (-1.0f);
			destPercent = _percent;
            animating = true; 
        }
	}




}
