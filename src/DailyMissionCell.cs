/*
 * Drives one row of the daily mission list. Set pulls the mission's progress from
 * DailyMissionManager and whether its character is owned from CharacterManager. It then shows one
 * of four states: character missing, in progress, ready to collect, or collected. Pressing collect
 * hands the claim to DailyMissionManager and locks the button. The reward itself, and the refresh
 * through Reset, come later from the popup that listens for the manager's completion message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DailyMissionCell : MonoBehaviour
{
    public RawDailyMissionData data;
    public DailyMissionStatusData statusData;
    public float progressValue = 0.0f;

    public UILabel descriptionLabel;
    public UISprite missionTargetSprite;
    public UIProgressBar progress;
    public UISprite missionCharacterSprite;
    public UILabel progressLabel;

    public GameObject rewardContainer;
    public UISprite rewardSprite;
    public UILabel rewardLabel;

    public GameObject acceptContainer;
    public UISprite rewardSprite2;
    public UILabel rewardLabel2;

    public GameObject stamp;

    public GameObject hasCharcter;
    public GameObject needCharacter;


    public UIButton collectButton;
    public UISprite collectButtonSprite;
    /// <summary>
    /// Cached in Awake from collectButton so Set and the click handler can toggle the sprite and
    /// input. Set relies on Awake having run first.
    /// </summary>
    public Collider collectButtonCollider;

    public bool hasCharacter = false;
    public bool isComplete = false;
    public bool isReceiveReward = false;
    /// <summary>
    /// Guards against double claims; only ButtonBlockCoroutine clears it.
    /// </summary>
    public bool isButtonClicked = false;

    void Awake()
    {
        collectButtonSprite = collectButton.GetComponent<UISprite>();
        collectButtonCollider = collectButton.GetComponent<Collider>();
    }

    public void Set(RawDailyMissionData data)
    {
        this.data = data;
        // statusData and hasCharacter are assigned before the character check, so they change even
        // when Set returns early.
        statusData = DailyMissionManager.Instance.GetDailyMissionStatusData(data.index);
        hasCharacter = CharacterManager.Instance.IsCollectedCharacter(data.characterIndex);
        RawCharacterData rawCharacterData = CharacterManager.Instance.GetRawCharacterData(data.characterIndex);
        if (rawCharacterData == null)
        {
            Debug.LogWarning("rawCharacterData == null   data.index : " + data.characterIndex);
            // When the character record is missing, the labels, sprites and buttons keep whatever
            // they showed before.
            return;
        }
        // Fraction of the objective reached. For example, 3 of 5 gives 0.6 and the label "3/5"; 5
        // of 5 gives 1.0 and the localized "complete" text.
        progressValue = (float)statusData.value / (float)data.objValue;

        descriptionLabel.text = Localization.Get(data.description);
        missionTargetSprite.spriteName = data.targetSprite;

        missionCharacterSprite.spriteName = rawCharacterData.full_image;
        Vector3 characterScale = missionCharacterSprite.transform.localScale;
        // The scale read before MakePixelPerfect is written back after it, so the sprite ends with
        // native dimensions at its original scale.
        missionCharacterSprite.MakePixelPerfect();
        missionCharacterSprite.transform.localScale = characterScale;
        progress.value = progressValue;

        if (progressValue < 1.0f)
            progressLabel.text = String.Format("{0}/{1}", statusData.value, data.objValue);
        else
            progressLabel.text = Localization.Get("complete");

        rewardSprite.spriteName = data.rewardSprite;
        rewardLabel.text = Localization.Get(data.rewardName);

        rewardSprite2.spriteName = data.rewardSprite;
        rewardLabel2.text = Localization.Get(data.rewardName);

        if (progressValue >= 1.0f)
            isComplete = true;
        else
            isComplete = false;

        // A mission counts as collected when its index is in the manager's rewardList; a null list
        // means nothing is collected.
        List<int> rewardList = DailyMissionManager.Instance.rewardList;


        if (rewardList != null)
        {
            if (rewardList.Contains(data.index))
                isReceiveReward = true;
            else
                isReceiveReward = false;
        }
        else
        {
            isReceiveReward = false;
        }

        if (hasCharacter == true)
        {

            missionCharacterSprite.color = Color.white;

            hasCharcter.SetActive(true);
            needCharacter.SetActive(false);


            // In progress: the reward preview shows with a gray button whose collider is off, so
            // it cannot be pressed.
            if (isReceiveReward == false && isComplete == false)
            {
                rewardContainer.SetActive(true);
                acceptContainer.SetActive(false);
                collectButton.gameObject.SetActive(true);

                collectButtonSprite.spriteName = "btn_gray";
                collectButtonCollider.enabled = false;
                stamp.SetActive(false);
            }
            else if (isReceiveReward == false && isComplete == true)
            {
                rewardContainer.SetActive(false);
                acceptContainer.SetActive(true);

                collectButton.gameObject.SetActive(true);
                collectButtonSprite.spriteName = "btn_blue";
                collectButtonCollider.enabled = true;
                stamp.SetActive(false);
            }
            else
            {
                rewardContainer.SetActive(false);
                acceptContainer.SetActive(false);

                collectButton.gameObject.SetActive(false);
                stamp.SetActive(true);
            }
        }
        else
        {
            // Without the character the mission cannot be claimed. The portrait is grayed and no
            // button or stamp is shown.
            missionCharacterSprite.color = Color.grey;

            hasCharcter.SetActive(false);
            needCharacter.SetActive(true);

            rewardContainer.SetActive(false);

            collectButton.gameObject.SetActive(false);
            stamp.SetActive(false);
        }
    }

    /// <summary>
    /// Reruns Set with the stored data to pick up new status, e.g. after a reward completes. Does
    /// nothing before the first Set.
    /// </summary>
    public void Reset()
    {
        if (data != null) Set(data);
    }

    /// <summary>
    /// LoadingPanel is shown here and hidden by the popup when DailyMissionManager_Reward_Complete
    /// arrives.
    /// </summary>
    public void OnRewardButtonClicked()
    {
        if (isButtonClicked == false)
        {
            LoadingPanel.Show();
            isButtonClicked = true;
            collectButtonCollider.enabled = false;

            // Canvas builds claim through the server; other builds claim through local storage.
            if (Utility.IS_CANVAS_VERSION)
            {
                DailyMissionManager.Instance.CollectDailyMissionToParse(data.index);
            }
            else
            {
                DailyMissionManager.Instance.CollectDailyMissionToLocalStorage(data.index);
            }

            int curChapterNum = UserDataManager.Instance.CurrentChapterNumber;

            if (data.RewardType == EDailyMissionRewardType.Coin)
            {
            }
            else if (data.RewardType == EDailyMissionRewardType.Gem)
            {
            }


            // The button is unlocked again after 10 seconds even if no completion message arrives.
            StartCoroutine(ButtonBlockCoroutine());
        }
    }

    IEnumerator ButtonBlockCoroutine()
    {
        yield return new WaitForSeconds(10.0f);
        collectButtonCollider.enabled = true;
        isButtonClicked = false;
    }

}
