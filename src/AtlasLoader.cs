/*
 * Holds UI atlas and font references; the static Loader property searches the scene for one on
 * every access.
 */
using UnityEngine;

public class AtlasLoader : MonoBehaviour {

	public UIAtlas atlas;
	
	public UIAtlas commonAtlas;
	
	public UIFont forText;


	public static AtlasLoader Loader
	{
		get {
			return FindObjectOfType(typeof(AtlasLoader)) as AtlasLoader;
		}
	}

}
