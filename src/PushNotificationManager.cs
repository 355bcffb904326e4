/*
 * Keeps one persistent object that sets up OneSignal push notifications with an
 * opened-notification handler when it wakes.
 */
using UnityEngine;

public class PushNotificationManager : SceneSingleton<PushNotificationManager> {

    public string push_token = string.Empty;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void Awake()
    {
        // Any instance whose Awake sees more than one in the scene destroys itself and skips the
        // push setup.
        PushNotificationManager[] objs = GameObject.FindObjectsOfType<PushNotificationManager>();
        if (objs.Length > 1)
        {
            Destroy(this.gameObject);
            return;
        }

		this.gameObject.name = this.GetType().ToString();

        // Survives scene loads; a copy placed in a later scene then finds this one and removes
        // itself.
        DontDestroyOnLoad(this);

		Debug.Log("RegisterForRemoteNotifications");

        // 푸시 서버 정보
        OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.INFO, OneSignal.LOG_LEVEL.NONE);
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
        .HandleNotificationOpened(HandleNotificationOpened).EndInit();

    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
}
