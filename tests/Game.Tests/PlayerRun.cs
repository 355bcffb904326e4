using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the player as the README starts it, with its own save folder, feeding it commands.
/// </summary>
public class PlayerRun
{
    /// <summary>Title -> map on a new save: the daily bonus is taken, and the avatar's first walk opens stage 1's start popup.</summary>
    public static readonly string[] ToStartPopup = { "click StartButton", "wait 3", "click DailyBonusCell0/getButton", "wait 6" };

    /// <summary>One list of commands, then more.</summary>
    public static string[] Then(string[] first, params string[] more)
    {
        return first.Concat(more).ToArray();
    }

    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>Settings for the player's process (GAME_SERVER_URL, FB_USER).</summary>
    public readonly System.Collections.Generic.Dictionary<string, string> Env = new System.Collections.Generic.Dictionary<string, string>();

    public string Output { get; private set; }

    public string Log { get; private set; }

    public string Run(string scene, params string[] commands)
    {
        return Run(scene, commands, null, null);
    }

    /// <summary>
    /// Runs the commands up to "# between", waits until the output shows the marker, calls between
    /// (as another device would, meanwhile), then runs the rest.
    /// </summary>
    public string Run(string scene, string[] commands, string marker, Action between)
    {
        string dir = AppContext.BaseDirectory;
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(dir, "Player.dll") + "\"" + (scene != null ? " --scene " + scene : ""))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = dir,
        };
        info.Environment["GAME_SAVE_DIR"] = SaveDir;
        info.Environment.Remove("GAME_SERVER_URL");
        info.Environment.Remove("FB_USER");
        foreach (var e in Env)
            info.Environment[e.Key] = e.Value;
        using (Process p = Process.Start(info))
        {
            var err = p.StandardError.ReadToEndAsync();
            StringBuilder output = new StringBuilder();
            p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Append(e.Data).Append('\n'); };
            p.BeginOutputReadLine();
            int cut = between != null ? Array.IndexOf(commands, "# between") : commands.Length;
            p.StandardInput.Write(string.Join("\n", commands.Take(cut)) + "\n");
            if (between != null)
            {
                p.StandardInput.Flush();
                Assert.True(SpinWait.SpinUntil(() => { lock (output) return output.ToString().Contains(marker); }, 300000), "the player did not show " + marker);
                between();
                p.StandardInput.Write(string.Join("\n", commands.Skip(cut)) + "\n");
            }
            p.StandardInput.Close();
            Assert.True(p.WaitForExit(300000), "the player did not end");
            // Without a timeout it also waits until the last output line has been received.
            p.WaitForExit();
            Output = output.ToString();
            Log = err.Result;
        }
        return Checked();
    }

    /// <summary>
    /// Runs the player in the test's own process, for a test that sets a stand-in itself (the
    /// billing stand-in's TestPays). Once a process: the engine and the game keep static state.
    /// </summary>
    public string RunHere(string scene, params string[] commands)
    {
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out, stderr = Console.Error;
        StringWriter output = new StringWriter(), err = new StringWriter();
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
        Console.SetIn(new StringReader(string.Join("\n", commands) + "\n"));
        Console.SetOut(output);
        Console.SetError(err);
        try { Assembly.Load("Player").EntryPoint.Invoke(null, new object[] { scene != null ? new[] { "--scene", scene } : new string[0] }); }
        finally
        {
            Console.SetIn(stdin);
            Console.SetOut(stdout);
            Console.SetError(stderr);
            Environment.SetEnvironmentVariable("GAME_SAVE_DIR", null);
        }
        Output = output.ToString();
        Log = err.ToString();
        return Checked();
    }

    // A command that the player could not carry out fails the test.
    string Checked()
    {
        string errors = string.Join("\n", Regex.Matches(Output, "(?m)^error:.*").Select(m => m.Value));
        Assert.True(errors == "", errors);
        return Output;
    }
}
