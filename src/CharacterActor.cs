/*
 * Drives the in-game character panel: it spawns the last-played character under its area parent,
 * runs an intro that flies the character in from a popup, and fills a skill gauge as matching
 * blocks are destroyed. NotificationCenter messages about blocks, game state and missions update
 * the flags that decide whether the skill may fire: currentBlockCount, isSkillReady,
 * enableActiveSkill and isUseableGameState. A click or a completed purchase starts the skill
 * sequence, which plays the attack and posts CharacterActor_Skill_Ready with the skill's block
 * parameters. It then empties the gauge, and a looping coroutine pulses the back aura only while
 * the bar sits at exactly 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterActor : SceneSingleton<CharacterActor>
{
    public RawCharacterData rawCharacterData;
    public UIProgressBar skillProgressBar;
    public GameObject skillProgressObject;
    public GameObject skillButtonObject;
    public UISprite spriteActiveSkillCondition;
    public UISprite spriteActiveSkill;
    public UISprite spriteActiveSkillDisable;
    public UILabel labelActiveSkillCondition;
    public GameObject objectCharacterAreaParent;
    public GameObject skillAuraEffect;
    public GameObject skillTouchObject;
    
    public UISprite characterBackAuraSprite;
    
    /// <summary>
    /// Public copy of the skill's BlockColor, set in Awake; On_Block_Damaged compares against
    /// activeSkillData.BlockColor directly rather than this field.
    /// </summary>
    public int collectBlockColor;
    /// <summary>
    /// Score needed to fill the gauge, taken from BlockMaxCount; it is the divisor for progress, so
    /// a zero value would give an infinite or NaN progress.
    /// </summary>
    int maxCollectBlockCount;
    /// <summary>
    /// Running total of Score from qualifying destroyed blocks; it is reset to 0 only when the
    /// skill fires, so it can pass maxCollectBlockCount while waiting.
    /// </summary>
    int currentBlockCount;
    
    /// <summary>
    /// Set when the gauge fills and cleared after the skill animation; OnSkillButtonClicked only
    /// fires the skill while this is true.
    /// </summary>
    bool isSkillReady;
    
    /// <summary>
    /// Overwritten by each mission handler when the skill cannot apply to the current mission; a
    /// false value also blocks button clicks.
    /// </summary>
    public bool enableActiveSkill = true;
    
    /// <summary>
    /// True only while the last GameManager state change reported Input.
    /// </summary>
    bool isUseableGameState;
    
    /// <summary>
    /// Readiness seen from outside needs both a full gauge and a mission that permits the skill;
    /// either flag alone reads false.
    /// </summary>
    public bool IsSkillReady
    {
        get
        {
            if (isSkillReady == true && enableActiveSkill == true)
            {
                return true;
            }
            return false;
        }
    }

    Character character;

    GameManager gameManager;

    GameObject skillStartPosition;
    /// <summary>
    /// Finds the scene object by name on first access and caches it; while none exists the lookup
    /// is retried on every access and this actor's own GameObject is returned instead.
    /// </summary>
    public GameObject SkillStartPosition
    {
        get
        {
            if (skillStartPosition == null)
            {
                skillStartPosition = GameObject.Find("SkillStartPosition");
            }

            if (skillStartPosition != null)
            {
                return skillStartPosition;
            }

            return this.gameObject;
        }
    }

    /// <summary>
    /// Order matters here: observers are registered before CharacterActor_Created is posted, and
    /// the skill data is read before the prefab is spawned and announced. With no selected
    /// character the object disables itself and registers nothing.
    /// </summary>
    void Awake()
    {
        gameManager = SceneSingleton<GameManager>.Instance;
        
        // CharacterManager의 편성된 LastPlayedCharacterIndex를 가져오고, -1이면 0으로 바꿔줍니다.
        CharacterManager characterManager = Singleton<CharacterManager>.Instance;
        int lastPlayedCharacterIndex = characterManager.LastPlayedCharacterIndex;
        characterBackAuraSprite.gameObject.SetActive(false);
        
        if (lastPlayedCharacterIndex == -1)
        {
            // 편성이 안된 경우 디폴트로.
            lastPlayedCharacterIndex = 0;
            // Returning here also means the intro and aura coroutines are never started, since
            // they are launched at the end of Awake.
            this.gameObject.SetActive(false);
            return;
        }
        
        rawCharacterData = Singleton<CharacterManager>.Instance.GetRawCharacterData(lastPlayedCharacterIndex);
        
        NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
        notificationCenter.AddObserver(On_Block_Damaged, Message.Block_Damaged);
        notificationCenter.AddObserver(On_Character_Skill_Buy_Completed, Message.Character_Skill_Buy_Completed);
        notificationCenter.AddObserver(On_GameManager_State_Changed, Message.GameManager_State_Changed);
        notificationCenter.AddObserver(On_GameManager_Wicked_Start, Message.GameManager_Wicked_Start);
		notificationCenter.AddObserver(On_MissionManager_MissionData_Created, Message.MissionManager_MissionData_Created, null, 3000);
		notificationCenter.AddObserver(On_MissionManager_EnemyData_Created, Message.MissionManager_EnemyData_Created, null, 3000);
		notificationCenter.AddObserver(On_MissionManager_MissionMatchData_Created, Message.MissionManager_MissionMatchData_Created, null, 3000);
        notificationCenter.AddObserver(On_UIManager_SkillReadyEffect_Start, Message.UIManager_SkillReadyEffect_Start);
        
        // Gauge capacity, block color and the condition icon all come from activeSkillData, and
        // the label starts at the full count still needed.
        maxCollectBlockCount = rawCharacterData.activeSkillData.BlockMaxCount;
        collectBlockColor = rawCharacterData.activeSkillData.BlockColor;
        spriteActiveSkillCondition.spriteName = MissionData.GetMissionSpriteName(rawCharacterData.activeSkillData.condition_uid);
        labelActiveSkillCondition.text = string.Format("{0:00}", rawCharacterData.activeSkillData.BlockMaxCount.ToString());
        
        string skillSpriteName = CharacterManager.GetSkillSpriteName(rawCharacterData);
        spriteActiveSkill.spriteName = skillSpriteName;
        spriteActiveSkill.alpha = 0;
        
        // The prefab is loaded from Resources by the data's prefabName and parented under
        // objectCharacterAreaParent, the same slot the intro animation later returns the character
        // to.
        string path = string.Format("Prefab/Character/{0}", rawCharacterData.prefabName);
        GameObject prefab = Resources.Load(path) as GameObject;
        GameObject child = NGUITools.AddChild(objectCharacterAreaParent, prefab);
        character = child.GetComponent<Character>();
        character.DefaultAnimation();
        
        // Listeners receive this actor, its data and the spawned Character under these keys.
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("characterActor", this);
        userInfo.Add("rawCharacterData", rawCharacterData);
        userInfo.Add("character", character);
        
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.CharacterActor_Created, userInfo);

        skillProgressBar.value = 0f;
        
        // Both coroutines run on this component; the aura loop never ends on its own, so it lasts
        // until the object is disabled or destroyed.
        StartCoroutine(CharacterFrontShowAnimation());
        StartCoroutine(CharacterAuraAnimation());
    }

    /// <summary>
    /// Starts the skill sequence by method name, which is what lets it be stopped by name; it does
    /// not check isSkillReady, so the purchase path fires the skill regardless of the gauge.
    /// </summary>
    public void UseSkill()
    {
        StartCoroutine(new System.Func<IEnumerator>(SkillAnimationWaitCoroutine).Method.Name);
        isSkillReadyAnimationPlayed = false;
    }

    public void ShowSkillButton(bool enable)
    {
        StartCoroutine(new System.Func<object, IEnumerator>(SkillButtonShowAnimationCoroutine).Method.Name, enable);
    }

    public void ShowSkillTouchEffect(bool enable)
    {
        StopCoroutine(new System.Func<object, IEnumerator>(SkillTouchAnimationCoroutine).Method.Name);
        StartCoroutine(new System.Func<object, IEnumerator>(SkillTouchAnimationCoroutine).Method.Name, enable);
    }

    /// <summary>
    /// Tweens the bar linearly from its current value to the passed float over about one second;
    /// Mathf.Lerp clamps t, so the last frame with accumTime past 1 lands exactly on the target.
    /// Example: from 0.4 to 0.7, after 0.5 s the bar shows 0.55. Callers stop any running instance
    /// first so two tweens never fight over the bar.
    /// </summary>
    private IEnumerator ProgressAnimationCoroutine(object obj)
    {
        float value = (float)obj;
        float accumTime = 0f;
        float startValue = skillProgressBar.value;
        float targetValue = value;
        
        yield return null;
        
        while (accumTime <= 1f)
        {
            accumTime += Time.deltaTime;
            skillProgressBar.value = Mathf.Lerp(startValue, targetValue, accumTime);
            yield return null;
        }
        
        if (skillProgressBar.value == 1f && skillButtonObject.activeSelf == false)
        {
            // 최초에 100%가 되는 경우만. 이후 스킬 사용할 때는 무시.
            ShowSkillButton(true);
        }
    }

    /// <summary>
    /// Ignores clicks unless GameManager's newState is Input, no tutorial is pending, the mission
    /// allows the skill and the last state change was Input.
    /// </summary>
    public void OnSkillButtonClicked()
    {
        if (SceneSingleton<GameManager>.Instance.newState != GameManager.GameState.Input)
        {
            return;
        }

        // tutorial이 진행중이라면.
        if (SceneSingleton<TileTutorialManager>.Instance.isWaitingShowTutorial == true)
        {
            return;
        }
        
        if (enableActiveSkill == false)
        {
            return;
        }
        
        if (isUseableGameState == false)
        {
            return;
        }
        
        if (isSkillReady == true)
        {
            UseSkill();
        }
        
        // The click is broadcast even when the skill was not ready. isSkillReady is read after
        // UseSkill, but the coroutine only clears it after its first yield, so a successful click
        // still reports true.
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("rawCharacterData", rawCharacterData);
        userInfo.Add("enableActiveSkill", enableActiveSkill);
        userInfo.Add("isSkillReady", isSkillReady);
        
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Skill_Button_Clicked, userInfo);
    }

    /// <summary>
    /// With show true, the progress bar slides 100 units down out of view while the button rises
    /// from 100 below into its home spot, and the bar is hidden after the 1 s tween. With show
    /// false the moves are reversed, and the button and aura effect are turned off. Home positions
    /// are read on entry, so both objects must be at rest when this starts.
    /// </summary>
    private IEnumerator SkillButtonShowAnimationCoroutine(object obj)
    {
        bool show = (bool)obj;
        
        TransformBehaviour tbProgress = skillProgressObject.GetComponent<TransformBehaviour>();
        TransformBehaviour tbButton = skillButtonObject.GetComponent<TransformBehaviour>();

        Vector3 progressOriginPosition = tbProgress.transform.localPosition;
        Vector3 buttonOriginPosition = tbButton.transform.localPosition;
        
        Vector3 progressDownPosition = tbProgress.transform.localPosition + new Vector3(0, -100, 0);
        Vector3 buttonDownPosition = tbButton.transform.localPosition + new Vector3(0, -100, 0);

        float aniTime = 1f;
        
        if (show == true)
        {
            // Progress
            tbProgress.gameObject.SetActive(true);
            tbProgress.PlayAnimation(tbProgress.moveLocalFunc, TransformData<Vector3>.Init(progressOriginPosition, progressDownPosition, aniTime));
            
            // Button
            tbButton.gameObject.SetActive(true);
            tbButton.PlayAnimation(tbButton.moveLocalFunc, TransformData<Vector3>.Init(buttonDownPosition, buttonOriginPosition, aniTime));
            
            yield return new WaitForSeconds(aniTime);
            
            // Progress
            tbProgress.gameObject.SetActive(false);
        }
        else
        {
            // Progress
            tbProgress.gameObject.SetActive(true);
            tbProgress.PlayAnimation(tbProgress.moveLocalFunc, TransformData<Vector3>.Init(progressDownPosition, progressOriginPosition, aniTime));
            
            // Button
            tbButton.gameObject.SetActive(true);
            tbButton.PlayAnimation(tbButton.moveLocalFunc, TransformData<Vector3>.Init(buttonOriginPosition, buttonDownPosition, aniTime));
            
            yield return new WaitForSeconds(aniTime);

            // Button
            tbButton.gameObject.SetActive(false);
            
            // Effect
            skillAuraEffect.SetActive(false);
        }
        
        // 원래 value 구간으로 다시 돌려놓는다.
        tbProgress.transform.localPosition = progressOriginPosition;
        tbButton.transform.localPosition = buttonOriginPosition;
    }
    
    /// <summary>
    /// Set true by On_UIManager_SkillReadyEffect_Start and reset by UseSkill, so it tells whether
    /// the ready effect has played since the last skill use.
    /// </summary>
    public bool isSkillReadyAnimationPlayed = false;
    
    /// <summary>
    /// Plays the attack sound and animation, waits briefly for the attack, then announces the skill
    /// and empties the gauge.
    /// </summary>
    private IEnumerator SkillAnimationWaitCoroutine()
    {
        Animator skillAnimator = null;
        
        GameSceneSound.Instance.PlaySound(EGameSceneSound.Character_0_Attack);
        
        if (character != null)
        {
            skillAnimator = character.GetComponent<Animator>();
            character.AttackAnimation();
        }
        
        yield return null;

        // The body runs at most once, since every branch ends in break. If the animator is still
        // in Default with Attack queued it waits one frame, and if it is already in Attack it
        // waits 0.5 s. Otherwise it goes on at once, and with no character it skips the wait
        // entirely.
        while (skillAnimator != null)
        {
            AnimatorStateInfo currentInfo = skillAnimator.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo nextInfo = skillAnimator.GetNextAnimatorStateInfo(0);

            if (currentInfo.IsName("Default"))
            {
                if (nextInfo.IsName("Attack"))
                {
                    // Attack 모션으로 상태변경.
                    Debug.Log("Default -> Attack");
                    yield return null;
                }
                else
                {
                    Debug.Log("Default");
                }
            }
            else
            {
                if (currentInfo.IsName("Attack") == true)
                {
                    Debug.Log("Attack");
                
                    yield return new WaitForSeconds(0.5f);
                    break;
                }
                else
                {
                    break;
                }
            }
            
            break;
        }
        
        // The block set depends on the collected character's level; BlockSet.Get turns that name
        // into block data whose Block name is sent as createBlock.
        int level = Singleton<CharacterManager>.Instance.GetCollectedCharacterLevel(rawCharacterData.index);
        string blockSetName = rawCharacterData.activeSkillData.GetSkill(level);
        RawBlockData rawBlockData = BlockSet.Get(blockSetName);
        string blockName = rawBlockData.Block;
        
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("rawCharacterData", rawCharacterData);
        userInfo.Add("type", rawCharacterData.activeSkillData.type);
        userInfo.Add("createBlock", blockName);
        userInfo.Add("rawBlockData", rawBlockData);
        userInfo.Add("createBlockCount", rawCharacterData.activeSkillData.CreateBlockCount);
        userInfo.Add("increaseCount", rawCharacterData.activeSkillData.IncreaseCount);
        userInfo.Add("increaseMoveTurnCount", rawCharacterData.activeSkillData.IncreaseMoveTurnCount);
        userInfo.Add("addonCount", rawCharacterData.activeSkillData.AddonCount);
        userInfo.Add("homingBroomCount", rawCharacterData.activeSkillData.HomingBroomCount);

        // Listeners get every skill parameter in this one message, read straight from
        // activeSkillData.
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.CharacterActor_Skill_Ready, userInfo);

        // The reset comes after the message: the bar tweens back toward 0 and the label returns to
        // the full count, e.g. with max 10 it shows "10".
        currentBlockCount = 0;
        float progress = (float)currentBlockCount / (float)maxCollectBlockCount;
        StopCoroutine(new System.Func<object, IEnumerator>(ProgressAnimationCoroutine).Method.Name);
        StartCoroutine(new System.Func<object, IEnumerator>(ProgressAnimationCoroutine).Method.Name, progress);
        isSkillReady = false;
        labelActiveSkillCondition.text = string.Format("{0:00}", (maxCollectBlockCount - currentBlockCount));
        
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Counts only blocks whose HP is at or below zero, whose runtime type name equals the skill's
    /// BlockName and whose Color matches; each one adds its Score, not 1. Example with max 10: a
    /// count of 4 plus a Score-3 block gives 7, progress 0.7 and label "03". Another Score-3 block
    /// gives 10, which sets isSkillReady and the label "00". Nothing is counted once the mission is
    /// complete.
    /// </summary>
    private void On_Block_Damaged(Notification notification)
    {
        Block block = (Block)notification.userInfo["block"];
		
        if (gameManager.missionComplete == true)
        {
            return;
        }
        
        if (block.HP <= 0 && block.GetType().ToString() == rawCharacterData.activeSkillData.BlockName
            && block.Color == rawCharacterData.activeSkillData.BlockColor)
        {
            currentBlockCount += block.Score;
            
            float progress = (float)currentBlockCount / (float)maxCollectBlockCount;
            StopCoroutine(new System.Func<object, IEnumerator>(ProgressAnimationCoroutine).Method.Name);
            StartCoroutine(new System.Func<object, IEnumerator>(ProgressAnimationCoroutine).Method.Name, progress);
            
            // Using >= means an overshoot such as 12 of 10 still marks the skill ready; the count
            // is not capped.
            if (currentBlockCount >= maxCollectBlockCount)
            {
                isSkillReady = true;
                labelActiveSkillCondition.text = "00";
                character.SkillReadyAnimation();
            }
            else
            {
                labelActiveSkillCondition.text = string.Format("{0:00}", (maxCollectBlockCount - currentBlockCount));
            }
        }
    }

    /// <summary>
    /// Fires the skill without any of the state, tutorial or readiness checks that
    /// OnSkillButtonClicked applies.
    /// </summary>
    private void On_Character_Skill_Buy_Completed(Notification notification)
    {
        UseSkill();
    }

    /// <summary>
    /// Any state other than Input disables clicks; success or failure also slides the character
    /// away.
    /// </summary>
    private void On_GameManager_State_Changed(Notification notification)
    {
        GameManager.GameState currentPhase = (GameManager.GameState)notification.userInfo["current"];
        
        if (currentPhase == GameManager.GameState.Input)
        {
            isUseableGameState = true;
        }
        else
        {
            isUseableGameState = false;
            
            if (currentPhase == GameManager.GameState.GameSuccess
                || currentPhase == GameManager.GameState.GameFail)
            {
                StartCoroutine(new System.Func<IEnumerator>(CharacterHideAnimation).Method.Name);
            }
        }
    }

    /// <summary>
    /// Plays the victory pose when the wicked phase starts, provided a character was spawned.
    /// </summary>
    private void On_GameManager_Wicked_Start(Notification notification)
    {
        if (character != null)
        {
            character.VictoryAnimation();
        }
    }

	/// <summary>
	/// Recomputes enableActiveSkill from the mission data and then syncs the overlay and the icon's
	/// collider to it. A missionBlock skill stays enabled only if the mission has a key from
	/// block_0 to block_4. A blockScore skill needs BlockManager to report a mission-only color
	/// other than -1, and any other skill type is enabled.
	/// </summary>
	private void On_MissionManager_MissionData_Created(Notification notification)
	{
		string type = rawCharacterData.activeSkillData.type;
		
		if (type == "missionBlock")
		{
			enableActiveSkill = false;
			MissionData missionData = SceneSingleton<MissionManager>.Instance.GetMissionData();
			
			for (int i = 0; i < 5; i++)
			{
				if (missionData.ContainsKey("block_" + i) == true)
				{
					enableActiveSkill = true;
					break;
				}
			}
		}
		else if (type == "blockScore")
		{
			if (SceneSingleton<BlockManager>.Instance.GetRandomMissionOnlyColor() == -1)
			{
				enableActiveSkill = false;
			}
            else
            {
			    enableActiveSkill = true;
            }
		}
		else
		{
			enableActiveSkill = true;
		}

		// The overlay and the collider change together, so a disabled skill shows the overlay and
		// its icon stops receiving collider hits.
		if (enableActiveSkill == false)
		{
			spriteActiveSkillDisable.gameObject.SetActive(true);
			Collider c = spriteActiveSkill.GetComponent<Collider>();
			if (c != null)
			{
				c.enabled = false;
			}
		}
		else
		{
			spriteActiveSkillDisable.gameObject.SetActive(false);
			Collider c = spriteActiveSkill.GetComponent<Collider>();
			if (c != null)
			{
				c.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Works like the mission-data handler, except that a missionBlock skill scans the
	/// notification's enemyData list and is enabled by any entry containing "block". A missing
	/// enemyData leaves it disabled, and whichever mission notification arrives last decides the
	/// flag.
	/// </summary>
	private void On_MissionManager_EnemyData_Created(Notification notification)
	{
		string type = rawCharacterData.activeSkillData.type;
		
		if (type == "missionBlock")
		{
			enableActiveSkill = false;
			EnemyData missionData = (EnemyData)notification.userInfo["enemyData"];

            if (missionData != null)
            {
	            for (int i = 0; i < missionData.missionBlockList.Count; i++)
	            {
	                string blockName = missionData.missionBlockList[i];
	                if (blockName.Contains("block") == true)
	                {
	                    enableActiveSkill = true;
	                    break;
	                }
	            }
            }
		}
		else if (type == "blockScore")
		{
			if (SceneSingleton<BlockManager>.Instance.GetRandomMissionOnlyColor() == -1)
			{
				enableActiveSkill = false;
			}
            else
            {
			    enableActiveSkill = true;
            }
		}
		else
		{
			enableActiveSkill = true;
		}

		if (enableActiveSkill == false)
		{
			spriteActiveSkillDisable.gameObject.SetActive(true);
			Collider c = spriteActiveSkill.GetComponent<Collider>();
			if (c != null)
			{
				c.enabled = false;
			}
		}
		else
		{
			spriteActiveSkillDisable.gameObject.SetActive(false);
			Collider c = spriteActiveSkill.GetComponent<Collider>();
			if (c != null)
			{
				c.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Same logic as On_MissionManager_EnemyData_Created, including reading the enemyData key from
	/// this notification's userInfo.
	/// </summary>
	private void On_MissionManager_MissionMatchData_Created(Notification notification)
	{
		string type = rawCharacterData.activeSkillData.type;
		
		if (type == "missionBlock")
		{
			enableActiveSkill = false;
			EnemyData missionData = (EnemyData)notification.userInfo["enemyData"];

            if (missionData != null)
            {
	            for (int i = 0; i < missionData.missionBlockList.Count; i++)
	            {
	                string blockName = missionData.missionBlockList[i];
	                if (blockName.Contains("block") == true)
	                {
	                    enableActiveSkill = true;
	                    break;
	                }
	            }
            }
		}
		else if (type == "blockScore")
		{
			if (SceneSingleton<BlockManager>.Instance.GetRandomMissionOnlyColor() == -1)
			{
				enableActiveSkill = false;
			}
            else
            {
			    enableActiveSkill = true;
            }
		}
		else
		{
			enableActiveSkill = true;
		}

		if (enableActiveSkill == false)
		{
			spriteActiveSkillDisable.gameObject.SetActive(true);
			Collider c = spriteActiveSkill.GetComponent<Collider>();
			if (c != null)
			{
				c.enabled = false;
			}
		}
		else
		{
			spriteActiveSkillDisable.gameObject.SetActive(false);
			Collider c = spriteActiveSkill.GetComponent<Collider>();
			if (c != null)
			{
				c.enabled = true;
			}
		}
	}

    private void On_UIManager_SkillReadyEffect_Start(Notification notification)
    {
        isSkillReadyAnimationPlayed = true;
    }

    /// <summary>
    /// Runs the intro, about 4.1 s in total. The character is pushed 300 units below its slot, and
    /// after 1 s it is moved into UICharacterShowMissionPopup at double scale and eased up to the
    /// popup's center. It is then held, bounced and flown back to its slot in an arc. Without the
    /// popup or a character this does nothing and the character stays at its spawn position.
    /// </summary>
    private IEnumerator CharacterFrontShowAnimation()
    {
        GameObject popupParents = GameObject.Find("UICharacterShowMissionPopup");
        
        if (popupParents == null)
        {
            yield break;
        }
        
        if (character == null)
        {
            yield break;
        }
        
        // A TransformBehaviour is added if the prefab lacks one, since every move below goes
        // through its PlayAnimation.
        TransformBehaviour tb = character.gameObject.GetComponent<TransformBehaviour>();
        
        if (tb == null)
        {
            tb = character.gameObject.AddComponent<TransformBehaviour>();
        }
        
        tb.transform.localPosition = Vector3.down * 300;
        
        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(0.5f);

        tb.transform.parent = popupParents.transform;
        tb.transform.localScale = tb.transform.localScale * 2;
        
        // Toggling the parent off and on makes Unity call OnDisable and OnEnable on it and its
        // children after the reparent.
        popupParents.SetActive(false);
        popupParents.SetActive(true);
        tb.PlayAnimation(tb.moveLocalFunc, TransformData<Vector3>.Init(Vector3.down * 300, Vector3.zero, 0.5f, TransformMethod.EaseOut));
        
        yield return new WaitForSeconds(0.5f);
        
        yield return new WaitForSeconds(1.5f);
        
        tb.PlayAnimation(tb.moveLocalFunc, TransformData<Vector3>.Init(Vector3.zero, Vector3.down * 30, 0.3f, TransformMethod.Bounce));
        
        yield return new WaitForSeconds(0.3f);
        
        popupParents.transform.localScale = Vector3.one;
        
        // The flight back combines a 0.5 s world move to the slot with a 0.25 s relative rise of
        // 300 and a shrink from 2 to 1.5, so the character arcs upward during the first half.
        Vector3 originPosition = tb.transform.position;
        Vector3 targetPosition = objectCharacterAreaParent.transform.position;
        Vector3 centerPosition = tb.transform.position + (objectCharacterAreaParent.transform.position - tb.transform.position) / 2;
        Vector3 originScale = tb.transform.localScale;
        
        tb.PlayAnimation(tb.moveWorldFunc, TransformData<Vector3>.Init(originPosition, targetPosition, 0.5f));
        tb.PlayAnimation(tb.moveLocalRelativeFunc, TransformData<Vector3>.Init(Vector3.zero, Vector3.up * 300, 0.25f, TransformMethod.EaseOut));
        tb.PlayAnimation(tb.scaleFunc, TransformData<float>.Init(2.0f, 1.5f, 0.25f));
        
        yield return new WaitForSeconds(0.25f);
        
        // After reparenting, the offset and scale are divided by the new parent's local scale
        // because they now apply in its local space; with a parent scale of 0.5 the offset starts
        // at 600 up and the scale at 3.
        tb.transform.parent = objectCharacterAreaParent.transform;
        objectCharacterAreaParent.SetActive(false);
        objectCharacterAreaParent.SetActive(true);
        tb.PlayAnimation(tb.moveWorldFunc, TransformData<Vector3>.Init(centerPosition, targetPosition, 0.25f));
        tb.PlayAnimation(tb.moveLocalRelativeFunc, TransformData<Vector3>.Init(Vector3.up * 300 / objectCharacterAreaParent.transform.localScale.y, Vector3.zero, 0.25f, TransformMethod.EaseIn));
        tb.PlayAnimation(tb.scaleFunc, TransformData<float>.Init(1.5f / objectCharacterAreaParent.transform.localScale.x, 1.0f, 0.25f));
        
        yield return new WaitForSeconds(0.25f);
        
        tb.PlayAnimation(tb.moveLocalFunc, TransformData<Vector3>.Init(Vector3.zero, Vector3.down * 10, 0.3f, TransformMethod.Bounce));
        
        yield return new WaitForSeconds(0.3f);
    }
    
    /// <summary>
    /// Waits 0.5 s, slides the character 300 units down from its local origin over 0.5 s, then
    /// deactivates it; like the intro, it does nothing when the popup cannot be found.
    /// </summary>
    private IEnumerator CharacterHideAnimation()
    {
        GameObject popupParents = GameObject.Find("UICharacterShowMissionPopup");
        
        if (popupParents == null)
        {
            yield break;
        }
        
        if (character == null)
        {
            yield break;
        }
        
        TransformBehaviour tb = character.gameObject.GetComponent<TransformBehaviour>();
        
        if (tb == null)
        {
            tb = character.gameObject.AddComponent<TransformBehaviour>();
        }
        
        yield return new WaitForSeconds(0.5f);
        
        tb.PlayAnimation(tb.moveLocalFunc, TransformData<Vector3>.Init(Vector3.zero, Vector3.down * 300, 0.5f, TransformMethod.EaseIn));
        
        yield return new WaitForSeconds(0.5f);
        
        tb.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs for the actor's lifetime. It idles while the bar is below 1 and pulses the aura while
    /// the bar equals 1. Once the bar leaves 1 it waits 1 s, shrinks the aura from 1.2 to 0 over 1
    /// s and starts over. The aura starts at zero scale, so it stays invisible until the first full
    /// gauge.
    /// </summary>
    private IEnumerator CharacterAuraAnimation()
    {
        if (characterBackAuraSprite == null)
        {
            yield break;
        }
        
        characterBackAuraSprite.gameObject.SetActive(true);
        
        TransformBehaviour tb = characterBackAuraSprite.gameObject.AddComponent<TransformBehaviour>();
        
        float min = 1.2f;
        float max = 1.3f;
        float maxTime = 0.1f;
        tb.transform.localScale = Vector3.zero;

        while (true)
        {
            while (skillProgressBar.value < 1)
            {
                yield return null;
            }
            
            while (skillProgressBar.value == 1)
            {
                float value = skillProgressBar.value;
                // At value 1 each half-pulse lasts 0.1 - 0.08 = 0.02 s, and the scale swings
                // between min*value and max*value, that is 1.2 and 1.3.
                float time = maxTime - (value * 0.08f);
                tb.PlayAnimation(tb.scaleFunc, TransformData<float>.Init(min * value, max * value, time));

                yield return new WaitForSeconds(time);

                tb.PlayAnimation(tb.scaleFunc, TransformData<float>.Init(max * value, min * value, time));

                yield return new WaitForSeconds(time);

                yield return null;
            }

            yield return new WaitForSeconds(1);
            tb.PlayAnimation(tb.scaleFunc, TransformData<float>.Init(min, 0, 1));

            yield return new WaitForSeconds(1);
            tb.transform.localScale = Vector3.zero;
        }
    }


    /// <summary>
    /// Rotates the touch indicator from -105 to -5 over 0.5 s when enabled and back when disabled;
    /// the tween runs inside TransformBehaviour, so this coroutine ends at once.
    /// </summary>
    private IEnumerator SkillTouchAnimationCoroutine(object obj)
    {
        bool enable = (bool)obj;
        float time = 0.5f;
        
        if (enable == true)
        {
            TransformBehaviour tbProgress = skillTouchObject.GetComponent<TransformBehaviour>();
            tbProgress.PlayAnimation(tbProgress.localRotateFunc, TransformData<float>.Init(-105, -5, time));
        }
        else
        {
            TransformBehaviour tbProgress = skillTouchObject.GetComponent<TransformBehaviour>();
            tbProgress.PlayAnimation(tbProgress.localRotateFunc, TransformData<float>.Init(-5, -105, time));
        }
        
        yield break;
    }
}
