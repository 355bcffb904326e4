/*
 * Extends the shared popup manager. Destroying a start, rank or ticket-buy popup calls gameResume
 * on the map plate, and destroying a ticket-unlocked popup calls ticketUnlocked on it instead.
 */
using System;
using UnityEngine;

public class MapScenePopupManager : PopupManager
{
	public static new MapScenePopupManager Instance
	{
		get
		{
			return PopupManager.Instance as MapScenePopupManager;
		}
	}

	protected override void PopupDestroyed(PopupBase _popup)
	{
		base.PopupDestroyed(_popup);
		// Exact type comparison, so subclasses of these popups trigger nothing; the plate is
		// looked up anew each time and skipped when none exists.
		if (_popup.GetType() == typeof(GameStartPopup))
		{
			MapPlateDraggable mapPlateDraggable = UnityEngine.Object.FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
			if (mapPlateDraggable != null)
			{
				mapPlateDraggable.gameResume();
			}
		}
		else if (_popup.GetType() == typeof(StageRankPopup))
		{
			MapPlateDraggable mapPlateDraggable2 = UnityEngine.Object.FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
			if (mapPlateDraggable2 != null)
			{
				mapPlateDraggable2.gameResume();
			}
		}
		else if (_popup.GetType() == typeof(TicketBuyPopup))
		{
			MapPlateDraggable mapPlateDraggable3 = UnityEngine.Object.FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
			if (mapPlateDraggable3 != null)
			{
				mapPlateDraggable3.gameResume();
			}
		}
		else if (_popup.GetType() == typeof(TicketUnlockedPopup))
		{
			MapPlateDraggable mapPlateDraggable4 = UnityEngine.Object.FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
			if (mapPlateDraggable4 != null)
			{
				mapPlateDraggable4.ticketUnlocked();
			}
		}
	}
}
