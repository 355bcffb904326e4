/*
 * Loads a photo from a URI through the shared web texture cache and puts it into the UITexture
 * once the callback delivers it.
 */
using UnityEngine;

public class FacebookPhotoView : MonoBehaviour
{
	public UITexture texturePhoto;

	public void SetPhoto(string uri)
	{
		// A null or empty URI makes no request, so the current texture stays as it is.
		if (!string.IsNullOrEmpty(uri))
		{
			SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(uri, new WebTextureCacheCallback(this.onDownloadImage));
		}
	}

	protected void onDownloadImage(Texture2D texture)
	{
		this.texturePhoto.mainTexture = texture;
	}
}
