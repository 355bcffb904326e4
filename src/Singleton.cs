using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One object for the whole run: found, or made on first use, and kept across scene loads. A new
/// object's Awake has run when Instance returns it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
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

            // An instance destroyed while its scene is still active (the run is ending) is not
            // made again.
            if (creating || ((object)instance != null && aliveSceneHandle == sceneHandle))
            {
                return null;
            }
            creating = true;
            try
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<T>();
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
