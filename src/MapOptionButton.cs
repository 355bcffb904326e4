/*
 * Posts MapOption_Button_Clicked to the scene's NotificationCenter when its click handler runs.
 */
using UnityEngine;

public class MapOptionButton : MonoBehaviour
{
    public void OnMapOptionButtonClicked()
    {
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.MapOption_Button_Clicked);
    }
}
