// Stand-in for Unity's immediate-mode GUI (engine API): nothing is drawn; a button whose text equals EngineLoop.PendingGuiTap returns true once,
// a toggle so named (its text, or the label drawn just before it) flips once;
// a text field named by EngineLoop.PendingGuiType (the text drawn just before it, or its order) returns the typed text once;
// what the last frame drew (windows, labels, buttons, fields) is listed in EngineLoop.GuiShown.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12, Ignore = 11 }
    public sealed class Event
    {
        internal static Event s_current = new Event { type = EventType.Repaint };
        public EventType type { get; set; }
    }
    public class GUIStyleState { public Texture2D background { get; set; } }
    public class GUIStyle
    {
        public GUIStyle() { }
        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public float fixedWidth { get; set; }
    }
    public class GUIContent
    {
        public string text { get; set; } = "";
        public string tooltip { get; set; } = "";
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
    }
    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
        public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
        public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
        public GUIStyle GetStyle(string styleName)
        {
            switch (styleName?.ToLowerInvariant())
            {
                case "box": return box; case "label": return label; case "button": return button; case "toggle": return toggle;
                case "textfield": return textField; case "window": return window; default: return new GUIStyle { name = styleName };
            }
        }
    }
    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public class GUI
    {
        public delegate void WindowFunction(int id);
        static GUISkin s_skin;
        public static GUISkin skin { get => s_skin ??= new GUISkin(); set => s_skin = value; }
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        internal static bool Tapped(string text)
        {
            s_lastText = text;
            if (!string.IsNullOrEmpty(text)) Show("button " + text);
            return Take(text);
        }
        // The pending tap is taken when it names this control and input reaches it.
        static bool Take(string name)
        {
            var p = EngineLoop.PendingGuiTap;
            if (p == null || name == null || p != name || !enabled || (s_windowsOnly && !s_inWindow)) return false;
            EngineLoop.PendingGuiTap = null;
            return true;
        }
        // A toggle is named by its text, or when that is blank by the label drawn just before it; it shows its state.
        internal static bool Toggled(bool value, string text)
        {
            string label = string.IsNullOrWhiteSpace(text) ? s_lastText : text; s_lastText = null;
            if (Take(label)) value = !value;
            Show("toggle " + label + ": " + value);
            return value;
        }
        // A text field is named by the label or button drawn just before it, or by "#N" (the N-th field one
        // script's OnGUI draws, its windows after its screen).
        static string s_lastText;
        static int s_fieldNo;
        internal static void Drawn(string text) { s_lastText = text; if (!string.IsNullOrEmpty(text)) Show("label " + text); }
        static void Show(string line)
        {
            if (s_windowsOnly) return;
            line = line.Split('\n')[0];
            EngineLoop.GuiShown.Add(line.Length > 160 ? line.Substring(0, 160) + "..." : line);
        }
        internal static string Field(string text, int maxLength = -1)
        {
            var p = EngineLoop.PendingGuiType;
            string label = s_lastText; s_lastText = null; s_fieldNo++;
            Show("field #" + s_fieldNo + (label != null ? " " + label : "") + ": " + text);
            if (p == null || !enabled || (s_windowsOnly && !s_inWindow) || (p.Value.field != label && p.Value.field != "#" + s_fieldNo)) return text;
            EngineLoop.PendingGuiType = null;
            return maxLength >= 0 && p.Value.text.Length > maxLength ? p.Value.text.Substring(0, maxLength) : p.Value.text;
        }
        // Each OnGUI call starts with the GUI state reset; windows are drawn after it, on top, so a
        // tap reaches a window's buttons before the ones under it (a first pass offers it to windows only).
        static readonly System.Collections.Generic.List<(int id, WindowFunction f, string title)> s_windows = new System.Collections.Generic.List<(int, WindowFunction, string)>();
        static bool s_windowsOnly, s_inWindow;
        internal static void RunOnGUI(System.Action onGui)
        {
            if (EngineLoop.PendingGuiTap != null || EngineLoop.PendingGuiType != null) Pass(onGui, true);
            Pass(onGui, false);
        }
        static void Pass(System.Action onGui, bool windowsOnly)
        {
            s_windows.Clear(); s_windowsOnly = windowsOnly; s_lastText = null; s_fieldNo = 0;
            enabled = true; color = contentColor = backgroundColor = Color.white; matrix = Matrix4x4.identity;
            onGui();
            s_inWindow = true;
            foreach (var (id, f, title) in s_windows.ToArray()) { enabled = true; s_lastText = null; Show("window " + title); EngineLoop.Guard(() => f(id)); }
            s_inWindow = s_windowsOnly = false; s_windows.Clear();
        }
        /// <summary>
        /// The rectangle comes back unchanged, whereas Unity returns where the window now is, so a
        /// window never moves in this stub.
        /// </summary>
        internal static Rect AddWindow(int id, Rect rect, WindowFunction func, string title) { if (func != null) s_windows.Add((id, func, title)); return rect; }
        public static bool Button(Rect position, string text) => Tapped(text);
        public static void Label(Rect position, string text) => Drawn(text);
        public static void Label(Rect position, string text, GUIStyle style) => Drawn(text);
        public static void Label(Rect position, GUIContent content) => Drawn(content?.text);
        public static void Label(Rect position, GUIContent content, GUIStyle style) => Drawn(content?.text);
        public static void Label(Rect position, Texture image) { }
        public static string TextField(Rect position, string text) => Field(text);
        public static string TextField(Rect position, string text, int maxLength) => Field(text, maxLength);
        public static string TextField(Rect position, string text, GUIStyle style) => Field(text);
        public static bool Toggle(Rect position, bool value, string text) => Toggled(value, text);
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => AddWindow(id, clientRect, func, text);
        /// <summary>
        /// Does nothing here, unlike Unity, which lets the window be dragged by this area.
        /// </summary>
        public static void DragWindow(Rect position) { }
    }

    public class GUILayout
    {
        static readonly GUILayoutOption s_option = new GUILayoutOption();
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => GUI.Tapped(content?.text);
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Drawn(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Drawn(text);
        public static void Label(GUIContent content, params GUILayoutOption[] options) => GUI.Drawn(content?.text);
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => GUI.Toggled(value, content?.text);
        public static string TextField(string text, params GUILayoutOption[] options) => GUI.Field(text);
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => GUI.Field(text, maxLength);
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        /// <summary>
        /// The position is returned as given, where Unity returns it after any scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => GUI.AddWindow(id, screenRect, func, text);
        /// <summary>
        /// All three give one shared option and ignore their argument, whereas Unity makes an
        /// option holding the given size or flag.
        /// </summary>
        public static GUILayoutOption Width(float width) => s_option;
        public static GUILayoutOption Height(float height) => s_option;
        public static GUILayoutOption ExpandWidth(bool expand) => s_option;
    }
}
