/*
 * Shows one achievement category as a UI cell. It picks the current tier from the category's tier
 * list by how many rewards the user has collected, then fills in labels, icons and a progress
 * gauge, and shows one of four state objects: status, reward button, reward or completed. The
 * list-based SetData chooses the tier and the cleared and accepted flags, and hands them to the
 * per-tier SetData, which calls SetStep to light the step sprites. When the reward button is
 * pressed, the reward is accepted either through a server request or locally. SetNextAchievement
 * then either shows the completed state or runs the list-based SetData again with the stored list
 * and user data.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementItemCell : MonoBehaviour
{
    /// <summary>
    /// Tiers in order; the user's rewardCount is used as an index into this list, so the list must
    /// be ordered by step.
    /// </summary>
    public List<RawAchievementData> rawAchievementDataList = null;
    public RawAchievementData rawAchievementData = null;
    public UserAchievementData userAchievementData = null;

    /// <summary>
    /// One sprite per step. SetNextAchievement treats the length of this array as the number of the
    /// final step.
    /// </summary>
    public UISprite[] spStep;
    public UILabel labelName;
    public UILabel labelDescription;
    public UISprite spriteRewardIcon;
    public UISprite spriteGoalRewardIcon;
    public UILabel labelGoalReward;
    public UILabel labelGoalStatus;
    public UISprite spriteGauge;

    public GameObject objectReward;
    public GameObject objectStatus;
    public GameObject objectRewardButton;
    public GameObject objectCompleted;

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetData(List<RawAchievementData> rawAchievementDataList, UserAchievementData userAchievementData)
    {
        this.rawAchievementDataList = rawAchievementDataList;
        this.userAchievementData = userAchievementData;

        // Tier selection example: with 3 tiers and rewardCount 1, tier index 1 is shown, and it
        // counts as cleared once value reaches that tier's Value. With rewardCount 3 or more, the
        // else branch runs.
        int rewardCount = userAchievementData.rewardCount;        
        bool isCleardAchievement = false;
        bool isAcceptedReward = false;
        rawAchievementData = null;        

        if (rewardCount < rawAchievementDataList.Count)
        {            
            rawAchievementData = rawAchievementDataList[rewardCount];
            if (userAchievementData.value >= rawAchievementData.Value)
            {
                isCleardAchievement = true;
            }
        }
        else
        {            
            // Once every tier's reward has been collected, the last tier stays on screen with both
            // flags set, so the per-tier SetData shows the completed state.
            rawAchievementData = rawAchievementDataList[rawAchievementDataList.Count - 1];
            isAcceptedReward = true;
            isCleardAchievement = true;
        }

        SetData(rawAchievementData, userAchievementData.value, isCleardAchievement, isAcceptedReward);

    }

    public void SetData(RawAchievementData achievement, int currentValue, bool isCleardAchievement, bool isAcceptedReward)
    {
        rawAchievementData = achievement;

        // isAcceptedReward doubles as SetStep's isCleared, so the current step's sprite lights
        // only after its reward is taken.
        SetStep(achievement.Step, isAcceptedReward);

        string name = Localization.Get(achievement.Name);
        // Localized texts use "##" as a placeholder: the step number in the name and the goal
        // value in the description.
        name = name.Replace("##", achievement.Step.ToString());
        labelName.text = name;

        string description = Localization.Get(achievement.Description);
        description = description.Replace("##", achievement.Value.ToString());

        labelDescription.text = description;
        spriteRewardIcon.spriteName = achievement.Icon1;
        spriteGoalRewardIcon.spriteName = achievement.Icon2;

        labelGoalReward.text = achievement.RewardValue.ToString();

        // Resizes the goal icon to the sprite's aspect ratio at the icon's current width. For
        // example, a 40x60 sprite on an 80-wide icon gives a height of 120.
        UISpriteData spData = spriteGoalRewardIcon.atlas.GetSprite(achievement.Icon2);
        float heightRate = (float)spData.height / (float)spData.width;
        spriteGoalRewardIcon.height = (int)(spriteGoalRewardIcon.width * heightRate);

        // Character rewards show no amount, so the label set just above is cleared.
        if (achievement.RewardType == EAchievementRewardType.Character)
        {
            labelGoalReward.text = string.Empty;
        }

        labelGoalStatus.text = currentValue.ToString() + "/" + achievement.Value.ToString();

        // The gauge fill is the progress ratio. For example, 30 of 60 gives 0.5.
        float gaugeValue = (float)currentValue / (float)achievement.Value;
        spriteGauge.fillAmount = gaugeValue;

        // There are three display states: collected (only completed shown), cleared but not
        // collected (reward plus button), and in progress (reward plus status).
        if (isCleardAchievement)
        {
            if (isAcceptedReward)
            {
                objectStatus.SetActive(false);
                objectRewardButton.SetActive(false);
                objectReward.SetActive(false);
                objectCompleted.SetActive(true);
            }
            else
            {
                objectReward.SetActive(true);
                objectStatus.SetActive(false);
                objectRewardButton.SetActive(true);
                objectCompleted.SetActive(false);
            }
        }
        else
        {
            objectReward.SetActive(true);
            objectStatus.SetActive(true);
            objectRewardButton.SetActive(false);
            objectCompleted.SetActive(false);
        }
    }

    /// <summary>
    /// Sprites below step-1 are always on, the sprite at step-1 is on only when isCleared, and the
    /// rest are off. For example, step 3 and not cleared lights indices 0 and 1.
    /// </summary>
    private void SetStep(int step, bool isCleared)
    {
        for (int i = 0; i < spStep.GetLength(0); ++i)
        {
            if (i < step)
            {
                if (i == step - 1)
                {
                    if (isCleared)
                    {
                        spStep[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        spStep[i].gameObject.SetActive(false);                        
                    }
                }
                else
                {
                    spStep[i].gameObject.SetActive(true);
                }
            }
            else
            {
                spStep[i].gameObject.SetActive(false);                
            }
        }
    }

    public void onRewardButtonClicked()
    {
        if (Utility.IS_CANVAS_VERSION)
        {
            LoadingPanel.Show();
            LoadingPanel.Status(Localization.Get("loading"));
            // The server is sent the category and the current rewardCount. The cell only advances
            // if the callback reports success; this branch does not change rewardCount itself.
            SceneSingleton<NetworkHandler>.Instance.collectAchievement(rawAchievementData.Category, userAchievementData.rewardCount, (NetworkResult t) =>
            {
                LoadingPanel.Hide();
                if (NetworkHandlerCallback.onCollectAchievement(t))
                {
                    SetStep(rawAchievementData.Step, true);
                    Singleton<AchievementExManager>.Instance.AcceptReward(rawAchievementData.Index, objectRewardButton.transform.position);
                    SetNextAchievement();
                }
            });
        }
        else
        {
            SetStep(rawAchievementData.Step, true);

            // Incremented before SetNextAchievement, so that running SetData again picks the next
            // tier from the list.
            userAchievementData.rewardCount++;
            Singleton<AchievementExManager>.Instance.AcceptReward(rawAchievementData.Index, objectRewardButton.transform.position);

            SetNextAchievement();
        }
    }

    private void SetNextAchievement()
    {
        // The final step is reached when the step number equals the number of step sprites. In
        // that case the cell switches straight to the completed state.
        if (rawAchievementData.Step == spStep.GetLength(0))       
        {
            objectStatus.SetActive(false);
            objectRewardButton.SetActive(false);
            objectReward.SetActive(false);
            objectCompleted.SetActive(true);
        }
        else
        {
            SetData(rawAchievementDataList, userAchievementData);
        }
    }
}
