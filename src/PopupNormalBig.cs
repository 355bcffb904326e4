/*
 * Slides a popup panel down from above the screen on MoveIn and back up on MoveOut.
 */
using UnityEngine;

public class PopupNormalBig : PopupBase
{
	private Vector3 popupAppearPos;
	private Vector3 popupDisappearPos;


	protected override void InitPopup()
	{
		base.InitPopup();

		moveTime = 0.36f;

		popupAppearPos = popupObject.transform.localPosition;
		popupDisappearPos = popupAppearPos;
		// Parks the panel one window height plus 100 above its layout spot; layout y 0 with window
		// height 1280 gives a start y of 1380.
		popupDisappearPos.y += Utility.WindowSize.y + 100f;
		popupObject.transform.localPosition = popupDisappearPos;
	}


	public override void MoveIn()
	{
		base.MoveIn();

		Invoke("MoveDown", 0.05f);
	}


	private void MoveDown()
	{
		popupObject.transform.localPosition = popupDisappearPos;

		var tween = TweenPosition.Begin(popupObject, moveTime - 0.05f, popupAppearPos);
		tween.steeperCurves = true;
		tween.method = UITweener.Method.EaseOut;
	}


	public override void MoveOut(bool _destroy)
	{
		if (gameObject != null)
		{
			// Stops a pending MoveDown from restarting the entry tween once the exit tween has
			// begun.
			CancelInvoke("MoveDown");
			base.MoveOut(_destroy);

			var tween = TweenPosition.Begin(popupObject, moveTime - 0.05f, popupDisappearPos);
			tween.steeperCurves = true;
			tween.method = UITweener.Method.EaseIn;
		}
	}
}
