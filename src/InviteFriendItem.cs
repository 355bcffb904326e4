/*
 * One row in a friend-invite list. initItem shows the name and photo, and the row counts as
 * selected when its id is in FacebookManager's shared selected-id list. Clicking toggles the id in
 * that list, and a FriendsItemSelected notification selects or clears every active row at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InviteFriendItem : MonoBehaviour {
    public UILabel labelName;
	public UIBasicSprite texturePhoto;
	public UISprite spriteSelectFrame;

    private string id = null;

	private void Start() {
		SceneSingleton<NotificationCenter>.Instance.AddObserver(new NotificationCenter.Observer(OnFriendsItemSelected), Message.FriendsItemSelected);
	}

    private void Update() {

    }

	private void OnDestroy() {
		if(SceneSingleton<NotificationCenter>.Instance != null) {
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(new NotificationCenter.Observer(OnFriendsItemSelected));
		}
	}
	
    public void initItem(Texture2D _photo_texture, string _photo_url, string _name, string _id) {
		id = _id;
        labelName.text = _name;
		// The photo comes from the given texture first, else from the URL through the web texture
		// cache; _photo_url must be non-null when no texture is given.
		if(_photo_texture != null) {
			Utility.SafeSetTexture(ref texturePhoto, _photo_texture);
		} else if(_photo_url.Equals(string.Empty) == false) {
			SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(_photo_url, new WebTextureCacheCallback(onDownloadImage));
		}else {
			
		}

		// The frame follows the shared list, so a rebuilt row keeps its earlier selection.
		if(FacebookManager.Instance._listSelectedFbFriendId.Contains(_id)) {
			spriteSelectFrame.gameObject.SetActive(true);
		} else {
			spriteSelectFrame.gameObject.SetActive(false);
		}
        
    }

    protected void onDownloadImage(Texture2D texture) {
        Utility.SafeSetTexture(ref texturePhoto, texture);
    }

	public void OnClickItem() {
		// Toggles membership of this row's id and the frame together, keeping them in step.
		if(FacebookManager.Instance._listSelectedFbFriendId.Contains(id)) {
			FacebookManager.Instance._listSelectedFbFriendId.Remove(id);
			spriteSelectFrame.gameObject.SetActive(false);
		}
		else{
			FacebookManager.Instance._listSelectedFbFriendId.Add(id);
			spriteSelectFrame.gameObject.SetActive(true);
		}
	}

	private void OnFriendsItemSelected(Notification notification) {
		// Inactive rows ignore the bulk select, so hidden rows keep their selection.
		if(gameObject.activeSelf == false) {
			return;
		}

		// userInfo must hold a bool under "selected", or the cast throws.
		bool selected = (bool)notification.userInfo["selected"];

		if(selected) {
			// Adds only when missing, so a row that is already selected keeps a single entry.
			if(FacebookManager.Instance._listSelectedFbFriendId.Contains(id) == false) {
				FacebookManager.Instance._listSelectedFbFriendId.Add(id);
			}
			spriteSelectFrame.gameObject.SetActive(true);
		}
		else{
			FacebookManager.Instance._listSelectedFbFriendId.Remove(id);
			spriteSelectFrame.gameObject.SetActive(false);
		}
	}


}
