using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Collections.Generic;
using Xunit;
using static PlayerRun;

/// <summary>
/// Inbox, Facebook and the server stand-in, leaderboard, options, ads, push, back key.
/// </summary>
public class SocialTests
{
    static readonly string[] toMap = { "click StartButton", "wait 3", "click DailyBonusCell0/getButton", "wait 6", "click closeButton", "wait 2" };
    // Facebook login on the title, then the map as a new user sees it: the daily bonus, the invite
    // popup (it opens after any Facebook login) and stage 1's start popup.
    static readonly string[] loginToMap = { "wait 1", "click FacebookButton", "wait 2", "click StartButton", "wait 4", "click DailyBonusCell0/getButton", "wait 6",
        "click CloseButtonClicked", "wait 2", "click closeButton", "wait 2" };
    // The same where the login is cancelled (no FB_USER): no invite popup opens.
    static readonly string[] loginToMapOffline = { "wait 1", "click FacebookButton", "wait 2", "click StartButton", "wait 4", "click DailyBonusCell0/getButton", "wait 8",
        "click closeButton", "wait 2" };

    /// <summary>The server stand-in on a free port; its log (one line a call) is kept.</summary>
    sealed class Server : IDisposable
    {
        readonly Process process;
        public readonly string Url;
        readonly List<string> log = new List<string>();

        public Server()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\" --port " + port)
            { RedirectStandardOutput = true, RedirectStandardError = true };
            process = Process.Start(info);
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.Add(e.Data); };
            process.BeginErrorReadLine();
            Assert.StartsWith("listening on", process.StandardOutput.ReadLine());
        }

        public string Log { get { lock (log) return string.Join("\n", log); } }

        /// <summary>A call as another client makes it (form field token = JSON).</summary>
        public void Call(string method, string json)
        {
            using (var http = new HttpClient())
                http.PostAsync(Url + method + ".jsp", new FormUrlEncodedContent(new Dictionary<string, string> { { "token", json }, { "d", "y" } })).Result.EnsureSuccessStatusCode();
        }

        public PlayerRun Player(string fbUser)
        {
            var p = new PlayerRun();
            p.Env["GAME_SERVER_URL"] = Url;
            if (fbUser != null) p.Env["FB_USER"] = fbUser;
            return p;
        }

        public void Dispose() { process.Kill(); process.WaitForExit(); }
    }

    static string After(string o, string marker) { return o.Substring(o.LastIndexOf(marker)); }

    [Fact]
    public void InboxGetsHeartAndAnswersRequest()
    {
        using (var server = new Server())
        {
            server.Player("1002:Bob").Run(null, loginToMap);
            server.Call("sendMail", "{\"fbid\":\"1002\",\"target_fbids\":[\"1001\"],\"message_type\":0,\"chapter\":-1}");
            server.Call("sendMail", "{\"fbid\":\"1002\",\"target_fbids\":[\"1001\"],\"message_type\":1,\"chapter\":-1}");
            server.Call("sendMail", "{\"fbid\":\"1002\",\"target_fbids\":[\"1001\"],\"message_type\":0,\"chapter\":-1}");
            var p = server.Player("1001:Alice");
            // A life of the second local kind waits on the device.
            Directory.CreateDirectory(p.SaveDir);
            File.WriteAllText(Path.Combine(p.SaveDir, "local_message_data"), "[{\"_message_type\":\"MT_LOCAL_HEART_2\",\"_msg_id\":\"message_recv_life\",\"_user_id\":\"\",\"_name\":\"Wicked OZ\",\"_photo_url\":\"\",\"_remain_time\":90000000000,\"_read\":false,\"_meta_data\":\"\"}]");
            // Rows: the local life, Bob's heart, his request, his second heart. That one is taken on
            // Alice's other device while this inbox is open.
            string o = p.Run(null, Then(loginToMap, "click NotificationButton", "wait 2", "tree MessageBoxPopup(Clone)", "# between", "click objGetButton#1", "wait 2",
                "click objGetButton#1", "wait 2", "click objGetButton", "wait 2", "click objSendButton", "wait 2", "tree MessageBoxPopup(Clone)", "tree HeartManager/heartLabel"),
                "MessageBoxPopup(Clone) [", () => server.Call("receiveMail", "{\"fbid\":\"1001\",\"message_id\":\"3\"}"));
            Assert.Contains("text=\"sent you a life\"", o);
            Assert.Contains("text=\"asks for a life\"", o);
            Assert.Contains("labelName [UILabel] (0.0, 0.0, 0.0) text=\"Wicked OZ\"", o);
            // Only the heart taken elsewhere is left: the server no longer held it, so it gave no life.
            string[] left = After(o, "MessageBoxPopup(Clone) [").Split("MessageBoxItemCell(Clone) [");
            Assert.Equal(2, left.Length);
            Assert.Contains("labelName [UILabel] (0.0, 0.0, 0.0) text=\"Bob\"", left[1]);
            Assert.Contains("heartLabel [UILabel] (0.0, 0.9, 0.0) text=\"7\"", o);
            // The local life needed no server; the answer and the thank-you went to Bob.
            Assert.Contains("[FB] AppRequest \"A life for you\" \"Here is a life!\" to [1002]", p.Log);
            Assert.Equal(3, server.Log.Split("receiveMail -> 200").Length - 1);
            Assert.Equal(1, server.Log.Split("receiveMail -> 404").Length - 1);
            Assert.Equal(5, server.Log.Split("sendMail -> 200").Length - 1);
        }
    }

    [Fact]
    public void FacebookLoginSyncsWithServer()
    {
        using (var server = new Server())
        {
            var p = server.Player("1001:Alice");
            string o = p.Run(null, Then(Then(loginToMap[..7], "tree ItemUIPanel"), Then(loginToMap[7..], "tree FacebookButton", "tree GemManager", "tree \"INDEX:1/1-2\"")));
            // The invite popup holds the map's entry queue: stage 1's start popup waits until it closes.
            string panel = o.Split("ItemUIPanel [")[1];
            Assert.Contains("InviteFriendsPopup(Clone)", panel);
            Assert.DoesNotContain("GameStartPopup(Clone)", panel);
            Assert.Contains("labelButton [UILabel] (-0.3, -0.8, 0.0) text=\"Disconnect\"", o);
            // A new user has cleared nothing: stage 2 stays locked.
            Assert.Contains("spriteName=\"btn_stage_mon_off\"", o);
            // One-time login reward of 10 gems on top of the start gems; no friends: the invite popup says so.
            Assert.Contains("labelGem [UILabel] (-0.3, 0.9, 0.0) text=\"20\"", o);
            foreach (string call in new[] { "access -> 200", "selectUserDataForMobile -> 200", "updatePropertyForMobile -> 200", "selectFriends -> 200" })
                Assert.Contains(call, server.Log);
            // A restart with the same save is still logged in and syncs again.
            o = p.Run(null, "wait 3", "tree FacebookButton");
            Assert.Contains("text=\"Disconnect\"", o);
            Assert.Equal(2, server.Log.Split("selectUserDataForMobile -> 200").Length - 1);
        }
        // No FB_USER: login reports cancelled, the button still offers to connect, the game goes on.
        var q = new PlayerRun();
        string o2 = q.Run(null, Then(loginToMapOffline, "tree FacebookButton", "scene"));
        Assert.Contains("labelButton [UILabel] (-0.3, -0.8, 0.0) text=\"Connect\"", o2);
        Assert.Contains("Mobile_Map", o2);
    }

    [Fact]
    public void ServerDownLeavesGameOffline()
    {
        // GAME_SERVER_URL points at a closed port: the login chain stops after Facebook, play goes on.
        var p = new PlayerRun();
        p.Env["GAME_SERVER_URL"] = "http://127.0.0.1:9/";
        p.Env["FB_USER"] = "1001:Alice";
        string o = p.Run(null, Then(loginToMap, "tree GemManager", "scene"));
        Assert.Contains("labelGem [UILabel] (-0.3, 0.9, 0.0) text=\"10\"", o);
        Assert.Contains("Mobile_Map", o);
        Assert.DoesNotContain("Exception", p.Log);
    }

    [Fact]
    public void LivesMissingScheduleRefillNoticeAndAskFriends()
    {
        // A life lost: pausing schedules the refill notice; after a login the life shop asks friends.
        var p = new PlayerRun();
        p.Env["FB_USER"] = "1001:Alice";
        // The pause comes in a stage, with the life it took missing.
        string o = p.Run(null, "click StartButton", "wait 3", "click DailyBonusCell0/getButton", "wait 6", "click startButton", "wait 11", "pause", "resume",
            "click ExitButton", "wait 1", "click popupOKClicked", "wait 6", "click FacebookButton", "wait 4",
            "click CloseButtonClicked", "wait 2", "click HeartManager", "wait 2", "click requestButtonObject", "wait 2", "tree InviteFriendsPopup(Clone)");
        Assert.Contains("[LocalNotification] schedule", p.Log);
        Assert.Contains(" / Your lives are full. Time to play!", p.Log);
        Assert.Contains("lableTitle [UILabel] (0.0, 0.0, 0.0) text=\"Ask friends for lives\"", o);
    }

    [Fact]
    public void PushTokenGoesToServerAfterLogin()
    {
        using (var server = new Server())
        {
            var p = server.Player("1001:Alice");
            p.Run(null, "wait 1", "click FacebookButton", "wait 2");
            Assert.Contains("insertPushToken -> 200", server.Log);
        }
    }

    [Fact]
    public void LeaderboardShowsMeOnlyWhenLoggedIn()
    {
        var p = new PlayerRun();
        string o = p.Run(null, Then(toMap, "click LeaderBoardButton", "wait 2", "tree OptionLeaderBoardPopup(Clone)"));
        Assert.Contains("facebookLoginObject", o);
        Assert.DoesNotContain("RankItemCell", o);
        var q = new PlayerRun();
        q.Env["FB_USER"] = "1001:Alice";
        o = q.Run(null, Then(loginToMap, "click LeaderBoardButton", "wait 2", "tree OptionLeaderBoardPopup(Clone)"));
        Assert.Contains("labelName [UILabel] (0.3, 0.0, 0.0) text=\"Alice\"", o);
        Assert.DoesNotContain("facebookLoginObject", o);
    }

    [Fact]
    public void OptionsSaveSoundSwitchesAndLabelSize()
    {
        var p = new PlayerRun();
        string o = p.Run(null, Then(toMap, "click MapOptionButton", "wait 1", "click bgmButtonClicked", "tree OptionPopup(Clone)/bgmIconSprite"));
        Assert.Contains("spriteName=\"icon_option_bgm_off\"", o);
        // Saved: the game's sound buttons start from it; the magnifier toggles the HUD labels' size.
        o = p.Run("Mobile_Game", "wait 8", "tree OptionUIManager", "click LabelSizeUpButton", "tree LabelSizeUpButton");
        Assert.Contains("spriteName=\"ui_bgm_off\"", o);
        Assert.Contains("spriteName=\"ui_sound_on\"", o);
        Assert.Contains("spriteName=\"ui_glass_m\"", o);
    }

    [Fact]
    public void AdDoublesFreeUnlockedItem()
    {
        var p = new PlayerRun();
        string o = p.Run("Mobile_Game", "wait 8", "click watchAdsButton", "wait 1", "click \"ItemUnlockPopup(Clone)/buttonBig\"", "wait 2",
            "tree ItemButton0/countLabel");
        Assert.Contains("countLabel [UILabel, TweenScale] (0.0, 0.0, 0.0) text=\"2\"", o);
        Assert.Contains("AdsManager :: Ad Finished", p.Log);
    }

    [Fact]
    public void BackKeyByScene()
    {
        var p = new PlayerRun();
        string o = p.Run(null, Then(toMap, "click MapOptionButton", "wait 1", "key Escape", "wait 1", "tree PopupPanel",
            "key Escape", "wait 3", "scene", "key Escape", "scene"));
        Assert.DoesNotContain("OptionPopup", o);
        Assert.Contains("Mobile_Intro", o);
        Assert.Contains("Application.Quit", p.Log);
        // The title's back key ends the player: the last command is not run.
        Assert.Single(o.Split('\n'), l => l == "Mobile_Intro");
        // In a stage: ignored under the mission popup; then it opens the exit popup.
        var q = new PlayerRun();
        o = q.Run(null, "click StartButton", "wait 3", "click DailyBonusCell0/getButton", "wait 6", "click startButton", "wait 4",
            "key Escape", "wait 1", "tree PopupPanel", "wait 5", "key Escape", "wait 1", "key Escape", "wait 2", "tree PopupPanel");
        Assert.Contains("GameMissionPopup(Clone)", o);
        Assert.Contains("OutGamePopup(Clone)", After(o, "PopupPanel ["));
    }

    // Stage 1 from the map, cleared in two swaps (seeded board), then back to the map, where the
    // stage's event notice opens.
    static readonly string[] clearStage1 = { "click StartButton", "wait 3", "click DailyBonusCell0/getButton", "wait 6", "click startButton", "wait 10",
        "drag \"Tile:(2.0, 0.0)\" \"Tile:(2.0, 1.0)\"", "wait 4", "drag \"Tile:(4.0, 0.0)\" \"Tile:(4.0, 1.0)\"", "wait 25",
        "click closeButtonTouched", "wait 9" };

    [Fact]
    public void ClearThenLoginSyncsScoresAndLeaderboard()
    {
        using (var server = new Server())
        {
            var p = server.Player("1001:Alice");
            string o = p.Run(null, Then(clearStage1, "click FacebookButton", "wait 5", "click LeaderBoardButton", "wait 2", "tree OptionLeaderBoardPopup(Clone)/ScrollView"));
            Assert.Contains("Submit Start Count : 3", p.Log);
            Assert.Contains("labelScore [UILabel] (0.3, 0.0, 0.0) text=\"3\"", o);
            // Another device: the login brings the cleared stage back from the server.
            o = server.Player("1001:Alice").Run(null, "wait 1", "click FacebookButton", "wait 2", "click StartButton", "wait 4", "tree \"INDEX:0/1-1\"");
            Assert.Matches("\n  star \\[UISprite\\] .* spriteName=\"ui_stage_star_3\"", o);
        }
    }

    [Fact]
    public void LoggedInClearSendsProgressAndShares()
    {
        using (var server = new Server())
        {
            // Logged in on the title; stage 1 opened from its button.
            var p = server.Player("1001:Alice");
            p.Run(null, Then(loginToMap, "click \"INDEX:0/1-1\"", "wait 2", "click startButton", "wait 10",
                "drag \"Tile:(2.0, 0.0)\" \"Tile:(2.0, 1.0)\"", "wait 4", "drag \"Tile:(4.0, 0.0)\" \"Tile:(4.0, 1.0)\"", "wait 25",
                "click successNextButton", "wait 6"));
            Assert.Contains("updateStageScoreForMobile -> 200", server.Log);
            Assert.Contains("updateStageProgressForMobile -> 200", server.Log);
            Assert.Contains("\"og:description\":\"Earned 3 stars with a score of ", p.Log);
            Assert.Contains("ShareLink success!", p.Log);
        }
    }

    [Fact]
    public void StageEventNoticeShowsOnceAndPointsAtButton()
    {
        var p = new PlayerRun();
        string o = p.Run(null, Then(clearStage1, "tree ItemUIPanel", "wait 2", "click okButton", "wait 4", "tree ItemUIPanel", "tree NotificationButton"));
        Assert.Contains("labelTitle [UILabel] (0.0, 0.0, 0.0) text=\"New: Inbox\"", o);
        Assert.DoesNotContain("NotiEventPopup", After(o, "ItemUIPanel ["));
        Assert.Contains("NotificationButton [NotificationButton, BoxCollider, TransformBehaviour]", o);
        o = p.Run(null, "click StartButton", "wait 8", "tree ItemUIPanel");
        Assert.DoesNotContain("NotiEventPopup", o);
    }

    [Fact]
    public void TestSwitchesStayOff()
    {
        // Config.IS_TEST_MODE and the cheat flags are off: more than ten clicks on a locked stage do
        // not open it (MapSelectButton.OnClick); an open one does.
        var p = new PlayerRun();
        var cmds = new List<string>(toMap);
        for (int i = 0; i < 12; i++) cmds.Add("click \"INDEX:1/1-2\"");
        cmds.AddRange(new[] { "wait 2", "tree ItemUIPanel", "click \"INDEX:0/1-1\"", "wait 2", "tree ItemUIPanel" });
        string o = p.Run(null, cmds.ToArray());
        string[] panels = o.Split("ItemUIPanel [");
        Assert.DoesNotContain("GameStartPopup", panels[1]);
        Assert.Contains("GameStartPopup", panels[2]);
    }
}

/// <summary>
/// From the played game's save (chapter 1 done, so the roulette is open): the ad resets the wheel,
/// and the wheel's life arrives in the inbox as a local message.
/// </summary>
[Collection("PlayedGame")]
public class SocialPlayedTests
{
    readonly PlayedGame game;

    public SocialPlayedTests(PlayedGame game) { this.game = game; }

    [Fact]
    public void AdResetsRouletteAndItsLifeGoesToInbox()
    {
        var p = game.Continue();
        string o = p.Run(null, "click StartButton", "wait 6", "click RouletteButton/buttonObject", "wait 2", "click spinButtonSprite", "wait 12",
            "click RoulettePanel/collectPopup/okButton", "wait 4", "tree RoulettePanel", "click adsButton", "wait 2", "tree RoulettePanel",
            "click spinButtonSprite", "wait 12", "tree itemSprite", "click RoulettePanel/collectPopup/okButton", "wait 4",
            "click RoulettePanel/spinBoard/closeButton", "wait 3", "click NotificationButton", "wait 2", "tree MessageBoxPopup(Clone)/ScrollView",
            "click objGetButton", "wait 2", "tree MessageBoxPopup(Clone)/ScrollView");
        string[] panels = o.Split("RoulettePanel [");
        Assert.Contains("adsButton [BoxCollider, WatchAdsButton]", panels[1]);
        Assert.Contains("labelTime [UILabel] (0.0, 0.0, 0.0) text=\"01:59", panels[1]);
        Assert.DoesNotContain("labelTime", panels[2]);
        Assert.Contains("itemSprite [UISprite] (0.0, 0.0, 0.0) spriteName=\"lives_ui\"", o);
        string[] inbox = o.Split("ScrollView [");
        Assert.Contains("labelDesc [UILabel] (0.0, 0.0, 0.0) text=\"sent you a life\"", inbox[1]);
        Assert.DoesNotContain("MessageBoxItemCell", inbox[2]);
        // A local message is granted on the device: no server call.
        Assert.DoesNotContain("onReceiveMail", p.Log);
    }
}
