/*
 * Shows a popup by snapping its panel from above the screen to its layout position after 0.05 s,
 * and hides it by snapping it back, with no tween.
 */
using UnityEngine;

public class PopupNormalShort : PopupBase
{
	private Vector3 popupAppearPos;
	private Vector3 popupDisappearPos;

	protected override void InitPopup()
	{
		base.InitPopup();

		moveTime = 0.01f;

		popupAppearPos = popupObject.transform.localPosition;
		popupDisappearPos = popupAppearPos;
		popupDisappearPos.y += Utility.WindowSize.y + 100f;
		popupObject.transform.localPosition = popupDisappearPos;
	}

	public override void MoveIn()
	{
		base.MoveIn();

		Invoke("moveDown", 0.05f);
	}

	private void moveDown()
	{
		popupObject.transform.localPosition = popupAppearPos;
	}


	public override void MoveOut(bool _destroy)
	{
		base.MoveOut(_destroy);
		// Cancels a pending moveDown so it cannot snap the panel back in after hiding.
		CancelInvoke("moveDown");
		popupObject.transform.localPosition = popupDisappearPos;
	}
}
