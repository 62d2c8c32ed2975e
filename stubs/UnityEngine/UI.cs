// Stand-in for the engine (UnityEngine, UnityEngine.UI, UnityEngine.Events): UI components, events,
// and the IMGUI calls of the log console, whose drawing is recorded as lines for the host.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick { get; set; } = new Events.UnityEvent();
    }

    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : Behaviour
    {
        public Transform content { get; set; }
    }

    public class ContentSizeFitter : Behaviour
    {
    }
}

namespace UnityEngine
{
    public class GUIStyle
    {
        public float fixedWidth;
        public float fixedHeight;
    }

    public class GUISkin
    {
        public GUIStyle horizontalScrollbar { get; } = new GUIStyle { fixedHeight = 15 };
        public GUIStyle horizontalScrollbarThumb { get; } = new GUIStyle { fixedHeight = 13 };
        public GUIStyle verticalScrollbar { get; } = new GUIStyle { fixedWidth = 15 };
        public GUIStyle verticalScrollbarThumb { get; } = new GUIStyle { fixedWidth = 13 };
    }

    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();
    }

    public class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        /// <summary>Drawn as [label]; true in the frame after the host asked to click that label.</summary>
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Engine.drawing.Add($"[{text}]");
            return Engine.guiClicked == text;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            // The text is recorded as a line and returned unchanged, because no typing reaches it
            // here; Unity returns the text as the user edits it.
            Engine.drawing.Add(text);
            return text;
        }

        /// <summary>
        /// Returns the position it was given, so a scroll view never scrolls here.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;

        public static void EndScrollView()
        {
        }

        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }

        public static GUILayoutOption Width(float width) => new GUILayoutOption();

        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }
}
