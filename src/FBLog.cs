/// <summary>
/// Reports game actions as Facebook app events through FB.LogAppEvent, with one static method per
/// action. Each method builds a fresh parameter dictionary, often holding the stage number and
/// Config.CLIENT_VERSION. It then logs that dictionary under a fixed or index-derived event name
/// with a value to sum, usually 1. Calls to methods marked Conditional("USE_FBLOG") are removed at
/// compile time, arguments included, unless that symbol is defined where they are called. No state
/// is kept between calls.
/// </summary>
public class FBLog
{
  /// <summary>
  /// Records gems gained. The amount becomes the event's value to sum, and the ELogPlace member's
  /// name, obtained through ToString, goes under "place" so totals can be split by source.
  /// </summary>
  [System.Diagnostics.Conditional("USE_FBLOG")]public static void IncreaseGem(ELogPlace place, int value)
  {
    // 젬 담기
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("place", place.ToString());
    Facebook.Unity.FB.LogAppEvent("gem_get", value, jo);
  }

  /// <summary>
  /// Same shape as IncreaseGem under the gem_use event, so gains and spending are summed as
  /// separate events; the amount is passed as given, with no sign change.
  /// </summary>
  [System.Diagnostics.Conditional("USE_FBLOG")]public static void DecreaseGem(ELogPlace place, int value)
  {
    // 젬 사용
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("place", place.ToString());
    Facebook.Unity.FB.LogAppEvent("gem_use", value, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void IncreaseCoin(ELogPlace place, int value)
  {
    // 코인 담기
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("place", place.ToString());
    Facebook.Unity.FB.LogAppEvent("coin_get", value, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void DecreaseCoin(ELogPlace place, int value)
  {
    // Only this method also echoes the amount to the Unity console, and that line vanishes
    // together with the event when USE_FBLOG is undefined.
    UnityEngine.Debug.Log("DecreaseCoin "+value);
    // 코인 사용
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("place", place.ToString());
    Facebook.Unity.FB.LogAppEvent("coin_use", value, jo);
  }

  /// <summary>
  /// SkillReady and SkillUsed share the event name skill and differ only in the status value, ready
  /// or use; the fixed value 1 makes the summed value a count of occurrences.
  /// </summary>
  [System.Diagnostics.Conditional("USE_FBLOG")]public static void SkillReady(int characterIndex)
  {
    // 스킬 준비
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("character", characterIndex);
    jo.Add("status", "ready");
    Facebook.Unity.FB.LogAppEvent("skill", 1f, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void SkillUsed(int characterIndex)
  {
    // 스킬 사용
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("character", characterIndex);
    jo.Add("status", "use");
    Facebook.Unity.FB.LogAppEvent("skill", 1f, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void CharacterUpgrade(int characterIndex, int level)
  {
    // 캐릭터 레벨 기록
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    // The character goes out as text, so index 3 becomes "character_3", whereas SkillReady,
    // StartStage and others send the bare integer under the same key.
    jo.Add("character", string.Format("character_{0}", characterIndex));
    jo.Add("level", level);
    Facebook.Unity.FB.LogAppEvent("char_upgrade", 1f, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void DailyBonus(int day, int phase) // 0: Welcome, else: Repeat
  {
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("day", day);
    // Only phase 0 yields welcome; every other value, including negatives, is reported as repeat.
    if (phase == 0)
      jo.Add("type", "welcome");
    else
      jo.Add("type", "repeat");
    Facebook.Unity.FB.LogAppEvent("daily_bonus", 1f, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void UseBeforeItem(int stageNumber, int itemIndex)
  {
    // 스테이지 전 아이템 사용
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("stage", stageNumber);
    jo.Add("version", Config.CLIENT_VERSION);
    // The item index is built into the event name, so itemIndex 2 logs item_use_before_2 and each
    // item forms its own event, with just stage and client version as parameters; UseAfterItem and
    // UseIngameItem follow the same scheme with their own prefixes.
    Facebook.Unity.FB.LogAppEvent(string.Format("item_use_before_{0}", itemIndex), 1f, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void UseAfterItem(int stageNumber, int itemIndex)
  {
    // 스테이지 후 아이템 사용
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("stage", stageNumber);
    jo.Add("version", Config.CLIENT_VERSION);
    Facebook.Unity.FB.LogAppEvent(string.Format("item_use_after_{0}", itemIndex), 1f, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void UseIngameItem(int stageNumber, int itemIndex)
  {
    // 인게임에서 아이템 사용
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("stage", stageNumber);
    jo.Add("version", Config.CLIENT_VERSION);
    Facebook.Unity.FB.LogAppEvent(string.Format("item_use_ingame_{0}", itemIndex), 1f, jo);
  }

  /// <summary>
  /// Logs a stage start with the star value and character index alongside stage and version, so
  /// starts can be split by both.
  /// </summary>
  [System.Diagnostics.Conditional("USE_FBLOG")]public static void StartStage(int stageNumber, int star, int character)
  {
    // 스테이지 시작(요구성공별, 캐릭터별)
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("stage", stageNumber);
    jo.Add("version", Config.CLIENT_VERSION);
    jo.Add("star", star);
    jo.Add("character", character);
    Facebook.Unity.FB.LogAppEvent("start_stage", 1f, jo);
  }

  /// <summary>
  /// StageFailResult and StageSuccessResult send identical parameters and differ only in event
  /// name.
  /// </summary>
  [System.Diagnostics.Conditional("USE_FBLOG")]public static void StageFailResult(int stageNumber)
  {
    // 스테이지 실패
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("stage", stageNumber);
    jo.Add("version", Config.CLIENT_VERSION);
    Facebook.Unity.FB.LogAppEvent("fail_stage_result", 1f, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void StageSuccessResult(int stageNumber)
  {
    // 스테이지 성공
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("stage", stageNumber);
    jo.Add("version", Config.CLIENT_VERSION);
    Facebook.Unity.FB.LogAppEvent("success_stage_result", 1f, jo);
  }

  /// <summary>
  /// Logs leaving a failed stage, tagged with the character index as well as stage and version.
  /// </summary>
  [System.Diagnostics.Conditional("USE_FBLOG")]public static void FailStageDrop(int stageNumber, int character)
  {
    // 스테이지 실패 탈주(캐릭터별)
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("stage", stageNumber);
    jo.Add("version", Config.CLIENT_VERSION);
    jo.Add("character", character);
    Facebook.Unity.FB.LogAppEvent("fail_stage_drop", 1f, jo);
  }

  /// <summary>
  /// This method carries no Conditional attribute, so calls to it stay compiled in and reach the
  /// SDK even when USE_FBLOG is not defined.
  /// </summary>
  public static void EpisodeUnlock(int chapterNumber, string typeString, int star)
  {
    // 에피소드 개방
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("episode", chapterNumber);
    jo.Add("type", typeString);
    jo.Add("star", star);
    Facebook.Unity.FB.LogAppEvent("episode_unlock", 1f, jo);
  }

  /// <summary>
  /// The chapter number is sent under the key episode, as in AchievementReward, EpisodeUnlock and
  /// StarStageResult.
  /// </summary>
  [System.Diagnostics.Conditional("USE_FBLOG")]public static void DailyMissionReward(int chapterNumber, int missionIndex)
  {
    // 일일 임무 성공
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("episode", chapterNumber);
    jo.Add("mission", missionIndex);
    Facebook.Unity.FB.LogAppEvent("daily_mission", 1f, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void AchievementReward(int chapterNumber, int achievementIndex)
  {
    // 업적 달성
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("episode", chapterNumber);
    jo.Add("achievement", achievementIndex);
    Facebook.Unity.FB.LogAppEvent("achievement", 1f, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void CharacterUnlock(int characterIndex)
  {
    // 캐릭터 개방
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("character", characterIndex);
    Facebook.Unity.FB.LogAppEvent("character", 1f, jo);
  }

  /// <summary>
  /// Passing null as the parameter dictionary sends the event with its name and value only;
  /// StageClearPost does the same.
  /// </summary>
  [System.Diagnostics.Conditional("USE_FBLOG")]public static void SocialInvite()
  {
    // 소셜 - 초대
    Facebook.Unity.FB.LogAppEvent("social_invite", 1f, null);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void StageClearPost()
  {
    // 소셜 - 포스팅
    Facebook.Unity.FB.LogAppEvent("social_stage_post", 1f, null);
  }

  /// <summary>
  /// Collapses remainMove into buckets before logging: 0 to 3 becomes 3, 4 to 6 becomes 6, 7 to 9
  /// becomes 9, and anything above becomes 10, with negatives landing in 3. For example, 5
  /// remaining moves is logged as 6.
  /// </summary>
  [System.Diagnostics.Conditional("USE_FBLOG")]public static void StageRemainMoveCount(int stageNumber, string stageName, int startMove, int remainMove, int totalMove)
  {
    // 스테이지 남은 이동 가능 횟수(스테이지 번호별)
    if (remainMove <= 3)
      remainMove = 3;
    else if (remainMove <= 6)
      remainMove = 6;
    else if (remainMove <= 9)
      remainMove = 9;
    else
      remainMove = 10;

    string episodeEvent = string.Empty;
    // Picks an event-name suffix by stage range in steps of 200, so stage 250 logs
    // remain_move_count_400, and stages of 0 or below fall in the 200 range.
    if (stageNumber <= 200)
      episodeEvent = "200";
    else if (stageNumber <= 400)
      episodeEvent = "400";
    else if (stageNumber <= 600)
      episodeEvent = "600";
    else if (stageNumber <= 800)
      episodeEvent = "800";
    else if (stageNumber <= 1000)
      episodeEvent = "1000";

    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("stageName", stageName);
    jo.Add("stage", stageNumber);
    jo.Add("startMove", startMove);
    jo.Add("totalMove", totalMove);
    jo.Add("remainMove", remainMove);
    // The bucketed remainMove is both the summed value and the remainMove parameter, while
    // startMove and totalMove are sent as received.
    Facebook.Unity.FB.LogAppEvent(string.Format("remain_move_count_{0}", episodeEvent), remainMove, jo);
  }

  /// <summary>
  /// Pairs the bought item index with the last cleared stage, so purchases of each item can be
  /// related to progress.
  /// </summary>
  [System.Diagnostics.Conditional("USE_FBLOG")]public static void TokenShopBuyComplete(int itemIndex, int lastClearStage)
  {
    // 마지막 클리어 스테이지의 특정 아이템 구매 비율(아이템별)
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("item", itemIndex);
    jo.Add("clearStage", lastClearStage);
    Facebook.Unity.FB.LogAppEvent("token_shop_buy", 1f, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void StarStageResult(int chapterNumber, string status, int collectToken, int characterIndex)
  {
    //  토큰 스테이지 승패(최대 수집 토큰, 캐릭터 - 챕터번호 포함 되있음)
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("episode", chapterNumber);
    jo.Add("status", status);
    jo.Add("character", characterIndex);
    // Here the value to sum is the collected token count rather than 1, so the event total adds up
    // tokens across results; status is passed through as given.
    Facebook.Unity.FB.LogAppEvent("token_stage_result", collectToken, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void StaminaSend(string place)
  {
    // 기타 - 스태미나 선물
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    // Unlike the currency methods, place arrives as a plain string and is sent unchanged.
    jo.Add("place", place);
    Facebook.Unity.FB.LogAppEvent("social_stamina_send", 1f, jo);
  }

  [System.Diagnostics.Conditional("USE_FBLOG")]public static void FreeUnlimitLife(int stageNumber)
  {
    // 무료 무한 하트 사용
    System.Collections.Generic.Dictionary<string, object> jo = new System.Collections.Generic.Dictionary<string, object>();
    jo.Add("stage", stageNumber);
    jo.Add("version", Config.CLIENT_VERSION);
    Facebook.Unity.FB.LogAppEvent("free_unlimit_life", 1f, jo);
  }
}
