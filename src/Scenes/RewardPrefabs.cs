using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prefabs and map buttons of the reward features: character skill purchase, daily missions,
/// achievements, characters, roulette, chapter tickets and star stages.
/// </summary>
public static class RewardPrefabs
{
    /// <summary>
    /// The skill gauge, button and touch hint slide and turn by their TransformBehaviour.
    /// </summary>
    public static void SkillParts(CharacterActor actor)
    {
        foreach (GameObject go in new[] { actor.skillProgressObject, actor.skillButtonObject, actor.skillTouchObject })
        {
            ViewBuilder.Add(go, typeof(TransformBehaviour));
        }
        // The skill icon takes clicks too (the actor turns its collider off when the skill is
        // disabled); a click before the gauge is full offers to buy the skill.
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(actor.spriteActiveSkill.gameObject, typeof(UIButton)), actor, "OnSkillButtonClicked");
    }

    public static BuyCharacterSkillPopup BuyCharacterSkillPopup()
    {
        return GameSceneBuilder.PopupPrefab<BuyCharacterSkillPopup>("BuyCharacterSkillPopup", "OnChargeSkillButtonClicked", "OnCloseButtonClicked");
    }

    public static CharacterCollectPopup CharacterCollectPopup()
    {
        return GameSceneBuilder.PopupPrefab<CharacterCollectPopup>("CharacterCollectPopup", p => ViewBuilder.Fill(p, 7),
            "OnCollectButtonClicked", "OnCloseButtonClicked", "OnShareButtonClicked");
    }

    /// <summary>
    /// The map's reward buttons and the popups they and the plate open.
    /// </summary>
    public static void Map(GameObject panel, MapScenePopupUIManager popups)
    {
        GameObject bar = ViewBuilder.Child(panel, "RewardButtons");
        bar.transform.localPosition = new Vector3(250f, 400f, 0f);

        DailyMissionButton daily = ViewBuilder.Child<DailyMissionButton>(bar, "DailyMissionButton");
        daily.buttonObject = ViewBuilder.Button(daily.gameObject, "buttonObject", daily, "OnDailyMissionButtonClicked").gameObject;
        ViewBuilder.Fill(daily);

        CharacterButton character = ViewBuilder.Child<CharacterButton>(bar, "CharacterButton");
        character.transform.localPosition = new Vector3(0f, -100f, 0f);
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(character.gameObject, typeof(UIButton)), character, "OnButtonClicked");
        ViewBuilder.Fill(character);

        StarStageButton star = ViewBuilder.Child<StarStageButton>(bar, "StarStageButton");
        star.transform.localPosition = new Vector3(0f, -200f, 0f);
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(star.gameObject, typeof(UIButton)), star, "OnStarStageButtonClicked");
        ViewBuilder.Fill(star);

        AchievementButton achievement = ViewBuilder.Child<AchievementButton>(bar, "AchievementButton");
        achievement.transform.localPosition = new Vector3(0f, -300f, 0f);
        ViewBuilder.Fill(achievement);

        // Flying coins, gems and tokens: the sprite names tell the currency back when one lands.
        MoneyAniManager money = ViewBuilder.Child<MoneyAniManager>(panel, "MoneyAniManager");
        money.coinSrc = "ui_coin";
        money.gemSrc = "ui_diamond";
        money.tokenSrc = "ui_token";
        ViewBuilder.Fill(money);

        popups.characterCollectPopupSample = CharacterCollectPopup();
        popups.characterUpgradePopupSample = CharacterUpgradePopup();
        popups.achievementMissionPopupPrefab = AchievementMissionPopup();
        popups.lastTicketPopupPrefab = GameSceneBuilder.PopupPrefab<LastTicketPopup>("LastTicketPopup", "okButtonClicked");
        popups.starStagePopupPrefab = GameSceneBuilder.PopupPrefab<StarStagePopup>("StarStagePopup", "startButton:OnStartButtonClicked", "OnCloseButtonClicked");
    }

    /// <summary>
    /// The wheel's buttons and its prize table (item, weight; board angle range per item), as the
    /// inspector set them.
    /// </summary>
    public static void Roulette(RouletteButton button)
    {
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(button.buttonObject, typeof(UIButton)), button, "OnButtonClicked");
        RoulettePanel p = button.roulettePanel;
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(p.spinButtonSprite.gameObject, typeof(UIButton)), p, "OnSpinButtonClicked");
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(p.resetButtonSprite.gameObject, typeof(UIButton)), p, "OnResetButtonClicked");
        ViewBuilder.Button(p.collectPopup, "okButton", p, "OnOkButtonClicked");
        // The board and the prize popup come and go by their enable/disable animations.
        p.spinBoard.AddComponent<Animator>();
        p.collectPopup.AddComponent<Animator>();
        ViewBuilder.Button(p.spinBoard, "closeButton", p, "OnCloseButtonClicked");
        // Eight slots of 45 degrees; test mode always pays the fifth.
        string[] items = { "100coins", "200coins", "500coins", "1heart", "2heart", "3heart", "5gem", "10gem" };
        float[] weights = { 25f, 15f, 10f, 15f, 10f, 5f, 15f, 5f };
        p.realRatio = new RouletteRealRatio[items.Length];
        p.boardRatioList = new List<BoardRatio>();
        for (int i = 0; i < items.Length; i++)
        {
            p.realRatio[i] = new RouletteRealRatio { item = items[i], persent = weights[i] };
            p.boardRatioList.Add(new BoardRatio { item = items[i], minRotation = 45f * i + 5f, maxRotation = 45f * i + 40f });
        }
    }

    static CharacterUpgradePopup CharacterUpgradePopup()
    {
        return GameSceneBuilder.PopupPrefab<CharacterUpgradePopup>("CharacterUpgradePopup", p =>
        {
            p.characterCardSample = ViewBuilder.Prefab<CharacterUpgradeCard>("CharacterUpgradeCard", c =>
            {
                GameSceneBuilder.PopupButtons(c, "OnUpgradeButttonClicked");
                ViewBuilder.Fill(c, 7);
            }).gameObject;
            p.characterDetailPopupSample = ViewBuilder.Prefab<CharacterUpgradeDetailPopup>("CharacterUpgradeDetailPopup", c =>
            {
                GameSceneBuilder.PopupButtons(c, "OnSelectButttonClickedAtDetailPopup", "OnCloseButttonClicked");
                ViewBuilder.Fill(c, 7);
            }).gameObject;
            p.characterLevelUpPopupSample = GameSceneBuilder.PopupPrefab<CharacterLevelUpPopup>("CharacterLevelUpPopup", c => ViewBuilder.Fill(c, 7),
                "OnCloseButtonClicked", "OnCollectButtonClicked").gameObject;
        }, "CloseButtonClicked");
    }

    /// <summary>
    /// Two tabs: the achievement list and the daily mission list, each a popup of its own inside.
    /// </summary>
    static AchievementMissionPopup AchievementMissionPopup()
    {
        return GameSceneBuilder.PopupPrefab<AchievementMissionPopup>("AchievementMissionPopup", p =>
        {
            AchievementPopup achievements = ViewBuilder.Child<AchievementPopup>(p.gameObject, "AchievementPopup");
            GameSceneBuilder.PopupButtons(achievements, "closeButtonClicked", "onGameCenterButtonClicked");
            achievements.achievementItem = ViewBuilder.Prefab<AchievementItemCell>("AchievementItemCell", c =>
            {
                c.objectRewardButton = ViewBuilder.Button(c.gameObject, "objectRewardButton", c, "onRewardButtonClicked").gameObject;
                ViewBuilder.Fill(c);
                // The reward icon is sized from its atlas entry.
                c.spriteGoalRewardIcon.atlas = c.spriteGoalRewardIcon.gameObject.AddComponent<UIAtlas>();
            }).gameObject;
            ViewBuilder.Fill(achievements, "mainPopup", "messageReceiver");
            p.achievementObject = achievements.gameObject;

            DailyMissionPopup missions = ViewBuilder.Child<DailyMissionPopup>(p.gameObject, "DailyMissionPopup");
            missions.dailyMissionCellPrefab = ViewBuilder.Prefab<DailyMissionCell>("DailyMissionCell", c =>
            {
                c.collectButton = ViewBuilder.Button(c.gameObject, "collectButton", c, "OnRewardButtonClicked");
                c.collectButtonSprite = c.collectButton.gameObject.AddComponent<UISprite>();
                c.collectButtonCollider = c.collectButton.GetComponent<Collider>();
                ViewBuilder.Fill(c);
            });
            ViewBuilder.Fill(missions, "mainPopup", "messageReceiver");
            p.dailyBonusObject = missions.gameObject;
        }, "OnCloseButtonClicked", "OnAchievementTabButtonClicked", "OnDailyBonusTabButtonClicked");
    }
}
