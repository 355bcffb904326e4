// Stands in for UnityEngine.SceneManagement: scenes are builders that the game registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string m_Name;
        readonly int m_Index;
        readonly int m_Handle;

        internal Scene(string name, int index, int handle)
        {
            m_Name = name;
            m_Index = index;
            m_Handle = handle;
        }

        // Different for each load of a scene.
        public int handle { get { return m_Handle; } }

        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_Index; } }
        public bool isLoaded { get { return m_Name != null; } }
        public bool IsValid() { return m_Name != null; }

        public GameObject[] GetRootGameObjects() { return Engine.Roots().ToArray(); }
    }

    public static class SceneManager
    {
        static readonly List<string> order = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active;
        static int loads;

        // The game's builder for a scene; LoadScene(name) runs it.
        public static void RegisterScene(string name, Action build)
        {
            if (!builders.ContainsKey(name))
                order.Add(name);
            builders[name] = build;
        }

        internal static Action Builder(string name)
        {
            Action b;
            return name != null && builders.TryGetValue(name, out b) ? b : null;
        }

        internal static void SetActive(string name) { active = new Scene(name, order.IndexOf(name), ++loads); }
        internal static void ResetActive() { active = default(Scene); }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, null); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(order[sceneBuildIndex]); }
        /// <summary>
        /// The mode is ignored here, so Additive replaces the scene just as Single does, while
        /// Unity keeps the open scenes and adds the new one.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }

        /// <summary>
        /// The mode is ignored here as well.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }
    }
}
