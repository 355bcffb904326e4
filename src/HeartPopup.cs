/*
 * Slides the popup in from off screen: it starts one window width to the left and tweens to the
 * origin in 0.21 s with ease-out; moveIn(false) starts from the right instead.
 */
using UnityEngine;

public class HeartPopup : MonoBehaviour {
    private void Awake() {
        moveIn(true);
    }

    public void moveIn(bool _isLeft) {
        float xPos = Utility.WindowSize.x;
        if (_isLeft) {
            xPos = -xPos;
        }
        this.gameObject.transform.localPosition = new Vector3(xPos, 0.0f, 0.0f);
        TweenPosition tw = TweenPosition.Begin(gameObject, 0.21f, Vector3.zero);
        tw.method = UITweener.Method.EaseOut;
    }
}
