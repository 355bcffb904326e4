/*
 * Shows the end-of-play result for a star stage. SetPopup switches the view mode, credits the
 * tokens collected in play plus, on success, the stage reward. On mobile it then pushes gem, coin
 * and token totals to the network when a Facebook login exists, while the canvas build calls
 * parseAfterPlayForStarStage instead. On failure it lists the mission goals by mission type and
 * the tokens collected; on success it rolls the counters up.
 */
using Facebook.MiniJSON;
using UnityEngine;

public class StarStageResultPopup : ResultPopup
{
  public UILabel failCollectedTokenLabel;

  protected override void InitPopup()
  {
    // Centres the popup object before the base setup runs.
    this.popupObject.transform.localPosition = Vector3.zero;
    base.InitPopup();
  }

  public override void SetPopup(bool _isSucceeded)
  {
    this.isSucceeded = _isSucceeded;
    this.SetViewMode(this.isSucceeded);
    if (Utility.IS_CANVAS_VERSION)
    {
      this.parseAfterPlayForStarStage();
    }
    else
    {
      // Tokens from play are credited even on failure; the stage reward is added only on success.
      int num = SceneSingleton<MissionManager>.Instance.collectedToken;
      if (_isSucceeded)
        num += UserDataManager.Instance.rawStarStageData.rewardValue;
      UserDataManager.Instance.AddMoney(ECurrencyType.Token, num);
      if (FacebookManager.Instance.IsLogin())
      {
        string fbId = FacebookManager.Instance.fb_id;
        int gem = UserDataManager.Instance.Gem;
        int coin = UserDataManager.Instance.Coin;
        int token = UserDataManager.Instance.Token;
        OnNetworkResult callback = (OnNetworkResult) (t =>
        {
          NetworkHandlerCallback.onUpdatePropertyForMobile(t);
        });
        SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(fbId, gem, coin, token, callback);
      }
    }
    if (!_isSucceeded)
    {
      // The missionType string chooses the goal list: "boss" uses enemy data, "match" uses match
      // data, and any other value uses object data.
      if (SceneSingleton<GameManager>.Instance.rawMapData.missionType == "boss")
        this.SetEnemyData(SceneSingleton<GameManager>.Instance.rawMapData.enemyData);
      else if (SceneSingleton<GameManager>.Instance.rawMapData.missionType == "match")
        this.SetMissionMatchData(SceneSingleton<GameManager>.Instance.rawMapData.missionMatchDataList);
      else
        this.SetMissionData(SceneSingleton<GameManager>.Instance.rawMapData.missionObjectDataList);
      int collectedToken = SceneSingleton<MissionManager>.Instance.collectedToken;
      this.failCollectedTokenLabel.text = string.Format("x{0}", (object) collectedToken);
    }
    else
    {
      this.moneyLabel.alpha = 1f;
      this.StartRewardAnimation();
    }
  }

  protected void StartRewardAnimation()
  {
    int collectedToken = SceneSingleton<MissionManager>.Instance.collectedToken;
    // Both counters roll to their values over one second; the character bonus is hidden for star
    // stages.
    this.successScoreLabel.GetComponent<UIRollingNumberLabel>().SetNumberWithTime(collectedToken, 1f);
    int rewardValue = UserDataManager.Instance.rawStarStageData.rewardValue;
    this.moneyLabel.GetComponent<UIRollingNumberLabel>().SetNumberWithTime(rewardValue, 1f);
    this.characterBonusObject.SetActive(false);
  }

  public void OnCloseButtonClicked()
  {
    this.closeButtonTouched();
  }

  public void OnRetryButtonClicked()
  {
    // As the exit popup's retry (OutGamePopup.retryGame): the play ends, then the start popup opens.
    GameStatusManager.Instance.ExitGame();
    this.retryWhenSuccessButtonTouched();
  }
}
