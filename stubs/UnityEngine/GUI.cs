// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent) and Gizmos (Unity engine).
// Nothing is drawn on a screen: a GUI pass keeps the text of the labels, buttons and text fields that it drew, for the
// host's `show GUI`; a button returns true once after the host's console command `gui <label>` names its label.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps Unity's GUI API; the differences from Unity are noted at their members.
    /// </summary>
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap, richText;
        public Font font;
        public float fixedWidth, fixedHeight;
        public GUIStyle() { }
        /// <summary>
        /// Copies only the normal state, font and text settings; Unity's copy constructor copies
        /// the whole style, hover, focus, richText and fixed sizes included.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            normal.textColor = other.normal.textColor; normal.background = other.normal.background;
            fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; font = other.font;
        }
        /// <summary>
        /// Always a default style here, where Unity looks the name up in the current skin.
        /// </summary>
        public static implicit operator GUIStyle(string name) { return new GUIStyle(); }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), textField = new GUIStyle(), textArea = new GUIStyle(), window = new GUIStyle();
        public Font font;
    }

    public class Font : Object { }

    public sealed class GUILayoutOption { }

    public class GUI
    {
        static readonly HashSet<string> s_Clicks = new HashSet<string>();
        static readonly HashSet<string> s_Clicked = new HashSet<string>();
        internal static readonly List<string> s_Drawn = new List<string>();

        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static int depth { get; set; }
        public static bool enabled { get; set; } = true;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        internal static void Click(string label) { s_Clicks.Add(label); }
        internal static void BeginFrame() { s_Clicked.Clear(); s_Drawn.Clear(); }
        internal static void EndFrame() { foreach (string l in s_Clicked) s_Clicks.Remove(l); }
        internal static void Drawn(string text) { if (!string.IsNullOrEmpty(text)) s_Drawn.Add(text); }
        internal static string Field(string text) { s_Drawn.Add("|" + text + "|"); return text; }
        /// <summary>
        /// GUI.enabled is not checked, so a named button still fires while the GUI is disabled;
        /// Unity's disabled controls ignore input.
        /// </summary>
        internal static bool Pressed(string label)
        {
            Drawn("[" + label + "]");
            if (label == null || !s_Clicks.Contains(label) || s_Clicked.Contains(label)) return false;
            s_Clicked.Add(label);
            return true;
        }

        public static void Label(Rect position, string text) { Drawn(text); }
        public static void Label(Rect position, string text, GUIStyle style) { Drawn(text); }
        public static void Label(Rect position, GUIContent content) { Drawn(content.text); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Drawn(content.text); }
        public static void Box(Rect position, string text) { Drawn(text); }
        public static void Box(Rect position, string text, GUIStyle style) { Drawn(text); }
        public static bool Button(Rect position, string text) { return Pressed(text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text); }
        public static bool Button(Rect position, GUIContent content) { return Pressed(content.text); }
        public static string TextField(Rect position, string text) { return Field(text); }
        public static string TextField(Rect position, string text, GUIStyle style) { return Field(text); }
        public static bool Toggle(Rect position, bool value, string text) { return Pressed(text) ? !value : value; }
        /// <summary>
        /// Returns the value unchanged, as no console command moves a slider.
        /// </summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public delegate void WindowFunction(int id);
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { func(id); return clientRect; }
        public static void DragWindow() { }
    }

    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Drawn(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Drawn(text); }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.Drawn(content.text); }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.Drawn(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Pressed(content.text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Pressed(text) ? !value : value; }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Field(text); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Field(text); }
        public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
        public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Field(text); }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Field(text); }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, string text) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
    }

    public class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object: Unity also sends Awake and OnEnable to a new
        /// ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class TextAsset : Object
    {
        public string text = "";
        /// <summary>
        /// Encodes the text as UTF-8 on each read, where Unity returns the asset file's raw bytes.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }
}
