/*
 * Intro banner that shows the current stage's mission targets before play. Awake reads
 * GameManager's map data, fills the target icons by mission type, then centers the used slots. A
 * caller runs Init to park the panel on the left, then StartAnimation to fade in the dark backdrop
 * and slide the panel to the center. Shortly after, the icon list goes to UIManager. When the
 * slide ends, the panel waits 1.1 seconds, slides out, and posts
 * PopupAction_Closed_GameMissionPopup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameMissionPopup : MonoBehaviour
{
    public UISprite darkness;
    public UISprite modeSprite;
    public GameObject movingObject;
    public GameObject messageReceiver;

    Vector3 objectLeftPosition;
    Vector3 objectStopPosition;
    Vector3 objectDisappearPosition;

    /// <summary>
    /// When true, OutAnimation drops the panel downward instead of sliding it right.
    /// </summary>
    bool isMoveDown = false;

    #region -- UI Mission Target Sprite --
    /// <summary>
    /// Parallel lists: sprite slot i pairs with label slot i, and their count bounds how many
    /// targets can be shown.
    /// </summary>
    public GameObject uiTagetSpriteGroup;
    public List<UISprite> uiMissionTargetSpriteList;
    public List<UILabel> uiMissionTargetLabelList;
    #endregion

    void Awake()
    {
        RawMapData rawMapData = SceneSingleton<GameManager>.Instance.rawMapData;
        SetRawMapData(rawMapData);
    }

    public void SetRawMapData(RawMapData _mData)
    {
        // Entry and exit points are 500 units left and right of center, scaled by
        // WindowScaleFactor; a factor of 1.5 gives -750 and 750.
        this.objectLeftPosition = new Vector3(-500.0f, 0.0f, 0.0f);

        this.objectLeftPosition.x *= Utility.WindowScaleFactor;

        this.objectStopPosition = Vector3.zero;
        this.objectDisappearPosition = new Vector3(500.0f, 0.0f, 0.0f);

        this.objectDisappearPosition.x *= Utility.WindowScaleFactor;
        isMoveDown = false;

        // "boss" shows the enemy's mission blocks, "match" shows a single book icon, and any other
        // type shows the block mission objects with their counts.
        if (_mData.missionType == "boss")
        {
            SetEnemyData(_mData.enemyData);
        } else if (_mData.missionType == "match")
        {
            SetMissionMatchData(_mData.missionMatchDataList);
        } else
        {
            SetMissionData(_mData.missionObjectDataList);
        }

    }

    /// <summary>
    /// 필드의 블록 미션타겟을 셋팅
    /// </summary>
    /// <param name="missionObjectDataList"></param>
    public void SetMissionData(List<MissionObjectData> missionObjectDataList)
    {
        // All slots are hidden first, so targets from a previous call do not stay visible.
        for (int i = 0; i < uiMissionTargetSpriteList.Count; i++)
        {
            uiMissionTargetSpriteList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < uiMissionTargetLabelList.Count; i++)
        {
            uiMissionTargetLabelList[i].gameObject.SetActive(false);
        }

        // Entries are added into a MissionData, and its missionDict is what gets shown, one slot
        // per dictionary entry. More entries than slots throws ArgumentOutOfRangeException.
        MissionData missionData = new MissionData();
        for (int i = 0; i < missionObjectDataList.Count; i++)
        {
            MissionObjectData missionObjectData = missionObjectDataList[i];
            missionData.Add(missionObjectData);
        }

        int index = 0;
        foreach (MissionObjectData missionObjectData in missionData.missionDict.Values)
        {
            uiMissionTargetSpriteList[index].spriteName = MissionData.GetMissionSpriteName(missionObjectData.uid);
            uiMissionTargetSpriteList[index].gameObject.SetActive(true);
            uiMissionTargetSpriteList[index].MakePixelPerfect();
            // Icons are shown at 75 percent of native size, e.g. 80x60 becomes 60x45; the int cast
            // truncates.
            uiMissionTargetSpriteList[index].width = (int)(uiMissionTargetSpriteList[index].width * 0.75f);
            uiMissionTargetSpriteList[index].height = (int)(uiMissionTargetSpriteList[index].height * 0.75f);
            uiMissionTargetLabelList[index].gameObject.SetActive(true);
            // The label shows the count to collect for that target.
            uiMissionTargetLabelList[index].text = missionObjectData.maxCount.ToString();
            index++;
        }

        SetMissionTargetPosition(index);
    }

    /// <summary>
    /// 보스미션데이터 셋팅
    /// </summary>
    /// <param name="enemyData"></param>
    public void SetEnemyData(EnemyData enemyData)
    {
        int index = 0;

        for (int i = 0; i < uiMissionTargetSpriteList.Count; i++)
        {
            uiMissionTargetSpriteList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < uiMissionTargetLabelList.Count; i++)
        {
            uiMissionTargetLabelList[i].gameObject.SetActive(false);
        }

        // Boss targets get icons but no count labels, since the labels stay hidden.
        for (int i = 0; i < enemyData.missionBlockList.Count; i++)
        {
            string uid = enemyData.missionBlockList[i];
            uiMissionTargetSpriteList[index].spriteName = MissionData.GetMissionSpriteName(uid);
            uiMissionTargetSpriteList[index].gameObject.SetActive(true);
            uiMissionTargetSpriteList[index].MakePixelPerfect();
            uiMissionTargetSpriteList[index].width = (int)(uiMissionTargetSpriteList[index].width * 0.75f);
            uiMissionTargetSpriteList[index].height = (int)(uiMissionTargetSpriteList[index].height * 0.75f);

            index++;
        }

        SetMissionTargetPosition(index);
    }

    /// <summary>
    /// 틱택토스킬 미션 셋팅
    /// </summary>
    /// <param name="missionMatchDataList"></param>
    public void SetMissionMatchData(List<MissionMatchData> missionMatchDataList)
    {
        int index = 0;

        float width = 70;

        for (int i = 0; i < uiMissionTargetSpriteList.Count; i++)
        {
            uiMissionTargetSpriteList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < uiMissionTargetLabelList.Count; i++)
        {
            uiMissionTargetLabelList[i].gameObject.SetActive(false);
        }

        // Only slot 0 is used, placed at x 0 because index times width is 0. Its label shows how
        // many match entries the list holds.
        uiMissionTargetSpriteList[index].spriteName = "book_0";
        uiMissionTargetSpriteList[index].gameObject.SetActive(true);
        uiMissionTargetSpriteList[index].MakePixelPerfect();
        uiMissionTargetSpriteList[index].transform.localPosition = new Vector3(index * width, 0, 0);
        uiMissionTargetSpriteList[index].width = (int)(uiMissionTargetSpriteList[index].width * 0.75f);
        uiMissionTargetSpriteList[index].height = (int)(uiMissionTargetSpriteList[index].height * 0.75f);
        uiMissionTargetLabelList[index].gameObject.SetActive(true);
        uiMissionTargetLabelList[index].text = missionMatchDataList.Count.ToString();

        // With index still 0, SetMissionTargetPosition leaves the positions unchanged.
        SetMissionTargetPosition(index);
    }

    /// <summary>
    /// Centers the used slots by shifting every slot right by half the slot spacing per unused
    /// slot. For example, four slots at x 0, 100, 200 and 300 with two used gives moveIndex 2,
    /// moveWidth 50 and a shift of 100. The used icons then sit at 100 and 200, around the row's
    /// middle of 150. This needs at least two slots and adds to the current positions, so each call
    /// shifts them again.
    /// </summary>
    private void SetMissionTargetPosition(int index)
    {
        if (index > 0)
        {
            int moveIndex = uiMissionTargetSpriteList.Count - index;
            float moveWidth = uiMissionTargetSpriteList[1].transform.localPosition.x - uiMissionTargetSpriteList[0].transform.localPosition.x;
            moveWidth /= 2;
            for (int i = 0; i < uiMissionTargetSpriteList.Count; i++)
            {
                uiMissionTargetSpriteList[i].transform.localPosition += Vector3.right * (moveWidth * moveIndex);
            }
        }
    }

    public void setGameEnded(bool _isSucceeded)
    {

    }

    public void Init()
    {
        // Init must run before StartAnimation so the panel starts from the left and the backdrop
        // from transparent.
        this.gameObject.transform.localPosition = Vector3.zero;
        darkness.alpha = 0.0f;
        movingObject.transform.localPosition = objectLeftPosition;
    }

    public void StartAnimation()
    {
        float time = 0.78f;

        // The backdrop fades to 0.68 alpha while the panel slides to center, both over 0.78
        // seconds with eased curves.
        TweenAlpha aniAlpha = TweenAlpha.Begin(darkness.gameObject, time, 0.68f, 0.0f);
        aniAlpha.method = UITweener.Method.EaseOut;
        aniAlpha.steeperCurves = true;

        TweenPosition aniPos = TweenPosition.Begin(movingObject, time, objectStopPosition);
        aniPos.method = UITweener.Method.EaseOut;
        aniPos.steeperCurves = true;
        // NGUI calls this method by name on eventReceiver, so renaming OnStartAnimationEnded
        // breaks the chain to EndAnimation.
        aniPos.callWhenFinished = "OnStartAnimationEnded";
        aniPos.eventReceiver = this.gameObject;

        // The coroutine waits 0.8 seconds, just past the 0.78 second slide, before handing the
        // icon list to UIManager.
        StartCoroutine(TargetToUICoroutine());
    }

    public void EndAnimation()
    {
        OutAnimation(0.5f);
    }

    /// <summary>
    /// Same exit as EndAnimation but in 0.2 seconds; a move-down exit always takes 0.67 seconds.
    /// </summary>
    public void SkipAnimation()
    {
        OutAnimation(0.2f);
    }

    private void OutAnimation(float _time)
    {
        float time = _time;

        if (isMoveDown == true)
        {
            // This overwrites the stored exit point, so later exits also use the downward
            // position.
            objectDisappearPosition = new Vector3(0, -600.0f, 0.0f);
            time = 0.67f;
        }

        TweenAlpha aniAlpha = TweenAlpha.Begin(darkness.gameObject, time, 0.0f, 0.0f);
        aniAlpha.method = UITweener.Method.EaseIn;
        aniAlpha.steeperCurves = true;

        TweenPosition aniPos = TweenPosition.Begin(movingObject, time, objectDisappearPosition);
        aniPos.method = UITweener.Method.EaseIn;
        aniPos.steeperCurves = true;
        aniPos.callWhenFinished = "OnOutAnimationEnded";
        aniPos.eventReceiver = this.gameObject;
    }

    void OnStartAnimationEnded()
    {
        float delayTime = 1.1f;

        // Invoked by name after 1.1 seconds, so the panel holds at center that long before
        // leaving.
        Invoke("EndAnimation", delayTime);
    }

    void OnOutAnimationEnded()
    {
        // Posted once the exit tween finishes, so listeners can continue once the banner is gone.
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.PopupAction_Closed_GameMissionPopup);
    }

    IEnumerator TargetToUICoroutine()
    {
        yield return new WaitForSeconds(0.8f);
        SceneSingleton<UIManager>.Instance.CreateUIMissionTargetPopupToUIEffect(uiMissionTargetSpriteList);
    }
}
