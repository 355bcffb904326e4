/*
 * Moves between scenes behind a fading transition widget. Non-current targets are routed through a
 * scene named "Loading", which shows a tip before loading the real target. MoveScene is the entry
 * point. It picks either the target itself or "Loading", then hands off to the manager instance
 * found in the scene. Static fields carry state across scene loads: isSceneWillChange tells the
 * next scene's Awake to fade out, and loadSceneName remembers the final target while "Loading" is
 * shown. Fade, load and delay steps are chained with Invoke, tween callbacks and coroutines that
 * are named after delegates, so each string stays tied to its method.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SceneTransformManager : MonoBehaviour
{
    public static bool isGameJustStarted = true;

    /// <summary>
    /// Starts true so the first scene fades out of the opaque widget. FadeOutEnded sets it false,
    /// and MoveSceneWithFadeIn sets it true again before the next load.
    /// </summary>
    private static bool isSceneWillChange = true;
    public static string lastSceneName = string.Empty;
    /// <summary>
    /// Final destination while the "Loading" scene is shown. It is empty when a scene reloads
    /// itself.
    /// </summary>
    public static string loadSceneName = string.Empty;

    #region Public

    public static event System.Action fadeOutEndEvent;

    /// <summary>
    /// Effects are allowed only while no fade tween is running.
    /// </summary>
    public bool effectAllowed { get { return !fading; } }

    #endregion

    public UIWidget transitionWidget;
    public UITexture loadingTipTexture;
    public UILabel loadingTipLabel;

    float fadeTime;
    float appearAlpha;

    string newSceneName;

    bool fading;

    /// <summary>
    /// Loading-tip rows read once from CSV and kept across scenes in this static list.
    /// </summary>
    public static List<SceneTransformData> sceneTransformDataList;
    SceneTransformData sceneTransformData;

    void Awake()
    {
        UITexture tex = null;
        // The texture sized here is either the object named "BGTexture" or the transition widget
        // itself.
        if (transitionWidget == null)
        {
            tex = GameObject.Find("BGTexture").GetComponent<UITexture>();
        }
        else
        {
            tex = transitionWidget as UITexture;
        }

        tex.width = 800;
        tex.height = 800;

        fadeTime = 0.5f;
        appearAlpha = 1f;

        if (transitionWidget != null)
        {
            transitionWidget.gameObject.SetActive(true);
            transitionWidget.alpha = appearAlpha;
            transitionWidget.transform.localPosition = Vector3.zero;
            // After a scene change, the widget starts fully opaque and fades out 0.06 s later.
            // Otherwise it is hidden at once.
            if (isSceneWillChange)
            {
                int stage = UserDataManager.Instance.LastPlayedStageNumber - 1;
                MapData md = Singleton<GameDataManager>.Instance.GetMapData(stage);
                System.Action fadeOutAction = FadeOut;
                Invoke(fadeOutAction.Method.Name, 0.06f);
            }
            else
            {
                transitionWidget.gameObject.SetActive(false);
            }
        }

        // Loaded here, in Awake, which runs before OnEnable. This means ShowLoadingTip on the same
        // object already sees the list.
        if (sceneTransformDataList == null)
        {
            sceneTransformDataList = CSVReader.Read<SceneTransformData>("CSV/sceneTransformData");
        }
    }

    void OnEnable()
    {
        // Tips are shown only in scenes whose name contains "Loading".
        if (!SceneManager.GetActiveScene().name.Contains("Loading"))
        {
            return;
        }

        ShowLoadingTip();
    }

    void FadeOut()
    {
        fading = true;

        System.Action fadeOutEndedAction = FadeOutEnded;
        // Fades the widget to alpha 0 over fadeTime * 0.5, which is 0.25 s. When the tween
        // finishes, NGUI calls FadeOutEnded by name on this GameObject.
        TweenAlpha ta = TweenAlpha.Begin(transitionWidget.gameObject, fadeTime * 0.5f, 0, 0.0f);
        ta.callWhenFinished = fadeOutEndedAction.Method.Name;
        ta.eventReceiver = gameObject;
    }

    void FadeOutEnded()
    {
        fading = false;
        isSceneWillChange = false;

        // Subscribers to the static event hear that the new scene is fully visible.
        if (fadeOutEndEvent != null)
        {
            fadeOutEndEvent();
        }
    }

    public static void MoveScene(string _name)
    {
        string cur = SceneManager.GetActiveScene().name;
        string dest = string.Empty;
        // Example: MoveScene("Game") from "Mobile_Map" sets loadSceneName to "Game" and loads
        // "Loading" first. MoveScene on the current scene reloads it directly.
        if (cur == _name)
        {
            loadSceneName = string.Empty;
            dest = _name;
        }
        else
        {
            loadSceneName = _name;
            dest = "Loading";
        }

        SceneTransformManager stm = FindObjectOfType(typeof(SceneTransformManager)) as SceneTransformManager;

        if (stm != null)
        {
            stm.MoveSceneWithFadeIn(dest);
        }
        else
        {
            lastSceneName = SceneManager.GetActiveScene().name;
            SceneManager.LoadScene(dest);
        }
    }

    bool MoveSceneWithFadeIn(string _name)
    {
        // With neither a widget nor a tip label, the scene loads immediately and false is
        // returned.
        if (transitionWidget == null && loadingTipLabel == null)
        {
            newSceneName = _name;
            LoadSceneAsync();
            return false;
        }

        // A transition already in progress makes later requests no-ops until its scene loads.
        if (fading)
        {
            return true;
        }

        fading = true;
        newSceneName = _name;

        RemoveAllEffect();

        isSceneWillChange = true;

        float halfFadeTime = fadeTime * 0.5f;
        if (transitionWidget != null)
        {
            transitionWidget.transform.localPosition = Vector3.zero;
            // Fades the widget up to appearAlpha over 0.25 s. The asynchronous load is invoked
            // after the same delay, so the screen is covered first.
            TweenAlpha ta = TweenAlpha.Begin(transitionWidget.gameObject, halfFadeTime, appearAlpha, 0.0f);
            System.Action loadAction = LoadSceneAsync;
            Invoke(loadAction.Method.Name, halfFadeTime);
        }

        return true;
    }

    void LoadSceneAsync()
    {
        StartCoroutine(LoadSceneAsyncCoroutine());
    }

    private void RemoveAllEffect()
    {
        SceneEffectManager SceneEM = FindObjectOfType(typeof(SceneEffectManager)) as SceneEffectManager;
        if (SceneEM != null)
        {
            SceneEM.destroyAllEffects();
        }
    }

    void ShowLoadingTip()
    {
        if (loadingTipLabel == null || loadingTipTexture == null || sceneTransformDataList == null || sceneTransformDataList.Count == 0)
        {
            return;
        }

        // Chooses the first row whose stage set contains the last played stage number minus one.
        // If no row matches, it picks a random row; the integer Random.Range excludes Count, so
        // the index stays in range.
        int stageNumber = UserDataManager.Instance.LastPlayedStageNumber - 1;
        sceneTransformData = null;

        for (int i = 0; i < sceneTransformDataList.Count; i++)
        {
            SceneTransformData _data = sceneTransformDataList[i];
            if (_data.HasStage(stageNumber))
            {
                sceneTransformData = _data;
                break;
            }
        }
  
        if (sceneTransformData == null)
        {
            int rndIndex = Random.Range(0, sceneTransformDataList.Count);
            sceneTransformData = sceneTransformDataList[rndIndex];
        }

        string texturePath = "Textures/LoadingTip/" + sceneTransformData.SpriteName;
        Texture tempTexture = Resources.Load<Texture>(texturePath);
        
        // If the texture resource is missing, the widget keeps its current texture, and only the
        // text changes.
        if (tempTexture != null)
        {
            loadingTipTexture.mainTexture = tempTexture;
            loadingTipTexture.MakePixelPerfect();
        }
        loadingTipLabel.text = Localization.Get(sceneTransformData.Description);
        loadingTipTexture.MakePixelPerfect();

        // Frees assets and memory while the loading screen is up, before the target scene loads.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        System.Func<IEnumerator> delayLoadCoroutine = DelayLoadCoroutine;
        // Started by name so that OnLoadingTipSkipButtonClicked can stop it by name.
        StartCoroutine(delayLoadCoroutine.Method.Name);
    }

    private bool isWaiting = false;
    private bool skipped = false;

    public void OnLoadingTipSkipButtonClicked()
    {
        Debug.Log("OnLoadingTipSkipButtonClicked");

        // Acts only once, and only during the one-second wait. Skipping also bypasses the BGM
        // switch and texture-cache clearing done in DelayLoadCoroutine.
        if ((isWaiting && skipped == false) && (loadingTipLabel != null || loadingTipTexture != null))
        {
            Debug.Log("skip");

            skipped = true;
            System.Func<IEnumerator> delayLoad = DelayLoadCoroutine;
            // StopCoroutine by name only stops coroutines started by name; ShowLoadingTip starts
            // this one by name.
            StopCoroutine(delayLoad.Method.Name);
            newSceneName = loadSceneName;
            LoadSceneAsync();
        }
    }

    IEnumerator LoadSceneAsyncCoroutine()
    {
        // Records the scene being left before it unloads, so the next scene can read where it came
        // from.
        lastSceneName = SceneManager.GetActiveScene().name;
        Debug.Log(string.Format("lastSceneName = {0} newSceneName = {1}, loadSceneName = {2}", lastSceneName, newSceneName, loadSceneName));

        AsyncOperation loadStart = SceneManager.LoadSceneAsync(newSceneName);

        yield return loadStart;
    }

    IEnumerator DelayLoadCoroutine()
    {
        isWaiting = true;

        // Keeps the tip visible for one second before the target load begins.
        yield return new WaitForSeconds(1.0f);

        // "Game" is checked first, so a name containing both "Game" and "Map" gets the normal game
        // BGM.
        if (loadSceneName.Contains("Game"))
        {
            BgmSoundManager.Instance.ChangeBGM(BgmSoundManager.EBgm.NormalGame);
        }
        else if (loadSceneName.Contains("Map"))
        {
            BgmSoundManager.Instance.ChangeBGM(BgmSoundManager.EBgm.Intro);
        }

        SceneSingleton<WebTextureCacheManager>.Instance.RemoveAllTexture();

        newSceneName = loadSceneName;
        LoadSceneAsync();
    }
}
