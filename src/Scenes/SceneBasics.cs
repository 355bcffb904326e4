using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What every scene holds: the event bus and the persistent managers, a UI root with its camera,
/// root panel and debug console, and the scene transition cover.
/// </summary>
public class SceneBasics
{
    public const int ScreenHeight = 1280;

    public readonly List<GameObject> roots = new List<GameObject>();
    public GameObject uiRoot;
    public GameObject panel;
    public UICamera uiCamera;

    /// <summary>
    /// The scene's own managers wake after the network handler and before the UI root.
    /// </summary>
    public SceneBasics(params Type[] managers)
    {
        // The event bus wakes first: the persistent managers made here register with it.
        ViewBuilder.Activate(Manager(typeof(NotificationCenter)).gameObject);
        PersistentObjects.Ensure();
        Manager(typeof(NetworkHandler));
        foreach (Type type in managers) Manager(type);

        uiRoot = Root("UI Root");
        uiRoot.layer = LayerMask.NameToLayer("UI");
        UIRoot r = uiRoot.AddComponent<UIRoot>();
        r.manualHeight = ScreenHeight;
        uiRoot.transform.localScale = Vector3.one * (2f / ScreenHeight);
        Camera camera = ViewBuilder.Child<Camera>(uiRoot, "UI Camera");
        camera.orthographic = true;
        camera.orthographicSize = 1f;
        camera.nearClipPlane = -10f;
        camera.farClipPlane = 10f;
        uiCamera = camera.gameObject.AddComponent<UICamera>();
        panel = ViewBuilder.Child<UIPanel>(uiRoot, "Panel").gameObject;
        DeveloperTools.DebugPanel(uiRoot);
    }

    public GameObject Root(string name)
    {
        GameObject go = ViewBuilder.Root(name);
        roots.Add(go);
        return go;
    }

    public Component Manager(Type type)
    {
        return ViewBuilder.Add(Root(type.Name), type);
    }

    /// <summary>
    /// The full-screen cover that fades between scenes, named as SceneTransformManager finds it.
    /// </summary>
    public SceneTransformManager Transition()
    {
        SceneTransformManager transition = (SceneTransformManager)Manager(typeof(SceneTransformManager));
        transition.transitionWidget = ViewBuilder.Child<UITexture>(uiRoot, "BGTexture");
        return transition;
    }

    public void Activate()
    {
        ViewBuilder.Activate(roots.ToArray());
    }

    /// <summary>
    /// A label with the text of a Localization key, as a UILocalize in the scene shows it.
    /// </summary>
    public static UILabel Label(GameObject parent, string name, string key)
    {
        UILabel label = ViewBuilder.Child<UILabel>(parent, name);
        label.text = Localization.Get(key);
        return label;
    }
}
