using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One object per scene. Instance may be null while a scene unloads, so callers null-check it in
/// OnDestroy/OnDisable.
/// </summary>
public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    // Keeps the last instance even once destroyed, to tell "never made" from "gone".
    private static T instance;
    // Handle of the last scene in which the instance was seen alive.
    private static int aliveSceneHandle;
    private static bool creating;

    public static T Instance
    {
        get
        {
            int sceneHandle = SceneManager.GetActiveScene().handle;
            if (instance != null)
            {
                aliveSceneHandle = sceneHandle;
                return instance;
            }

            T found = FindObjectOfType(typeof(T)) as T;
            if (found != null)
            {
                instance = found;
                aliveSceneHandle = sceneHandle;
                return instance;
            }

            // Found, or made on first use; but once the instance has died, nothing is made again
            // until another scene is active, so unload and quit teardown get null.
            if (creating || ((object)instance != null && aliveSceneHandle == sceneHandle))
            {
                return null;
            }
            creating = true;
            try
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            finally
            {
                creating = false;
            }
            aliveSceneHandle = sceneHandle;
            return instance;
        }
    }
}
