// Stand-in for the Flurry Analytics plugin (Analytics.MonoSingleton<T>, Analytics.Flurry): accepts calls and logs them.
using UnityEngine;

namespace Analytics
{
    /// <summary>The first Instance call creates a lasting GameObject holding the component.</summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));
                }
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }
    }

    public sealed class Flurry : MonoSingleton<Flurry>
    {
        public void StartSession(string iOSApiKey, string androidApiKey)
        {
            Debug.Log("[Flurry] StartSession " + androidApiKey);
        }
    }
}
