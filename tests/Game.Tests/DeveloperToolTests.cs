using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// The makers' tools: the debug console, cheat mode, the test switch and the map guide builder.
/// </summary>
public class DeveloperToolTests
{
    [Fact]
    public void DebugConsoleTogglesWithCtrlShiftD()
    {
        string o = new PlayerRun().Run(null, "wait 1", "tree DebugPanel", "key D", "tree DebugPanel",
            "key LeftControl+LeftShift+D", "tree DebugPanel", "key LeftControl+LeftShift+D", "tree DebugPanel");
        string[] trees = o.Split("DebugPanel [DebugPanel, UIPanel] (0.0, 0.0, 0.0)");
        Assert.StartsWith(" disabled=UIPanel\n", trees[1]);
        Assert.StartsWith(" disabled=UIPanel\n", trees[2]);
        Assert.StartsWith("\n", trees[3]);
        Assert.StartsWith(" disabled=UIPanel\n", trees[4]);
    }

    [Fact]
    public void FiveFingerTapsSwitchCheatModeAndSwapPatternClearsStage()
    {
        // Ten five-finger taps on the title; then on stage 1 twelve swaps that match nothing, in the
        // pattern hhvvhhvvhhvv ("h": tiles apart in y, "v": apart in x).
        var cmds = new List<string> { "wait 1" };
        for (int i = 0; i < 10; i++) cmds.Add("touch 5");
        cmds.AddRange(new[] { "click StartButton", "wait 3", "click DailyBonusCell0/getButton", "wait 6", "click startButton", "wait 8" });
        foreach (char c in "hhvvhhvvhhvv")
        {
            cmds.Add(c == 'h' ? "drag \"Tile:(5.0, 5.0)\" \"Tile:(5.0, 4.0)\"" : "drag \"Tile:(4.0, 5.0)\" \"Tile:(5.0, 5.0)\"");
            cmds.Add("wait 1");
        }
        cmds.AddRange(new[] { "wait 25", "tree PopupPanel" });
        string o = new PlayerRun().Run(null, cmds.ToArray());
        Assert.Contains("ResultPopup(Clone)", o);
        Assert.Contains("successNextButton", o);
    }

    [Fact]
    public void TestSwitchFlipsAndConsoleSlides()
    {
        string o = new PlayerRun().Run(null, "wait 1", "click TestModeButton", "click TestModeToggleButton", "wait 0.5", "tree TestConsole",
            "click TestModeButton", "click TestModeToggleButton", "wait 0.5", "tree TestConsole");
        string[] trees = o.Split("TestConsole [");
        Assert.Contains("local=(200, 0)", trees[1]);
        Assert.Contains("text=\"TEST ON !\"", trees[1]);
        Assert.Contains("local=(330, 0)", trees[2]);
        Assert.Contains("text=\"TEST OFF.\"", trees[2]);
    }

    [Fact]
    public void MapGuideLoadsChangesAndSaves()
    {
        // The tool saves beside the guides it loads: the Resources folder of the player's output.
        string saved = Path.Combine(AppContext.BaseDirectory, "Resources", "MapGuide", "m_guide_10.txt");
        try
        {
            var p = new PlayerRun();
            string o = p.Run("Mobile_MapGuideBuilder", "wait 0.5", "tree BGTexture", "click BGNameButton", "type \\b2", "key Return",
                "click ChangeBGButton", "drag BGTexture BGTexture", "click FileNameButton", "type 0", "key Return", "click SaveButton", "click LoadButton");
            Assert.Contains("guide_3 [UISprite, BoxCollider] (0.2, -0.2, 0.0) local=(100, -110)", o);
            Assert.Equal("map_bg_2\n-100,-420;60,-330;-60,-220;100,-110;0,0\n0,-460\n0,-30\n", File.ReadAllText(saved));
            // The next start opens the file last loaded.
            o = p.Run("Mobile_MapGuideBuilder", "wait 0.5", "tree \"UI Root\"");
            Assert.Contains("text=\"m_guide_10\"", o);
            Assert.Contains("text=\"map_bg_2\"", o);
            Assert.Contains("guide_4 [", o);
        }
        finally
        {
            File.Delete(saved);
        }
    }
}
