/*
 * Runs the boss: Set loads its data and prefab and builds lookups from missions to the blocks they
 * collect. The turn countdown depends on call order: entering the Input state sets newTurn, and
 * the next read of AttackReady consumes it, counts down and may report an attack. Attack picks
 * random equip and destroy blocks and posts them as notifications. Collect-effect arrivals lower
 * HP, play damage or defeat animations and send Enemy_Damaged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityRandom = UnityEngine.Random;

public class Enemy : SceneSingleton <Enemy>
{
    EnemyData enemyData;
    public GameObject bossParent;
    public GameObject enemySkillStartPosition;
    public Animator animator;
    public UIProgressBar progressBar;
    public UISprite sprite;
    public UILabel labelHP;
    public string animationState = "Idle";
    /// <summary>
    /// Maps each mission key to the blocks it collects. Filled by Set, which throws if the same
    /// mission key is added twice.
    /// </summary>
    public Dictionary<string, List<BlockData>> blockDataDict = new Dictionary<string, List<BlockData>>();
	/// <summary>
	/// Maps a block key to every mission key that collects it, with no duplicates. For example,
	/// missions M1 (A, B) and M2 (B) give A:[M1] and B:[M1, M2].
	/// </summary>
	public Dictionary<string, List<string>> blockKeyDict = new Dictionary<string, List<string>>();

    int currentHP = 0;
    /// <summary>
    /// Starts at 0, so with no earlier assignment the first consumed turn clamps -1 back to 0 and
    /// reports an attack.
    /// </summary>
    int currentTurn = 0;
    public bool newTurn = false;
    public bool defeat = false;

    public GameObject EnemySkillStartPosition
    {
        get{
			if(enemySkillStartPosition == null){
				// Looked up by object name on first use when not assigned, then cached.
				enemySkillStartPosition = GameObject.Find("EnemySkillStartPosition");
			}
			return enemySkillStartPosition;
        }
    }

    public int MaxHP
    {
        get
        {
            if(enemyData != null)
            {
                return enemyData.maxHP;
            }
            return -1;
        }
    }

    public int CurrentHP
    {
        get
        {
            return currentHP;
        }
        set
        {
            // Updates the bar and label with each assignment. With MaxHP 200, setting 150 gives a
            // bar value of 0.75 and the label "150". Setting -20 shows "0" on the label while the
            // bar receives -0.1.
            currentHP = value;
            progressBar.value = ((float)currentHP / (float)MaxHP);
            labelHP.text = (currentHP > 0) ? currentHP.ToString() : "0";
        }
    }

    public int MaxTurn
    {
        get
        {
            if(enemyData != null)
            {
                return enemyData.maxTurn;
            }
            return -1;
        }
    }

    public int CurrentTurn
    {
        get
        {
            return currentTurn;
        }
        set
        {
            currentTurn = value;
        }
    }

    /// <summary>
    /// Reading this getter changes state: it consumes newTurn, so only the first read per turn can
    /// return true. With MaxTurn 3, turns go 2, 1 (ready animation), 0 (skill, returns true, reset
    /// to 3). After defeat the count still runs but nothing is reported.
    /// </summary>
    public bool AttackReady
    {
        get
        {
            if(enemyData != null)
            {
                if (newTurn)
                {
                    newTurn = false;
                    CurrentTurn--;
                    CurrentTurn = Mathf.Max(0, currentTurn);
                    if (!defeat)
                    {
                        if (CurrentTurn == 0)
                        {
							animator.Play("skill");
                            animator.SetBool("isReady", false);
                            CurrentTurn = MaxTurn;
                            return true;
                        }
                        else if (CurrentTurn == 1)
                        {
                            animator.SetBool("isReady", true);
							animator.Play("ready");
                        }
                    }
                }
            }
            return false;
        }
    }

    void Awake()
    {
        // Observers are added here and removed in OnDisable.
        var nc = SceneSingleton<NotificationCenter>.Instance;
        nc.AddObserver(On_UIBlockCollectEffect_Move_End, Message.UIBlockCollectEffect_Move_End);
        nc.AddObserver(On_GameManager_State_Changed, Message.GameManager_State_Changed);
    }

    void OnDisable()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_UIBlockCollectEffect_Move_End);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_GameManager_State_Changed);
        }
    }

    /// <summary>
    /// Assigning CurrentHP from MaxHP fills the bar to 1 before any damage.
    /// </summary>
    public void Set(EnemyData enemyData)
    {
        this.enemyData = enemyData;
        CurrentHP = MaxHP;

        GameObject prefabGameObject = null;
        if (!string.IsNullOrEmpty(enemyData.prefabName))
        {
            prefabGameObject = (GameObject)Resources.Load("Prefab/Character/" + enemyData.prefabName);
        }
        // Falls back to the Boss_0 prefab when the name is empty or nothing loads under that path.
        if(prefabGameObject == null)
        {
            prefabGameObject = (GameObject)Resources.Load("Prefab/Character/Boss_0");
        }
        Animator anim = GameObjectPool.Instantiate<Animator>(prefabGameObject);
		anim.transform.parent = bossParent.transform;
		anim.transform.localPosition = Vector3.zero;
		anim.transform.localScale = Vector3.one;
		animator = anim;

        // Missions with no source data are skipped and appear in neither lookup.
        for (int i = 0; i < enemyData.missionBlockList.Count; i++)
        {
            string key = enemyData.missionBlockList[i];
            var source = MissionData.GetMissionSourceData(key);
            if (source != null)
            {
                blockDataDict.Add(key, source.collectBlockList);
                for(int j = 0; j < source.collectBlockList.Count; j++)
                {
                    var data = source.collectBlockList[j];
                    string blockKey = MissionData.GetBlockKey(data);
                    if (!blockKeyDict.ContainsKey(blockKey))
                    {
                        var list = new List<string>();
                        list.Add(key);
                        blockKeyDict.Add(blockKey, list);
                    }
                    else
                    {
                        var list = blockKeyDict[blockKey];
                        if (!list.Contains(key))
                        {
                            list.Add(key);
                        }
                    }
                }
            }
        }
    }

    public void Attack()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.BossAttack);

        // Equip and destroy actions are independent, so one attack can post both. Random.Range
        // with ints excludes its upper bound, so each index stays within the list. A missing block
        // is logged but still posted with null data.
        if (enemyData.equipBlock != null && enemyData.equipBlock.Count > 0)
        {
            int index = Random.Range(0, enemyData.equipBlock.Count);
            string key = enemyData.equipBlock[index];
            RawBlockData data = BlockSet.Get(key);
            if(data == null)
            {
                Debug.LogError("BlockSet null!!! -> " + key);
            }
			var info = new Dictionary<string, object>();
            info.Add("rawBlockData", data);
            info.Add("enemy", this);
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Enemy_Attack, info);
        }
        if(enemyData.destroyBlock != null && enemyData.destroyBlock.Count > 0)
        {
            int index = Random.Range(0, enemyData.destroyBlock.Count);
            string key = enemyData.destroyBlock[index];
            RawBlockData data = BlockSet.Get(key);
            if(data == null)
            {
                Debug.LogError("BlockSet null!!! -> " + key);
            }
            var info = new Dictionary<string, object>();
			info.Add("rawBlockData", data);
            info.Add("destroyCount", enemyData.destroyCount);
            info.Add("enemy", this);
            // The destroy message carries the configured destroyCount and is posted with an extra
            // 0.5f argument.
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Enemy_Destroy_Block, info, 0.5f);
        }
    }

    public bool HasMissionBlock(Block block)
	{
		// Uses the same key derivation as Set, so a block matches when any loaded mission collects
		// its kind.
		string key = MissionData.GetBlockKey(block);
		if (blockKeyDict.ContainsKey(key))
		{
			return true;
		}
		return false;
	}

	public List<string> GetUidList(Block block)
	{
		string key = MissionData.GetBlockKey(block);
		if (blockKeyDict.ContainsKey(key))
		{
			// Returns the stored list itself, not a copy, or null when no mission collects the
			// block.
			return blockKeyDict[key];
		}
		return null;
	}

    void On_UIBlockCollectEffect_Move_End(Notification notification)
    {
        GameObject target = (GameObject)notification.userInfo["target"];
        string uid = (string)notification.userInfo["uid"];
        int color = (int)notification.userInfo["color"];
        int score = (int)notification.userInfo["score"];

            // Each arriving collect effect subtracts its score from HP and feeds the remaining
            // fraction to the animator's hpValue.
            CurrentHP -= score;
            float testValue = (float)CurrentHP / (float)MaxHP;
            animator.SetFloat("hpValue", testValue);

			if (CurrentHP > 0)
			{
                animator.Play("damage");
			}
			else
			{
                var animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
                // The defeat flag makes the defeat animation and sound play once, however many
                // later hits arrive.
                if (!defeat)
                {
                    defeat = true;
					animator.Play("defeat");
					GameSceneSound.Instance.PlaySound(EGameSceneSound.BossDefeat);
				}
			}
        // Enemy_Damaged is sent on every arrival, including those after defeat.
        var info = new Dictionary<string, object>();
        info.Add("enemy", this);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Enemy_Damaged, info);
	}

    void On_GameManager_State_Changed(Notification notification)
	{
		GameManager.GameState state = (GameManager.GameState)notification.userInfo["current"];
		if(state == GameManager.GameState.Input)
		{
            // Marks a new turn for AttackReady to consume on its next read.
            newTurn = true;
		}
    }
}
