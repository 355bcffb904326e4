/*
 * Click handler component whose OnClick body is empty, so clicks here do nothing.
 */
using UnityEngine;

public class CoinAddButton : MonoBehaviour {
	
	void OnClick()
	{
	}
	
}
