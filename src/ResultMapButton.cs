/*
 * On click, records the active scene's name, then loads the map scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResultMapButton : MonoBehaviour {

	void OnClick()
	{
		SceneTransformManager.lastSceneName = SceneManager.GetActiveScene().name;
		SceneManager.LoadScene("Mobile_Map");
	}
}
