/*
 * Shows up to three buddies at one map position: a main photo, a character image and two extra
 * photos that can be expanded. setBuddys picks each photo from an existing texture or downloads it
 * from a URL. The per-slot callbacks fill the matching texture when the download finishes.
 * buddyCount records how many were shown, and ExpandBuddlyPhoto uses it to toggle the extra
 * photos.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendPosObject : MonoBehaviour
{
	public UIBasicSprite texturePhoto;

	public UISprite spriteCharacterImage;

	public GameObject objectPhotoExtra1;

	public GameObject objectPhotoExtra2;

	public UIBasicSprite texturePhotoExpand1;

	public UIBasicSprite texturePhotoExpand2;

	public UISprite spriteExpand;

	private int buddyCount;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// The extras start hidden and the expand marker shows only for two or more buddies. An empty
	/// list shows nothing and sets buddyCount to 0.
	/// </summary>
	public void setBuddys(List<Buddy> listBuddys)
	{
        objectPhotoExtra1.SetActive(false);
		objectPhotoExtra2.SetActive(false);
		if (listBuddys.Count > 1)
		{
			spriteExpand.gameObject.SetActive(true);
		}
		else
		{
			spriteExpand.gameObject.SetActive(false);
		}
		// Any list longer than three is cut to three, which matches the three photo slots.
		int num = Math.Min(listBuddys.Count, 3);
		this.buddyCount = num;
		for (int i = 0; i < num; i++)
		{
			Buddy buddy = listBuddys[i];
			if (buddy.photo_texture != null)
			{
				if (i == 0)
				{
					Utility.SafeSetTexture(ref texturePhoto, buddy.photo_texture);
				}
				else if (i == 1)
				{
					Utility.SafeSetTexture(ref texturePhotoExpand1, buddy.photo_texture);
				}
				else if (i == 2)
				{
					Utility.SafeSetTexture(ref texturePhotoExpand2, buddy.photo_texture);
				}
			}
			else if (!string.IsNullOrEmpty(buddy.photo_url))
			{
				string url = buddy.photo_url;
				// A cached Facebook record for the buddy's id takes priority over the buddy's own
				// photo URL.
				FacebookUserDataForCache cacheData = FacebookManager.Instance.getCacheData(buddy.id);
				if (cacheData != null)
				{
					url = cacheData.fbphoto;
				}
				// Each slot has its own callback, so every download lands in the right texture no
				// matter which one finishes first.
				if (i == 0)
				{
					SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(url, new WebTextureCacheCallback(this.onDownloadImage));
				}
				else if (i == 1)
				{
					SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(url, new WebTextureCacheCallback(this.onDownloadImage1));
				}
				else if (i == 2)
				{
					SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(url, new WebTextureCacheCallback(this.onDownloadImage2));
				}
			}
			else
			{
			}
			// Only the first buddy sets the character image.
			if (i == 0)
			{
				this.UpdateCharacterImage(buddy.character);
			}
		}
	}

	protected void onDownloadImage(Texture2D texture)
	{
		if (texture != null)
		{
			Utility.SafeSetTexture(ref texturePhoto, texture);
		}
	}

	protected void onDownloadImage1(Texture2D texture)
	{
		if (texture != null)
		{
			Utility.SafeSetTexture(ref texturePhotoExpand1, texture);
		}
	}

	protected void onDownloadImage2(Texture2D texture)
	{
		if (texture != null)
		{
			Utility.SafeSetTexture(ref texturePhotoExpand2, texture);
		}
	}

	/// <summary>
	/// Index -1 or missing raw data falls back to "character_0". The sprite is then sized to its
	/// native pixels and scaled to half.
	/// </summary>
	private void UpdateCharacterImage(int characterIndex)
	{
		if (characterIndex != -1)
		{
			CharacterData characterData = Singleton<CharacterManager>.Instance.GetCharacterData(characterIndex);
			RawCharacterData rawCharacterData = Singleton<CharacterManager>.Instance.GetRawCharacterData(characterIndex);
			if (rawCharacterData == null)
			{
				spriteCharacterImage.spriteName = "character_0";
			}
			else
			{
				spriteCharacterImage.spriteName = rawCharacterData.full_image;
			}
		}
		else
		{
			spriteCharacterImage.spriteName = "character_0";
		}
		spriteCharacterImage.MakePixelPerfect();
		spriteCharacterImage.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
	}

	/// <summary>
	/// Does nothing with fewer than two buddies. Otherwise it toggles between the collapsed marker
	/// and the extras, and a third photo appears only with three buddies. For example, with two
	/// buddies a tap hides the marker and shows only the first extra.
	/// </summary>
	public void ExpandBuddlyPhoto()
	{
		if (buddyCount < 2)
		{
			return;
		}

		if (spriteExpand.gameObject.activeSelf)
		{
			spriteExpand.gameObject.SetActive(false);
			if (buddyCount > 1)
			{
				objectPhotoExtra1.SetActive(true);
			}
			if (buddyCount > 2)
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
}
