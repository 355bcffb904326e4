using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Mobile_Intro scene: the title screen with its start button, the version label, and the
/// managers that start the SDKs and live across scenes.
/// </summary>
public static class IntroSceneBuilder
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        SceneManager.RegisterScene("Mobile_Intro", Build);
    }

    public static void Build()
    {
        SceneBasics s = new SceneBasics();

        // The title: shown by IntroScenePopupManager.OnEnable (no opening animation here).
        GameObject opening = ViewBuilder.Child(s.panel, "Opening");
        opening.SetActive(false);
        ViewBuilder.Sprite(opening, "Title", "title_logo");
        GameObject start = ViewBuilder.Child(opening, "StartButton");
        start.AddComponent<BoxCollider>();
        start.AddComponent<StartButton>();
        SceneBasics.Label(start, "Label", "start");

        IntroScenePopupManager intro = (IntroScenePopupManager)s.Manager(typeof(IntroScenePopupManager));
        intro.opening = opening;
        intro.verLabel = ViewBuilder.Child<UILabel>(s.panel, "VersionLabel");
        ViewBuilder.Button(opening, "SkipButton", intro, "OnSkipButotnClicked");

        GameStartManager gameStart = (GameStartManager)s.Manager(typeof(GameStartManager));
        gameStart.alertYesNoPopupSample = GameSceneBuilder.PopupPrefab<AlertYesNoPopup>("AlertYesNoPopup", "okButtonClicked", "closeButtonClicked");

        LoadingStatusLabel status = ViewBuilder.Child<LoadingStatusLabel>(s.panel, "LoadingStatusLabel");
        ViewBuilder.Fill(status);

        SocialPrefabs.Intro(s.panel);
        DeveloperTools.TestConsole(s);
        s.Transition();
        s.Activate();
    }
}
