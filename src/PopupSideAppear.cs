/*
 * Slides a popup panel in horizontally to its layout position and out toward the opposite side.
 */
using UnityEngine;

public class PopupSideAppear : PopupBase
{
	private Vector3 popupAppearPos;
	private Vector3 popupDisappearPos;

	protected override void InitPopup()
	{
		base.InitPopup();

		moveTime = 0.35f;

		popupAppearPos = popupObject.transform.localPosition;
		popupDisappearPos = popupAppearPos;
		// The exit point is 620 lower in x than the layout, and the start point is its mirror:
		// layout x 0 gives exit x -620 and start x 620.
		popupDisappearPos.x -= 620;
		Vector3 originPos = popupDisappearPos;
		originPos.x *= -1;
		popupObject.transform.localPosition = originPos;
	}


	public override void MoveIn()
	{
		base.MoveIn();

		Invoke("moveDown", 0.05f);
	}


	private void moveDown()
	{
		var tween = TweenPosition.Begin(popupObject, moveTime - 0.01f, popupAppearPos);
		tween.steeperCurves = true;
		tween.method = UITweener.Method.EaseOut;
	}


	public override void MoveOut(bool _destroy)
	{
		base.MoveOut(_destroy);
		// Prevents a pending moveDown from starting an entry tween after the exit has begun.
		CancelInvoke("moveDown");

		var tween = TweenPosition.Begin(popupObject, moveTime - 0.01f, popupDisappearPos);
		tween.steeperCurves = true;
		tween.method = UITweener.Method.EaseIn;
	}
}
