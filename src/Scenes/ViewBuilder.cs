using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds scene and prefab objects in code, in place of Unity's scene and prefab files: children,
/// linked widget fields, buttons and prefab templates.
/// </summary>
public static class ViewBuilder
{
    const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// A root object that stays inactive while it is set up; Activate wakes it once its fields are
    /// linked, as a loaded scene does.
    /// </summary>
    public static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static void Activate(params GameObject[] roots)
    {
        foreach (GameObject go in roots)
        {
            if (go != null) go.SetActive(true);
        }
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        return (T)Add(Child(parent, name), typeof(T));
    }

    /// <summary>
    /// Adds a component; buttons also get the collider that NGUI touches, and abstract types get
    /// their usual concrete form.
    /// </summary>
    public static Component Add(GameObject go, Type type)
    {
        if (type == typeof(Transform)) return go.transform;
        if (type.IsAbstract)
        {
            if (type == typeof(UIRect)) type = typeof(UIWidget);
            else if (type.IsAssignableFrom(typeof(UISprite))) type = typeof(UISprite);
            else if (type.IsAssignableFrom(typeof(BoxCollider))) type = typeof(BoxCollider);
            else if (type.IsAssignableFrom(typeof(TrailRenderer))) type = typeof(TrailRenderer);
            else return null;
        }
        Component c = go.GetComponent(type);
        if (c == null) c = go.AddComponent(type);
        if (c is UIButton && go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
        return c;
    }

    /// <summary>
    /// A button child whose onClick calls target's method, as an inspector-made delegate does.
    /// </summary>
    public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
    {
        UIButton button = Child<UIButton>(parent, name);
        OnClick(button, target, method);
        return button;
    }

    public static void OnClick(UIButton button, MonoBehaviour target, string method)
    {
        button.onClick.Add(new EventDelegate(target, method));
    }

    /// <summary>
    /// Links each unset GameObject, Transform or view-component field (public or [SerializeField])
    /// of c to a new child named like the field; lists and arrays of them get listCount children.
    /// Fields named *Prefab/*Sample (templates) and the names in skip are left alone.
    /// </summary>
    public static void Fill(Component c, int listCount, params string[] skip)
    {
        for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(InstanceFields | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsNotSerialized) continue;
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                string n = f.Name;
                if (n.EndsWith("Prefab") || n.EndsWith("Sample") || Array.IndexOf(skip, n) >= 0) continue;
                Type ft = f.FieldType;
                if (IsView(ft))
                {
                    if (f.GetValue(c) as UnityEngine.Object == null) f.SetValue(c, Make(c.gameObject, n, ft));
                }
                else if (ft.IsArray && IsView(ft.GetElementType()))
                {
                    Array a = f.GetValue(c) as Array;
                    if (a != null && a.Length > 0) continue;
                    a = Array.CreateInstance(ft.GetElementType(), listCount);
                    for (int i = 0; i < listCount; i++) a.SetValue(MakeItem(c.gameObject, n, i, ft.GetElementType()), i);
                    f.SetValue(c, a);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsView(ft.GetGenericArguments()[0]))
                {
                    IList list = f.GetValue(c) as IList;
                    if (list != null && list.Count > 0) continue;
                    if (list == null) { list = (IList)Activator.CreateInstance(ft); f.SetValue(c, list); }
                    for (int i = 0; i < listCount; i++) list.Add(MakeItem(c.gameObject, n, i, ft.GetGenericArguments()[0]));
                }
            }
        }
    }

    public static void Fill(Component c, params string[] skip)
    {
        Fill(c, 3, skip);
    }

    static object MakeItem(GameObject parent, string name, int i, Type type)
    {
        object o = Make(parent, name + i, type);
        Component comp = o as Component;
        GameObject go = comp != null ? comp.gameObject : o as GameObject;
        if (go != null) go.transform.localPosition = new Vector3(100f * i, 0f, 0f);
        return o;
    }

    static object Make(GameObject parent, string name, Type type)
    {
        GameObject go = Child(parent, name);
        if (type == typeof(GameObject)) return go;
        return Add(go, type);
    }

    /// <summary>
    /// GameObject, Transform, NGUI widgets and controls, and engine components (cameras, colliders,
    /// renderers, animators...). Game behaviours are linked by the builders themselves.
    /// </summary>
    static bool IsView(Type t)
    {
        if (t == typeof(GameObject)) return true;
        if (!typeof(Component).IsAssignableFrom(t)) return false;
        if (t.Namespace == "UnityEngine") return true;
        return typeof(UIRect).IsAssignableFrom(t) || typeof(UIButton).IsAssignableFrom(t)
            || typeof(UIProgressBar).IsAssignableFrom(t) || typeof(UIGrid).IsAssignableFrom(t)
            || typeof(UIScrollView).IsAssignableFrom(t)
            || typeof(UILocalize).IsAssignableFrom(t) || typeof(UITweener).IsAssignableFrom(t);
    }

    /// <summary>
    /// A prefab template: Resources.Load of "Prefab/Scenes/name" gives the object that build makes
    /// (built once, kept as a template by the engine).
    /// </summary>
    public static GameObject Prefab(string name, Func<GameObject> build)
    {
        string path = "Prefab/Scenes/" + name;
        GameObject go = Resources.Load(path) as GameObject;
        if (go != null) return go;
        Resources.RegisterPrefab(path, build);
        return Resources.Load(path) as GameObject;
    }

    /// <summary>
    /// A prefab of one component type: an object named name with T, its view fields filled, then
    /// setup for the rest.
    /// </summary>
    public static T Prefab<T>(string name, Action<T> setup = null) where T : Component
    {
        return (T)Prefab(typeof(T), name, c => { if (setup != null) setup((T)c); });
    }

    public static Component Prefab(Type type, string name, Action<Component> setup = null)
    {
        GameObject go = Prefab(name, () =>
        {
            GameObject root = new GameObject(name);
            Component c = Add(root, type);
            if (setup != null) setup(c);
            Fill(c);
            return root;
        });
        return go != null ? go.GetComponent(type) : null;
    }

    /// <summary>
    /// Sets a field by name, private [SerializeField] ones too.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, InstanceFields | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>
    /// A GameObject with a sprite of the given name, for art the code only names.
    /// </summary>
    public static UISprite Sprite(GameObject parent, string name, string spriteName)
    {
        UISprite s = Child<UISprite>(parent, name);
        s.spriteName = spriteName;
        return s;
    }
}
