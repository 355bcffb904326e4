using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The map guide tool's scene: the background that guides are placed on, the chapter guides, and
/// the file and background name buttons. Named like the mobile scenes, so it edits the m_guide files
/// that the map reads.
/// </summary>
public static class MapGuideSceneBuilder
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        SceneManager.RegisterScene("Mobile_MapGuideBuilder", Build);
    }

    public static void Build()
    {
        SceneBasics s = new SceneBasics();
        // The map's backgrounds, which the tool lists from map_bg.
        MapSceneBuilder.Backgrounds();

        UITexture bg = ViewBuilder.Child<UITexture>(s.panel, "BGTexture");
        bg.width = bg.height = 480;
        bg.gameObject.AddComponent<BoxCollider>();

        MapGuideBuilder tool = s.Root("MapGuideBuilder").AddComponent<MapGuideBuilder>();
        tool.uiCamera = s.uiCamera.GetComponent<Camera>();
        // A placed guide shows its number in a label.
        tool.guidePrefab = ViewBuilder.Prefab("MapGuide", () =>
        {
            GameObject guide = Guide(null, "guide");
            ViewBuilder.Child<UILabel>(guide, "label");
            return guide;
        });
        tool.guideList = new System.Collections.Generic.List<GameObject>();
        tool.prevChapterGuide = Guide(bg.gameObject, "prevChapterGuide");
        tool.nextChapterGuide = Guide(bg.gameObject, "nextChapterGuide");

        // Above the background, so that the tool's raycasts find the buttons and not the guides.
        string[] names = { "FileName", "Load", "Save", "BGName", "ChangeBG" };
        UIButton[] buttons = new UIButton[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            buttons[i] = ViewBuilder.Button(s.panel, names[i] + "Button", tool, "On" + names[i] + "ButtonClicked");
            buttons[i].transform.localPosition = new Vector3(-240f + 120f * i, 560f, 0f);
        }
        tool.fileNameLabel = ViewBuilder.Child<UILabel>(buttons[0].gameObject, "fileNameLabel");
        tool.bgNameLabel = ViewBuilder.Child<UILabel>(buttons[3].gameObject, "bgNameLabel");

        s.Activate();
    }

    // A guide mark of the size the tool gives it, with the collider that its raycasts find.
    static GameObject Guide(GameObject parent, string name)
    {
        GameObject go = ViewBuilder.Child(parent, name);
        ViewBuilder.Add(go, typeof(UISprite));
        go.AddComponent<BoxCollider>().size = new Vector3(50f, 46f, 1f);
        return go;
    }
}
