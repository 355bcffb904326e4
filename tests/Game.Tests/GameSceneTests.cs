using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// A stage played in Mobile_Game through the player: the debug stage Map/RawMapData (5 moves,
/// collect 12 of colour 0 and 10 of colour 1). Random is seeded, so every run deals the same board.
/// </summary>
public class GameSceneTests
{
    static string Drag(int x1, int y1, int x2, int y2)
    {
        return $"drag \"Tile:({x1}.0, {y1}.0)\" \"Tile:({x2}.0, {y2}.0)\"";
    }

    static string Label(string tree, string name)
    {
        return Regex.Match(tree, "\n  " + name + @" \[[^\]]*\] \([^)]*\) text=""(\d*)""").Groups[1].Value;
    }

    // Colour of the normal block on each tile, matching tiles and blocks by local position.
    static Dictionary<(int, int), int> Board(string tree)
    {
        var tiles = Regex.Matches(tree, @"Tile:\((\d)\.0, (\d)\.0\) \[[^\]]*\] \([^)]*\) local=\((-?\d+), (-?\d+)\)")
            .ToDictionary(m => m.Groups[3].Value + "," + m.Groups[4].Value, m => (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value)));
        var board = new Dictionary<(int, int), int>();
        foreach (Match m in Regex.Matches(tree, @"BlockContainer \[BlockContainer\] \([^)]*\) local=\((-?\d+), (-?\d+)\)\n.*\n\s+NormalBlock .*\n.*spriteName=""block_(\d)"""))
            if (tiles.TryGetValue(m.Groups[1].Value + "," + m.Groups[2].Value, out var xy))
                board[xy] = int.Parse(m.Groups[3].Value);
        return board;
    }

    static bool HasLine(Dictionary<(int, int), int> b, (int x, int y) at)
    {
        foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
        {
            int n = 1;
            for (int s = -1; s <= 1; s += 2)
                for (int i = 1; b.TryGetValue((at.x + s * dx * i, at.y + s * dy * i), out int c) && c == b[at]; i++) n++;
            if (n >= 3) return true;
        }
        return false;
    }

    [Fact]
    public void SwapMatchesScoresAndCountsDown()
    {
        var p = new PlayerRun();
        string first = p.Run("Mobile_Game", "wait 1.5", "tree PopupPanel", "wait 4.5", "tree GameLayerParents", "tree BasicGamePanel");
        Assert.Contains("GameMissionPopup(Clone)", first);
        var board = Board(first);
        Assert.Equal(36, board.Count);
        // The first swap of two neighbours that lines up three of a colour.
        var swap = board.Keys.SelectMany(a => new[] { (a, b: (a.Item1 + 1, a.Item2)), (a, b: (a.Item1, a.Item2 + 1)) })
            .Where(s => board.ContainsKey(s.b)).First(s =>
            {
                var t = new Dictionary<(int, int), int>(board) { [s.a] = board[s.b], [s.b] = board[s.a] };
                return HasLine(t, s.a) || HasLine(t, s.b);
            });
        string then = p.Run("Mobile_Game", "wait 6", Drag(swap.a.Item1, swap.a.Item2, swap.b.Item1, swap.b.Item2), "wait 4",
            "tree GameLayerParents", "tree BasicGamePanel");
        Assert.Equal("5", Label(first, "turnLabel"));
        Assert.Equal("0", Label(first, "scoreLabel"));
        Assert.Equal("4", Label(then, "turnLabel"));
        Assert.True(int.Parse(Label(then, "scoreLabel")) > 0);
        // The cleared blocks are replaced by new ones dropped in.
        Assert.Equal(36, Board(then).Count);
        Assert.NotEqual(board.OrderBy(k => k.Key), Board(then).OrderBy(k => k.Key));
    }

    [Fact]
    public void FourInLineMakesCarpetThatClearsItsRow()
    {
        // (1, 4) <-> (2, 4) lines up four in column 1; then three in row 4 take the carpet's block.
        string o = new PlayerRun().Run("Mobile_Game", "wait 6", Drag(1, 4, 2, 4), "wait 4", "tree blockParent",
            Drag(0, 5, 0, 4), "frames 60", "tree blockParent");
        string[] trees = o.Split("blockParent [");
        Assert.Matches(@"local=\(-75, 75\)\n.*\n\s+HorizontalCarpetBlock", trees[1]);
        Assert.DoesNotContain("CarpetBlock", trees[2]);
        foreach (int x in new[] { -125, -75, -25, 25, 75, 125 })
        {
            Assert.DoesNotContain($"local=({x}, 75)", trees[2]);
            Assert.Contains($"local=({x}, 125)", trees[2]);
        }
    }

    [Fact]
    public void GoalReachedShowsResult()
    {
        string o = new PlayerRun().Run("Mobile_Game", "wait 6", Drag(0, 4, 1, 4), "wait 4", Drag(3, 3, 4, 3), "wait 4",
            Drag(0, 0, 1, 0), "wait 7", Drag(1, 2, 2, 2), "wait 12", "tree PopupPanel");
        Assert.Contains("ResultPopup(Clone)", o);
        Assert.True(int.Parse(Regex.Match(o, @"successScoreLabel .* text=""(\d+)""").Groups[1].Value) > 0);
    }

    [Fact]
    public void ObstacleBreaksAndBossThrowsRocks()
    {
        // A save that reached the last stage (chapter 3): the rock stage, then the boss stage.
        Func<PlayerRun> reached = () =>
        {
            var run = new PlayerRun();
            System.IO.Directory.CreateDirectory(run.SaveDir);
            System.IO.File.WriteAllText(System.IO.Path.Combine(run.SaveDir, "max_stage"), "21");
            return run;
        };
        string[] start = { "click StartButton", "wait 8", "click DailyBonusCell0/getButton", "wait 6" };
        var p = reached();
        string o = p.Run(null, start.Concat(new[] { "click \"INDEX:10/3-1\"", "wait 3", "click startButton", "wait 10", "tree PopupPanel",
            "click okButton", "wait 2", "tree blockParent", Drag(1, 4, 2, 4), "wait 6", "tree blockParent", "tree DashboardPanelNormal" }).ToArray());
        // The stage's guide opens at the first input; a match beside the rocks cracks and breaks them.
        Assert.Contains("titleLabel [UILabel] (0.0, 0.0, 0.0) text=\"Rocks\"", o);
        string[] trees = o.Split("blockParent [");
        Assert.Equal(6, Regex.Matches(trees[1], "RockBlock ").Count);
        Assert.Equal(3, Regex.Matches(trees[2], "RockBlock ").Count);
        Assert.Matches("label .* text=\"3\"", o.Split("DashboardPanelNormal [")[1]);
        Assert.DoesNotContain("Exception", p.Log);
        p = reached();
        o = p.Run(null, start.Concat(new[] { "click \"INDEX:20/3-11\"", "wait 3", "click startButton", "wait 10", "click okButton", "wait 2",
            "tree blockParent", Drag(4, 5, 4, 6), "wait 6", "tree blockParent" }).ToArray());
        // The boss throws a rock onto the board.
        trees = o.Split("blockParent [");
        Assert.DoesNotContain("RockBlock", trees[1]);
        Assert.Contains("RockBlock", trees[2]);
        Assert.DoesNotContain("Exception", p.Log);
    }
}
