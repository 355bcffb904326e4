/*
 * Start popup for a single star stage. SetData stores the stage data, index and map, shows the
 * token reward, and derives the earned tickets from the stage index. It uses that count to choose
 * ticket or coin play and to highlight the buffs it unlocks. Starting stores the index and data on
 * UserDataManager, then spends a ticket if one remains or charges 100 coins, and moves to the game
 * scene.
 */
using Facebook.MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class StarStageStartPopup : GameStartPopup
{
  public RawStarStageData rawStarStageData;
  public int stageDataIndex;
  public RawMapData rawMapData;
  public int ticketAvailableCount;
  public int ticketUsedCount;
  public UILabel rewardTokenLabel;
  public List<UISprite> stageBuffBgList;
  public List<UILabel> stageBuffLabelList;
  public List<UILabel> stageBuffNameLabelList;
  public GameObject ticketPlayObject;
  public GameObject coinPlayObject;
  public bool isCurrentTickeUsed = true;

  protected override void InitPopup()
  {
    // Moves the popup to its parent's origin before running the base overload.
    this.gameObject.transform.localPosition = Vector3.zero;
    this.InitPopup(true);
  }

  public void SetData(RawStarStageData rawStarStageData, int stageIndex, RawMapData rawMapData)
  {
    this.rawStarStageData = rawStarStageData;
    this.stageDataIndex = stageIndex;
    this.rawMapData = rawMapData;
    this.rewardTokenLabel.text = string.Format("{0}", (object) rawStarStageData.rewardValue);
    this.UpdateCharacterImage();
    // The stage index is zero-based, so stage 1 means two earned tickets.
    this.ticketAvailableCount = stageIndex + 1;
    this.ticketUsedCount = UserDataManager.Instance.currentChapterStarTicketUsedCount;
    // Cleared only when earned tickets exceed used ones. Example: index 1 (2 earned) with 1 used
    // shows ticket play.
    if (this.ticketAvailableCount > this.ticketUsedCount)
      this.isCurrentTickeUsed = false;
    this.ticketPlayObject.SetActive(!this.isCurrentTickeUsed);
    this.coinPlayObject.SetActive(this.isCurrentTickeUsed);
    // Runs over the count of stageBuffBgList, so both label lists and ExtraMoves need at least
    // that many entries.
    for (int index = 0; index < this.stageBuffBgList.Count; ++index)
    {
      this.stageBuffLabelList[index].text = string.Format("+{0}", (object) rawStarStageData.ExtraMoves[index]);
      // Buffs up to the current stage get the active sprite, an orange outline and full alpha;
      // later buffs get a grey outline at 0.6 alpha.
      if (index < this.ticketAvailableCount)
      {
        this.stageBuffBgList[index].spriteName = "ui_starstage_buff_0";
        this.stageBuffLabelList[index].color = Color.white;
        this.stageBuffLabelList[index].effectColor = new Color(0.93333334f, 0.592156839f, 0.0f);
        this.stageBuffLabelList[index].alpha = 1f;
        this.stageBuffNameLabelList[index].color = Color.white;
        this.stageBuffNameLabelList[index].effectColor = new Color(0.93333334f, 0.592156839f, 0.0f);
        this.stageBuffNameLabelList[index].alpha = 1f;
      }
      else
      {
        this.stageBuffBgList[index].spriteName = "ui_starstage_buff_1";
        this.stageBuffLabelList[index].color = Color.white;
        this.stageBuffLabelList[index].effectColor = new Color(0.584313750f, 0.560784340f, 0.490196079f);
        this.stageBuffLabelList[index].alpha = 0.6f;
        this.stageBuffNameLabelList[index].color = Color.white;
        this.stageBuffNameLabelList[index].effectColor = new Color(0.584313750f, 0.560784340f, 0.490196079f);
        this.stageBuffNameLabelList[index].alpha = 0.6f;
      }
    }
  }

  protected void startGameForStarStage()
  {
    MapSceneManager instance = SceneSingleton<MapSceneManager>.Instance;
    int num = 0;
    if (this.isCurrentTickeUsed)
      num = 100;
    // The balance must strictly exceed the cost, or the out-of-coin notification is posted
    // instead.
    if (UserDataManager.Instance.Coin - num > 0)
    {
      int chapterNumber = UserDataManager.Instance.CurrentChapterNumber - 1;
      // In the canvas build this method only shows the loading panel; nothing is spent and the
      // scene does not change here.
      if (Utility.IS_CANVAS_VERSION)
      {
        LoadingPanel.Show();
        LoadingPanel.Status(Localization.Get("loading"));
      }
      else
      {
        if (num == 0)
          UserDataManager.Instance.UseChapterTicketUsedCount(chapterNumber);
        else
          UserDataManager.Instance.AddMoney(ECurrencyType.Coin, -num);
        this.move2GameScene();
      }
    }
    else
      SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Coin, (object) null);
  }

  public void OnCloseButtonClicked()
  {
    this.MoveOut(true);
  }

  public void OnStartButtonClicked()
  {
    // Stored on UserDataManager so the stage index and data are still available after the scene
    // change.
    UserDataManager.Instance.starStageIndex = this.stageDataIndex;
    UserDataManager.Instance.rawStarStageData = this.rawStarStageData;
    this.startGameForStarStage();
  }
}
