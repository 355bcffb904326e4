/*
 * Shows the mailbox. After a short delay it reloads local messages and asks the server for the
 * mailbox, then builds one MessageBoxItemCell per message in the grid. The count badge and the
 * empty-state object are refreshed after loading, and again whenever a cell posts
 * RemoveMessageItem. InitPopup subscribes to that notification and OnDestroy unsubscribes.
 */
using UnityEngine;
using System;
using System.Collections;
using Facebook.MiniJSON;
using System.Collections.Generic;

public class MessageBoxPopup : PopupDrawMove {

	public UIGrid grid;
	
	public GameObject messageItemSample;
	
	public UISprite spriteMessageCountBg;
	public UILabel labelMessageCount;
	
	public GameObject objectNoMessage;
	public GameObject objectLoading;
	
	protected override void InitPopup() {
		
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnRemoveMessageItem, Message.RemoveMessageItem);
		
		base.InitPopup();
		
		// The coroutine is started by name with a boxed float, which DelaySelectMailBoxCoroutine
		// casts back, so the argument must stay a float.
		StartCoroutine("DelaySelectMailBoxCoroutine", 0.1f);		
		
	}
	
	
	void OnDestroy() {		
		
		if(SceneSingleton<NotificationCenter>.Instance != null) {
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnRemoveMessageItem);
		}
		StopAllCoroutines();
		
	}
	
	public void okButtonClicked() {
		
		MoveOut(true);
		
	}
	
	public void closeButtonClicked() {
		
		MoveOut(true);
	}
	
	private void SelectMailBox() {
		
		objectLoading.SetActive(true);
		objectNoMessage.SetActive(false);
		
		// Messages are cleared before the local ones are reloaded, so each opening starts from the
		// stored local messages only.
		SceneSingleton<MessageBoxManager>.Instance.RemoveAllMessage();
		SceneSingleton<MessageBoxManager>.Instance.LoadLocalMessage();
		
		SceneSingleton<NetworkHandler>.Instance.selectMailBox( delegate(NetworkResult val) {
			
			// The reply can arrive after the popup is closed; Unity's overloaded null check also
			// catches a destroyed object.
			if(this == null || this.gameObject == null || !this.gameObject.activeSelf) {
				return;
			}			
			
			handleSelectMailBox(val);
			
			if(objectLoading != null) {
				objectLoading.SetActive(false);
				DisplayTabCount();
			}
			
		});
	}
	
	private void InitItem() {

		if(grid == null) {
			CGLog.Warning("grid object is not assign.");
			return;
		}

		for(int i=0; i<SceneSingleton<MessageBoxManager>.Instance.MessageCount; i++) {
				
			MessageData data = SceneSingleton<MessageBoxManager>.Instance.GetMessage(i);
			
			// Marked read here, before SaveLocalMessage runs at the end of this method.
			data.Read = true;
			
			GameObject obj = Instantiate(messageItemSample, new Vector3(0, 0, 1), Quaternion.identity) as GameObject;
			
			obj.transform.parent = grid.transform;
			obj.transform.position = new Vector3(0, 0, 0);
			obj.transform.localScale = new Vector3(1, 1, 1);
			
			MessageBoxItemCell cell = obj.GetComponent<MessageBoxItemCell>();
			
			cell.grid = grid;
								
			long remain_time = 0;
			
			// Local messages store their expiry as whole seconds counted from DateTime's zero and
			// are compared with UtcNow; server messages are compared with server time. Either way
			// the cell gets the difference in seconds: 1000 minus a server time of 400 gives 600,
			// shown as 10M.
			if(data.IsLocalSavedMessage) {
				
				DateTime dt = new DateTime(data.remain_time * TimeSpan.TicksPerSecond);
				remain_time = (long)(dt - DateTime.UtcNow).TotalSeconds;
								
			} else {
			
				remain_time = data.remain_time - (long)Singleton<ServerTimeManager>.Instance.serverTime;				
			}
			
			cell.initItem(data.photo_url, data.name, data.userid, data.message_id, data.message_type, remain_time, data.Gift, data.metadata);
						
		}

		grid.Reposition();
		
		DisplayTabCount();
		
		// The grid's parent must carry a UIScrollView.
		UIScrollView sv = grid.transform.parent.GetComponent<UIScrollView>();
		sv.ResetPosition();
		
		SceneSingleton<MessageBoxManager>.Instance.SaveLocalMessage();
	}
	
	void handleSelectMailBox(NetworkResult t) {

		if(this.gameObject == null || !this.gameObject.activeSelf) {
			return;
		}
		
		// Items are built if the server reply parsed or local messages exist; otherwise the caller
		// still hides the loading object, and DisplayTabCount shows the empty state.
		if(NetworkHandlerCallback.onSelectMailBox(t) || SceneSingleton<MessageBoxManager>.Instance.LocalMessageCount > 0) {
			
			StartCoroutine("DelayInitItemCoroutine", 0.1f);
			
		}		
	}

	void DisplayTabCount() {
		
		int messageCount = SceneSingleton<MessageBoxManager>.Instance.MessageCount;
		
		if(messageCount > 0) {
			spriteMessageCountBg.gameObject.SetActive(true);
			labelMessageCount.text = messageCount.ToString();
			objectNoMessage.SetActive(false);
		} else {
			spriteMessageCountBg.gameObject.SetActive(false);
			objectNoMessage.SetActive(true);
		}
		
	}

	/// <summary>
	/// obj must be a boxed float; any other boxed type throws on the cast.
	/// </summary>
	IEnumerator DelayInitItemCoroutine(object obj) {
		
		float delayTime = (float)obj;
		
		yield return new WaitForSeconds(delayTime);
		
		InitItem();	
	}
	
	IEnumerator DelaySelectMailBoxCoroutine(object obj) {
		float delayTime = (float)obj;
		
		yield return new WaitForSeconds(delayTime);
		
		SelectMailBox();
		
	}	

	void OnRemoveMessageItem(Notification notification)
	{
		DisplayTabCount();
	}
}
