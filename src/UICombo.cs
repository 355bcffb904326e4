/*
 * Shows the combo banner and the combo-reward block panel in response to ComboManager
 * notifications. On_ComboManager_Combo only records the running combo count, block name and block
 * count. On_ComboManager_Combo_Ended records the same values; for combos of 3 or more it also
 * picks sprites through UpdateComboLabel, starts both slide animations and plays a sound for the
 * tier. ShowComboBlockCoroutine reads the recorded fields only when its animation ends and reports
 * them in UICombo_Animation_Finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICombo : TransformBehaviour
{
    public UISprite comboBlockSprite;
    public UISprite comboBlockBgSprite;
    public UILabel comboBlockCountLabel;
    public UISprite comboLabelSprite;
    
    public GameObject comboObject;
    public UILabel comboLabel;

    /// <summary>
    /// Hold the latest values from either handler; ShowComboBlockCoroutine reads them at its end,
    /// not when it starts.
    /// </summary>
    int comboCount;
    string selectedComboBlockName;
    int createComboBlockCount;

    void OnEnable()
    {
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        center.AddObserver(On_ComboManager_Combo, Message.ComboManager_Combo, null);
        // The "Ended" handler is subscribed to ComboManager_ApplyCombo_Start.
        center.AddObserver(On_ComboManager_Combo_Ended, Message.ComboManager_ApplyCombo_Start, null);
        // Hands comboBlockSprite to UIManager each time this component is enabled.
        SceneSingleton<UIManager>.Instance.comboBlockSprite = comboBlockSprite;
    }

    void OnDisable()
    {
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        // Skips unsubscribing when no NotificationCenter instance is available.
        if (center == null)
            return;

        center.RemoveObserver(On_ComboManager_Combo);
        center.RemoveObserver(On_ComboManager_Combo_Ended);
    }

    /// <summary>
    /// Stopping by name first means a new combo restarts the slide instead of running a second
    /// copy.
    /// </summary>
    void ShowLabel()
    {
        System.Func<IEnumerator> func = ShowLabelCoroutine;
        StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
    }

    void ShowBlock()
    {
        System.Func<IEnumerator> func = ShowComboBlockCoroutine;
        StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
    }

    /// <summary>
    /// Maps the combo block name to its icon; str is not used. A name not listed leaves the icon
    /// empty.
    /// </summary>
    void UpdateComboLabel(int combo, string str, string comboBlockName, int comboBlockCount)
    {
        comboBlockSprite.spriteName = string.Empty;
        if(comboBlockName ==  "VerticalCarpetBlock")
        {
            comboBlockSprite.spriteName = "carpet_vertical";
        }
        else if (comboBlockName == "HorizontalCarpetBlock")
        {
            comboBlockSprite.spriteName = "carpet_horizontal";
        }
        else if (comboBlockName == "CrossCarpetBlock")
        {
            comboBlockSprite.spriteName = "carpet_cross";
        }
        else if (comboBlockName == "CrossComboBlock")
        {
            comboBlockSprite.spriteName = "3_combo_sw";
        }
        else if (comboBlockName == "BigComboBlock")
        {
            comboBlockSprite.spriteName = "5_combo_sw";
        }
        else if (comboBlockName == "BigCrossComboBlock")
        {
            comboBlockSprite.spriteName = "7_combo_sw";
        }
        else if (comboBlockName == "PointBombBlock")
        {
            comboBlockSprite.spriteName = "3_combo";
        }
        else if (comboBlockName == "SmallCrossBombBlock")
        {
            comboBlockSprite.spriteName = "5_combo";
        }
        else if (comboBlockName == "CrossBombBlock")
        {
            comboBlockSprite.spriteName = "7_combo";
        }

        // The count label is only rewritten when an icon was chosen, e.g. "CrossBombBlock" with
        // count 2 shows "x2". Otherwise it keeps its previous text.
        if (comboBlockSprite.spriteName != string.Empty)
        {
            comboBlockCountLabel.text = "x" + comboBlockCount;
        }

        // Tiers are 7 and above, 5 to 6, and 3 to 4; below 3 the previous tier sprite stays.
        if (combo >= 7)
        {
            comboLabelSprite.spriteName = "font_over_the_ rainbow";
        }
        else if (combo >= 5)
        {
            comboLabelSprite.spriteName = "font_ozzz";
        }
        else if (combo >= 3)
        {
            comboLabelSprite.spriteName = "font_great_";
        }

        // Resizes the sprite to its image size, because the tier images differ.
        comboLabelSprite.MakePixelPerfect();
    }

    /// <summary>
    /// Slides the label from y 500 to -400 in 0.3 s, holds it 1 s, then parks it back at y 500.
    /// </summary>
    IEnumerator ShowLabelCoroutine()
    {
        System.Func<IEnumerator, object> moveFunc = TMoveLocalCoroutine;
        Vector3 src = new Vector3(0, 500, 0);
        Vector3 dst = new Vector3(0, -400, 0);

        // UICombo_Animation_Start carries no userInfo and only the label animation sends it.
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UICombo_Animation_Start);
        comboLabelSprite.transform.localPosition = src;
        comboLabelSprite.alpha = 1f;

        yield return StartCoroutine(
            moveFunc.Method.Name,
            TransformData<Vector3>.Init(
                src, dst, 0.3f,
                comboLabelSprite.gameObject
            )
        );

        yield return new WaitForSeconds(1.0f);

        comboLabelSprite.gameObject.transform.localPosition = src;
    }

    /// <summary>
    /// Slides the block panel from y 500 to -525 in 0.3 s and holds it 0.5 s. It then reports the
    /// finish and hides both sprites through alpha 0.
    /// </summary>
    IEnumerator ShowComboBlockCoroutine()
    {
        System.Func<IEnumerator, object> moveFunc = TMoveLocalCoroutine;
        Vector3 src = new Vector3(0, 500, 0);
        Vector3 dst = new Vector3(0, -525, 0);

        comboBlockSprite.alpha = 1f;
        comboBlockBgSprite.alpha = 1f;

        comboObject.transform.localPosition = src;

        yield return StartCoroutine(
            moveFunc.Method.Name,
            TransformData<Vector3>.Init(
                src, dst, 0.3f,
                comboObject.gameObject
            )
        );

        yield return new WaitForSeconds(0.5f);

        // Built about 0.8 s after the start, so a Combo notification arriving during the animation
        // changes what Finish reports.
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("combo", comboCount);
        userInfo.Add("blockName", selectedComboBlockName);
        userInfo.Add("blockCount", createComboBlockCount);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UICombo_Animation_Finish, userInfo);

        comboBlockSprite.alpha = 0f;
        comboBlockBgSprite.alpha = 0f;
    }

    /// <summary>
    /// Only combos of 3 or more animate, e.g. combo 4 shows the "great" tier with its sound, while
    /// combo 2 only updates comboLabel.
    /// </summary>
    void On_ComboManager_Combo_Ended(Notification notification)
    {
        int combo = (int)notification.userInfo["combo"];
        string comboBlockName = (string)notification.userInfo["blockName"];
        int comboBlockCount = (int)notification.userInfo["blockCount"];
        comboCount = combo;
        selectedComboBlockName = comboBlockName;
        createComboBlockCount = comboBlockCount;

        string str = combo + " combo!!!";
        // comboLabel is optional and checked for null.
        if (comboLabel != null)
            comboLabel.text = str;

        if (combo >= 7)
        {
            UpdateComboLabel(combo, str, comboBlockName, comboBlockCount);
            ShowBlock();
            ShowLabel();
            SoundManager.PlayGameSceneSound(EGameSceneSound.Combo_OverTheRainbow);
        }
        else if (combo >= 5)
        {
            UpdateComboLabel(combo, str, comboBlockName, comboBlockCount);
            ShowBlock();
            ShowLabel();
            SoundManager.PlayGameSceneSound(EGameSceneSound.Combo_Ozzz);
        }
        else if (combo >= 3)
        {
            UpdateComboLabel(combo, str, comboBlockName, comboBlockCount);
            ShowBlock();
            ShowLabel();
            SoundManager.PlayGameSceneSound(EGameSceneSound.Combo_Great);
        }
    }

    /// <summary>
    /// Records the running values and text with no animation; this text has no exclamation marks.
    /// </summary>
    void On_ComboManager_Combo(Notification notification)
    {
        int combo = (int)notification.userInfo["combo"];
        string comboBlockName = (string)notification.userInfo["blockName"];
        int comboBlockCount = (int)notification.userInfo["blockCount"];
        comboCount = combo;
        selectedComboBlockName = comboBlockName;
        createComboBlockCount = comboBlockCount;

        string str = combo + " combo";
        if (comboLabel != null)
            comboLabel.text = str;
    }
}
