/*
 * Shows an event notice whose title, text and image come from EventPopupData. Opening and closing
 * each post a notification carrying the data and the light animation object. Buttons are held off
 * for two seconds after the popup appears, and closing records the event as confirmed before the
 * popup moves out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NotiEventPopup : PopupNormalBig {

	public UILabel labelTitle;
	public UILabel labelDesc;
	public UISprite spImage;
	public GameObject lightAnimation;
	
	public UIButton okButton;
	
	EventPopupData eventPopupData;
	
	protected override void InitPopup() {
		
		base.InitPopup();
		
		SoundManager.PlayMapSceneSound (EMapSceneSound.PopupAppear);
		SoundManager.PlayMapSceneSound(EMapSceneSound.NewFeature);
		
		StartCoroutine(DelayEnableOkButton());
	}
	
	public void SetStageEventData(EventPopupData data) {
		
		eventPopupData = data;
		
		labelTitle.text = Localization.Get(data.Title);
		labelDesc.text = Localization.Get(data.Description);
			
		spImage.spriteName = data.ImageName;
		
		Dictionary<string, object> parameter = new Dictionary<string, object>();
		parameter.Add("eventPopupData", eventPopupData);
		parameter.Add("lightAnimation", lightAnimation);
		
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.NotiEventPopup_Open, parameter);
		
	}
	
	void Close() {
		
		// Records the event index so this notice counts as confirmed.
		UserDataManager.Instance.AddConfirmEventPopupCache(eventPopupData.Index);
		
		MapPlateDraggable mapPlateDraggable = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
		
		if(mapPlateDraggable != null) {
			mapPlateDraggable.notiEventPopupClosed ();
		}
		
		// The light animation is taken out from under this popup before it moves out and is placed
		// at (0, -100, 0) in world space.
		lightAnimation.transform.parent = this.transform.parent;
		lightAnimation.transform.position = Vector3.down * 100;
		
		Dictionary<string, object> parameter = new Dictionary<string, object>();
		parameter.Add("eventPopupData", eventPopupData);
		parameter.Add("lightAnimation", lightAnimation);
		
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.NotiEventPopup_Closed, parameter);
		
		MoveOut(true);
	}
	
	void closeButtonClicked() {
		
		Close();
		
	}
	
	void okButtonClicked() {
		
		Close();
		
	}
	
	IEnumerator DelayEnableOkButton() {
		
		// GetComponentsInChildren returns only active colliders; the array keeps the ones switched
		// off below, so the same objects can be switched back on.
		Collider[] colliders = GetComponentsInChildren<Collider>();
		
		if(colliders != null) {		
		
			for(int i = 0; i < colliders.Length; i++) {
				
				// Any collider whose object name contains Button is disabled, not only the ok
				// button.
				if(colliders[i].name.Contains("Button")) {	
					colliders[i].gameObject.SetActive (false);
				}
				
			}
			
			yield return new WaitForSeconds(2.0f);
			
			for(int i = 0; i < colliders.Length; i++) {
				
				if(colliders[i].name.Contains("Button")) {	
					colliders[i].gameObject.SetActive (true);
				}
				
			}
			
		}
		
	}
	
}
