using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.Purchasing;
using Xunit;
using static PlayerRun;

/// <summary>
/// Lives, shops, purchases, items and buying more moves, played through the player. A new save
/// starts with 5 lives, 500 coins and 10 gems.
/// </summary>
public class ShopTests
{
    // Title, daily bonus, and the first-run start popup of stage 1 (its item bar offers the hammer).
    static readonly string[] ToStage1 = { "click StartButton", "wait 3", "click DailyBonusCell0/getButton", "wait 6", "click startButton", "wait 12" };

    // Five matching swaps on the debug stage Map/RawMapData (5 moves) that leave its goal unmet.
    static readonly string[] OutOfMoves =
    {
        "drag \"Tile:(3.0, 2.0)\" \"Tile:(4.0, 2.0)\"", "wait 3", "drag \"Tile:(1.0, 1.0)\" \"Tile:(2.0, 1.0)\"", "wait 3",
        "drag \"Tile:(1.0, 3.0)\" \"Tile:(1.0, 4.0)\"", "wait 3", "drag \"Tile:(0.0, 0.0)\" \"Tile:(0.0, 1.0)\"", "wait 3",
        "drag \"Tile:(2.0, 0.0)\" \"Tile:(2.0, 1.0)\"", "wait 3",
    };

    // Title and daily bonus, then the first-run start popup closed: the map with its HUD.
    static readonly string[] ToMap = { "click StartButton", "wait 3", "click DailyBonusCell0/getButton", "wait 6", "click closeButton", "wait 2" };

    // Start stage 1 from the map (one life), then quit it back to the map.
    static readonly string[] PlayAndQuit = { "click \"INDEX:0/1-1\"", "wait 3", "click startButton", "wait 8", "click ExitButton", "wait 1", "click popupOKClicked", "wait 5" };

    static string Line(string output, string start, int n = 0)
    {
        return output.Split('\n').Where(l => l.TrimStart().StartsWith(start)).ElementAt(n).Trim();
    }

    [Fact]
    public void InGameItemIsGivenUsedAndBoughtWhenNoneLeft()
    {
        var p = new PlayerRun();
        string o = p.Run(null, Then(ToStage1,
            "click \"ItemUnlockPopup(Clone)/buttonSmall\"", "wait 2", "tree ItemButton0/countLabel",
            "click ItemButton0", "wait 1", "drag \"Tile:(2.0, 2.0)\" \"Tile:(2.0, 2.0)\"", "wait 1", "tree \"Tile:(2.0, 2.0)\"",
            "click UseButton", "frames 20", "tree effectParent", "wait 3", "tree ItemButton0/countLabel",
            // None left: the tap opens the buy popup; 5 gems buy one.
            "click ItemButton0", "wait 2", "tree ItemBuyComponent(Clone)/priceLabel", "click okButtonClicked", "frames 30",
            "tree BuyCompletePopup(Clone)/titleLabel", "wait 2", "tree ItemButton0/countLabel",
            "click ItemButton0", "wait 1", "drag \"Tile:(4.0, 4.0)\" \"Tile:(4.0, 4.0)\"", "wait 1", "tree \"Tile:(4.0, 4.0)\"",
            "click UseButton", "frames 20", "tree effectParent",
            "click ExitButton", "wait 1", "click popupOKClicked", "wait 5", "tree labelGem"));
        string[] counts = o.Split('\n').Where(l => l.StartsWith("countLabel")).ToArray();
        Assert.Contains("text=\"1\"", counts[0]);
        Assert.Contains("text=\"\"", counts[1]);
        Assert.Contains("text=\"1\"", counts[2]);
        // Each hammer breaks the block on its chosen tile (the pooled effect of the second starts anew).
        foreach (string n in new[] { "2", "4" })
        {
            string tile = Regex.Match(o, $@"Tile:\({n}\.0, {n}\.0\) .* (local=\([^)]*\))").Groups[1].Value;
            Assert.Matches(@"BreakEffect \[TrailRenderer, BreakEffect\] \([^)]*\) " + Regex.Escape(tile), o);
        }
        Assert.Contains("priceLabel [UILabel] (0.0, 0.0, 0.0) text=\"5\"", o);
        Assert.Contains("text=\"Purchase completed\"", o);
        // Back on the map: the 5 gems were taken from the 10 held.
        Assert.Equal("labelGem [UILabel] (-0.3, 0.9, 0.0) text=\"5\"", Line(o, "labelGem"));
    }

    [Fact]
    public void OutOfMovesBuysFiveMoreOrEndsInFailure()
    {
        var p = new PlayerRun();
        // First time (after the hammer's unlock popup): 9 of the 10 gems buy 5 moves, play goes on.
        string bought = p.Run("Mobile_Game", Then(new[] { "wait 8", "click \"ItemUnlockPopup(Clone)/buttonSmall\"", "wait 2" }, Then(OutOfMoves,
            "tree BuyMoreChancePopup(Clone)/priceLabel", "click itemBought", "wait 3", "tree BasicGamePanel/turnLabel", "tree PopupPanel")));
        Assert.Contains("priceLabel [UILabel] (0.0, 0.0, 0.0) text=\"9\"", bought);
        Assert.Contains("turnLabel [UILabel, TransformBehaviour] (0.0, 0.0, 0.0) text=\"5\"", bought);
        Assert.DoesNotContain("BuyMoreChancePopup(Clone)", bought.Substring(bought.IndexOf("turnLabel")));

        // Again with 1 gem left: buying opens the gem shop, declining gives the fail result.
        string declined = p.Run("Mobile_Game", Then(new[] { "wait 10" }, Then(OutOfMoves,
            "click itemBought", "wait 1", "tree PopupPanel", "click itemCanceled", "wait 6", "tree PopupPanel")));
        int shop = declined.IndexOf("GeneralShopPopup(Clone)");
        Assert.True(shop > 0);
        Assert.Contains("gemTabSprite [UISprite, UIButton, BoxCollider] (0.0, 0.0, 0.0) spriteName=\"tab_on_mobile\"", declined);
        Assert.Contains("ResultPopup(Clone)", declined.Substring(shop));
        Assert.Contains("failObject []", declined);
        Assert.DoesNotContain("successNextButton", declined.Substring(shop));
    }

    [Fact]
    public void LivesCountDownRefillForGemsAndComeFreeWhenGone()
    {
        var p = new PlayerRun();
        string o = p.Run(null, Then(ToStage1, "click ExitButton", "wait 1", "click popupOKClicked", "wait 5",
            "tree HeartManager", "wait 10", "tree HeartManager/timeLabel",
            // The heart opens the life shop; 20 gems for unlimited lives is more than the 10 held.
            "click HeartManager", "wait 2", "click UnlimitedButton", "wait 2", "tree GeneralShopPopup(Clone)/gemTabSprite",
            "click staminaTabSprite", "wait 1", "click RefillButton", "wait 2", "tree Hud")
            // Five more plays use the five lives; back on the map with none, unlimited lives are given.
            .Concat(Enumerable.Repeat(PlayAndQuit, 5).SelectMany(c => c))
            .Concat(new[] { "tree ItemUIPanel", "click OnGetButtonClicked", "wait 2", "tree HeartManager" }).ToArray());
        Assert.Equal("heartLabel [UILabel] (0.0, 0.9, 0.0) text=\"4\"", Line(o, "heartLabel"));
        // The life's countdown went on during the stage.
        Assert.Equal("timeLabel [UILabel] (0.0, 0.9, 0.0) text=\"29:45\"", Line(o, "timeLabel"));
        Assert.Equal("timeLabel [UILabel] (0.0, 0.9, 0.0) text=\"29:35\"", Line(o, "timeLabel", 1));
        Assert.Contains("spriteName=\"tab_on_mobile\"", Line(o, "gemTabSprite"));
        Assert.Equal("heartLabel [UILabel] (0.0, 0.9, 0.0) text=\"5\"", Line(o, "heartLabel", 1));
        Assert.Equal("labelGem [UILabel] (-0.3, 0.9, 0.0) text=\"4\"", Line(o, "labelGem"));
        Assert.Contains("FreeLifePopup(Clone)", o);
        Assert.Contains("spriteName=\"lives_ui_unlimited\"", o);
        Assert.Contains("unlimitedTime [UILabel] (0.0, 0.9, 0.0) text=\"01:59:59\"", o);
    }

    [Fact]
    public void CoinsBoughtForGemsAndTokenShopLacksTokens()
    {
        var p = new PlayerRun();
        // A touch on the coins opens the coin shop; the second of the three coin packs: 1200 coins for all 10 gems.
        string o = p.Run(null, Then(ToMap, "tree Hud", "drag CoinManager CoinManager", "wait 2", "click \"CoinButton(Clone)#2\"", "wait 2", "tree Hud",
            "click TokenShopButton", "wait 2", "tree TokenShopPopup(Clone)", "click \"TokenShopItemButton(Clone)#1\"", "wait 2",
            "click TokenShopItemBuyComponent(Clone)/okButtonClicked", "wait 2", "tree TokenShopPopup(Clone)/messagePopupObject"));
        int coins = int.Parse(Regex.Match(Line(o, "labelCoin"), "text=\"(\\d+)\"").Groups[1].Value);
        Assert.Equal($"labelCoin [UILabel] (0.3, 0.9, 0.0) text=\"{coins + 1200}\"", Line(o, "labelCoin", 1));
        Assert.Equal("labelGem [UILabel] (-0.3, 0.9, 0.0) text=\"0\"", Line(o, "labelGem", 1));
        Assert.Equal("currentTokenLabel [UILabel] (0.0, 0.0, 0.0) text=\"0\"", Line(o, "currentTokenLabel"));
        Assert.Contains("spriteName=\"item_hammer\"", Line(o, "spriteItem"));
        Assert.Contains("text=\"Not enough tokens\"", Line(o, "messageLabel"));
    }

    [Fact]
    public void StorePurchasesFailUnpaidAndGrantNothing()
    {
        var p = new PlayerRun();
        string o = p.Run(null, Then(ToMap, "click PackageItemEventButton", "wait 2", "tree PackageItemEventPopup(Clone)/priceLabel", "click buyButtonClicked", "wait 2",
            "tree PackageItemEventPopup(Clone)", "click popupClosed", "wait 2",
            "click FirstPurchaseEventButton", "wait 2", "tree \"GemButton(Clone)/priceLabel\"", "click \"GemButton(Clone)\"", "wait 1", "tree \"GemButton(Clone)/priceLabel\"",
            "click \"GemButton(Clone)\"", "wait 2", "tree \"GemButton(Clone)/priceLabel\"", "tree Hud"));
        Assert.Contains("loadingObject", o);
        // The store's prices show before a purchase is asked for.
        Assert.Equal("priceLabel [UILabel] (0.0, 0.0, 0.0) text=\"$19.99\"", Line(o, "priceLabel"));
        Assert.Equal("priceLabel [UILabel] (0.0, 0.0, 0.0) text=\"$4.99\"", Line(o, "priceLabel", 1));
        Assert.Equal("priceLabel [UILabel] (0.0, 0.0, 0.0) text=\"Buy?\"", Line(o, "priceLabel", 2));
        // The store answers a frame later: the failure display replaces the spinner.
        Assert.Contains("priceLabel [UILabel] (0.0, 0.0, 0.0) text=\"RELOAD\"", o);
        Assert.Equal("labelGem [UILabel] (-0.3, 0.9, 0.0) text=\"10\"", Line(o, "labelGem"));
    }

    [Fact]
    public void PaidGemPurchaseGrantsGemsAndEndsFirstPurchaseOffer()
    {
        // The test makes the billing stand-in pay, so the player runs in this process.
        var p = new PlayerRun();
        StandardPurchasingModule.TestPays = true;
        string o;
        try
        {
            o = p.RunHere(null, Then(ToMap, "click FirstPurchaseEventButton", "wait 2", "click \"GemButton(Clone)\"", "wait 1",
                "click \"GemButton(Clone)\"", "wait 3", "tree Hud", "tree PopupPanel", "key Escape", "wait 2", "click StartButton", "wait 6", "tree EventButtons"));
        }
        finally
        {
            StandardPurchasingModule.TestPays = false;
        }
        // The pack's 50 gems and 10 extra gems on top of the 10 held; the shop closes.
        Assert.Equal("labelGem [UILabel] (-0.3, 0.9, 0.0) text=\"70\"", Line(o, "labelGem"));
        Assert.DoesNotContain("GeneralShopPopup", o);
        // A gem buyer is saved as one: the map comes back without the first-purchase offer.
        Assert.DoesNotContain("FirstPurchaseEventButton", o.Substring(o.IndexOf("EventButtons [")));
    }
}
