/*
 * Collects every message Unity reports through Application.logMessageReceived into one growing
 * text buffer and draws it as an on-screen IMGUI panel. Awake creates the buffer and subscribes,
 * and OnDestroy unsubscribes. OnGUI shows either a single Open button or a half-screen scroll view
 * with Clear and Close buttons. The buffer and the hidden flag are the only state shared between
 * the log callback and the drawing code.
 */
using UnityEngine;
using System.Text;
using Util.Collections;

public class UnityLogConsole : MonoBehaviour
{
    Vector2 ScrollPosition;

    StringBuilder StrBuilder;

    /// <summary>
    /// 是否隐藏
    /// </summary>
    bool IsHiding;

    #region logcallback

    void OnLogCallback(string condition, string stackTrace, LogType type)
    {
        // Each entry is the message, then the stack trace with the log type appended directly
        // after it, then a blank line. The buffer only grows until Clear empties it.
        StrBuilder.AppendFormat("{0}\n{1}{2}\n\n", condition, stackTrace, type);
    }

    #endregion

    #region mono

    void Awake()
    {
        StrBuilder = new StringBuilder();

        // Starts hidden, so only the Open button is drawn until it is pressed.
        IsHiding = true;

        Application.logMessageReceived += OnLogCallback;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= OnLogCallback;
    }

    void OnGUI()
    {
        if (IsHiding)
        {
            if (GUILayout.Button("Open", GUILayout.Width(100), GUILayout.Height(50)))
            {
                IsHiding = false;
            }
        }
        else
        {
            // The skin's scrollbar sizes are saved here, doubled for the scroll view and restored
            // right after EndScrollView. The enlarged bars therefore apply only to this panel and
            // not to later GUI drawn with the same skin. For example, a bar of fixedHeight 15
            // becomes 30.
            var hBarHeight = GUI.skin.horizontalScrollbar.fixedHeight;
            var hThumbHeight = GUI.skin.horizontalScrollbarThumb.fixedHeight;
            var vBarWidth = GUI.skin.verticalScrollbar.fixedWidth;
            var vThumbWidth = GUI.skin.verticalScrollbarThumb.fixedWidth;

            var fixedFactor = 2;
            GUI.skin.horizontalScrollbar.fixedHeight = hBarHeight * fixedFactor;
            GUI.skin.horizontalScrollbarThumb.fixedHeight = hThumbHeight * fixedFactor;
            GUI.skin.verticalScrollbar.fixedWidth = vBarWidth * fixedFactor;
            GUI.skin.verticalScrollbarThumb.fixedWidth = vThumbWidth * fixedFactor;

            // Spans the full screen width and half its height; integer division turns 1080 into
            // 540.
            ScrollPosition = GUILayout.BeginScrollView(ScrollPosition, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height / 2));
            GUILayout.TextField(StrBuilder.ToString());
            GUILayout.EndScrollView();

            GUI.skin.horizontalScrollbar.fixedHeight = hBarHeight;
            GUI.skin.horizontalScrollbarThumb.fixedHeight = hThumbHeight;
            GUI.skin.verticalScrollbar.fixedWidth = vBarWidth;
            GUI.skin.verticalScrollbarThumb.fixedWidth = vThumbWidth;

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Clear", GUILayout.Height(50)))
            {
                // Clearing also resets the scroll offset to the top.
                StrBuilder.Remove(0, StrBuilder.Length);
                ScrollPosition = Vector2.zero;
            }

            if (GUILayout.Button("Close", GUILayout.Height(50)))
            {
                IsHiding = true;
            }
            GUILayout.EndHorizontal();
        }
    }

    #endregion
}
