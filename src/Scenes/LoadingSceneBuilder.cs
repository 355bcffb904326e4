using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Loading scene between two scenes: a tip texture and label, a skip button, and the transition
/// manager that loads the scene asked for.
/// </summary>
public static class LoadingSceneBuilder
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        SceneManager.RegisterScene("Loading", Build);
    }

    public static void Build()
    {
        SceneBasics s = new SceneBasics();

        SceneTransformManager transition = s.Transition();
        transition.loadingTipTexture = ViewBuilder.Child<UITexture>(s.panel, "LoadingTipTexture");
        transition.loadingTipLabel = ViewBuilder.Child<UILabel>(s.panel, "LoadingTipLabel");
        ViewBuilder.Button(s.panel, "SkipButton", transition, "OnLoadingTipSkipButtonClicked");

        ViewBuilder.Fill(ViewBuilder.Child<SceneLoadingObject>(s.panel, "SceneLoadingObject"));
        ViewBuilder.Fill(ViewBuilder.Child<LoadingObject>(s.panel, "LoadingObject"));

        s.Activate();
    }
}
