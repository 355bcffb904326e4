/*
 * On click, moves to the game scene when GameStartNextOrCurrent(true) returns true, otherwise back
 * to the map.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class ResultNextButton : MonoBehaviour {
	
	void OnClick () {
		if (!GameStatusManager.Instance.GameStartNextOrCurrent (true)) {
			SceneTransformManager.MoveScene("Mobile_Map");
		} else {
			SceneTransformManager.MoveScene ("Mobile_Game");
		}
	}
}
