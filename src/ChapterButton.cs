/*
 * Drives a chapter navigation button through lock and unlock animator states and enables its
 * collider only when the button can be pressed. UpdateChapterButtonStatus reads the user's
 * progress, the current chapter's map list and the ticket for that chapter's last map. It runs
 * from Start and again whenever a buddy-list notification arrives while the player is logged in to
 * Facebook. PlayeUnlockAnimation plays the open animation and starts a coroutine that keeps the
 * collider off until the animator reaches ChapterOpenEnd, then unlocks the button and invokes
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// チャプターボタン仕様
/// 各チャプターボタンはチャプターを完了後
/// 光のアニメーションが現れる。
/// 一定の時間後、はしごのビジュアルが開く。
/// 開くアニメーション動作を終わった後にチャプター画面へナビゲートします
/// </summary>
public class ChapterButton : MonoBehaviour {

	public delegate void AnimationCallback();
	
	public AnimationCallback callback;
	
	public enum Type { Next, Back}
	
	public Type type = Type.Back;
	
	private UnityEngine.Animator statusAnimator;
	
	private BoxCollider col;

    public int currentChapter;
    public int maxReachedIndex;
    public int maxChapter = 10;
    public bool isUnlocked;
    public MapData lastMapData;
    public int lastUnlockedTicketIndex;
    public List<MapData> mapDataList;

    private TicketData ticketData;

	
	public void Awake()
	{
		// The collider and animator are fetched in Awake because SetLock, SetUnlock and the status
		// update in Start all use them.
		col = gameObject.GetComponent<BoxCollider>();
		
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnBuddyListUpdated, Message.BuddyListUpdated);

        statusAnimator = GetComponent<UnityEngine.Animator>();
	}

    public void Start()
    {
        statusAnimator.Play("ChapterLock");
        UpdateChapterButtonStatus();
    }
	
	void OnDestroy()
	{
		if (SceneSingleton<NotificationCenter>.Instance!= null) 
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnBuddyListUpdated);
		}
	}

	private void UpdateChapterButtonStatus()
	{
        int maxStageIndex = UserDataManager.Instance.MaxReachedStageNumber;
        MapData md = Singleton<GameDataManager>.Instance.GetMapData(maxStageIndex - 1);
        if(md == null)
        {
            md = Singleton<GameDataManager>.Instance.GetMapData(0);
        }
        int maxChapterIndex = md.Chapter;
        
        currentChapter = UserDataManager.Instance.CurrentChapterNumber;
        maxChapter = Config.MAX_CHAPTER_COUNT;
        
        maxStageIndex = UserDataManager.Instance.MaxReachedStageNumber;
        lastUnlockedTicketIndex = Singleton<TicketManager>.Instance.GetLastUnlockedTicketIndex();
        mapDataList = Singleton<GameDataManager>.Instance.GetMapDataListByChapter(currentChapter);
        // Takes the chapter's final map; an empty map list for the current chapter would make this
        // index -1 and throw.
        lastMapData = mapDataList[mapDataList.Count - 1];
        
        ticketData = Singleton<TicketManager>.Instance.GetTicketData(lastMapData);

        int lastPlayedStageIndex = UserDataManager.Instance.LastPlayedStageNumber;
		// With no ticket for the chapter's last map, the button counts as locked.
		if (ticketData == null)
		{
            isUnlocked = false;
		}
		else
		{
            isUnlocked = Singleton<TicketManager>.Instance.IsTicketUnlocked(ticketData);
		}

		// オープンボタンの場合
		if (type == Type.Next)
		{
            if (isUnlocked)
			{
				SetUnlock();
			}
			else if (maxStageIndex >= lastMapData.Index + 1)
			{
				// チャプターの末尾まで到達したがチケットが開かなかった
				// ロック表示のまま押せる状態にする
				SetLock();
				// Re-enables the collider that SetLock just disabled, so the button looks locked
				// but can still be pressed. For example, a last map with Index 19 and a max
				// reached stage of 20 gives 20 >= 20 and lands here.
				col.enabled = true;
			}
			else
			{
				SetLock();
			}
		}
		else if (type == Type.Back)
		{
			// On chapter 1 the Back button is deactivated instead of being locked.
			if (currentChapter == 1)
			{
				gameObject.SetActive(false);
			}
			else
			{
				SetUnlock();
			}
		}

	}
	
	public void SetLock()
	{
		col.enabled = false;
		statusAnimator.Play("ChapterLock");
	}
	
	public void SetUnlock()
	{
		col.enabled = true;
		statusAnimator.Play("ChapterUnlock");
	}
	
	private void UnlockChapter()
	{
		col.enabled = true;
		
		SetUnlock();
		
		// コールバックします
		if (callback != null)
		{
			callback();
		}
	}

    public void PlayeUnlockAnimation()
    {
        CheckOpeningAnimationEnd();
        statusAnimator.Play("ChapterOpen");
        SoundManager.PlayMapSceneSound(EMapSceneSound.Chapter_Unlocked);
    }

    void CheckOpeningAnimationEnd() 
    {
        // The coroutine is started by method name so that the string-based StopCoroutine can
        // cancel an earlier run; repeated calls restart the wait instead of stacking it.
        System.Func<IEnumerator> routine = OpeningAnimationEnd;
        StopCoroutine(routine.Method.Name);
        StartCoroutine(routine.Method.Name);
    }

    private IEnumerator Rotate(object obj)
    {
        GameObject go = (GameObject)obj;

        for (;;)
        {
            go.transform.Rotate(Vector3.forward, -100 * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator OpeningAnimationEnd()
    {
        // The collider stays off while the open animation plays, and the loop polls every frame
        // until layer 0 is in the ChapterOpenEnd state. If that state is never reached, the button
        // stays unpressable.
        col.enabled = false;

        while (statusAnimator.GetCurrentAnimatorStateInfo(0).IsName("ChapterOpenEnd") == false)
        {
            yield return null;
        }
        col.enabled = true;
        SetUnlock();

        // 콜백이 있을 때 호출
        if (callback != null)
        {
            callback();
        }
    }
	
	//! バディー状態に変化があった
	protected void OnBuddyListUpdated(Notification notification)
	{
		// The status is refreshed only while logged in; buddy-list updates that arrive otherwise
		// are ignored.
		if (FacebookManager.Instance.IsLogin())
		{
			UpdateChapterButtonStatus();
		}
	}

}
