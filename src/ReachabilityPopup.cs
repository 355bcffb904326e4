/*
 * Slide-down popup whose OK and close buttons both slide it out and destroy it.
 */
using UnityEngine;

public class ReachabilityPopup : PopupNormalBig
{
	protected override void InitPopup()
	{
		base.InitPopup();
	}


	void OnDestroy()
	{

	}

	public void okButtonClicked()
	{
		MoveOut(true);
	}

	public void closeButtonClicked() {
		MoveOut (true);
	}
}
