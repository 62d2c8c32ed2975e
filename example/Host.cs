/*
 * Drives the game from text commands by stepping frames and acting on objects found by path. Start
 * builds the scene and steps until Main.Get().Hall is set. Command parses one line and delivers a
 * click, tap, move or GUI press, then Settle runs two frames before it answers. Show walks the
 * active hierarchy and numbers same-named siblings the same way click's n argument counts matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ETModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: frames at 60 a second, presses through the camera, the ball moved as
/// physics would, and the commands of the console program.
/// </summary>
public static class Host
{
    public const float Frame = 1f / 60f;

    /// <summary>Builds the scene and runs frames until the lobby shows.</summary>
    public static void Start()
    {
        GameScene.Build();
        do
        {
            Engine.Step(Frame);
        }
        while (Main.Get().Hall == null);
    }

    public static void Wait(float seconds)
    {
        // Rounds to whole frames, so 0.5 s is 30 steps, 0.01 s is Math.Round(0.6) = 1 step, and
        // 0.008 s rounds 0.48 down to no step at all.
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            Engine.Step(Frame);
        }
    }

    /// <summary>The direct children, in order.</summary>
    public static IEnumerable<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);

    /// <summary>The active objects at this path from a root, in hierarchy order.</summary>
    public static IEnumerable<GameObject> FindAll(string path)
    {
        var parts = path.Split('/');
        // Lazy: nothing is searched until the result is enumerated, and each enumeration searches
        // again. A missing root gives an empty sequence. Each later segment keeps every active
        // child with exactly that name, so same-named siblings all stay, in hierarchy order.
        IEnumerable<Transform> found = new[] { GameObject.Find(parts[0])?.transform }.Where(t => t != null);
        foreach (var part in parts.Skip(1))
        {
            found = found.SelectMany(Children).Where(c => c.name == part && c.gameObject.activeSelf);
        }
        return found.Select(t => t.gameObject);
    }

    /// <summary>Runs one command; returns what it prints, or null on quit.</summary>
    public static string Command(string line)
    {
        // Runs of spaces give no empty words. A blank line has no first word, so the switch gets
        // null and falls to the help text.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words.FirstOrDefault())
        {
            case "click":
                var args = words.Skip(1).ToList();
                int nth = 1;
                // A final integer picks the nth match, counting from 1, only when a path word
                // comes before it. So click Global/UI/A 2 takes the second match, while click 2
                // looks for a path named 2.
                if (args.Count > 1 && int.TryParse(args[^1], out var n))
                {
                    nth = n;
                    args.RemoveAt(args.Count - 1);
                }
                var path = string.Join(" ", args);
                // Past the last match, or for n of 0 or less, this gives null; a match without a
                // Button also gives null, and both report no active button.
                var button = FindAll(path).ElementAtOrDefault(nth - 1)?.GetComponent<Button>();
                if (button == null)
                {
                    return "no active button at " + path;
                }
                button.onClick.Invoke();
                Settle();
                return "clicked " + path;
            case "tap":
                Engine.Press(Camera.main.WorldToScreenPoint(new Vector3(Number(1), Number(2), 0)));
                Settle();
                return $"tapped ({words[1]}, {words[2]})";
            case "move":
                Advencer().transform.position = new Vector3(Number(1), Number(2), 0);
                Settle();
                return $"moved to ({words[1]}, {words[2]})";
            case "wait":
                Wait(Number(1));
                return $"waited {words[1]} s";
            case "gui":
                Engine.ClickGui(string.Join(" ", words.Skip(1)));
                Settle();
                return "clicked " + string.Join(" ", words.Skip(1));
            case "show":
                return Show();
            case "quit":
                Engine.Quit();
                return null;
            default:
                return "commands: click <path> [n], tap <x> <y>, move <x> <y>, wait <seconds>, gui <label>, show, quit";
        }
    }

    /// <summary>The frame that takes the input, and the next one that shows what it changed.</summary>
    static void Settle()
    {
        Engine.Step(Frame);
        Engine.Step(Frame);
    }

    static GameObject Advencer() => GameObject.Find("GameRoot").transform.Find("Advencer").gameObject;

    /// <summary>Active texts and buttons under Global/UI, the log console, the ball, the camera, the colliders and the music.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        var seen = new Dictionary<string, int>();
        void Walk(Transform t, string path)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            // Counts active objects per path in the same order FindAll yields them, so the second
            // match prints as path 2 and click path 2 reaches it. An inactive object returns
            // before counting, which hides its subtree too.
            seen[path] = seen.TryGetValue(path, out var count) ? count + 1 : 1;
            var label = seen[path] > 1 ? $"{path} {seen[path]}" : path;
            if (t.GetComponent<Button>() != null)
            {
                text.AppendLine($"  {label} [button]");
            }
            if (t.GetComponent<Text>() is Text txt)
            {
                text.AppendLine($"  {label}: {txt.text}");
            }
            foreach (var child in Children(t))
            {
                Walk(child, path + "/" + child.name);
            }
        }
        text.AppendLine("UI:");
        Walk(GameObject.Find("Global/UI").transform, "Global/UI");
        text.AppendLine("console: " + string.Join("\n  ", Engine.GuiLines));
        var ball = Advencer();
        text.AppendLine($"Advencer: {(Vector2)ball.transform.position}{(ball.activeSelf ? "" : " (inactive)")}");
        text.AppendLine($"Camera: {(Vector2)Camera.main.transform.position}");
        text.AppendLine("colliders under GameRoot:");
        // All descends only through active children, so the inactive AllGroups prototypes never
        // show here.
        foreach (var go in FindAll("GameRoot").SelectMany(All).Where(g => g.GetComponent<BoxCollider2D>() != null))
        {
            text.AppendLine($"  {go.name} layer {go.layer} at {(Vector2)go.transform.position}");
        }
        var music = GameObject.Find("AudioManager")?.GetComponent<AudioSource>();
        text.Append("music: " + (music != null && music.isPlaying ? music.clip.name : "none"));
        return text.ToString();
    }

    /// <summary>
    /// go itself is always included without an active check. Below it, an inactive child drops its
    /// whole subtree, and the order is depth first.
    /// </summary>
    static IEnumerable<GameObject> All(GameObject go) =>
        new[] { go }.Concat(Children(go.transform).Where(c => c.gameObject.activeSelf).SelectMany(c => All(c.gameObject)));
}
