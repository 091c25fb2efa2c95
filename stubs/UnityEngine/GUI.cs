// Stand-in for Unity's immediate-mode GUI (UnityEngine): styles and skins hold values; nothing is drawn and no control is ever pressed.
using System;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum TextClipping { Overflow = 0, Clip = 1 }
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public int fontSize { get; set; }
		public bool dynamic { get { return true; } }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
	}

	[Serializable] public class GUIStyleState { public Color textColor = Color.black; public Texture2D background; }
	[Serializable] public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}
	[Serializable] public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText;
			font = other.font; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
		}
		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; } = true;
		public Font font { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public bool stretchWidth { get; set; } = true;
		public bool stretchHeight { get; set; }
		public TextClipping clipping { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();
		public GUIStyleState focused { get; set; } = new GUIStyleState();
		public RectOffset margin { get; set; } = new RectOffset();
		public RectOffset padding { get; set; } = new RectOffset();
		public RectOffset border { get; set; } = new RectOffset();
		public float lineHeight { get { return fontSize > 0 ? fontSize : 13f; } }
		public Vector2 CalcSize(GUIContent content) { string t = content?.text ?? ""; return new Vector2(t.Length * lineHeight * 0.6f, lineHeight); }
		public float CalcHeight(GUIContent content, float width) { return lineHeight; }
		public static GUIStyle none { get { return new GUIStyle(); } }
		public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
	}
	public sealed class GUISkin : ScriptableObject
	{
		public Font font { get; set; }
		public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
		public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
		public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
		public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea" };
		public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
		public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
		public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
		public GUIStyle verticalSlider { get; set; } = new GUIStyle { name = "verticalslider" };
		public GUIStyle verticalSliderThumb { get; set; } = new GUIStyle { name = "verticalsliderthumb" };
		public GUIStyle horizontalSlider { get; set; } = new GUIStyle { name = "horizontalslider" };
		public GUIStyle horizontalSliderThumb { get; set; } = new GUIStyle { name = "horizontalsliderthumb" };
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle { name = "verticalscrollbar" };
		public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle { name = "horizontalscrollbar" };
		public GUIStyle scrollView { get; set; } = new GUIStyle { name = "scrollview" };
		public GUIStyle GetStyle(string styleName) { return new GUIStyle { name = styleName }; }
	}
	public class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { text = src.text; tooltip = src.tooltip; image = src.image; }
		public static GUIContent none { get { return new GUIContent(""); } }
	}
	public sealed class GUILayoutOption { }

	public static class GUI
	{
		static GUISkin sSkin;
		public static GUISkin skin { get { return sSkin ??= ScriptableObject.CreateInstance<GUISkin>(); } set { sSkin = value; } }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static int depth { get; set; }
		public static string tooltip { get; set; } = "";
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, Texture image) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return false; }
		public static bool Button(Rect position, GUIContent content) { return false; }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return false; }
		public static bool RepeatButton(Rect position, string text) { return false; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return value; }
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static string TextField(Rect position, string text, GUIStyle style) { return text; }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return text; }
		public static string TextArea(Rect position, string text) { return text; }
		public static string TextArea(Rect position, string text, int maxLength) { return text; }
		public static string TextArea(Rect position, string text, GUIStyle style) { return text; }
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return text; }
		public static string PasswordField(Rect position, string password, char maskChar) { return password; }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb) { return value; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return value; }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return selected; }
		public static int Toolbar(Rect position, int selected, string[] texts) { return selected; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void EndScrollView(bool handleScrollWheel) { }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
		public static void FocusControl(string name) { }
		public static void SetNextControlName(string name) { }
		public static string GetNameOfFocusedControl() { return ""; }
		public delegate void WindowFunction(int id);
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
	}
	public static class GUILayout
	{
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool e) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool e) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return false; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return text; }
		public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, string text) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
		public static int hotControl { get; set; }
		public static int keyboardControl { get; set; }
		public static Vector2 ScreenToGUIPoint(Vector2 p) { return p; }
		public static Vector2 GUIToScreenPoint(Vector2 p) { return p; }
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12 }
	public sealed class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; } = EventType.Layout;
		public Vector2 mousePosition { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public void Use() { type = EventType.Used; }
	}

	public class AndroidJavaObject : IDisposable
	{
		readonly string mClass;
		public AndroidJavaObject(string className, params object[] args) { mClass = className; }
		public void Call(string methodName, params object[] args) { Debug.Log("AndroidJavaObject " + mClass + "." + methodName + " (no Java on this host)"); }
		public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
		public T Get<T>(string fieldName) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Set<T>(string fieldName, T val) { }
		public void SetStatic<T>(string fieldName, T val) { }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}
