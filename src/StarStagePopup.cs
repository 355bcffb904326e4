/*
 * Shows a chapter's star-stage panel. On enable it reads the current chapter, its star-stage data,
 * its map list and its star counts, then InitData turns the star count into a progress value from
 * 0 to 3 across three milestone segments. That value sets the milestone pins, whether the start
 * button is usable, how many ticket icons show and whether play costs a ticket or coins, and a
 * coroutine animates the bar toward it. Pressing start stores the stage index and data on
 * UserDataManager, then spends a ticket or charges coins before loading the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarStagePopup : PopupNormalBig
{
  public RawStarStageData rawStarStageData;
  public int currentChapterStarCount = 0;
  public int maxChapterStarCount = 0;
  /// <summary>
  /// Ranges from 0 to 3: one whole unit for each milestone reached, plus the fraction of the next
  /// segment. Its integer part is the number of unlocked stages and earned tickets.
  /// </summary>
  public float starProgressValue = 0.0f;
  public UISprite starProgressSprite;
  public GameObject[] progressMilestones;
  public UILabel[] progressMilestoneRewards;
  public UILabel[] progressMilestoneRequires;
  public UISprite[] progressMilestoneBg;
  public UISprite[] progressTickets;
  public UISprite startButtonSprite;
  public UIButton startButton;
  public int currentChapter;
  public int ticketUsedCount;
  public int ticketAvailableCount;
  /// <summary>
  /// Starts true and is cleared in InitData only when earned tickets exceed used ones; nothing in
  /// this class sets it back to true.
  /// </summary>
  public bool isCurrentTickeUsed = true;
  public List<MapData> mapDataList;
  public RawMapData[] rawMapDatas;
  public UILabel titleLabel;
  public UILabel currentStarLabel;
  public GameObject ticketPlayObject;
  public GameObject coinPlayObject;
  public UILabel stageDescLabel;
  public UILabel unlockDescLabel;

  private void Awake()
  {
    base.Awake();
    NotificationCenter instance = SceneSingleton<NotificationCenter>.Instance;
  }

  private void OnEnable()
  {
    this.currentChapter = UserDataManager.Instance.CurrentChapterNumber;
    this.rawStarStageData = Singleton<GameDataManager>.Instance.GetRawStarStageData(this.currentChapter);
    this.mapDataList = Singleton<GameDataManager>.Instance.GetMapDataListByChapter(this.currentChapter);
    // Both counts are written through ref and must be filled before InitData reads them.
    Singleton<GameDataManager>.Instance.GetChapterStarCount(this.currentChapter, ref this.currentChapterStarCount, ref this.maxChapterStarCount);
    this.InitData();
  }

  public void InitData()
  {
    string[] mapDataNames = this.rawStarStageData.MapDataNames;
    // Three maps are loaded, one for each milestone segment.
    this.rawMapDatas = new RawMapData[3]
    {
      SceneSingleton<DataLoader>.Instance.LoadRawMapData(this.rawStarStageData.map1),
      SceneSingleton<DataLoader>.Instance.LoadRawMapData(this.rawStarStageData.map2),
      SceneSingleton<DataLoader>.Instance.LoadRawMapData(this.rawStarStageData.map3)
    };
    int[] requireValues = this.rawStarStageData.RequireValues;
    // Turns the cumulative requirements into segment widths. Example: requirements 10, 25 and 45
    // give widths 10, 15 and 20.
    float[] numArray1 = new float[3]{ (float) (int) requireValues[0], (float) (requireValues[1] - requireValues[0]), (float) (requireValues[2] - requireValues[1]) };
    float[] numArray2 = new float[3];
    float num = (float) this.currentChapterStarCount;
    this.starProgressValue = 0.0f;
    // Consumes stars segment by segment. With 30 stars and widths 10, 15 and 20, the first two
    // segments fill (30 - 10 - 15 = 5 left) and the third adds 5/20, so progress is 2.25.
    for (int index = 0; index < numArray1.Length; ++index)
    {
      if ((double) num >= (double) numArray1[index])
      {
        ++this.starProgressValue;
        numArray2[index] = 1f;
        num -= numArray1[index];
      }
      else
      {
        this.starProgressValue += num / numArray1[index];
        numArray2[index] = num / numArray1[index];
        break;
      }
    }
    // Clears the bar so the animation always starts from empty.
    this.starProgressSprite.fillAmount = 0.0f;
    // The label arrays, RequireValues and ExtraMoves are indexed up to the milestone count, so
    // each needs at least that many entries.
    for (int index = 0; index < this.progressMilestones.Length; ++index)
    {
      this.progressMilestoneRequires[index].text = string.Format("{0}", (object) requireValues[index]);
      this.progressMilestoneRewards[index].text = string.Format("+{0}", (object) this.rawStarStageData.ExtraMoves[index]);
    }
    for (int index = 0; index < this.progressMilestoneBg.Length; ++index)
    {
      // pin_0 marks a milestone already reached and pin_1 one not yet reached.
      if (this.currentChapterStarCount >= requireValues[index])
        this.progressMilestoneBg[index].spriteName = "ui_starstage_pin_0";
      else
        this.progressMilestoneBg[index].spriteName = "ui_starstage_pin_1";
    }
    // Stars are shown against the last, highest requirement.
    this.currentStarLabel.text = string.Format("{0}/{1}", (object) this.currentChapterStarCount, (object) requireValues[requireValues.Length - 1]);
    // Progress below 1 means the first milestone is not reached. The start button is then hidden
    // and disabled, and the unlock text shows the first requirement and the chapter.
    if ((double) this.starProgressValue < 1.0)
    {
      this.startButtonSprite.spriteName = "btn_gray";
      this.startButton.enabled = false;
      // Slashes in the localized text become line breaks before the values are formatted in.
      string str = Localization.Get("starstage_unlock_desc").Replace("/", "\n");
      string text = string.Format(str, (object) (int) requireValues[0], (object) this.currentChapter);
      this.startButton.gameObject.SetActive(false);
      this.stageDescLabel.gameObject.SetActive(false);
      this.unlockDescLabel.gameObject.SetActive(true);
      this.unlockDescLabel.text = text;
    }
    else
    {
      this.startButton.gameObject.SetActive(true);
      this.stageDescLabel.gameObject.SetActive(true);
      this.unlockDescLabel.gameObject.SetActive(false);
      this.startButtonSprite.spriteName = "btn_blue";
      this.startButton.enabled = true;
    }
    // Truncation counts the full milestones reached, so progress 2.25 gives 2 tickets.
    this.ticketAvailableCount = (int) this.starProgressValue;
    this.ticketUsedCount = UserDataManager.Instance.currentChapterStarTicketUsedCount;
    // Chapter-name keys are zero-based, hence currentChapter - 1.
    string str1 = Localization.Get("chapter_name_" + (object) (this.currentChapter - 1));
    this.titleLabel.text = string.Format("{0}", (object) str1);
    // A ticket icon shows only if it is earned and not yet used. With 2 available and 1 used, only
    // index 1 is visible.
    for (int index = 0; index < this.progressTickets.Length; ++index)
    {
      if (index < this.ticketAvailableCount)
      {
        if (index >= this.ticketUsedCount)
          this.progressTickets[index].gameObject.SetActive(true);
        else
          this.progressTickets[index].gameObject.SetActive(false);
      }
      else
        this.progressTickets[index].gameObject.SetActive(false);
    }
    if (this.ticketAvailableCount > this.ticketUsedCount)
      this.isCurrentTickeUsed = false;
    // Once any ticket is earned, exactly one of ticket play or coin play is shown; with none
    // earned, both are hidden.
    this.ticketPlayObject.SetActive(!this.isCurrentTickeUsed && this.ticketAvailableCount > 0);
    this.coinPlayObject.SetActive(this.isCurrentTickeUsed && this.ticketAvailableCount > 0);
    // Stopped, then started by method name, so reopening replaces a running animation instead of
    // stacking a second one.
    System.Func<IEnumerator> progressRoutine = new System.Func<IEnumerator>(this.UpdateCollectionStarProgress);
    this.StopCoroutine(progressRoutine.Method.Name);
    this.StartCoroutine(progressRoutine.Method.Name);
  }

  public void OnStartButtonClicked()
  {
    // The stage index is zero-based: progress 2.25 selects stage 1, the highest one unlocked.
    int num = (int) this.starProgressValue - 1;
    UserDataManager.Instance.starStageIndex = num;
    UserDataManager.Instance.rawStarStageData = this.rawStarStageData;
    this.StartGameForStarStage();
  }

  public void OnCloseButtonClicked()
  {
    MapPlateDraggable mapPlateDraggable = Object.FindObjectOfType(typeof (MapPlateDraggable)) as MapPlateDraggable;
    if ((bool) ((Object) mapPlateDraggable))
      mapPlateDraggable.notiEventPopupClosed();
    this.MoveOut(true);
  }

  protected void Move2GameScene()
  {
    this.MoveOut(true);
    SceneTransformManager.MoveScene("Mobile_Game");
  }

  protected void StartGameForStarStage()
  {
    MapSceneManager instance = SceneSingleton<MapSceneManager>.Instance;
    int num = 0;
    // Play is free while an unused ticket remains; after that it costs 99 coins.
    if (this.isCurrentTickeUsed)
      num = 99;
    // The check is strict, so the balance must exceed the cost. With no cost, any positive balance
    // passes.
    if (UserDataManager.Instance.Coin - num > 0)
    {
      int chapterNumber = UserDataManager.Instance.CurrentChapterNumber - 1;
      // In the canvas build this method only shows the loading panel; it spends no ticket or coins
      // and does not change scene.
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
        this.Move2GameScene();
      }
    }
    else
      SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Coin, (object) null);
  }

  private IEnumerator UpdateCollectionStarProgress()
  {
    float maxTime = 1f;
    float accumTime = 0.0f;
    float srcValue = 0.0f;
    // The target divides by the three segments, so progress 2.25 fills 0.75 of the bar.
    float dstValue = this.starProgressValue / 3f;
    while ((double) accumTime < (double) maxTime)
    {
      accumTime += Time.deltaTime;
      // On the last frame the ratio can pass 1, which Lerp clamps; the assignment after the loop
      // then sets the exact target.
      this.starProgressSprite.fillAmount = Mathf.Lerp(srcValue, dstValue, accumTime / maxTime);
      yield return (object) null;
    }
    this.starProgressSprite.fillAmount = dstValue;
  }
}
