// Stands in for NGUI's NGUITools: child creation, layers, destruction, sound and file helpers.
using System.IO;
using UnityEngine;

/// <summary>
/// Creates and parents objects with reset transforms, picks widget depths, sets layers, destroys
/// objects and stores bytes under the persistent data path.
/// </summary>
public static class NGUITools
{
    static AudioSource mAudioSource;

    // No sound is played; a shared source is handed back so callers can set it up as in NGUI.
    public static AudioSource PlaySound(AudioClip clip, float volume)
    {
        return PlaySound(clip, volume, 1f);
    }

    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        if (clip == null) return null;
        if (mAudioSource == null)
        {
            GameObject go = new GameObject("NGUI Sound");
            Object.DontDestroyOnLoad(go);
            mAudioSource = go.AddComponent<AudioSource>();
        }
        return mAudioSource;
    }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject("GameObject");
        Attach(go, parent);
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null) Attach(go, parent);
        return go;
    }

    static void Attach(GameObject go, GameObject parent)
    {
        if (parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    // The new object is named after the type without NGUI's "UI" prefix, as in NGUI.
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        string name = typeof(T).Name;
        go.name = name.StartsWith("UI") ? name.Substring(2) : name;
        return go.AddComponent<T>();
    }

    // int.MaxValue means: above every widget already under go.
    public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
    {
        if (depth == int.MaxValue) depth = CalculateNextDepth(go);
        T w = AddChild<T>(go);
        w.width = 100;
        w.height = 100;
        w.depth = depth;
        return w;
    }

    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
            if (w.depth > depth) depth = w.depth;
        return depth + 1;
    }

    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName, int depth)
    {
        UISprite sprite = AddWidget<UISprite>(go, depth);
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    // A box collider the size of the widget on go.
    public static BoxCollider AddWidgetCollider(GameObject go, bool considerInactive)
    {
        if (go == null) return null;
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null) box = go.AddComponent<BoxCollider>();
        UIWidget w = go.GetComponent<UIWidget>();
        // considerInactive is ignored, and only the widget on go itself sizes the box, whose
        // center is left as it was; NGUI fits the box to the bounds of all the widgets under go.
        if (w != null) box.size = new Vector3(w.width, w.height, 0f);
        return box;
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        SetChildLayer(go.transform, layer);
    }

    public static void SetChildLayer(Transform t, int layer)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            child.gameObject.layer = layer;
            SetChildLayer(child, layer);
        }
    }

    // An object is taken out of its parent at once, so layouts run in the same frame no longer see it.
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is Transform || obj is GameObject)
        {
            GameObject go = obj is Transform t ? t.gameObject : (GameObject)obj;
            go.transform.parent = null;
            // Object.Destroy is used outside play mode too, where NGUI calls DestroyImmediate
            // instead.
            Object.Destroy(go);
        }
        else Object.Destroy(obj);
    }

    public static bool Save(string fileName, byte[] bytes)
    {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        if (bytes == null)
        {
            if (File.Exists(path)) File.Delete(path);
            return true;
        }
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return true;
        }
        catch (IOException e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }

    public static byte[] Load(string fileName)
    {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        return File.Exists(path) ? File.ReadAllBytes(path) : null;
    }
}
