using UnityEngine;

/// <summary>
/// One object per scene, placed by the scene. Instance is null when the scene has none, or while a
/// scene unloads, so callers null-check it (Enemy on a stage without a boss, OnDestroy/OnDisable).
/// </summary>
public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;
            }
            return instance;
        }
    }
}
