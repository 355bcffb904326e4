/*
 * Schedules Android local notifications and keeps a saved dictionary from each message key to its
 * notification id, so a message can later be cancelled by key. Ids come from the current tick
 * count. The dictionary is loaded and saved through Utility under LOCAL_NOTIFICATION_FILE_NAME on
 * every call.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalNotification {

	public static string LOCAL_NOTIFICATION_FILE_NAME = "schduled_notification_id_data";
	
	/// <summary>
	/// Adds the push notification.
	/// </summary>
	/// <param name="fireDate">Fire date.</param>
	/// <param name="title">Title.</param>
	/// <param name="message">Message.</param>
	public static void AddPushNotification(System.DateTime fireDate, string title, string message)
	{
		long notiId = System.DateTime.Now.Ticks;
		Dictionary<string, long> ret = Utility.loadDictionary<string, long>(LOCAL_NOTIFICATION_FILE_NAME);
		
		// Scheduling the same message key again cancels the earlier notification first, then
		// replaces its id in the dictionary.
		if(ret.ContainsKey(message))
		{
			Debug.Log("Exist message : " + message);
			
			RemovePushNotification(message);
		}

		ret[message] = notiId;
		
		Utility.saveDictionary(LOCAL_NOTIFICATION_FILE_NAME, ret);
		
		// The untranslated key is what gets stored, while the localized text is what the
		// notification shows.
		message = Localization.Get(message);
		
		AndroidLocalNotification.SendNotificaiton(notiId, fireDate, title, message, Color.clear);
	}
	
	/// <summary>
	/// Removes all push notification.
	/// </summary>
	public static void RemoveAllPushNotification()
	{
		Dictionary<string, long> ret = Utility.loadDictionary<string, long>(LOCAL_NOTIFICATION_FILE_NAME);
		
		foreach(long id in ret.Values)
		{
			AndroidLocalNotification.CancelNotification(id);
		}
		
		Utility.resetSavedData(LOCAL_NOTIFICATION_FILE_NAME);
	}
	
	/// <summary>
	/// Removes the push notification.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void RemovePushNotification(string message)
	{
		Debug.Log("RemovePushNotification(" + message + ")");
		
		Dictionary<string, long> ret = Utility.loadDictionary<string, long>(LOCAL_NOTIFICATION_FILE_NAME);
		
		if(ret.ContainsKey(message))
		{
			long notiId = (long)ret[message];
			
			Debug.Log("RemovePushNotification step 1 ->" + message + " " + notiId);
			
			AndroidLocalNotification.CancelNotification(notiId);
			
			ret.Remove(message);
		}
		
		// The dictionary is saved even when the key was absent.
		Utility.saveDictionary(LOCAL_NOTIFICATION_FILE_NAME, ret);
	}
}
