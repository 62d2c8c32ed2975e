/*
 * Tests for a utility library: file and folder helpers, bit operations, segment and rectangle
 * geometry, renderer bounds, enum conversion, coroutines driven by Engine.Step, singletons, a
 * notification hub, saved player profiles and an analytics wrapper that logs each call. Many tests
 * share static state, such as Engine, NotificationManager, PlayerModelHelper.FilePath and
 * Application.logMessageReceived. Tests that use Engine start with Engine.Reset. Parallel runs are
 * switched off so one test's state or log lines cannot mix with another's.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ETModel;
using UnityEngine;
using Util.Collections;
using Util.Common;
using Util.Mathfs;
using Util.Unity;
using Xunit;
using IO = Util.IO;
using SysFile = System.IO.File;
using SysDir = System.IO.Directory;
using Path = System.IO.Path;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test and disposes it afterwards, so every test gets its own
/// temporary tree under root, and the tree is deleted recursively at the end.
/// </summary>
public class IOTests : IDisposable
{
    readonly string root = SysDir.CreateTempSubdirectory("io").FullName;

    /// <summary>
    /// Creates any missing parent folders before writing and returns the full path, so a test can
    /// pass the result straight to a helper, as the MD5 test does.
    /// </summary>
    string Put(string relative, string text)
    {
        var path = Path.Combine(root, relative);
        SysDir.CreateDirectory(Path.GetDirectoryName(path));
        SysFile.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Only builds a path and creates nothing, so it can name sources that must not exist.
    /// </summary>
    string At(string relative) => Path.Combine(root, relative);

    public void Dispose() => SysDir.Delete(root, true);

    [Fact]
    public void CopyMergesFoldersAndOverwritesFiles()
    {
        Put("from/a.txt", "new");
        Put("from/sub/b.txt", "b");
        Put("to/a.txt", "old");
        Put("to/c.txt", "c");

        // Merge rules: from/a.txt overwrites to/a.txt, the sub folder is created inside to, and
        // to/c.txt, which has no counterpart, is kept.
        IO.Common.Copy(At("from"), At("to"));

        Assert.Equal("new", SysFile.ReadAllText(At("to/a.txt")));
        Assert.Equal("b", SysFile.ReadAllText(At("to/sub/b.txt")));
        Assert.True(SysFile.Exists(At("to/c.txt")));

        // Copying a single file must create the missing made/here folders for the destination.
        IO.Common.Copy(At("from/a.txt"), At("made/here/a.txt"));
        Assert.Equal("new", SysFile.ReadAllText(At("made/here/a.txt")));
    }

    [Fact]
    public void MissingSourceDoesNothingAndEmptySourceThrows()
    {
        // A missing source is ignored by all three helpers; the check below confirms that none of
        // them created the destination folder.
        IO.Common.Copy(At("none"), At("to"));
        IO.Common.MoveDir(At("none"), At("to"));
        IO.Common.MoveFile(At("none.txt"), At("to/none.txt"));
        Assert.False(SysDir.Exists(At("to")));
        // Assert.Throws matches the exact type, so an empty path must raise a plain Exception and
        // not a subclass.
        Assert.Throws<Exception>(() => IO.Common.Copy("", At("to")));
    }

    [Fact]
    public void MoveFolderFilesLeavesAnEmptyFolderAndMoveDirNone()
    {
        Put("a/x.txt", "x");
        Put("a/sub/y.txt", "y");
        // Moves the files and the sub folder, but the source folder itself stays behind, empty.
        IO.Common.MoveFolderFiles(At("a"), At("b"));
        Assert.True(SysDir.Exists(At("a")));
        Assert.Empty(SysDir.GetFileSystemEntries(At("a")));
        Assert.Equal("y", SysFile.ReadAllText(At("b/sub/y.txt")));

        IO.Common.MoveDir(At("b"), At("c"));
        Assert.False(SysDir.Exists(At("b")));
        Assert.Equal("x", SysFile.ReadAllText(At("c/x.txt")));

        Put("d.txt", "new");
        Put("e/d.txt", "old");
        // MoveFile replaces an existing destination file and removes the source.
        IO.Common.MoveFile(At("d.txt"), At("e/d.txt"));
        Assert.False(SysFile.Exists(At("d.txt")));
        Assert.Equal("new", SysFile.ReadAllText(At("e/d.txt")));
    }

    [Fact]
    public void ListingIsDepthFirstWithTheStartFirstAndSizesAddUp()
    {
        Put("top/one.txt", "12345");
        Put("top/a/two.txt", "123");
        Put("top/a/b/three.txt", "1");
        // Order expected: the start folder first, then each child folder before its siblings'
        // children; files follow the same folder order.
        var listing = new IO.Common.DirectoryFiles(At("top"));
        Assert.Equal(new[] { At("top"), At("top/a"), At("top/a/b") }, listing.AllDirectories);
        Assert.Equal(new[] { At("top/one.txt"), At("top/a/two.txt"), At("top/a/b/three.txt") }, listing.AllFiles);

        // Sizes are byte counts of the ASCII text: 5 + 3 + 1 = 9 across all nested folders.
        Assert.Equal(9, IO.Directory.DirectorySize(At("top")));
        Assert.Equal(5, IO.File.FileSize(At("top/one.txt")));
        Assert.Throws<Exception>(() => IO.File.FileSize(At("none.txt")));
    }

    [Fact]
    public void Md5OfKnownStringsAndFiles()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", IO.File.StringMd5("abc"));
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", IO.File.StringMd5(""));
        // The file holds the same text as the string, so the same digest proves FileMd5 hashes the
        // file's contents.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", IO.File.FileMd5(Put("abc.txt", "abc")));
        Assert.Throws<Exception>(() => IO.File.FileMd5(At("none.txt")));
    }
}

public class MathfsTests
{
    [Fact]
    public void Bits()
    {
        // Combine acts as OR: 0100_0100 | 0001_1111 = 0101_1111.
        Assert.Equal(0b0101_1111, BitOption.BitCombine(0b0100_0100, 0b0001_1111));
        // Spilit clears the given bits: 0100_0100 without 0000_0100 leaves 0100_0000.
        Assert.Equal(0b0100_0000, BitOption.BitSpilit(0b0100_0100, 0b0000_0100));
        // Clearing a bit that is not set leaves the value unchanged, so this is not XOR.
        Assert.Equal(0b0100, BitOption.BitSpilit(0b0100, 0b0010));
        Assert.True(BitOption.BitContain(0b0100_0100, 0b0000_0100));
        Assert.False(BitOption.BitContain(0b0100_0100, 0b0000_0010));
        Assert.Equal(-1, BitOption.BitGetValue(0b0110_1100, 2));
        Assert.Equal(1, BitOption.BitGetValue(0b0110_1101, 0));
        Assert.Equal(0, BitOption.BitGetValue(0b0110_1101, 1));
    }

    [Fact]
    public void SegmentsCrossTouchOrStayApart()
    {
        var o = new Vector2(0, 0);
        // A crossing at (1,0) counts.
        Assert.True(Detector.intersect_in(o, new Vector2(2, 0), new Vector2(1, -1), new Vector2(1, 1)));
        // Touching only at the shared endpoint (2,0) also counts.
        Assert.True(Detector.intersect_in(o, new Vector2(2, 0), new Vector2(2, 0), new Vector2(3, 1)));
        // Parallel segments one unit apart do not intersect.
        Assert.False(Detector.intersect_in(o, new Vector2(2, 0), new Vector2(0, 1), new Vector2(2, 1)));
        // Collinear segments that overlap on [1,2] intersect.
        Assert.True(Detector.intersect_in(o, new Vector2(2, 0), new Vector2(1, 0), new Vector2(3, 0)));
        // Collinear segments with a gap between x=1 and x=2 do not.
        Assert.False(Detector.intersect_in(o, new Vector2(1, 0), new Vector2(2, 0), new Vector2(3, 0)));

        // The crossing point of the first pair, (1,0), is compared to five decimal places.
        var point = Detector.intersection(o, new Vector2(2, 0), new Vector2(1, -1), new Vector2(1, 1));
        Assert.Equal(1f, point.x, 5);
        Assert.Equal(0f, point.y, 5);
    }

    [Fact]
    public void RectangleGivesItsFirstCrossedEdgeOrZero()
    {
        var rect = new Rect(0, 0, 4, 2);
        // Crosses the bottom and the top: the top edge is tested first.
        var point = Detector.GetIntersetPoint(new Vector2(1, -1), new Vector2(1, 3), rect);
        Assert.Equal(1f, point.x, 5);
        Assert.Equal(2f, point.y, 5);
        // No edge crossed gives the zero vector; the cast lets it be compared with a Vector3.
        Assert.Equal(new Vector3(0, 0, 0), (Vector3)Detector.GetIntersetPoint(new Vector2(5, 5), new Vector2(6, 6), rect));
    }

    [Fact]
    public void RendererBoundsOfARotatedMesh()
    {
        Engine.Reset();
        var root = new GameObject("root");
        var child = new GameObject("child");
        child.transform.SetParent(root.transform, false);
        child.transform.localPosition = new Vector3(1, 0, 0);
        // A quaternion with half angle pi/8 turns the child 45 degrees about Y.
        float half = (float)(Math.PI / 8);
        child.transform.localRotation = new Quaternion(0, (float)Math.Sin(half), 0, (float)Math.Cos(half));
        // The unit cube turned 45 degrees spans half its face diagonal, sqrt(0.5) ≈ 0.7071, in x
        // and z, keeps 0.5 in y, and is centred at the child's offset x = 1.
        var cube = new Bounds();
        cube.SetMinMax(new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, 0.5f));
        child.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = cube };

        var bounds = BoundsHelper.GetRendererBounds(root.transform);
        Assert.Equal(1f, bounds.center.x, 4);
        Assert.Equal(Math.Sqrt(0.5), bounds.extents.x, 4);
        Assert.Equal(0.5f, bounds.extents.y, 4);
        Assert.Equal(Math.Sqrt(0.5), bounds.extents.z, 4);

        // An object without a mesh gives bounds with zero extents.
        var empty = BoundsHelper.GetRendererBounds(new GameObject("empty").transform);
        Assert.Equal(Vector3.zero, empty.extents);
    }
}

public class EnumHelperTests
{
    [Fact]
    public void NamesValuesAndCase()
    {
        // A non-enum type argument throws, and the message names the type (Int32).
        var ex = Assert.Throws<Exception>(() => EnumHelper.ForEachEnum<int>(_ => { }));
        Assert.Contains("Int32", ex.Message);

        var all = new List<GameMode>();
        // Values are visited in declaration order.
        EnumHelper.ForEachEnum<GameMode>(all.Add);
        Assert.Equal(new[] { GameMode.Normal, GameMode.Challenge, GameMode.Mission }, all);

        Assert.Equal(GameMode.Mission, EnumHelper.StringToEnum<GameMode>("Mission"));
        // Name matching is case-sensitive by default; passing true ignores case.
        Assert.Throws<ArgumentException>(() => EnumHelper.StringToEnum<GameMode>("mission"));
        Assert.Equal(GameMode.Mission, EnumHelper.StringToEnum<GameMode>("mission", true));
        Assert.Equal("Challenge", EnumHelper.EnumToString(GameMode.Challenge));
        // A value with no defined name gives null instead of a number string.
        Assert.Null(EnumHelper.EnumToString((GameMode)7));
    }
}

public class CoroutineTests
{
    /// <summary>
    /// Adds 0, 1 and 2, yielding after each, so the values show how many steps the coroutine has
    /// run.
    /// </summary>
    static IEnumerator Count(List<int> seen)
    {
        for (int i = 0; i < 3; i++)
        {
            seen.Add(i);
            yield return null;
        }
    }

    [Fact]
    public void RunsToTheEndThenCompletesAndGoes()
    {
        Engine.Reset();
        var seen = new List<int>();
        bool completed = false;
        // Run advances the first step at once, so 0 is seen before any Engine.Step.
        var coroutine = CoroutineHelper.Run(Count(seen), () => completed = true);
        Assert.Equal(new[] { 0 }, seen);
        // Five steps are more than the two remaining yields plus completion need.
        for (int i = 0; i < 5; i++)
        {
            Engine.Step(0.1f);
        }
        Assert.Equal(new[] { 0, 1, 2 }, seen);
        Assert.True(completed);
        // The handle is still a live reference, so the == overload is what reports a finished
        // coroutine as null; Assert.Null would not see it.
        Assert.True(coroutine == null);
    }

    [Fact]
    public void CancelStopsOnCompleteAndPauseResumeContinues()
    {
        Engine.Reset();
        var seen = new List<int>();
        bool completed = false;
        var cancelled = CoroutineHelper.Run(Count(new List<int>()), () => completed = true);
        // Cancelled right after starting: the completion callback must never run, and the handle
        // then compares equal to null.
        cancelled.Cancel();

        var paused = CoroutineHelper.Run(Count(seen));
        // While paused, Engine.Step does not advance it, so only the first value is seen.
        paused.Pause();
        Engine.Step(0.1f);
        Engine.Step(0.1f);
        Assert.Equal(new[] { 0 }, seen);
        // Resume advances one step immediately, without waiting for a Step.
        paused.Resume();
        Assert.Equal(new[] { 0, 1 }, seen);
        for (int i = 0; i < 5; i++)
        {
            Engine.Step(0.1f);
        }
        Assert.False(completed);
        Assert.True(cancelled == null);
        Assert.Equal(new[] { 0, 1, 2 }, seen);
    }
}

public class SingletonTests
{
    public class Counter : Singleton<Counter>
    {
    }

    public class Probe : MonoSingleton<Probe>
    {
    }

    [Fact]
    public void OneInstanceFoundOrMadeAndGoneOnQuit()
    {
        // The plain singleton returns the same instance on every call.
        Assert.Same(Counter.Get(), Counter.Get());

        Engine.Reset();
        // A component already in the scene is found and returned rather than a second one made.
        var placed = new GameObject("placed").AddComponent<Probe>();
        Assert.Same(placed, Probe.Get());
        Assert.True(Probe.IsValid());
        // After Engine.Quit, IsValid reports no instance.
        Engine.Quit();
        Assert.False(Probe.IsValid());

        Engine.Reset();
        // With none in the scene, Get creates a GameObject named after the type.
        var made = Probe.Get();
        Assert.Equal("Probe", made.gameObject.name);
        Assert.Same(made, Probe.Get());
    }
}

public class NotificationTests
{
    /// <summary>
    /// Records each notification, then changes Content, to show whether a change made by one call
    /// reaches the next.
    /// </summary>
    class Listener : INotificationListener
    {
        public readonly List<string> Got = new List<string>();

        public void Handle(NotificationData data)
        {
            Got.Add($"{data.Type} {data.Content} {data.ContentType}");
            data.Content = "changed";
        }
    }

    [Fact]
    public void RegisteredTwiceCalledTwiceUntilUnregistered()
    {
        var listener = new Listener();
        // Registering twice is kept, so one Notify calls the listener twice.
        NotificationManager.Regist("Test_Event", listener);
        NotificationManager.Regist("Test_Event", listener);
        NotificationManager.Notify("Test_Event", "hello", "text");
        Assert.Equal(2, listener.Got.Count);
        // The second call still sees "hello", so the first call's change to Content did not reach
        // it.
        Assert.Equal("Test_Event hello text", listener.Got[1]);

        // Each UnRegist removes one registration: after the first one a Notify adds one entry, not
        // two.
        NotificationManager.UnRegist("Test_Event", listener);
        NotificationManager.Notify("Test_Event");
        Assert.Equal(3, listener.Got.Count);
        // With the last registration gone, Notify calls no one and logs a message instead.
        NotificationManager.UnRegist("Test_Event", listener);

        var logged = new List<string>();
        Action<string, string, LogType> log = (condition, stack, type) => logged.Add(condition);
        UnityEngine.Application.logMessageReceived += log;
        NotificationManager.Notify("Test_Event");
        UnityEngine.Application.logMessageReceived -= log;
        Assert.Equal(3, listener.Got.Count);
        Assert.Contains("There is no event named Test_Event", logged);
    }
}

public class ProfileTests
{
    [Fact]
    public void SavedFieldsReadBackAndNonSerializedLeftOut()
    {
        // Score and Duration must not reach the file; Sex is stored as its number, 2 for Female.
        var saved = new PlayerModel { Id = 1001, Name = "p", Sex = Gender.Female, Gold = 7, HighestScore_Normal = 40, Score = 99, Duration = 3 };
        PlayerModelHelper.Save(saved);
        var json = SysFile.ReadAllText(PlayerModelHelper.FilePath);
        Assert.DoesNotContain("\"Score\"", json);
        Assert.DoesNotContain("Duration", json);
        Assert.Contains("\"Sex\":2", json);

        // Score starts at 5 but reads back as 0, so Read resets fields that are not in the file
        // instead of keeping them.
        var read = new PlayerModel { Score = 5 };
        PlayerModelHelper.Read(read);
        Assert.Equal((1001L, "p", Gender.Female, 7L, 40L, 0L), (read.Id, read.Name, read.Sex, read.Gold, read.HighestScore_Normal, read.Score));

        // With no file, Read leaves every field at its default: 0 for numbers, null for Name.
        SysFile.Delete(PlayerModelHelper.FilePath);
        var fresh = new PlayerModel();
        PlayerModelHelper.Read(fresh);
        Assert.Equal((0L, 0L, null), (fresh.Gold, fresh.HighestScore_Challenge, fresh.Name));
    }
}

public class AnalyticsTests
{
    [Fact]
    public void GameAgentSendsEachCall()
    {
        var logged = new List<string>();
        Action<string, string, LogType> log = (condition, stack, type) => logged.Add(condition);
        // Init(false) runs before the log hook is attached, so only the Init(true) line is
        // captured.
        GameAgent.Init(false);
        UnityEngine.Application.logMessageReceived += log;
        GameAgent.Init(true);
        GameAgent.SignIn("u1", "guest");
        GameAgent.SignOff();
        GameAgent.Event("open");
        // When a key repeats, only the last value (n=3) appears; the numeric value of the gold
        // event is logged after its data.
        GameAgent.Event("level", new GameAgentData { Key = "n", Value = "2" }, new GameAgentData { Key = "n", Value = "3" });
        GameAgent.Event("gold", 5, new GameAgentData { Key = "from", Value = "coin" });
        GameAgent.Track("tap", new GameAgentData { Key = "x", Value = "1" });
        UnityEngine.Application.logMessageReceived -= log;
        Assert.Equal(new[]
        {
            "Umeng SetLogEnabled True", "Umeng ProfileSignIn u1 guest", "Umeng ProfileSignOff", "Umeng Event open",
            "Umeng Event level n=3", "Umeng Event gold from=coin value=5", "Umeng Event tap x=1",
        }, logged);
    }
}
