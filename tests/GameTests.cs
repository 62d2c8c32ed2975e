using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ETModel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game run as the example runs it: its scene, ETModel.Init, frames, clicks, taps and moves.
/// The game's static state lasts for the process, so each test starts from an empty scene.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Prefix of every UI path the helpers take; Click, Shown and Text join it to the path they are
    /// given.
    /// </summary>
    const string Ui = "Global/UI/";
    /// <summary>
    /// The continue page under Ui; the death and level-end tests join Title, Tips and Btns/... to
    /// it.
    /// </summary>
    const string Continue = "GameCanvas/ContinuePage/Image/";
    /// <summary>
    /// Message text of every log since this test's constructor, filled by OnLog; tests count
    /// entries such as "Time is up!" in it.
    /// </summary>
    readonly List<string> logs = new List<string>();

    public GameTests()
    {
        // Destroys every root object and drops pending routines, destroys and input, so nothing
        // from an earlier test is in the scene when Launch runs.
        Engine.Reset();
        Game.Close();
        ((System.Collections.IDictionary)typeof(NotificationManager).GetField("All", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        GameData.DeadNum = GameData.RebornedNum = GameData.RebornNumWithGold = GameData.Level = 0;
        GameData.IsRunning = false;
        AdsManager.LongVideoReady = AdsManager.ShortVideoReady = AdsManager.InterstitialReady = false;
        // File.Delete does not throw for a missing file, so a test starts without a saved profile
        // unless Launch writes one.
        File.Delete(PlayerModelHelper.FilePath);
        UnityEngine.Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        UnityEngine.Application.logMessageReceived -= OnLog;
        // Quit sends OnApplicationQuit to the live behaviours before Reset destroys them.
        Engine.Quit();
        Engine.Reset();
    }

    void OnLog(string condition, string stackTrace, LogType type) => logs.Add(condition);

    /// <summary>
    /// The profile JSON is written before Host.Start, so the game finds it at start; with null, the
    /// constructor has already deleted any file.
    /// </summary>
    static void Launch(string profile = null)
    {
        if (profile != null)
        {
            File.WriteAllText(PlayerModelHelper.FilePath, profile);
        }
        Host.Start();
    }

    static string Cmd(string line) => Host.Command(line);

    /// <summary>
    /// Asserts that the host's reply starts with "clicked", so a wrong or hidden path fails the
    /// test at the click itself.
    /// </summary>
    static void Click(string path) => Assert.StartsWith("clicked", Cmd("click " + Ui + path));

    static void StartRun(string mode)
    {
        Click("LobbyCanvas/HomePage/Start");
        Click("LobbyCanvas/ModePage/" + mode);
    }

    /// <summary>
    /// The level number is appended to the item path after a space, which is the form the host's
    /// click command receives.
    /// </summary>
    static void StartMission(int level)
    {
        StartRun("Mission");
        Click("LobbyCanvas/MissionPage/Scroll View/Viewport/Content/ItemProto(Clone) " + level);
    }

    /// <summary>
    /// Moves the ball 30 down and lets 1.1 seconds pass; in the tests that call it, the continue
    /// page is up afterwards.
    /// </summary>
    static void Fall()
    {
        Cmd("move 0 -30");
        Cmd("wait 1.1");
    }

    static PlayerModel Model => PlayerProxy.GetModel(Main.Get().Self);

    /// <summary>
    /// GameObject.Find returns only objects active in the hierarchy, so a hidden page counts as not
    /// shown, the same as a missing one.
    /// </summary>
    static bool Shown(string path) => GameObject.Find(Ui + path) != null;

    /// <summary>
    /// Null when the object is not shown.
    /// </summary>
    static string Text(string path) => GameObject.Find(Ui + path)?.GetComponent<Text>().text;

    static string Saved => File.ReadAllText(PlayerModelHelper.FilePath);

    /// <summary>
    /// World y, read from Transform.position, which includes every parent's position and rotation.
    /// </summary>
    static float Y(string path) => GameObject.Find(path).transform.position.y;

    /// <summary>
    /// Instantiate names each copy after its source with "(Clone)" appended, so this keeps the
    /// built groups and leaves out fixed children of GameRoot such as ControlLine.
    /// </summary>
    static List<Transform> Groups()
    {
        return Host.Children(GameObject.Find("GameRoot").transform).Where(t => t.name.EndsWith("(Clone)")).ToList();
    }

    /// <summary>
    /// Children of every group; copied children keep their source names.
    /// </summary>
    static List<Transform> Blocks() => Groups().SelectMany(Host.Children).ToList();

    [Fact]
    public void StartReadsTheConfigLoadsTheProfileAndShowsTheLobby()
    {
        Launch("{\"Gold\":12}");
        Assert.True(Main.Get().Config.Ads);
        Assert.Equal(12, Model.Gold);
        Assert.True(Shown("LobbyCanvas/HomePage/Start"));
        Assert.False(Shown("LobbyCanvas/ModePage"));
        Assert.False(Shown("GameCanvas/MainPage"));
        Assert.EndsWith("music: BGM_InGame", Host.Show());
    }

    [Fact]
    public void LobbyShowsBestScoresListsLevelsAndStartsTheChosenOne()
    {
        Launch("{\"HighestScore_Normal\":40}");
        Click("LobbyCanvas/HomePage/Start");
        Assert.False(Shown("LobbyCanvas/HomePage"));
        Assert.Equal("最高得分: 40", Text("LobbyCanvas/ModePage/Normal/Highest"));
        Assert.False(Shown("LobbyCanvas/ModePage/Challenge/Highest"));

        Click("LobbyCanvas/ModePage/Mission");
        var items = Host.FindAll(Ui + "LobbyCanvas/MissionPage/Scroll View/Viewport/Content/ItemProto(Clone)/Text");
        Assert.Equal(Enumerable.Range(1, 20).Select(i => i.ToString()), items.Select(t => t.GetComponent<Text>().text));
        Click("LobbyCanvas/MissionPage/Back");
        Assert.False(Shown("LobbyCanvas/MissionPage"));
        Click("LobbyCanvas/ModePage/Mission");
        Click("LobbyCanvas/MissionPage/Scroll View/Viewport/Content/ItemProto(Clone) 3");
        Assert.Equal((GameMode.Mission, 3, true), (GameData.Mode, GameData.Level, GameData.IsRunning));
        Assert.True(Shown("GameCanvas/MainPage/Pause"));
        Assert.False(Shown("LobbyCanvas/MissionPage"));
    }

    [Fact]
    public void NormalRunBuildsBelowTheStartAndMoreWithinSevenOfTheControlLine()
    {
        Launch();
        StartRun("Normal");
        Assert.Equal(new[] { 0, -2.79, -5.58 }, Groups().Select(g => Math.Round(g.position.y, 2)));
        Assert.Equal(-5.83f, Y("GameRoot/ControlLine"), 2);
        Assert.Equal(("0", "0"), (Text("GameCanvas/MainPage/Score/Val"), Text("GameCanvas/MainPage/Gold/Val")));
        Assert.False(Shown("GameCanvas/MainPage/Time/Val"));

        Cmd("move 0 1.2");
        Assert.Equal(3, Groups().Count);
        // The second move builds three more groups at the same spacing, so the control line drops
        // by 3 × 2.79 = 8.37, from -5.83 to -14.2.
        Cmd("move 0 1.1");
        Assert.Equal(6, Groups().Count);
        Assert.Equal(-14.2f, Y("GameRoot/ControlLine"), 2);
    }

    [Fact]
    public void EveryGroupPrototypeIsBuilt()
    {
        Launch();
        StartRun("Normal");
        for (int i = 0; i < 6; i++)
        {
            // Each move goes to six above the current control line; six moves of three groups each
            // give 3 + 6 × 3 = 21 groups.
            Cmd($"move 0 {Y("GameRoot/ControlLine") + 6}");
        }
        Assert.Equal(21, Groups().Count);
        Assert.Equal(new[] { "GroupA(Clone)", "GroupB(Clone)" }, Groups().Select(g => g.name).Distinct().OrderBy(n => n));
    }

    [Fact]
    public void TapsScoreBlocksSaveCoinsAndIgnoreEmptySpace()
    {
        Launch();
        StartMission(2);
        int before = Blocks().Count;
        Cmd("tap 0 0");
        Assert.Equal(5, Model.Score);
        Assert.Equal(before - 1, Blocks().Count);
        // The tap at (1, 0) adds one gold and leaves the score at 5, and the saved profile already
        // holds the new gold.
        Cmd("tap 1 0");
        Assert.Equal((5L, 1L), (Model.Score, Model.Gold));
        Assert.Contains("\"Gold\":1", Saved);
        // Across the taps at (1, 0) and (0, 1), only one more block is gone.
        Cmd("tap 0 1");
        Assert.Equal(before - 2, Blocks().Count);
        Assert.Equal(("5", "1"), (Text("GameCanvas/MainPage/Score/Val"), Text("GameCanvas/MainPage/Gold/Val")));
    }

    [Fact]
    public void PauseIgnoresTapsPlayResumesAndLobbyEndsTheRun()
    {
        Launch();
        StartRun("Normal");
        Click("GameCanvas/MainPage/Pause");
        Assert.True(Shown("GameCanvas/MenuPage/Play"));
        // While the menu is up the tap leaves the score at 0; after Play the same tap scores 5.
        Cmd("tap 0 0");
        Assert.Equal(0, Model.Score);
        Click("GameCanvas/MenuPage/Play");
        Assert.False(Shown("GameCanvas/MenuPage"));
        Cmd("tap 0 0");
        Assert.Equal(5, Model.Score);

        Click("GameCanvas/MainPage/Pause");
        // Going to the lobby from the menu ends the run and removes every built group.
        Click("GameCanvas/MenuPage/Lobby");
        Assert.True(Shown("LobbyCanvas/HomePage/Start"));
        Assert.False(Shown("GameCanvas/MainPage"));
        Assert.Empty(Groups());
    }

    [Fact]
    public void ChallengeCountsDownAndTimeUpFiresOnceAndNotAfterStop()
    {
        Launch();
        StartRun("Challenge");
        Cmd("wait 0.5");
        // Half a second into the challenge the timer shows 59.5; 59.6 more seconds, 60.1 in all,
        // bring up the continue page.
        Assert.Equal(59.5, double.Parse(Text("GameCanvas/MainPage/Time/Val")), 1);
        Cmd("wait 59.6");
        Assert.True(Shown("GameCanvas/ContinuePage"));
        // A further second adds no second "Time is up!" log.
        Cmd("wait 1");
        Assert.Single(logs, "Time is up!");

        Click(Continue + "Btns/No");
        StartRun("Challenge");
        Click("GameCanvas/MainPage/Pause");
        Click("GameCanvas/MenuPage/Lobby");
        // The second challenge run left through the lobby before its time ran out, and 61 seconds
        // later only one "Time is up!" has still been logged.
        Cmd("wait 61");
        Assert.Single(logs, "Time is up!");
    }

    [Fact]
    public void DeathOffersAGoldReviveThatKeepsTheScoreOnceARun()
    {
        Launch("{\"Gold\":25}");
        StartRun("Normal");
        Cmd("tap 0 0");
        Fall();
        Assert.Equal(("继  续", "x10"), (Text(Continue + "Title"), Text(Continue + "Btns/Yes/Text")));
        // With 25 gold the first revive costs 10: gold drops to 15, the score of 5 is kept, the
        // ball is at y 2 and the save is already written.
        Click(Continue + "Btns/Yes");
        Assert.False(Shown("GameCanvas/ContinuePage"));
        Assert.Equal((5L, 15L, 2f), (Model.Score, Model.Gold, Y("GameRoot/Advencer")));
        Assert.Contains("\"Gold\":15", Saved);

        // A second death in the same run shows the game-over title and no Yes button.
        Fall();
        Assert.Equal("游 戏 结 束", Text(Continue + "Title"));
        Assert.False(Shown(Continue + "Btns/Yes"));
        Click(Continue + "Btns/No");
        Assert.True(Shown("LobbyCanvas/HomePage/Start"));
        Assert.Contains("\"HighestScore_Normal\":5", Saved);
    }

    [Fact]
    public void ReviveCostRisesWithEachGoldReviveAndShortGoldEndsTheGame()
    {
        Launch("{\"Gold\":65}");
        // Each run revives once with gold, then dies again and takes No; the costs 10, 20 and 30
        // spend 60 of the 65 gold, leaving 5, short of the next cost of 40.
        foreach (var cost in new[] { 10, 20, 30 })
        {
            StartRun("Normal");
            Fall();
            Assert.Equal("x" + cost, Text(Continue + "Btns/Yes/Text"));
            Click(Continue + "Btns/Yes");
            Fall();
            Click(Continue + "Btns/No");
        }
        Assert.Equal(5, Model.Gold);
        StartRun("Normal");
        Fall();
        Assert.Equal("游 戏 结 束", Text(Continue + "Title"));
        Assert.Contains("需 40 金币", Text(Continue + "Tips"));
        Assert.False(Shown(Continue + "Btns/Yes"));
    }

    [Fact]
    public void ReadyAdRevivesWithoutGold()
    {
        Launch();
        // With a long video ready and no gold, Yes shows the ad image instead of a price, logs the
        // ad as played and revives without spending gold.
        AdsManager.LongVideoReady = true;
        StartRun("Normal");
        Fall();
        Assert.Equal("\n观看广告立即复活!", Text(Continue + "Tips"));
        Assert.True(Shown(Continue + "Btns/Yes/Image2"));
        Assert.False(Shown(Continue + "Btns/Yes/Text"));
        Click(Continue + "Btns/Yes");
        Assert.Contains("Ads: long video played", logs);
        Assert.Equal((0L, 1, 2f), (Model.Gold, GameData.RebornedNum, Y("GameRoot/Advencer")));
    }

    [Fact]
    public void WithoutAdsYesNeedsAReadyAdAndRevivesEachTime()
    {
        Launch("{\"Gold\":100}");
        // With Config.Ads off, Yes is hidden at the first death even with 100 gold.
        Main.Get().Config.Ads = false;
        StartRun("Normal");
        Fall();
        Assert.False(Shown(Continue + "Btns/Yes"));
        Assert.Contains("金币不足", Text(Continue + "Tips"));
        Click(Continue + "Btns/No");

        // With a ready ad, two revives in one run spend 20 of the 100 gold and log no played ad.
        AdsManager.LongVideoReady = true;
        StartRun("Normal");
        for (int i = 0; i < 2; i++)
        {
            Fall();
            Click(Continue + "Btns/Yes");
        }
        Assert.Equal(80, Model.Gold);
        Assert.DoesNotContain(logs, l => l.StartsWith("Ads:") && l.EndsWith("played"));
    }

    [Fact]
    public void AdsAreConsideredOnlyOnEveryThirdDeath()
    {
        Launch();
        AdsManager.ShortVideoReady = AdsManager.InterstitialReady = true;
        for (int death = 1; death <= 3; death++)
        {
            StartRun("Normal");
            Fall();
            Click(Continue + "Btns/No");
            // The count is cumulative, so it reads 0, 0 and then 1: only the third death plays an
            // ad.
            Assert.Equal(death == 3 ? 1 : 0, logs.Count(l => l.StartsWith("Ads:") && l.EndsWith("played")));
        }
        Assert.True(Shown("LobbyCanvas/HomePage/Start"));
    }

    [Fact]
    public void BestScoreIsKeptPerModeAndNeverLowered()
    {
        // The Normal run scores 5 and leaves the stored 40, the Challenge run sets its best to 5,
        // and the mission run that follows changes neither.
        Launch("{\"HighestScore_Normal\":40}");
        foreach (var mode in new[] { "Normal", "Challenge" })
        {
            StartRun(mode);
            Cmd("tap 0 0");
            Fall();
            Click(Continue + "Btns/No");
        }
        StartMission(1);
        Cmd("tap 0 0");
        Cmd("tap 1 0");
        Fall();
        Click(Continue + "Btns/No");
        Assert.Equal((40L, 5L), (Model.HighestScore_Normal, Model.HighestScore_Challenge));
        // The saved JSON holds the two best scores next to each other, in this order.
        Assert.Contains("\"HighestScore_Normal\":40,\"HighestScore_Challenge\":5", Saved);
    }

    [Fact]
    public void MissionBuildsItsLengthAndItsEndLeadsToTheNextLevel()
    {
        Launch();
        StartMission(2);
        // Mission 2 starts with three groups and, after a move down of 3, builds up to five and no
        // more; the tap at (-1, 0), the move past the control line and the wait then bring up the
        // end title.
        Assert.Equal(3, Groups().Count);
        Cmd("move 0 -3");
        Assert.Equal(5, Groups().Count);
        Cmd("tap -1 0");
        Cmd($"move 0 {Y("GameRoot/ControlLine") + 0.5f}");
        Cmd("wait 1.1");
        Assert.Equal(5, Groups().Count);
        Assert.Equal("过  关", Text(Continue + "Title"));

        // Yes moves on to level 3 with the score of 5 kept and a fresh set of three groups.
        Click(Continue + "Btns/Yes");
        Assert.Equal((3, 5L), (GameData.Level, Model.Score));
        Assert.Equal(3, Groups().Count);
        Assert.False(Shown("GameCanvas/ContinuePage"));
    }

    [Fact]
    public void MissionLengthGrowsByTwoAndWrapsAfterTwenty()
    {
        Launch();
        // The builder is driven directly: Spawn repeats until HasEnd, so the group count is the
        // mission's full length.
        var builder = Game.Scene.GetComponent<LevelBuilder>();
        builder.SetMode(GameMode.Mission);
        // Lengths grow by two a level, so level 12 builds 3 + 2 × (12 - 1) = 25 groups, and level
        // 21 builds as many as level 1.
        foreach (var (level, length) in new[] { (1, 3), (12, 25), (21, 3) })
        {
            builder.SetLevel(level);
            while (!builder.HasEnd())
            {
                builder.Spawn();
            }
            Engine.Step(Host.Frame);
            Assert.Equal(length, Groups().Count);
            builder.Clear();
            Engine.Step(Host.Frame);
        }
    }

    [Fact]
    public void SensorsWatchAgainAfterARevive()
    {
        Launch("{\"Gold\":30}");
        StartRun("Challenge");
        // A 0.5-second duration lets the challenge time run out within the wait of 1, so Yes
        // revives with 30 gold, and the fall after that must still log "Player Dead!".
        Model.Duration = 0.5f;
        Cmd("wait 1");
        Click(Continue + "Btns/Yes");
        Fall();
        Assert.Contains("Player Dead!", logs);
        Click(Continue + "Btns/No");

        // A mission revived with gold must still reach its end after the revive.
        StartMission(1);
        Fall();
        Click(Continue + "Btns/Yes");
        Cmd($"move 0 {Y("GameRoot/ControlLine") + 0.5f}");
        Cmd("wait 1.1");
        Assert.Equal("过  关", Text(Continue + "Title"));
    }

    [Fact]
    public void CameraFollowsTheBallAboveTheControlLineMargin()
    {
        Launch();
        StartRun("Normal");
        // The camera starts at y 0.2; after the move by (15, -4) it sits 5 above the control line
        // in Normal mode and 4 above it in a mission.
        Assert.Equal(0.2f, Y("Main Camera"), 3);
        Cmd("move 15 -4");
        Assert.Equal(-5.83f + 5, Y("Main Camera"), 2);
        Click("GameCanvas/MainPage/Pause");
        Click("GameCanvas/MenuPage/Lobby");

        StartMission(1);
        Cmd("move 15 -4");
        Assert.Equal(-5.83f + 4, Y("Main Camera"), 2);
    }

    [Fact]
    public void LogConsoleOpensClearsAndCloses()
    {
        Launch();
        // GuiLines holds the last frame's OnGUI drawing, with buttons as [label] and the text
        // field as its plain text: while closed, the console draws only Open, and once open, its
        // first line is the log text, followed by Clear and Close.
        Assert.Equal(new[] { "[Open]" }, Engine.GuiLines);
        Cmd("gui Open");
        Assert.Contains("There is no event named NotificationType_Lobby_Start", Engine.GuiLines[0]);
        Assert.Equal(new[] { "[Clear]", "[Close]" }, Engine.GuiLines.Skip(1));
        Cmd("gui Clear");
        // After Clear, the text field line is empty.
        Assert.Equal(new[] { "", "[Clear]", "[Close]" }, Engine.GuiLines);
        Cmd("gui Close");
        Assert.Equal(new[] { "[Open]" }, Engine.GuiLines);
    }
}
