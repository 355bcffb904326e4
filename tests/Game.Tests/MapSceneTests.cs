using System.Linq;
using Xunit;

/// <summary>
/// The map (issue 10) through the player from the title: the stage buttons, a stage started from
/// the map, a clear that pays its coins and comes back with its stars saved (the commands of
/// examples/first-stage.txt), and the next stage started from the result.
/// </summary>
public class MapSceneTests
{
    // Title -> map; on a new save the daily bonus is taken and the avatar's first walk opens stage 1.
    static readonly string[] ToStartPopup = { "click StartButton", "wait 3", "click DailyBonusCell0/getButton", "wait 6" };

    static string[] Then(string[] first, params string[] more)
    {
        return first.Concat(more).ToArray();
    }

    [Fact]
    public void StartOpensTheMapWithItsStageButtons()
    {
        string o = new PlayerRun().Run(null, "scene", "click StartButton", "wait 3", "scene", "tree \"MapPlate/INDEX:0/1-1\"");
        Assert.StartsWith("Mobile_Intro\nMobile_Map\nINDEX:0/1-1 [MapSelectButton", o);
        Assert.Matches("\n  nLabel .* text=\"1\"\n", o);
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
        // A new map shows stage 1 with no stars (spriteName="").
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
