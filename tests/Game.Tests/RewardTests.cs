using Xunit;

/// <summary>
/// The reward jobs as the player runs them: character skill, daily bonus, daily missions,
/// achievements, characters, roulette, chapter tickets and star stages.
/// </summary>
public class RewardTests
{
    // Intro -> map: the daily bonus is claimed, and the first-run walk opens stage 1's start popup,
    // whose carousel selects the first character.
    static readonly string[] toMap = { "click StartButton", "wait 3", "click DailyBonusCell0/getButton", "wait 6" };

    [Fact]
    public void SkillFillsFromMatchesAndCanBeBought()
    {
        var p = new PlayerRun();
        p.Run(null, toMap);
        // Colour 0 is the skill's colour: three of them fill the gauge; the skill makes a bomb.
        string o = p.Run("Mobile_Game", "wait 6", "drag \"Tile:(0.0, 4.0)\" \"Tile:(1.0, 4.0)\"", "wait 5",
            "tree labelActiveSkillCondition", "click skillButtonObject", "wait 4", "tree blockParent",
            "click spriteActiveSkill", "wait 1", "tree labelSkillPrice", "click OnChargeSkillButtonClicked", "wait 4", "tree blockParent",
            "click spriteActiveSkill", "wait 1", "tree labelSkillPrice", "click OnChargeSkillButtonClicked", "wait 1", "tree PopupPanel");
        Assert.Contains("labelActiveSkillCondition [UILabel] (0.0, 0.0, 0.0) text=\"00\"", o);
        string[] boards = o.Split("blockParent [");
        Assert.Equal(1, Count(boards[1], "BombBlock ["));
        Assert.Equal(2, Count(boards[2], "BombBlock ["));
        // The second charge costs 5000 coins, more than the player has: nothing is bought.
        Assert.Contains("text=\"5000\"", o);
        string last = o.Substring(o.LastIndexOf("PopupPanel ["));
        Assert.Contains("GeneralShopPopup", last);
    }

    static int Count(string s, string part)
    {
        return s.Split(part).Length - 1;
    }
}
