/*
 * Appends "_" plus the localized suffix to the UISprite's name, unless the suffix is empty or the
 * name already ends with it. localize does nothing until Start has found the sprite.
 */
using UnityEngine;

public class UILocalizeSprite : MonoBehaviour 
{
	public bool localizeOnStart = false;
	public bool pixelPerfectOnLocalize;

	private UISprite sprite;
	// Use this for initialization
	void Start ()
	{
		sprite = gameObject.GetComponent<UISprite>();
		if( localizeOnStart == true )
		{
			localize();
		}
	}

	public void localize()
	{
		if( sprite == null ) return;

		string suffix = Localization.Get("suffix");

		if( string.IsNullOrEmpty(suffix ) ) return;

		suffix = "_" + suffix;

		string name = sprite.spriteName;

		if( name.Substring(name.Length - suffix.Length).Equals(suffix) ) return;

		name = name + suffix;

		sprite.spriteName = name;

		if( pixelPerfectOnLocalize == true )
		{
			sprite.MakePixelPerfect();
		}
	}
}
