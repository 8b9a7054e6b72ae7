// Stand-in for Unity's immediate-mode GUI (engine API): nothing is drawn; a button whose text equals EngineLoop.PendingGuiTap returns true once;
// a text field named by EngineLoop.PendingGuiType (the text drawn just before it, or its order) returns the typed text once;
// what the last frame drew (windows, labels, buttons, fields) is listed in EngineLoop.GuiShown.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12, Ignore = 11 }
    public sealed class Event
    {
        internal static Event s_current = new Event { type = EventType.Repaint };
        public static Event current => s_current;
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public Vector2 mousePosition { get; set; }
        public int button { get; set; }
        public char character { get; set; }
        public void Use() { type = EventType.Used; }
    }
    public class GUIStyleState { public Texture2D background { get; set; } public Color textColor { get; set; } = Color.white; }
    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) { name = other.name; alignment = other.alignment; fontSize = other.fontSize; wordWrap = other.wordWrap; richText = other.richText; fixedWidth = other.fixedWidth; } }
        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public float fixedWidth { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public static GUIStyle none => new GUIStyle();
    }
    public class GUIContent
    {
        public string text { get; set; } = "";
        public string tooltip { get; set; } = "";
        public Texture image { get; set; }
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(Texture image) { this.image = image; }
        public static GUIContent none => new GUIContent();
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
    public class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        public static Vector2 ScreenToGUIPoint(Vector2 p) => p;
        public static Vector2 GUIToScreenPoint(Vector2 p) => p;
    }

    public class GUI
    {
        public delegate void WindowFunction(int id);
        static GUISkin s_skin;
        public static GUISkin skin { get => s_skin ??= new GUISkin(); set => s_skin = value; }
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        internal static bool Tapped(string text)
        {
            s_lastText = text;
            if (!string.IsNullOrEmpty(text)) Show("button " + text);
            var p = EngineLoop.PendingGuiTap;
            if (p == null || text == null || p != text || !enabled || (s_windowsOnly && !s_inWindow)) return false;
            EngineLoop.PendingGuiTap = null;
            return true;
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
            changed = true;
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
        internal static Rect AddWindow(int id, Rect rect, WindowFunction func, string title) { if (func != null) s_windows.Add((id, func, title)); return rect; }
        public static bool Button(Rect position, string text) => Tapped(text);
        public static bool Button(Rect position, string text, GUIStyle style) => Tapped(text);
        public static bool Button(Rect position, GUIContent content) => Tapped(content?.text);
        public static bool Button(Rect position, GUIContent content, GUIStyle style) => Tapped(content?.text);
        public static bool Button(Rect position, Texture image) => false;
        public static bool Button(Rect position, Texture image, GUIStyle style) => false;
        public static bool RepeatButton(Rect position, string text) => Tapped(text);
        public static void Label(Rect position, string text) => Drawn(text);
        public static void Label(Rect position, string text, GUIStyle style) => Drawn(text);
        public static void Label(Rect position, GUIContent content) => Drawn(content?.text);
        public static void Label(Rect position, GUIContent content, GUIStyle style) => Drawn(content?.text);
        public static void Label(Rect position, Texture image) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static string TextField(Rect position, string text) => Field(text);
        public static string TextField(Rect position, string text, int maxLength) => Field(text, maxLength);
        public static string TextField(Rect position, string text, GUIStyle style) => Field(text);
        public static string TextArea(Rect position, string text) => Field(text);
        public static bool Toggle(Rect position, bool value, string text) => Tapped(text) ? !value : value;
        public static bool Toggle(Rect position, bool value, GUIContent content) => Tapped(content?.text) ? !value : value;
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) => Tapped(text) ? !value : value;
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => AddWindow(id, clientRect, func, text);
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) => AddWindow(id, clientRect, func, text);
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) => AddWindow(id, clientRect, func, content?.text);
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void BringWindowToFront(int windowID) { }
        public static void FocusWindow(int windowID) { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
    }
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

    public class GUILayout
    {
        static readonly GUILayoutOption s_option = new GUILayoutOption();
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Tapped(text);
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Tapped(text);
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => GUI.Tapped(content?.text);
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Tapped(content?.text);
        public static bool Button(Texture image, params GUILayoutOption[] options) => false;
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Drawn(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Drawn(text);
        public static void Label(GUIContent content, params GUILayoutOption[] options) => GUI.Drawn(content?.text);
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => GUI.Tapped(text) ? !value : value;
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => GUI.Tapped(content?.text) ? !value : value;
        public static string TextField(string text, params GUILayoutOption[] options) => GUI.Field(text);
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => GUI.Field(text, maxLength);
        public static string TextArea(string text, params GUILayoutOption[] options) => GUI.Field(text);
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => GUI.AddWindow(id, screenRect, func, text);
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options) => GUI.AddWindow(id, screenRect, func, content?.text);
        public static GUILayoutOption Width(float width) => s_option;
        public static GUILayoutOption Height(float height) => s_option;
        public static GUILayoutOption MinWidth(float w) => s_option;
        public static GUILayoutOption MaxWidth(float w) => s_option;
        public static GUILayoutOption MinHeight(float h) => s_option;
        public static GUILayoutOption MaxHeight(float h) => s_option;
        public static GUILayoutOption ExpandWidth(bool expand) => s_option;
        public static GUILayoutOption ExpandHeight(bool expand) => s_option;
    }
}
