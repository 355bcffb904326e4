/*
 * Shows loading progress text. Any code can call the static UpdateLoadingStatus, which posts a
 * pooled LoadingStatusUpdated notification carrying the text under the "status" key. Each
 * registered label then copies that text when the notification arrives.
 */
using UnityEngine;

public class LoadingStatusLabel : MonoBehaviour
{
    public UILabel label;

    void Start()
    {
        SceneSingleton<NotificationCenter>.Instance.AddObserver(OnLoadingStatusUpdated, Message.LoadingStatusUpdated);
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnLoadingStatusUpdated);
    }

    public static void UpdateLoadingStatus(string status)
    {
        Notification requestLoadingStatusUpdatedingNotification = Pool<Notification>.Instantiate();
        requestLoadingStatusUpdatedingNotification.message = Message.LoadingStatusUpdated;
        requestLoadingStatusUpdatedingNotification.userInfo.Add("status", status);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(requestLoadingStatusUpdatedingNotification);
    }

    void OnLoadingStatusUpdated(Notification notification)
    {
        // The cast with as gives null, and so an empty label, if the value under "status" is not a
        // string.
        string status = notification.userInfo["status"] as string;

        label.text = status;
    }
}
