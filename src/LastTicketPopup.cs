/*
 * Shows a popup that plays the appear sound on init. On OK, it notifies any MapPlateDraggable in
 * the scene that an event popup closed, then moves out.
 */
using UnityEngine;

public class LastTicketPopup : PopupNormalBig {
	
	protected override void InitPopup()
	{
		base.InitPopup ();
		SoundManager.PlayMapSceneSound (EMapSceneSound.PopupAppear);
	}
	
	private void okButtonClicked ()
	{
		MapPlateDraggable mapPlateDraggable = FindObjectOfType (typeof(MapPlateDraggable)) as MapPlateDraggable;
		if (mapPlateDraggable != null) {
			mapPlateDraggable.notiEventPopupClosed ();
		}

		MoveOut(true);
	}
}
