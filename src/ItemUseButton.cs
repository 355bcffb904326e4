/*
 * Holds an item UID for a button whose click handler does nothing.
 */
using UnityEngine;

public class ItemUseButton : MonoBehaviour {

    public EItemUID itemType;

    void OnClick ()
	{
	}
}
