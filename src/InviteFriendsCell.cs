using UnityEngine;

/// <summary>
/// A grid row holding several friend slots; the length of innerItem sets how many friends one row
/// shows.
/// </summary>
public class InviteFriendsCell : MonoBehaviour {
	
	public InviteFriendItem[] innerItem;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// itemIndex must be below innerItem.Length or the array access throws.
	/// </summary>
	public void InsertItem (Texture2D _photo_texture, string _photo_url, string _name, string _id, int itemIndex)
	{
        innerItem[itemIndex].gameObject.SetActive(true);
	
		innerItem [itemIndex].initItem (_photo_texture, _photo_url, _name, _id);
	}
}
