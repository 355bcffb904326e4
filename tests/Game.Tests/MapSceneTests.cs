using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static PlayerRun;

/// <summary>
/// The map through the player from the title: the stage buttons, a stage started from
/// the map, a clear that pays its coins and comes back with its stars saved (the commands of
/// examples/first-stage.txt), and the next stage started from the result.
/// </summary>
public class MapSceneTests
{
    [Fact]
    public void StartOpensTheMapWithItsStageButtons()
    {
        string o = new PlayerRun().Run(null, "scene", "click StartButton", "wait 3", "scene", "tree \"MapPlate/INDEX:0/1-1\"",
            "click DailyBonusCell0/getButton", "wait 6", "click closeButton", "wait 2",
            "drag MapPlate Hud", "wait 1", "tree MapPlate/Background", "click MapMoveToCurrentButton", "wait 1", "tree MapPlate/Background",
            "click TopMenuButton", "wait 1", "tree objectTopMenuContainer", "click topMenuContainerDimm", "wait 1", "tree objectTopMenuContainer",
            "tree EventButtons", "click OptionButton", "wait 2", "tree EventButtons");
        Assert.StartsWith("Mobile_Intro\nMobile_Map\nINDEX:0/1-1 [MapSelectButton", o);
        Assert.Matches("\n  nLabel .* text=\"1\"\n", o);
        // The plate scrolls up to its edge, and the button brings stage 1 back to the middle.
        Assert.Contains("Background [UITexture] (0.0, 0.0, 0.0)\nBackground [UITexture] (0.0, -0.5, 0.0)\n", o);
        // The top menu drops from above the screen; its dim lifts it again.
        Assert.Contains("objectTopMenuContainer [TweenPosition] (0.0, 0.0, 0.0) disabled=TweenPosition\n  NotificationButton", o);
        Assert.Contains("objectTopMenuContainer [TweenPosition] (0.0, 2.0, 0.0) local=(0, 1280)", o);
        // The event buttons are stacked, and hidden while the option fan is open.
        Assert.Contains("PackageItemEventButton [PackageItemEventButton, UIButton, BoxCollider] (-0.4, 0.3, 0.0) local=(0, -90)", o);
        Assert.Single(o.Split("EventButtons [").Skip(1));
    }

    [Fact]
    public void PopupsOnEnteringOpenOneAfterAnother()
    {
        // A save (the game's files max_stage and the hearts' file) with stage 1 cleared and no lives:
        // the daily bonus, stage 1's event notice and the free unlimited lives are all due.
        var p = new PlayerRun();
        Directory.CreateDirectory(p.SaveDir);
        File.WriteAllText(Path.Combine(p.SaveDir, "max_stage"), "1");
        File.WriteAllText(Path.Combine(p.SaveDir, "$%^&)(@(#%^ysdgfgsdfgasfg"), "0");
        string o = p.Run(null, "click StartButton", "wait 4", "tree ItemUIPanel", "click DailyBonusCell0/getButton", "wait 6", "tree ItemUIPanel",
            "click NotiEventPopup(Clone)/okButton", "wait 3", "tree ItemUIPanel");
        string[] shown = o.Split("ItemUIPanel [").Skip(1).Select(t => string.Join(",", Regex.Matches(t, "\n  (\\w+)\\(Clone\\)").Select(m => m.Groups[1].Value))).ToArray();
        Assert.Equal(new[] { "DailyBonusPopup", "NotiEventPopup", "FreeLifePopup" }, shown);
    }

    [Fact]
    public void OldCharacterListWithAnUnknownIndexStillOpensTheStartPopup()
    {
        // The list that older saves kept (collect_character_list) names character 99, which the table lacks.
        var p = new PlayerRun();
        Directory.CreateDirectory(p.SaveDir);
        File.WriteAllText(Path.Combine(p.SaveDir, "collect_character_list"), "99,");
        Assert.Contains("GameStartPopup(Clone)", p.Run(null, Then(ToStartPopup, "tree ItemUIPanel")));
    }

    [Fact]
    public void StageFromMapShowsGoalSpendsLifeAndPlays()
    {
        string o = new PlayerRun().Run(null, Then(ToStartPopup, "tree \"GameStartPopup(Clone)/uiTagetSpriteGroup\"", "tree HeartManager/heartLabel",
            "click startButton", "wait 1.6", "tree HeartManager/heartLabel", "wait 6", "scene"));
        // Stage 1 asks for blue blocks (colour 2); the life goes as the popup leaves for the stage.
        Assert.Contains("Target0 [UISprite] (0.0, 0.0, 0.0) spriteName=\"block_2\"", o);
        Assert.Contains("heartLabel [UILabel] (0.0, 0.9, 0.0) text=\"5\"\nheartLabel [UILabel] (0.0, 0.9, 0.0) text=\"4\"\nMobile_Game\n", o);
    }

    [Fact]
    public void ClearComesBackToTheMapWithItsStarsSaved()
    {
        var p = new PlayerRun();
        string o = p.Run(null, Then(ToStartPopup, "click startButton", "wait 8", "drag \"Tile:(2.0, 0.0)\" \"Tile:(3.0, 0.0)\"", "wait 25",
            "tree moneyLabel", "click successNextButton", "wait 10", "tree labelCoin", "scene", "tree MapPlate/INDEX:0/1-1/star"));
        string again = p.Run(null, "click StartButton", "wait 3", "scene", "tree MapPlate/INDEX:0/1-1/star");
        // Back on the map stage 1 shows its three stars, and still does after a restart (saved).
        Assert.Matches("Mobile_Map\nstar .* spriteName=\"ui_stage_star_3\"\n$", o);
        Assert.Matches("^Mobile_Map\nstar .* spriteName=\"ui_stage_star_3\"\n$", again);
        // 10 for the clear and 5 + 10 + 20 for three new stars, +10% (Mia's passive skill): 49, on 550 coins.
        Assert.StartsWith("moneyLabel [UILabel, UIRollingNumberLabel] (0.0, 0.0, 0.0) text=\"49\"\nlabelCoin [UILabel] (0.3, 0.9, 0.0) text=\"599\"\n", o);
    }

    [Fact]
    public void ResultNextButtonStartsTheNextStage()
    {
        string o = new PlayerRun().Run(null, Then(ToStartPopup, "click startButton", "wait 8", "drag \"Tile:(2.0, 0.0)\" \"Tile:(3.0, 0.0)\"", "wait 25",
            "click ResultNextButton", "wait 10", "scene", "tree BasicGamePanel/stageLabel"));
        Assert.Equal("Mobile_Game\nstageLabel [UILabel] (0.0, 0.0, 0.0) text=\"Stage 2\"\n", o);
    }
}
