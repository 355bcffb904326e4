/*
 * Popup that slides horizontally into a bottom-anchored spot. Start computes the resting position
 * from the window height and popupHeight and parks the popup off screen, and MoveIn starts the
 * slide after moveInDelayTime.
 */
using UnityEngine;

public class PopupBottomAppear : PopupBase {
    
	protected Vector3 popupAppearPos;
	protected Vector3 popupDisappearPos;
	
	protected float popupHeight = 192;
	
	protected float moveInDelayTime = 0.05f;
	
	protected override void InitPopup()
	{
		base.InitPopup();
		moveTime = 0.35f;
	}

	void Start () {
		float currentWindowScale = Utility.WindowScaleFactor;
		currentWindowScale = 1;
		popupObject.transform.localScale = new Vector3(currentWindowScale, currentWindowScale, currentWindowScale);
		
		popupAppearPos = popupObject.transform.localPosition;

		Vector2 currentWindowSize = Utility.WindowSize;
		// Example: window height 960 and popupHeight 192 give y = -(960 - 192) / 2 = -384. The
		// start position is the hidden one mirrored in x, so with x at 0 the popup enters from
		// +620 and leaves toward -620.
		popupAppearPos = new Vector3(popupObject.transform.localPosition.x, (currentWindowSize.y - popupHeight * currentWindowScale) / 2 * -1,popupObject.transform.localPosition.z);
		popupDisappearPos = popupAppearPos;
		popupDisappearPos.x = popupDisappearPos.x - ( 620 );
		Vector3 temp = popupDisappearPos;
		temp.x *= -1;
		popupObject.transform.localPosition = temp;
	}
	public override void MoveIn() {
		base.MoveIn();
		Invoke("MoveInAnimation", moveInDelayTime);
		
	}
	
	protected virtual void MoveInAnimation(){
		TweenPosition tween = TweenPosition.Begin(popupObject, moveTime - 0.01f, popupAppearPos);
		tween.steeperCurves = true;
		tween.method = UITweener.Method.EaseOut;
	}
	
	public override void MoveOut(bool _destroy) {
		
		//previous invoke instance cancel
		CancelInvoke("MoveInAnimation");
		
		base.MoveOut(_destroy);
		TweenPosition tween = TweenPosition.Begin(popupObject, moveTime - 0.01f, popupDisappearPos);
		tween.steeperCurves = true;
		tween.method = UITweener.Method.EaseIn;
		
	}
}
