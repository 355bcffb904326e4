// Stand-in for the AndroidLocalNotification plugin: accepts calls and logs them.
using System;
using UnityEngine;

public class AndroidLocalNotification
{
    // Spelling as the callers use it.
    public static void SendNotificaiton(long id, DateTime fireDate, string title, string message, Color bgColor)
    {
        Debug.Log("[LocalNotification] schedule " + id + " at " + fireDate.ToString("u") + ": " + title + " / " + message);
    }

    public static void CancelNotification(long id)
    {
        Debug.Log("[LocalNotification] cancel " + id);
    }
}
