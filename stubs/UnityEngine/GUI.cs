// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine.dll): records the controls drawn
// each frame; a Button returns true once when the start program's typed `click <label>` names it
// in the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GUIContent
    {
        public GUIContent()
        {
            text = "";
        }

        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }

    public partial class GUIStyle
    {
        /// <summary>
        /// A fixed-width font of 8 by 16 pixels a character.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            return new Vector2(8f * (content.text ?? "").Length, 16f);
        }
    }

    public partial class GUISkin
    {
        public GUIStyle button { get; } = new GUIStyle();
        public GUIStyle label { get; } = new GUIStyle();
        public GUIStyle box { get; } = new GUIStyle();
    }

    public static partial class GUI
    {
        private static readonly List<string> _drawn = new List<string>();
        private static readonly List<string> _lastFrame = new List<string>();
        private static string _pendingClick;

        public static GUISkin skin { get; set; } = new GUISkin();

        /// <summary>
        /// The controls drawn during the last frame, one line each ("Button: text").
        /// </summary>
        public static IList<string> LastFrame
        {
            get { return _lastFrame.AsReadOnly(); }
        }

        /// <summary>
        /// The next Button drawn with this text in the next frame reports a click.
        /// </summary>
        public static void Click(string label)
        {
            _pendingClick = label;
        }

        internal static void BeginFrame()
        {
            _drawn.Clear();
        }

        internal static void EndFrame()
        {
            _lastFrame.Clear();
            _lastFrame.AddRange(_drawn);
            _pendingClick = null;
        }

        public static bool Button(Rect position, GUIContent content)
        {
            _drawn.Add("Button: " + content.text);
            if (_pendingClick != null && string.Equals(_pendingClick, content.text, StringComparison.OrdinalIgnoreCase))
            {
                _pendingClick = null;
                return true;
            }
            return false;
        }

        public static bool Button(Rect position, string text)
        {
            return Button(position, new GUIContent(text));
        }

        public static void Label(Rect position, GUIContent content)
        {
            _drawn.Add("Label: " + content.text);
        }

        public static void Label(Rect position, string text)
        {
            Label(position, new GUIContent(text));
        }

        public static void Box(Rect position, string text)
        {
            _drawn.Add("Box: " + text);
        }

        public static void BeginGroup(Rect position)
        {
        }

        public static void EndGroup()
        {
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            return scrollPosition;
        }

        public static void EndScrollView(bool handleScrollWheel)
        {
        }

        public static void SetNextControlName(string name)
        {
        }

        public static void FocusControl(string name)
        {
        }
    }
}
