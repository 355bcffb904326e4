using UnityEngine;
using UnityEngine.SceneManagement;

// TEMPORARY (helper social): links SocialPrefabs into the map and intro until their builders are free.
public static class SocialDevHook
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        SceneManager.RegisterScene("Mobile_Map", () =>
        {
            MapSceneBuilder.Build();
            GameObject panel = Object.FindObjectOfType<UIRoot>().transform.Find("Panel").gameObject;
            SocialPrefabs.Map(panel, Object.FindObjectOfType<MapScenePopupUIManager>());
            RoulettePanel r = Object.FindObjectOfType<RouletteButton>().roulettePanel;
            r.adsButton = SocialPrefabs.AdsButton(r.gameObject, "adsButton", "SpinTheWheelVideo");
        });
        SceneManager.RegisterScene("Mobile_Intro", () =>
        {
            IntroSceneBuilder.Build();
            SocialPrefabs.Intro(Object.FindObjectOfType<UIRoot>().transform.Find("Panel").gameObject);
        });
    }
}
