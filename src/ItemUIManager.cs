/*
 * Scene-wide singleton that slides the item bar between its editor position and a point 900 units
 * lower, and forwards map data and item-use completion to its ItemUIComponent.
 */
using UnityEngine;


public class ItemUIManager : SceneSingleton<ItemUIManager> {

    public EItemUIType makingUIType;

    public ItemUIComponent itemUIComponent;

    Vector3 appearPosition;
    Vector3 disappearPosition;

    void Awake() {
        // The position set in the editor is taken as the visible position.
        appearPosition = gameObject.transform.localPosition;

        disappearPosition = appearPosition;
        disappearPosition.y -= 900.0f;

        NotificationCenter notification = SceneSingleton<NotificationCenter>.Instance;

        // Unlike ItemUIComponent, this assumes the notification center already exists.
        notification.AddObserver(On_Item_Use_Finish, Message.ItemUIManager_Item_Use_Finish, null);

        if (itemUIComponent == null) {
            // Falls back to the first ItemUIComponent in the scene when none is assigned.
            itemUIComponent = GameObject.FindObjectOfType<ItemUIComponent>();
        }
    }

    public ItemUIComponent ItemUIComponent {
        get { return itemUIComponent; }
    }

    public void SetItemUIComponentVisible(bool _value) {
        Vector3 pos = _value ? appearPosition : disappearPosition;
        gameObject.transform.localPosition = pos;
    }

    public void SetRawData(RawMapData rawMapData) {

        if (itemUIComponent != null && rawMapData != null) {
            itemUIComponent.SetRawData(rawMapData);
        }
    }

    public void CancelItem() {
        if(itemUIComponent != null) {
            itemUIComponent.cancelItem();
        }
    }

    /// <summary>
    /// Refreshing the buttons after an item is used lets the counts and charge timers reflect the
    /// new inventory.
    /// </summary>
    void On_Item_Use_Finish(Notification notification) {
        if(itemUIComponent != null) {
            itemUIComponent.refreshButtons();
        }
    }


    public void UseItemTestFunc() {   
    }
}
