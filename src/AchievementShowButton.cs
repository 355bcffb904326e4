/*
 * Click handler component whose OnClick body is empty, so clicks have no effect.
 */
using UnityEngine;

public class AchievementShowButton : MonoBehaviour {

	void OnClick()
	{
	
	}
	
}
