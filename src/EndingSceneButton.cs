/*
 * When clicked, records the current scene's name as the last scene and then moves to the map
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndingSceneButton : MonoBehaviour
{
	public EndingSceneButton()
	{
	}

	private void OnClick()
	{
		SceneTransformManager.lastSceneName = SceneManager.GetActiveScene().name;
		SceneTransformManager.MoveScene("Mobile_Map");
	}
}
