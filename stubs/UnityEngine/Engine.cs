// Stands in for the Unity player loop: objects, messages by reflection, frames, destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances time by exactly this amount, unlike Unity, where frame length
        /// follows real elapsed time.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal enum Phase { Fixed, Update, EndOfFrame }

        internal class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
            public float repeat;
        }

        internal static GameObject constructingFor;
        internal static int buildingAssets;
        internal static int buildingScene;
        static bool initDone;

        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        internal static readonly List<WWW> pendingWww = new List<WWW>();
        static string pendingScene;
        static AsyncOperation pendingSceneOp;

        // ---- the seams ----

        // Calls the [RuntimeInitializeOnLoadMethod] methods once, then loads the first scene.
        public static void Start(string firstScene)
        {
            // The attribute's RuntimeInitializeLoadType is ignored here: each static,
            // parameterless marked method in this assembly runs before the first scene is built.
            // In Unity, methods marked AfterSceneLoad, which is the default, run only after the
            // first scene has loaded.
            if (!initDone)
            {
                initDone = true;
                List<MethodInfo> inits = new List<MethodInfo>();
                foreach (Type t in SafeTypes(typeof(Engine).Assembly))
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && m.GetParameters().Length == 0)
                            inits.Add(m);
                inits.Sort((a, b) => string.CompareOrdinal(a.DeclaringType.FullName + "." + a.Name, b.DeclaringType.FullName + "." + b.Name));
                foreach (MethodInfo m in inits)
                {
                    try { m.Invoke(null, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            }
            LoadSceneNow(firstScene, null, false);
        }

        // One frame of 1/60 s.
        public static void Step()
        {
            Input.BeginFrame();
            Time.Advance(FrameTime);
            CompleteWww();
            // Only coroutines waiting on the fixed phase resume here. FixedUpdate is never called
            // on behaviours, unlike Unity, which calls it on enabled behaviours at a fixed
            // timestep.
            RunCoroutines(Phase.Fixed);
            RunStarts();
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.enabledState && mb.started && !mb.destroyed)
                    Call(mb, "Update");
            RunInvokes();
            RunCoroutines(Phase.Update);
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.enabledState && mb.started && !mb.destroyed)
                    Call(mb, "LateUpdate");
            // No OnGUI pass runs in this frame, unlike Unity, which calls OnGUI on enabled
            // behaviours every frame.
            RunDestroys();
            RunCoroutines(Phase.EndOfFrame);
            if (pendingScene != null)
            {
                string scene = pendingScene;
                AsyncOperation op = pendingSceneOp;
                pendingScene = null;
                pendingSceneOp = null;
                LoadSceneNow(scene, op, true);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
                Step();
        }

        // Destroys every object and clears time, input and scene state (for tests).
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentInternal == null)
                    DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            pendingWww.Clear();
            pendingScene = null;
            pendingSceneOp = null;
            buildingScene = 0;
            buildingAssets = 0;
            Resources.ClearCache();
            SceneManager.ResetActive();
            Time.ResetTime();
            Input.ResetInput();
        }

        // Sends OnApplicationPause(paused) and OnApplicationFocus(!paused) to the running behaviours.
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.awoken && !mb.destroyed)
                    Call(mb, "OnApplicationPause", paused);
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.awoken && !mb.destroyed)
                    Call(mb, "OnApplicationFocus", !paused);
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            if (!go.isAsset)
                objects.Add(go);
        }

        internal static GameObject[] AllObjects() { return objects.ToArray(); }

        internal static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in objects)
                if (go.transform.parentInternal == null)
                    roots.Add(go);
            return roots;
        }

        internal static Component CreateComponent(Type type, GameObject go)
        {
            GameObject prev = constructingFor;
            constructingFor = go;
            try { return (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException; }
            finally { constructingFor = prev; }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour)
                        yield return (MonoBehaviour)c;
            }
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        yield return c;
            }
        }

        // Builds prefab templates: objects made inside never run and are not in the scene.
        public static T BuildAsset<T>(Func<T> build)
        {
            buildingAssets++;
            try { return build(); }
            finally { buildingAssets--; }
        }

        static void Tree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform c in t.children.ToArray())
                Tree(c, list);
        }

        // Brings the behaviours under go in line with its activation: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject go)
        {
            if (go.isAsset || go.destroyed)
                return;
            List<GameObject> list = new List<GameObject>();
            Tree(go.transform, list);
            foreach (GameObject g in list)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour)
                        Reconcile((MonoBehaviour)c);
                    else if (c is Animator && !g.activeInHierarchy)
                        ((Animator)c).Rebind();
        }

        internal static void Refresh(GameObject go, Component c)
        {
            if (go.isAsset || go.destroyed || !(c is MonoBehaviour))
                return;
            Reconcile((MonoBehaviour)c);
        }

        static void Reconcile(MonoBehaviour mb)
        {
            if (mb.destroyed)
                return;
            GameObject go = mb.m_GameObject;
            if (go.live && !mb.awoken)
            {
                mb.awoken = true;
                if (go.fromScene)
                    Cloner.FillNulls(mb, 0);
                Call(mb, "Awake");
                if (mb.destroyed)
                    return;
            }
            bool want = go.live && mb.enabled;
            if (want && !mb.enabledState)
            {
                mb.enabledState = true;
                Call(mb, "OnEnable");
                if (!mb.started && !mb.startQueued)
                {
                    mb.startQueued = true;
                    pendingStart.Add(mb);
                }
            }
            else if (!want && mb.enabledState)
            {
                mb.enabledState = false;
                Call(mb, "OnDisable");
            }
            if (!go.live && mb.coroutines.Count > 0)
                mb.StopAllCoroutines();
        }

        static void RunStarts()
        {
            for (int guard = 0; pendingStart.Count > 0 && guard < 100; guard++)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (!mb.destroyed && !mb.started && mb.enabledState)
                    {
                        mb.started = true;
                        Call(mb, "Start");
                    }
                }
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
        }

        static void RunDestroys()
        {
            if (pendingDestroy.Count == 0)
                return;
            double now = Time.timeAsDouble + 1e-5;
            List<KeyValuePair<Object, double>> due = pendingDestroy.FindAll(p => p.Value <= now);
            pendingDestroy.RemoveAll(p => p.Value <= now);
            foreach (KeyValuePair<Object, double> p in due)
                DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject)
                DestroyGameObject((GameObject)obj);
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
            else if (obj is Component)
                DestroyComponent((Component)obj);
            else
                obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroying)
                return;
            List<GameObject> list = new List<GameObject>();
            Tree(go.transform, list);
            foreach (GameObject g in list)
                g.destroying = true;
            foreach (GameObject g in list)
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.enabledState)
                    {
                        mb.enabledState = false;
                        Call(mb, "OnDisable");
                    }
                }
            foreach (GameObject g in list)
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null)
                        continue;
                    mb.StopAllCoroutines();
                    invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
                    if (mb.awoken)
                        Call(mb, "OnDestroy");
                }
            Transform parent = go.transform.parentInternal;
            if (parent != null)
                parent.children.Remove(go.transform);
            go.transform.parentInternal = null;
            foreach (GameObject g in list)
            {
                foreach (Component c in g.components)
                    c.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.enabledState)
                {
                    mb.enabledState = false;
                    Call(mb, "OnDisable");
                }
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
                if (mb.awoken && !c.destroyed)
                    Call(mb, "OnDestroy");
            }
            if (c.m_GameObject != null)
                c.m_GameObject.components.Remove(c);
            c.destroyed = true;
        }

        // ---- messages ----

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // The most-derived method of that name (private too) declared below MonoBehaviour.
        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo best = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length > 1)
                        continue;
                    if (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value))
                        continue;
                    if (best == null || (ps.Length == 1) == (value != null))
                        best = m;
                }
                if (best != null)
                    return best;
            }
            return null;
        }

        static MethodInfo Message(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!messageCache.TryGetValue(type, out byName))
                messageCache[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (!byName.TryGetValue(name, out m))
                byName[name] = m = FindMethod(type, name, null);
            return m;
        }

        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Message(mb.GetType(), name);
            if (m != null)
                Invoke(mb, m, arg);
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new object[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                object r = m.Invoke(mb, args);
                IEnumerator routine = r as IEnumerator;
                if (routine != null && m.Name == "Start")
                    mb.StartCoroutine(routine);
                return r;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // SendMessage on one object: every behaviour with the method, disabled ones too, if the object is active.
        internal static bool SendMessageTo(GameObject go, string name, object value)
        {
            if (go == null || !go.live)
                return false;
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed)
                    continue;
                MethodInfo m = value == null ? Message(mb.GetType(), name) : FindMethod(mb.GetType(), name, value);
                if (m == null)
                    continue;
                any = true;
                Invoke(mb, m, value);
            }
            return any;
        }

        // ---- invokes and coroutines ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.timeAsDouble + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            if (invokes.Count == 0)
                return;
            double now = Time.timeAsDouble + 1e-5;
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.time > now || !invokes.Contains(e))
                    continue;
                if (e.repeat > 0f)
                    e.time += e.repeat;
                else
                    invokes.Remove(e);
                if (e.owner.destroyed)
                {
                    invokes.Remove(e);
                    continue;
                }
                MethodInfo m = Message(e.owner.GetType(), e.method);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                else
                    Invoke(e.owner, m, null);
            }
        }

        static void RunCoroutines(Phase phase)
        {
            if (coroutines.Count == 0)
                return;
            int frame = Time.frameCount;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished || (phase == Phase.Update && c.resumedFrame == frame))
                    continue;
                if (c.Ready(phase))
                    c.Resume();
            }
        }

        static void CompleteWww()
        {
            if (pendingWww.Count == 0)
                return;
            foreach (WWW w in pendingWww.ToArray())
                w.Complete();
            pendingWww.Clear();
        }

        // ---- scenes ----

        internal static void RequestScene(string name, AsyncOperation op)
        {
            pendingScene = name;
            pendingSceneOp = op;
        }

        internal static void LoadSceneNow(string name, AsyncOperation op, bool notify)
        {
            Action build = SceneManager.Builder(name);
            if (build == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject root in Roots())
                if (!root.dontDestroyOnLoad)
                    DestroyNow(root);
            SceneManager.SetActive(name);
            Time.LevelLoaded();
            buildingScene++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { buildingScene--; }
            // Serialized fields of the scene's objects are not null, as after a scene file loads.
            foreach (GameObject go in objects.ToArray())
                if (go.fromScene && !go.destroyed)
                {
                    go.fromScene = false;
                    foreach (Component c in go.components.ToArray())
                        if (!(c is MonoBehaviour) || !((MonoBehaviour)c).awoken)
                            Cloner.FillNulls(c, 0);
                }
            if (notify)
            {
                int index = SceneManager.GetActiveScene().buildIndex;
                foreach (MonoBehaviour mb in Behaviours())
                    if (mb.awoken && !mb.destroyed)
                        Call(mb, "OnLevelWasLoaded", index);
            }
            if (op != null)
                op.Finish();
        }

        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; private set; }
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1 }
}
