using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static PlayerRun;

/// <summary>
/// Plays the whole game once as a new player: the daily bonus, chapter 1 (stage 2 gives Leo),
/// the chapter ticket (paid with the coins of the clears), chapter 2 to the last ticket. The
/// reward tests start from its save.
/// </summary>
public class PlayedGame
{
    // One line a stage (";" between commands; "drag x,y x,y" swaps two tiles), as recorded by play.
    const string Stages = @"click StartButton;wait 3;click DailyBonusCell0/getButton;wait 6
click GameStartPopup(Clone)/startButton;wait 10;drag 2,0 2,1;wait 4;drag 4,0 4,1;wait 4;wait 2;wait 2;drag 3,4 3,5;wait 4;wait 3;click successNextButton;wait 12;click NotiEventPopup(Clone)/closeButtonClicked;wait 2;click ""INDEX:1/1-2"";wait 2
click GameStartPopup(Clone)/startButton;wait 10;drag 2,0 2,1;wait 4;drag 2,2 2,3;wait 4;wait 2;drag 4,1 5,1;wait 4;drag 4,2 4,3;wait 4;tree CharacterCollectPopup(Clone);click OnCollectButtonClicked;wait 2;wait 3;click successNextButton;wait 12
click GameStartPopup(Clone)/startButton;wait 10;drag 2,0 2,1;wait 4;drag 1,2 1,3;wait 4;wait 2;wait 2;drag 1,4 1,5;wait 4;wait 3;click successNextButton;wait 12
click GameStartPopup(Clone)/startButton;wait 10;drag 2,0 2,1;wait 4;drag 0,2 0,3;wait 4;wait 2;wait 2;drag 1,0 1,1;wait 4;wait 3;click successNextButton;wait 12
tree TicketBuyPopup(Clone);tree labelCoin;click OnUnlockButtonClicked;wait 3;tree TicketUnlockedPopup(Clone);tree labelCoin;click TicketUnlockedPopup(Clone)/okButtonClicked;wait 10
click GameStartPopup(Clone)/startButton;wait 10;drag 2,0 2,1;wait 4;drag 2,2 2,3;wait 4;wait 2;wait 2;drag 0,4 0,5;wait 4;wait 3;click successNextButton;wait 12
click GameStartHardPopup(Clone)/startButton;wait 10;drag 2,0 2,1;wait 4;drag 4,0 4,1;wait 4;wait 2;wait 2;drag 1,1 2,1;wait 4;wait 3;click successNextButton;wait 12
click GameStartPopup(Clone)/startButton;wait 10;drag 2,0 2,1;wait 4;drag 2,2 2,3;wait 4;wait 2;wait 2;drag 1,2 2,2;wait 4;wait 3;click successNextButton;wait 12
click GameStartPopup(Clone)/startButton;wait 10;drag 2,0 2,1;wait 4;drag 1,2 1,3;wait 4;wait 2;wait 2;drag 0,2 1,2;wait 4;wait 3;click successNextButton;wait 12
click GameStartPopup(Clone)/startButton;wait 10;drag 2,0 2,1;wait 4;drag 2,2 2,3;wait 4;drag 2,2 2,3;wait 4;drag 0,0 0,1;wait 4;wait 3;click successNextButton;wait 12
click GameStartPopup(Clone)/startButton;wait 10;drag 2,0 2,1;wait 4;drag 2,4 2,5;wait 4;wait 2;wait 2;drag 2,0 2,1;wait 4;wait 3;click successNextButton;wait 12;tree ItemUIPanel";

    public readonly PlayerRun Run = new PlayerRun();
    public readonly string Output;

    public PlayedGame()
    {
        Output = Run.Run(null, Commands(Stages));
    }

    public static string[] Commands(string lines)
    {
        return lines.Split('\n', ';').Select(c =>
        {
            string[] w = c.Trim().Split(' ');
            return w[0] == "drag" && w.Length == 3 ? "drag \"Tile:(" + w[1].Replace(",", ".0, ") + ".0)\" \"Tile:(" + w[2].Replace(",", ".0, ") + ".0)\"" : c.Trim();
        }).ToArray();
    }

    /// <summary>
    /// A new player process that goes on from this game's save.
    /// </summary>
    public PlayerRun Continue()
    {
        PlayerRun p = new PlayerRun();
        Directory.CreateDirectory(p.SaveDir);
        foreach (string f in Directory.GetFiles(Run.SaveDir)) File.Copy(f, Path.Combine(p.SaveDir, Path.GetFileName(f)));
        return p;
    }
}

/// <summary>
/// The test classes that go on from the played game share one, built once.
/// </summary>
[CollectionDefinition("PlayedGame")]
public class PlayedGameCollection : ICollectionFixture<PlayedGame>
{
}

/// <summary>
/// The reward jobs as the player runs them: character skill, daily bonus, daily missions,
/// achievements, characters, roulette, chapter tickets and star stages.
/// </summary>
[Collection("PlayedGame")]
public class RewardTests
{
    readonly PlayedGame game;

    public RewardTests(PlayedGame game)
    {
        this.game = game;
    }

    static string After(string output, string mark)
    {
        int i = output.LastIndexOf(mark);
        Assert.True(i >= 0, mark + " not shown");
        return output.Substring(i);
    }

    static int Count(string s, string part)
    {
        return s.Split(part).Length - 1;
    }

    [Fact]
    public void SkillFillsFromMatchesAndCanBeBought()
    {
        var p = new PlayerRun();
        p.Run(null, ToStartPopup);
        // Colour 0 is the skill's colour: three of them fill the gauge; the skill makes a bomb.
        string o = p.Run("Mobile_Game", "wait 6", "drag \"Tile:(0.0, 4.0)\" \"Tile:(1.0, 4.0)\"", "wait 5",
            "tree labelActiveSkillCondition", "click skillButtonObject", "wait 4", "tree blockParent",
            "click spriteActiveSkill", "wait 1", "tree labelSkillPrice", "click OnChargeSkillButtonClicked", "wait 4", "tree blockParent",
            "click spriteActiveSkill", "wait 1", "tree labelSkillPrice", "click OnChargeSkillButtonClicked", "wait 1", "tree PopupPanel");
        Assert.Contains("labelActiveSkillCondition [UILabel] (0.0, 0.0, 0.0) text=\"00\"", o);
        string[] boards = o.Split("blockParent [");
        Assert.Equal(1, Count(boards[1], "BombBlock ["));
        Assert.Equal(2, Count(boards[2], "BombBlock ["));
        // The second charge costs 5000 coins, more than the player has: the coin shop opens.
        Assert.Contains("text=\"5000\"", o);
        Assert.Contains("GeneralShopPopup", After(o, "PopupPanel ["));
    }

    [Fact]
    public void DailyBonusPaysOncePerDay()
    {
        var p = new PlayerRun();
        string o = p.Run(null, "click StartButton", "wait 3", "tree DailyBonusCell0", "tree labelCoin",
            "click DailyBonusCell0/getButton", "wait 6", "tree labelCoin");
        Assert.Contains("dayLabel [UILabel] (-0.5, 0.0, 0.0) text=\"Day 1\"", o);
        Assert.Contains("text=\"500\"", o);
        Assert.Contains("text=\"550\"", After(o, "labelCoin"));
        // Back on the map the same day: not due, no popup.
        o = p.Run(null, "click StartButton", "wait 6", "tree ItemUIPanel", "tree labelCoin");
        Assert.DoesNotContain("DailyBonusPopup", o);
        Assert.Contains("text=\"550\"", o);
    }

    [Fact]
    public void DailyMissionCountsPlayAndPays()
    {
        PlayerRun p = game.Continue();
        int items = Owned(p, "BGame_AddMoveCount");
        string o = p.Run(null, "click StartButton", "wait 6", "tree Hud",
            "click DailyMissionButton/buttonObject", "wait 2", "tree DailyMissionPopup", "click collectButton#1", "wait 3",
            "click collectButton#1", "wait 3", "click collectButton#1", "wait 3", "click collectButton#1", "wait 3",
            "tree DailyMissionPopup", "tree Hud", "click NotificationButton", "wait 2", "tree MessageBoxPopup(Clone)/ScrollView",
            "click objGetButton#1", "wait 2", "click objGetButton#1", "wait 2", "tree MessageBoxPopup(Clone)/ScrollView");
        // Clearing blocks of four colours in play completed Mia's missions; Kai's needs a character not owned.
        Assert.Equal(4, Count(o.Split("DailyMissionPopup [")[1], "text=\"Complete\""));
        Assert.Contains("needCharacter", o);
        Assert.Equal(4, Count(After(o, "DailyMissionPopup ["), "stamp ["));
        // Coins and gems are paid at once; the life and the item come as inbox gifts.
        string[] huds = o.Split("Hud [");
        Assert.Equal(Number(huds[1], "labelCoin") + 100, Number(huds[2], "labelCoin"));
        Assert.Equal(Number(huds[1], "labelGem") + 5, Number(huds[2], "labelGem"));
        string[] inbox = o.Split("ScrollView [");
        Assert.Contains("text=\"sent you a life\"", inbox[1]);
        Assert.Contains("text=\"Daily mission reward\"", inbox[1]);
        // The item gift shows the item's icon from itemMetaData, not coins.
        Assert.Contains("spriteName=\"item_addmove\"", inbox[1]);
        Assert.DoesNotContain("MessageBoxItemCell", inbox[2]);
        Assert.Equal(items + 1, Owned(p, "BGame_AddMoveCount"));
    }

    static int Number(string tree, string label)
    {
        return int.Parse(Label(tree, label).Split("text=\"")[1].Split('"')[0]);
    }

    // The count of an item in the inventory that the game saves.
    static int Owned(PlayerRun p, string item)
    {
        string file = Path.Combine(p.SaveDir, "item_inventory_file");
        return !File.Exists(file) ? 0 : File.ReadAllText(file).Split('^').Where(e => e.StartsWith(item + ",")).Select(e => int.Parse(e.Split(',')[1])).Sum();
    }

    // The achievements tab, opened from the map's option button.
    static readonly string[] ToAchievements = { "click OptionButton", "wait 2", "click achieveButtonClicked", "wait 2", "click OnAchievementTabButtonClicked", "wait 2" };

    [Fact]
    public void AchievementRewardAfterClearingAStage()
    {
        // The stage-clear row, the first of the tab.
        string[] open = Then(ToAchievements, "tree AchievementItemCell(Clone)#1");
        var p = new PlayerRun();
        string o = p.Run(null, ToStartPopup.Concat(new[] { "click GameStartPopup(Clone)/closeButton", "wait 2" }).Concat(open).Concat(new[] {
            "click AchievementMissionPopup(Clone)/OnCloseButtonClicked", "wait 2",
            "click \"INDEX:0/1-1\"", "wait 2", "click GameStartPopup(Clone)/startButton", "wait 10",
            "drag \"Tile:(2.0, 0.0)\" \"Tile:(3.0, 0.0)\"", "wait 20", "click ResultPopup(Clone)/closeButtonTouched", "wait 8",
            "click NotiEventPopup(Clone)/closeButtonClicked", "wait 2", "tree labelCoin" }).Concat(open).Concat(new[] {
            "click objectRewardButton", "wait 4", "tree AchievementItemCell(Clone)#1", "tree labelCoin" }).ToArray());
        string[] cells = o.Split("AchievementItemCell(Clone) [");
        // Before any clear: 0/1 and no reward button.
        Assert.Contains("text=\"0/1\"", cells[1]);
        Assert.DoesNotContain("objectRewardButton", cells[1]);
        Assert.Contains("text=\"1/1\"", cells[2]);
        Assert.Contains("objectRewardButton", cells[2]);
        int before = int.Parse(o.Split("labelCoin")[1].Split("text=\"")[1].Split('"')[0]);
        // 200 coins paid; the next step (4 stages) shows.
        Assert.Contains("text=\"1/4\"", cells[3]);
        Assert.Contains("text=\"" + (before + 200) + "\"", After(o, "labelCoin"));
    }

    [Fact]
    public void ItemUsedInPlayCountsTowardItsAchievement()
    {
        // A save that has come to stage 3-8, whose item bar first offers the add-block item.
        var p = new PlayerRun();
        Directory.CreateDirectory(p.SaveDir);
        File.WriteAllText(Path.Combine(p.SaveDir, "max_stage"), "17");
        string[] take = { "click \"ItemUnlockPopup(Clone)/buttonSmall\"", "wait 2" };
        string o = p.Run(null, ToStartPopup.Concat(new[] { "click \"INDEX:17/3-8\"", "wait 3", "click startButton", "wait 12" })
            .Concat(take).Concat(take).Concat(take).Concat(new[] { "click ItemButton2", "wait 1", "click UseButton", "wait 3",
            "click ExitButton", "wait 1", "click popupOKClicked", "wait 5" }).Concat(Then(ToAchievements, "tree AchievementItemCell(Clone)#2")).ToArray());
        string item = o.Split("AchievementItemCell(Clone) [")[1];
        Assert.Contains("text=\"Item User\"", item);
        Assert.Contains("text=\"1/3\"", item);
    }

    [Fact]
    public void RouletteSpinsOnceThenCoolsDown()
    {
        string o = game.Continue().Run(null, "click StartButton", "wait 6", "tree Hud",
            "click RouletteButton/buttonObject", "wait 2", "click spinButtonSprite", "wait 12", "tree itemCountLabel",
            "click okButton", "wait 4", "tree Hud", "click RoulettePanel/spinBoard/closeButton", "wait 3",
            "click RouletteButton/buttonObject", "wait 2", "click spinButtonSprite", "wait 12", "tree RoulettePanel", "tree Hud");
        string[] huds = o.Split("Hud [");
        // The prize shown is paid: the seeded first spin shows 5 gems (the wheel's life goes to the
        // inbox, SocialPlayedTests).
        Assert.Contains("text=\"5 Gems\"", o.Split("itemCountLabel [")[1].Split('\n')[0]);
        Assert.Equal(int.Parse(Label(huds[1], "labelGem").Split('"')[1]) + 5, int.Parse(Label(huds[2], "labelGem").Split('"')[1]));
        // Not ready: the spin button does nothing.
        foreach (string label in new[] { "labelCoin", "labelGem" }) Assert.Equal(Label(huds[2], label), Label(huds[3], label));
    }

    static string Label(string tree, string name)
    {
        return tree.Split(name + " [")[1].Split('\n')[0];
    }

    [Fact]
    public void TokenShopSellsTheRouletteResetForTokensAlone()
    {
        PlayerRun p = game.Continue();
        File.WriteAllText(Path.Combine(p.SaveDir, "token_file_name"), "15");
        string o = p.Run(null, "click StartButton", "wait 6", "tree Hud", "click TokenShopButton", "wait 2",
            "click \"TokenShopItemButton(Clone)#1\"", "wait 2", "click TokenShopItemBuyComponent(Clone)/okButtonClicked", "wait 2",
            "click \"TokenShopItemButton(Clone)#2\"", "wait 2", "click TokenShopItemBuyComponent(Clone)/okButtonClicked", "wait 2",
            "tree TokenShopPopup(Clone)/currentTokenLabel", "tree Hud", "click TokenShopPopup(Clone)/CloseButtonClicked", "wait 2",
            "click RouletteButton/buttonObject", "wait 2", "click spinButtonSprite", "wait 12", "click okButton", "wait 4", "tree RoulettePanel",
            "click resetButtonSprite", "wait 12", "click okButton", "wait 4", "tree RoulettePanel");
        // The hammer (5 tokens) and the reset (10) take the 15 tokens and nothing else.
        Assert.Contains("currentTokenLabel [UILabel] (0.0, 0.0, 0.0) text=\"0\"", o);
        string[] huds = o.Split("Hud [");
        Assert.Equal(Label(huds[1], "labelGem"), Label(huds[2], "labelGem"));
        Assert.Equal(1, Owned(p, "InGame_RemoveOneBlock") - Owned(game.Run, "InGame_RemoveOneBlock"));
        // After a spin the reset stands in for the spin button; it spins at once and is used up.
        string[] panels = o.Split("RoulettePanel [");
        Assert.Contains("resetButtonLabel [UILabel] (0.0, 0.0, 0.0) text=\"(Available:1)\"", panels[1]);
        Assert.DoesNotContain("spinButtonSprite", panels[1]);
        Assert.DoesNotContain("resetButtonSprite", panels[2]);
        Assert.Contains("labelTime [UILabel] (0.0, 0.0, 0.0) text=\"01:59", panels[2]);
    }

    [Fact]
    public void ChapterTicketIsPaidInCoinsAndTheNextWaits()
    {
        string o = game.Output;
        Assert.Contains("priceLabel [UILabel] (0.0, 0.0, 0.0) text=\"700\"", o);
        // 550 coins and 49 for each clear of chapter 1 (Mia's +10%): 746, and the unlock takes 700.
        Assert.Contains("labelCoin [UILabel] (0.3, 0.9, 0.0) text=\"746\"\n", o.Split("TicketBuyPopup(Clone) [")[1]);
        Assert.Contains("labelCoin [UILabel] (0.3, 0.9, 0.0) text=\"46\"\n", o.Split("TicketUnlockedPopup(Clone) [")[1]);
        // Chapter 3 waits behind the next ticket.
        Assert.Contains("TicketBuyPopup(Clone) [", After(o, "ItemUIPanel ["));
    }

    [Fact]
    public void CharactersCollectSelectAndUpgrade()
    {
        // Leo is the stage 2 reward.
        Assert.Contains("labelChracterName [UILabel] (0.0, 0.0, 0.0) text=\"Leo\"", game.Output.Split("CharacterCollectPopup(Clone) [")[1]);
        string o = game.Continue().Run(null, "click StartButton", "wait 6", "click \"INDEX:5/2-2\"", "wait 2",
            "click CharacterChangeButtonClicked", "wait 2", "click OnSelectButttonClicked#2", "wait 2",
            "click CharacterSelectPopup(Clone)/CloseButtonClicked", "wait 2", "tree GameStartHardPopup(Clone)/spriteCharacterImage",
            "drag CharacterSelectItem_000+000 CharacterSelectItem_000+000", "wait 2", "tree selectedCharacterLevelNameLabel",
            "click GameStartHardPopup(Clone)/closeButton", "wait 2", "click BackChapterButton", "wait 4", "click \"INDEX:1/1-2\"", "wait 2", "click CharacterRecommend", "wait 2",
            "tree selectedCharacterLevelNameLabel", "click GameStartPopup(Clone)/closeButton", "wait 2", "tree labelCoin",
            "click CharacterButton", "wait 2", "click OnUpgradeButttonClicked#1", "wait 2", "click OnSelectButttonClickedAtDetailPopup", "wait 2",
            "tree CharacterLevelUpPopup(Clone)", "tree labelCoin", "click CharacterLevelUpPopup(Clone)/OnCloseButtonClicked", "wait 2",
            "click OnUpgradeButttonClicked#1", "wait 2", "click OnSelectButttonClickedAtDetailPopup", "wait 2", "tree PopupPanel");
        // Leo picked in the character list, then Mia on the start popup's carousel.
        Assert.Contains("spriteName=\"ch_1_full\"", o);
        Assert.Contains("text=\"Lv.1 Mia\"", o);
        // Stage 2 recommends Leo: its badge turns the carousel to him.
        Assert.Contains("text=\"Lv.1 Leo\"", o.Split("selectedCharacterLevelNameLabel")[2]);
        int before = int.Parse(o.Split("labelCoin")[1].Split("text=\"")[1].Split('"')[0]);
        Assert.Contains("labelCharacterGrade [UILabel] (0.0, 0.0, 0.0) text=\"Lv 2\"", o.Split("CharacterLevelUpPopup(Clone) [")[1]);
        Assert.Contains("text=\"" + (before - 200) + "\"", o.Split("labelCoin")[2]);
        // Level 3 costs 5000 coins: the coin shop opens.
        Assert.Contains("GeneralShopPopup", After(o, "PopupPanel ["));
    }

    [Fact]
    public void StarStageOpensWithStarsAndPaysTokens()
    {
        var p = new PlayerRun();
        string o = p.Run(null, "click StartButton", "wait 3", "click DailyBonusCell0/getButton", "wait 6",
            "click GameStartPopup(Clone)/closeButton", "wait 2",
            // No stars yet: the popup tells how many are needed and shows no start button.
            "click StarStageButton", "wait 2", "tree StarStagePopup(Clone)", "click StarStagePopup(Clone)/OnCloseButtonClicked", "wait 2",
            "click \"INDEX:0/1-1\"", "wait 2", "click GameStartPopup(Clone)/startButton", "wait 10", "drag \"Tile:(2.0, 0.0)\" \"Tile:(3.0, 0.0)\"", "wait 20",
            "click ResultPopup(Clone)/closeButtonTouched", "wait 8",
            "click StarStageButton", "wait 2", "click StarStagePopup(Clone)/startButton", "wait 10", "scene", "tree blockParent",
            "drag \"Tile:(2.0, 0.0)\" \"Tile:(3.0, 0.0)\"", "wait 20", "tree PopupPanel", "tree TokenGamePanel/tokenLabel",
            // Its result closes to the map; played again (for coins), its retry opens a start popup.
            "click StarStageResultPopup(Clone)/OnCloseButtonClicked", "wait 8", "scene", "click StarStageButton", "wait 2",
            "click StarStagePopup(Clone)/startButton", "wait 10", "drag \"Tile:(2.0, 0.0)\" \"Tile:(3.0, 0.0)\"", "wait 20",
            "click StarStageResultPopup(Clone)/OnRetryButtonClicked", "wait 3", "tree PopupPanel");
        Assert.Contains("text=\"Collect 1 stars in chapter 1", o);
        Assert.DoesNotContain("startButton [", o.Split("StarStagePopup(Clone) [")[1].Split("messageReceiver")[0]);
        Assert.Contains("TokenBlock [", After(o, "Mobile_Game"));
        Assert.Contains("StarStageResultPopup(Clone) [", o);
        Assert.Contains("tokenLabel [UILabel] (0.0, 0.0, 0.0) text=\"2\"", o);
        Assert.Contains("Mobile_Map", After(o, "tokenLabel ["));
        Assert.Contains("GameStartPopup(Clone) [", After(o, "PopupPanel ["));
    }
}
