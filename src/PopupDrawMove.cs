/*
 * Popup that slides 620 units to the right and back. InitPopup records the placed position and
 * moves the popup off screen, and MoveIn slides it in after 0.05 seconds. MoveOut slides it away
 * first and only then runs the base fade and destroy-or-hide step.
 */
using UnityEngine;

public class PopupDrawMove : PopupBase
{
	//register to RightUp of popupObject
	Vector3 popupAppearPos;
	Vector3 popupDisappearPos;
	
    protected override void InitPopup() 
	{
		
		base.InitPopup();
		moveTime = 0.35f;
		popupAppearPos = popupObject.transform.localPosition;
		popupDisappearPos = popupAppearPos;
		popupDisappearPos.x = popupDisappearPos.x + ( 620 );
		popupObject.transform.localPosition = popupDisappearPos;
	}
	
	public override void MoveIn() 
	{
		base.MoveIn();
		Invoke("MoveAppear", 0.05f);
	}
	
	void MoveAppear()
	{
		TweenPosition tween = TweenPosition.Begin(popupObject, moveTime - 0.01f, popupAppearPos);
		tween.steeperCurves = true;
		tween.method = UITweener.Method.EaseOut;
	}
	
	/// <summary>
	/// Holds MoveOut's flag until the slide finishes, when OnEndMoveDisappear passes it to
	/// base.MoveOut.
	/// </summary>
	bool destoryWhenDisappear;
	
	public override void MoveOut(bool _destroy) 
	{
		CancelInvoke("MoveAppear");
		destoryWhenDisappear = _destroy;
		TweenPosition tween = TweenPosition.Begin(popupObject, moveTime - 0.01f, popupDisappearPos);
		tween.steeperCurves = true;
		tween.method = UITweener.Method.EaseIn;
		tween.callWhenFinished = "OnEndMoveDisappear";
		tween.eventReceiver = gameObject;
	}
	
	void OnEndMoveDisappear()
	{
		base.MoveOut(destoryWhenDisappear);
	}
}
