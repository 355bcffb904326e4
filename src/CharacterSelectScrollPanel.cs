/*
 * Builds one carousel item per character at Awake and tracks them by list position and by
 * character index. It also owns the current selection and the eased scroll that centers an item.
 * Items call TryItem every frame; while isMoving is set, that call refuses, so items passing the
 * center during an animation cannot take the selection. Coroutines are started and stopped by
 * method name, because Unity's string StopCoroutine only stops coroutines started by name. Start
 * either centers the last played character after a short delay or shifts the content and places
 * the swipe hint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterSelectScrollPanel : MonoBehaviour
{
    public CharacterSelectItem currentItem;
    public CharacterSelectItem characterSelectItemPrefab;
    public List<CharacterSelectItem> characterSelectItemList = new List<CharacterSelectItem>();
    public Dictionary<int, CharacterSelectItem> characterSelectItemDict = new Dictionary<int, CharacterSelectItem>();

    public int spaceCount = 2;

    public UIPanel panel;
    public UIScrollView scrollView;
    public UIGrid grid;
    public UIWrapContent wrapContent;
    public UIScrollBar scrollBar;

    public UISprite swipeSprite;

    private List<CharacterData> characterDataList;
    private bool isMoving;

    private void Awake()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            SceneSingleton<NotificationCenter>.Instance.AddObserver(On_CharacterRecommend_Clicked, Message.CharacterRecommend_Clicked);
        }

        // The list must be set before CreateCharacterSelectItems and the scroll bar coroutine,
        // because both read it.
        characterDataList = Singleton<CharacterManager>.Instance.AllCharacterData;

        panel = GetComponent<UIPanel>();
        scrollView = GetComponent<UIScrollView>();

        CreateCharacterSelectItems();

        // Method.Name turns the delegate into the coroutine's name string, so the name-based
        // StopCoroutine calls below can match it.
        StartCoroutine(new Func<IEnumerator>(AutoMoveScrollBarCoroutine).Method.Name);
        StartCoroutine(new Func<IEnumerator>(CharacterInfoCoroutine).Method.Name);
    }

    private void Start()
    {
        int lastPlayedCharacterIndex = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;
        Debug.Log(string.Format("lastCharacterIndex {0}", lastPlayedCharacterIndex));

        if (characterSelectItemDict.ContainsKey(lastPlayedCharacterIndex))
        {
            currentItem = characterSelectItemDict[lastPlayedCharacterIndex];
            swipeSprite.gameObject.SetActive(false);
            // The delayed move sets isMoving at once, so items passing the center meanwhile cannot
            // claim the selection through TryItem.
            StartCoroutine(new Func<IEnumerator>(MoveToLastSelectedItemWithDelayCoroutine).Method.Name);
        }
        else
        {
            // Shifts the content by half an item, 120 for itemSize 240. The hint's x is set to the
            // negated panel x.
            scrollView.MoveRelative(Vector3.right * wrapContent.itemSize / 2.0f);
            Vector3 position = swipeSprite.transform.localPosition;
            position.x = -transform.localPosition.x;
            swipeSprite.transform.localPosition = position;
        }
    }

    private void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            SceneSingleton < NotificationCenter >.Instance.RemoveObserver(On_CharacterRecommend_Clicked);
        }
    }

    /// <summary>
    /// Returns true only when no centering move is running and the item differs from the current
    /// one.
    /// </summary>
    public bool TryItem(CharacterSelectItem item)
    {
        if (isMoving == false)
        {
            if (currentItem != item)
            {
                currentItem = item;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each item gets its parent and back-references before SetData. Its name gains a suffix such
    /// as "_007+012" (list index, then sortIndex, each zero-padded to three digits), so
    /// SortAlphabetically keeps list order. Dictionary.Add throws if two characters share an Index.
    /// </summary>
    private void CreateCharacterSelectItems()
    {
        for (int i = 0; i < characterDataList.Count; i++)
        {
            CharacterData characterData = characterDataList[i];
            var item = GameObjectPool.Instantiate<CharacterSelectItem>(characterSelectItemPrefab.gameObject);
            item.transform.parent = wrapContent.transform;
            item.transform.localScale = Vector3.one;
            item.characterSelectScrollPanel = this;
            item.panel = panel;

            item.SetData(characterData);

            item.listIndex = i;
            item.name = string.Format("{0}_{1:D3}+{2:D3}", item.name, i, item.rawCharacterData.sortIndex);

            characterSelectItemList.Add(item);
            characterSelectItemDict.Add(characterData.Index, item);
        }

        wrapContent.SortAlphabetically();
    }

    /// <summary>
    /// Both move coroutines are stopped before restarting, so only one MoveCoroutine drives the
    /// scroll view at a time.
    /// </summary>
    public void MoveToItem(CharacterSelectItem item)
    {
        if (currentItem != item)
        {
            currentItem = item;
        }

        StopCoroutine(new Func<IEnumerator>(MoveCoroutine).Method.Name);
        StopCoroutine(new Func<IEnumerator>(MoveToLastSelectedItemWithDelayCoroutine).Method.Name);
        StartCoroutine(new Func<IEnumerator>(MoveCoroutine).Method.Name);
    }

    /// <summary>
    /// Clears isMoving itself, because a stopped MoveCoroutine never reaches its own reset.
    /// </summary>
    public void StopCoroutine()
    {
        isMoving = false;
        swipeSprite.gameObject.SetActive(false);
        StopCoroutine(new Func<IEnumerator>(MoveCoroutine).Method.Name);
        StopCoroutine(new Func<IEnumerator>(MoveToLastSelectedItemWithDelayCoroutine).Method.Name);
    }

    private IEnumerator MoveToLastSelectedItemWithDelayCoroutine()
    {
        isMoving = true;
        yield return new WaitForSeconds(0.2f);

        yield return StartCoroutine(new Func<IEnumerator>(MoveCoroutine).Method.Name);

        var userInfo = new Dictionary<string, object>();
        userInfo.Add("characterSelectItem", currentItem);
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.CharacterSelectItem_Selected, userInfo);
    }


    /// <summary>
    /// Same as the delayed version, but without the wait and without setting isMoving before the
    /// move.
    /// </summary>
    private IEnumerator MoveToSelectedItemCoroutine()
    {
        yield return StartCoroutine(new Func<IEnumerator>(MoveCoroutine).Method.Name);

        var userInfo = new Dictionary<string, object>();
        userInfo.Add("characterSelectItem", currentItem);
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.CharacterSelectItem_Selected, userInfo);
    }

    /// <summary>
    /// Waits for drag momentum to reach zero, then eases the panel over 0.3 s toward panelx -
    /// itemx, which brings the item's PositionX to 0. With panelx 0 and itemx 240 the target is
    /// -240. Each frame the view moves left by the current x minus the desired x; Lerp clamps the
    /// frame where accumTime passes 0.3.
    /// </summary>
    private IEnumerator MoveCoroutine()
    {
        while (Mathf.Abs(scrollView.currentMomentum.x) > 0.0f)
        {
            yield return null;
        }

        isMoving = true;
        scrollView.currentMomentum = Vector2.zero;

        float accumTime = 0.0f;
        float targetTime = 0.3f;

        float itemx = currentItem.PositionX;
        float panelx = transform.localPosition.x;
        float targetx = panelx - itemx;
        while (accumTime < targetTime)
        {
            accumTime += Time.deltaTime;

            float t = accumTime / targetTime;
            t = TransformData.easeInCurve.Evaluate(t);

            float movex = Mathf.Lerp(panelx, targetx, t);
            movex = transform.localPosition.x - movex;
            scrollView.MoveRelative(Vector3.left * movex);

            yield return null;
        }

        isMoving = false;

        SoundManager.PlayMapSceneSound(EMapSceneSound.StartPopup_Swipe);
    }

    private IEnumerator AutoMoveScrollBarCoroutine()
    {
        if (scrollBar == null) yield break;

        var backWidget = scrollBar.backgroundWidget;
        var thumbSprite = scrollBar.thumb.GetComponent<UISprite>();
        // Each character gets an equal share of the bar; a 600-wide background with 10 characters
        // gives a 60-wide thumb.
        float thumbWidth = backWidget.width * (1f / characterDataList.Count);

        thumbSprite.width = (int)thumbWidth;

        while (true)
        {
            if (currentItem != null)
            {
                // Maps the first item to 0 and the last to 1; index 3 of 10 gives 0.333.
                float value = (float)currentItem.listIndex / (characterDataList.Count - 1);
                scrollBar.value = value;
            }

            yield return null;
        }
    }

    private IEnumerator CharacterInfoCoroutine()
    {
        while (true)
        {
            yield return null;
        }
    }

    private void On_CharacterRecommend_Clicked(Notification notification)
    {
    }
}
