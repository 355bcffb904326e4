/*
 * Displays the player's map position marker: a main buddy photo, up to two extra friend photos
 * behind an expand toggle, and the last played character image. Each photo comes either from a
 * texture already on the Buddy or from WebTextureCacheManager, whose callback assigns the texture
 * when it arrives. A friend's URL is replaced by a cached Facebook photo path when one exists.
 * setFriendBuddys records how many friends it set up in buddyCount, and ExpandBuddlyPhoto uses
 * that count to decide which extra photos to show. The character image is refreshed by setBuddy
 * and on each character-selected notification.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CurrentPosObject : MonoBehaviour {

	public UIBasicSprite 	texturePhoto;
	public UISprite 		spriteCharacterImage;
	public GameObject		objectPhotos;
	public GameObject 		objectPhotoExtra1;
	public GameObject 		objectPhotoExtra2;
	public UIBasicSprite 	texturePhotoExpand1;
	public UIBasicSprite 	texturePhotoExpand2;
	public UISprite			spriteExpand;   //! 拡張時のスプライト
	private int				buddyCount;		//! バディの数

	// Use this for initialization
	void Start () {
        NotificationCenter notify = SceneSingleton<NotificationCenter>.Instance;

        notify.AddObserver(On_Character_Selected, Message.Character_Selected);
	}
	
	// Update is called once per frame
	void Update () {
	        
	}

    void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Character_Selected);
        }
    }

	public void setBuddy(Buddy buddy)
	{   
        // Resets to the collapsed state, with the expand sprite and both extra photos hidden,
        // before the new buddy is applied.
        spriteExpand.gameObject.SetActive(false);
		
		objectPhotoExtra1.SetActive(false);
		objectPhotoExtra2.SetActive(false);

		// 無いのユーザー写真が表示設定
		if (buddy != null)
		{
			//! テクスチャが存在する場合
			if (buddy.photo_texture != null)
			{
                //! スプライトに
                Utility.SafeSetTexture(ref texturePhoto, buddy.photo_texture);
			}
			else if (!String.IsNullOrEmpty(buddy.photo_url))
			{
				// When only a URL is known, onDownloadImage sets the photo later; a buddy with
				// neither a texture nor a URL leaves texturePhoto as it was.
				SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(buddy.photo_url, this.onDownloadImage);
			}
			else
			{
				// できない場合だけ何も表示しないように
			}
		}
        
        // キャラクター画像をUpdate
        UpdateCharacterImage();
	}
    
	
	public void setFriendBuddys(List<Buddy> listBuddys)
	{	
		objectPhotoExtra1.SetActive(false);
		objectPhotoExtra2.SetActive(false);
		
		// 入力値の確認
		if (listBuddys == null)
		{
			// A null list returns before buddyCount is reset, so the previous count stays in
			// effect for ExpandBuddlyPhoto.
			return;
		}
		
		// 拡張ボタンは、拡張ボタンが表示される以上のバディがいる場合のみ表示する対応
		if (listBuddys.Count > 0)
		{
            // Any non-empty list shows the expand sprite; an empty list leaves it in whatever
            // state it had.
            spriteExpand.gameObject.SetActive(true);
		}
		
		// Only the first two buddies get photos; for example, five friends give count 2 and end
		// with buddyCount 2.
		int count = Math.Min(listBuddys.Count, 2);
        
        buddyCount = 0;

		//! 各写真設定
		for (int i = 0; i < count ; i++)
		{
            buddyCount ++;

			Buddy data = listBuddys[i];
			
			if (data.photo_texture != null)
			{
				if(i == 0)
				{
                    Utility.SafeSetTexture(ref texturePhotoExpand1, data.photo_texture);
				}
				else if(i == 1)
				{
                    Utility.SafeSetTexture(ref texturePhotoExpand2, data.photo_texture);
				}
			}
			else if (!String.IsNullOrEmpty(data.photo_url))
			{
				String imagePath = data.photo_url;

                // A cached Facebook entry for the buddy's id overrides photo_url with its fbphoto
                // path.
                FacebookUserDataForCache info = FacebookManager.Instance.getCacheData(data.id);
                
                if(info != null)
                {
                    imagePath = info.fbphoto;
                }
                
				if(i == 0)
				{
					// Separate callbacks route each download to its own expanded photo slot, index
					// 0 to the first and index 1 to the second.
					SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(imagePath, this.onDownloadImage1);
				}	
				else if(i == 1)
				{					
					SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(imagePath, this.onDownloadImage2);
				}
			}
			else
			{
				// できない場合だけ何も表示しないように
			}
		}
	}
	
	//! 取得した写真を表示する
	protected void onDownloadImage(Texture2D texture)
	{
		if (texture != null)
		{
            Utility.SafeSetTexture(ref texturePhoto, texture);
		}
	}
	
	//! 拡張バディ写真のダウンロード
	protected void onDownloadImage1(Texture2D texture)
	{
		if (texture != null)
		{
			texturePhotoExpand1.mainTexture = texture;
		}
	}
	
	//! 拡張バディ写真のダウンロード
	protected void onDownloadImage2(Texture2D texture)
	{
		if (texture != null)
		{
			texturePhotoExpand2.mainTexture = texture;
		}
	}
	
	//! キャラクター画像を更新
	void UpdateCharacterImage()
	{
        int lastCharacterId = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;
        if (lastCharacterId != -1)
        {
            spriteCharacterImage.gameObject.SetActive(true);
            RawCharacterData d = Singleton<CharacterManager>.Instance.GetRawCharacterData(lastCharacterId);
            if (d == null)
            {
                spriteCharacterImage.spriteName = "character_0";
            }
            else
            {
                spriteCharacterImage.spriteName = d.full_image;
            }

            // The scale is saved and put back around MakePixelPerfect, so that call cannot leave
            // the sprite with a changed scale.
            Vector3 previousScale = spriteCharacterImage.transform.localScale;
            spriteCharacterImage.MakePixelPerfect();
            spriteCharacterImage.transform.localScale = previousScale;

            objectPhotos.transform.localPosition = Vector3.zero;
        }
        else
        {
            spriteCharacterImage.gameObject.SetActive(false);

            // With no character played, the image is hidden and the photos move down 40 units
            // instead of sitting at the origin.
            objectPhotos.transform.localPosition = new Vector3(0, -40, 0);
        }
	}

    //! バディの写真のフォントへ拡張と復元
    public void ExpandBuddlyPhoto()
    {
        //! バディがいない場にリターンする
        if (buddyCount == 0)
        {
            // Without friends the toggle does nothing; buddyCount stays 0 until setFriendBuddys
            // runs with a non-empty list.
            return;
        }

        // A visible expand sprite marks the collapsed state. Toggling hides it and shows one extra
        // photo per friend, so buddyCount 1 shows only objectPhotoExtra1. Toggling again collapses
        // back.
        if (spriteExpand.gameObject.activeSelf)
        {
            spriteExpand.gameObject.SetActive(false);

            if (buddyCount > 0)
            {
                objectPhotoExtra1.SetActive(true);
            }
            
            if (buddyCount > 1)
            {
                objectPhotoExtra2.SetActive(true);
            }
        }
        else
        {
            spriteExpand.gameObject.SetActive(true);

            objectPhotoExtra1.SetActive(false);
            objectPhotoExtra2.SetActive(false);
        }
    }

    private void On_Character_Selected(Notification notification)
    {
        UpdateCharacterImage();
    }
}
