// Stand-in for the OneSignal push plugin (OneSignal, OSNotificationOpenedResult): accepts calls and logs them; IdsAvailable answers with made-up ids.
using UnityEngine;

public class OSNotificationOpenedResult
{
}

/// <summary>The device's ids are made up once per run (GUIDs); IdsAvailable hands them back at once.</summary>
public class OneSignal
{
    public enum LOG_LEVEL
    {
        NONE = 0,
        FATAL = 1,
        ERROR = 2,
        WARN = 3,
        INFO = 4,
        DEBUG = 5,
        VERBOSE = 6,
    }

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public class UnityBuilder
    {
        internal string appID;

        /// <summary>
        /// The delegate is dropped here, so no notification-opened callback ever runs; the
        /// OneSignal plugin keeps it on the builder and calls it when a notification is opened.
        /// </summary>
        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            return this;
        }

        public void EndInit()
        {
            Debug.Log("[OneSignal] EndInit " + appID);
        }
    }

    public static void SetLogLevel(LOG_LEVEL inLogLevel, LOG_LEVEL inVisualLevel)
    {
        Debug.Log("[OneSignal] SetLogLevel " + inLogLevel + " " + inVisualLevel);
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        Debug.Log("[OneSignal] StartInit " + appID);
        UnityBuilder builder = new UnityBuilder();
        builder.appID = appID;
        return builder;
    }

    private static readonly string playerId = System.Guid.NewGuid().ToString();
    private static readonly string pushToken = System.Guid.NewGuid().ToString("N");

    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
    {
        Debug.Log("[OneSignal] IdsAvailable " + playerId);
        if (inIdsAvailableDelegate != null)
        {
            inIdsAvailableDelegate(playerId, pushToken);
        }
    }
}
