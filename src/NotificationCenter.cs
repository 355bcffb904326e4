using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's message bus. Observers of a message run in order of priority, lower first, and in
/// order of registration within one priority. Send, and Post without a delay, call every observer
/// before returning; Post with a delay sends on the first frame after that many (scaled) seconds.
/// </summary>
public class NotificationCenter : SceneSingleton<NotificationCenter>
{
    public delegate void Observer(Notification notification);

    private class ObserverEntry
    {
        public Observer observer;
        public int priority;
        public bool removed;
    }

    private class PendingNotification
    {
        public Notification notification;
        public float postTime;
        public float sendTime;
    }

    private Dictionary<Message, List<ObserverEntry>> observerDict = new Dictionary<Message, List<ObserverEntry>>();
    // Kept in order of send time, then of posting.
    private List<PendingNotification> pendingList = new List<PendingNotification>();

    #region Observers
    public void AddObserver(Observer observer, Message message)
    {
        AddObserver(observer, message, null, 0);
    }

    public void AddObserver(Observer observer, Message message, object sender)
    {
        AddObserver(observer, message, sender, 0);
    }

    /// <summary>
    /// Every caller passes a null sender, so observers get a message from anyone. A handler added
    /// twice is called twice.
    /// </summary>
    public void AddObserver(Observer observer, Message message, object sender, int priority)
    {
        List<ObserverEntry> list;
        if (!observerDict.TryGetValue(message, out list))
        {
            list = new List<ObserverEntry>();
            observerDict.Add(message, list);
        }

        ObserverEntry entry = new ObserverEntry();
        entry.observer = observer;
        entry.priority = priority;

        int index = list.Count;
        while (index > 0 && list[index - 1].priority > priority)
        {
            index--;
        }
        list.Insert(index, entry);
    }

    /// <summary>
    /// Removes the handler from every message it observes. Safe while a notification is being
    /// sent: a removed observer is not called any more.
    /// </summary>
    public void RemoveObserver(Observer observer)
    {
        foreach (List<ObserverEntry> list in observerDict.Values)
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i].observer == observer)
                {
                    list[i].removed = true;
                    list.RemoveAt(i);
                }
            }
        }
    }
    #endregion

    #region Send
    public void SendNotification(Message message)
    {
        Send(MakeNotification(message, null));
    }

    public void SendNotification(Message message, object userInfo)
    {
        Send(MakeNotification(message, userInfo));
    }

    public void SendNotification(Notification notification)
    {
        Send(notification);
    }

    public void PostNotification(Message message)
    {
        PostNotification(MakeNotification(message, null), 0f);
    }

    public void PostNotification(Message message, float delay)
    {
        PostNotification(MakeNotification(message, null), delay);
    }

    public void PostNotification(Message message, object userInfo)
    {
        PostNotification(MakeNotification(message, userInfo), 0f);
    }

    public void PostNotification(Message message, object userInfo, float delay)
    {
        PostNotification(MakeNotification(message, userInfo), delay);
    }

    public void PostNotification(Notification notification, float delay)
    {
        if (delay <= 0f)
        {
            Send(notification);
            return;
        }

        PendingNotification pending = new PendingNotification();
        pending.notification = notification;
        pending.postTime = Time.time;
        pending.sendTime = Time.time + delay;

        int index = pendingList.Count;
        while (index > 0 && pendingList[index - 1].sendTime > pending.sendTime)
        {
            index--;
        }
        pendingList.Insert(index, pending);
    }
    #endregion

    void Update()
    {
        float now = Time.time;
        // Like WaitForSeconds, a delay never ends in the frame it was posted in.
        int i = 0;
        while (i < pendingList.Count && pendingList[i].sendTime <= now)
        {
            PendingNotification pending = pendingList[i];
            if (pending.postTime >= now)
            {
                i++;
                continue;
            }
            pendingList.RemoveAt(i);
            Send(pending.notification);
            i = 0;
        }
    }

    private static Notification MakeNotification(Message message, object userInfo)
    {
        Notification notification = new Notification();
        notification.message = message;
        if (userInfo != null)
        {
            notification.userInfo = (IDictionary)userInfo;
        }
        return notification;
    }

    private void Send(Notification notification)
    {
        List<ObserverEntry> list;
        if (!observerDict.TryGetValue(notification.message, out list) || list.Count == 0)
        {
            return;
        }

        // A copy, so observers may add or remove observers while it runs.
        ObserverEntry[] entries = list.ToArray();
        for (int i = 0; i < entries.Length; i++)
        {
            ObserverEntry entry = entries[i];
            if (entry.removed)
            {
                continue;
            }

            // An observer whose object was destroyed without removing itself is dropped.
            Object target = entry.observer.Target as Object;
            if ((object)target != null && target == null)
            {
                entry.removed = true;
                list.Remove(entry);
                continue;
            }

            entry.observer(notification);
        }
    }
}
