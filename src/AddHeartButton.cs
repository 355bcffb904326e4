/*
 * Click handler component whose OnClick body is empty, so clicks do nothing.
 */
using UnityEngine;

public class AddHeartButton : MonoBehaviour {

	void OnClick()
	{
	}
	
}
