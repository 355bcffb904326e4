/*
 * Keeps one instance that runs UserDataManager.updateLoop every half second. On pause or focus
 * loss it reschedules the heart push notification and saves the time; on resume or focus it
 * cancels notifications and reloads the saved time.
 */
using UnityEngine;
using System.Collections;

public class HeartTimerActivator : MonoBehaviour {

	UserDataManager manager;
	private bool bPaused = false;

	private void Awake() {

		HeartTimerActivator[] activators = FindObjectsOfType<HeartTimerActivator>() as HeartTimerActivator[];

		// The search includes this object, so a second copy removes its own component before
		// starting a coroutine, leaving a single timer.
		if (activators.Length > 1){
			DestroyImmediate(this);
			return;
		}
		manager = UserDataManager.Instance;
		StartCoroutine(UpdateCoroutine());
	}

	private void OnApplicationPause (bool pause){
		// Each path cancels pending notifications before scheduling a new one, because pause and
		// focus loss can both fire for the same transition.
		if (pause) {
			bPaused = true;
			Debug.Log("paused");
			UserDataManager.Instance.CancelScheduleHeartPushNotification();
			UserDataManager.Instance.ScheduleHeartPushNotification();
			UserDataManager.Instance.saveTimeForBackground();
		} else {
			// Resume work runs only after a pause this component saw.
			if (bPaused) {
				bPaused = false;
				Debug.Log("ahead");
				UserDataManager.Instance.CancelScheduleHeartPushNotification();
				UserDataManager.Instance.loadSavedTimeOnForeground();
			}
		}
	}

    private void OnApplicationFocus(bool focus) {
        if(focus) {
            Debug.Log("OnApplicationFocus True");
			UserDataManager.Instance.CancelScheduleHeartPushNotification();
            UserDataManager.Instance.loadSavedTimeOnForeground();
        } else {
            Debug.Log("OnApplicationFocus False");
			UserDataManager.Instance.CancelScheduleHeartPushNotification();
			UserDataManager.Instance.ScheduleHeartPushNotification();
            UserDataManager.Instance.saveTimeForBackground();
        }
    }

	private void OnDestroy() {
	}
	
	private IEnumerator UpdateCoroutine() {
		while(true) {
			// 업데이트 사이클은 내마음대루 주면 되겠네.? .
			manager.updateLoop(0.5f);
			yield return new WaitForSeconds(0.5f);	
		}
	}
}
