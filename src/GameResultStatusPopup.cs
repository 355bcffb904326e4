/*
 * Shows the end-of-game result banner. SetGameEnded records success or failure and picks the
 * localized text. Init resets the dim overlay and parks the moving object off to the left.
 * StartAnimation fades the overlay in while sliding the object to the centre. When that slide
 * ends, the tween calls back by method name and a 1.1 second Invoke starts the exit slide to the
 * right; the end of the exit slide posts the closed notification carrying isSucceed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameResultStatusPopup : MonoBehaviour {
	public UISprite darkness;

	public UISprite resultSprite;
	public UILabel resultLabel;

    public GameObject movingObject;
	Vector3 objectLeftPosition;
	Vector3 objectStopPosition;
	Vector3 objectDisappearPosition;

	bool isSucceed;

	void Awake() {
		// Off-screen x offsets scale with the window: with a scale factor of 1.5 the start is x =
		// -750 and the exit is x = 750, while the stop position stays at zero.
		objectLeftPosition = new Vector3(-500f, 0f, 0f);		
		objectLeftPosition.x *= Utility.WindowScaleFactor;
		objectStopPosition = Vector3.zero;
		objectDisappearPosition = new Vector3(500f, 0f, 0f);
		objectDisappearPosition.x *= Utility.WindowScaleFactor;

	}

	public void SetGameEnded(bool _isSucceed) {
		isSucceed = _isSucceed;

		// The object is parked at the left start here as well as in Init, so a later
		// StartAnimation always slides in from the same place.
		movingObject.transform.localPosition = objectLeftPosition;
		
		if ( _isSucceed ) {
			resultLabel.text = Localization.Get( "game_success" );
		}
		else {
			resultLabel.text = Localization.Get( "game_fail" );
		}
	
	}
	public void Init() {
		this.gameObject.transform.localPosition = Vector3.zero;
		darkness.alpha = 0f;

		movingObject.transform.localPosition = objectLeftPosition;
	}

	public void StartAnimation() {
        float inDuration = 0.78f;
		
		TweenAlpha tweenAlpha = TweenAlpha.Begin( darkness.gameObject, inDuration, 0.68f, 0f );
		tweenAlpha.method = UITweener.Method.EaseOut;
		tweenAlpha.steeperCurves = true;
		
		TweenPosition tp = TweenPosition.Begin( movingObject, inDuration, objectStopPosition ); 
		tp.method = UITweener.Method.EaseOut;
		tp.steeperCurves = true;
		// The tween looks up this method name on eventReceiver, so renaming OnStartAnimationEnded
		// breaks the chain that leads to the exit slide and the closed notification.
		tp.callWhenFinished = "OnStartAnimationEnded";

		tp.eventReceiver = this.gameObject;
	}

    public void EndAnimation() {
        OutAnimation(0.5f);
    }

    /// <summary>
    /// Same exit as EndAnimation but shorter (0.2 seconds instead of 0.5), so the closed
    /// notification arrives sooner.
    /// </summary>
    public void SkipAnimation() {
        OutAnimation(0.2f);
    }
    private void OutAnimation(float _time) {
        float outDuration = _time;

        TweenAlpha tweenAlpha = TweenAlpha.Begin(darkness.gameObject, outDuration, 0f, 0f);
        tweenAlpha.method = UITweener.Method.EaseIn;
        tweenAlpha.steeperCurves = true;

        TweenPosition tp = TweenPosition.Begin(movingObject, outDuration, objectDisappearPosition);
        tp.method = UITweener.Method.EaseIn;
        tp.steeperCurves = true;
        tp.callWhenFinished = "OnOutAnimationEnded";

        tp.eventReceiver = this.gameObject;
    }

	void OnStartAnimationEnded() {
        float delayTime = 1.1f;
        Invoke("EndAnimation", delayTime);
	}
	
	void OnOutAnimationEnded() {
		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		// Listeners of the closed message read the outcome from the "isSucceed" key.
		userInfo.Add("isSucceed", isSucceed);

		SceneSingleton<NotificationCenter>.Instance.PostNotification(
			Message.PopupAction_Closed_GameResultStatusPopup, 
			userInfo, 
			0.00001f
		);
	}
}
