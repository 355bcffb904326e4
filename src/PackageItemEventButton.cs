/*
 * Shows an event button only while the package character is uncollected. The button hides when a
 * popup opens, and its visibility is checked again when a popup closes. Each check sends
 * EventButtonActiveChanged, and a click posts Package_Item_Button_Clicked.
 */
using UnityEngine;

public class PackageItemEventButton : MonoBehaviour {

	void Start() {

		// Registered in Start and removed in OnDestroy, not in OnEnable or OnDisable, so hiding
		// the button does not unregister it.
		SceneSingleton<NotificationCenter>.Instance.AddObserver(new NotificationCenter.Observer(OnPopupCreated), Message.PopupWindowCreated, null); 
		SceneSingleton<NotificationCenter>.Instance.AddObserver(new NotificationCenter.Observer(OnPopupClosed), Message.PopupWindowClosed, null); 

		if(!Singleton<CharacterManager>.Instance.IsCollectedCharacter(PackageItemEventPopup.packageCharacterIndex)) {
			this.gameObject.SetActive(true);
		}
		else {
			this.gameObject.SetActive(false);
		}

		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EventButtonActiveChanged);
	}

	void OnDestroy() {

		// The null check covers teardown after the notification center is gone.
		if(SceneSingleton<NotificationCenter>.Instance != null) {
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(new NotificationCenter.Observer(OnPopupCreated));
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(new NotificationCenter.Observer(OnPopupClosed));
		}
	}

	protected void OnPopupCreated( Notification notification ) {
		this.gameObject.SetActive( false );
	}

	protected void OnPopupClosed( Notification notification ) {
		// The same rule as in Start: visible only while the package character is not collected.
		if(!Singleton<CharacterManager>.Instance.IsCollectedCharacter(PackageItemEventPopup.packageCharacterIndex)) {
			this.gameObject.SetActive(true);
		}
		else {
			this.gameObject.SetActive(false);
		}

		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EventButtonActiveChanged);
	}

	public void OnPackageItemButtonClicked() {
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Package_Item_Button_Clicked);
	}
}
