/*
 * On click, stores the test-version flag and moves to the map scene.
 */
using UnityEngine;

public class StartButton : MonoBehaviour
{
    public bool testVersion;

    void OnClick()
    {
        UserDataManager.Instance.isTestVersion = testVersion;

        SceneTransformManager.MoveScene("Mobile_Map");
    }
}
