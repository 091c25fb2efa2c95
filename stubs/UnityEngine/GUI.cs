// Stand-in for Unity's immediate-mode GUI and Android bridge (UnityEngine): styles hold values, nothing is drawn; the host presses buttons and types into fields by their text (EngineHost.PressGUI/TypeGUI); Java calls go to a C# class of the same name when one exists.
using System;
using System.Reflection;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public class GUIStyleState { public Color textColor = Color.black; }
	public class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// Only the font size, alignment, word wrap and normal text colour are copied, whereas
		/// Unity's copy constructor copies every setting of the style.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap;
			normal = new GUIStyleState { textColor = other.normal.textColor };
		}
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}
	public sealed class GUISkin : Object
	{
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle textArea { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
	}

	public static class GUI
	{
		static GUISkin sSkin;
		public static GUISkin skin { get { return sSkin ??= new GUISkin(); } set { sSkin = value; } }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		// One OnGUI pass a frame: the host's presses/typings queued before it are offered to its controls, then dropped.
		internal static readonly System.Collections.Generic.List<string> sPresses = new System.Collections.Generic.List<string>(), sPressNow = new System.Collections.Generic.List<string>();
		internal static readonly System.Collections.Generic.List<(string cur, string text)> sTypes = new System.Collections.Generic.List<(string, string)>(), sTypeNow = new System.Collections.Generic.List<(string, string)>();
		internal static System.Collections.Generic.List<string> sTexts = new System.Collections.Generic.List<string>(), sLastTexts = new System.Collections.Generic.List<string>();
		internal static void BeginPass()
		{
			sPressNow.Clear(); sPressNow.AddRange(sPresses); sPresses.Clear();
			sTypeNow.Clear(); sTypeNow.AddRange(sTypes); sTypes.Clear();
			sTexts = new System.Collections.Generic.List<string>();
		}
		internal static void EndPass() { sPressNow.Clear(); sTypeNow.Clear(); sLastTexts = sTexts; }
		public static void Label(Rect position, string text) { sTexts.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { sTexts.Add(text); }
		/// <summary>
		/// Returns true only when the host queued a press with this exact text before the current
		/// pass. It removes that press, so a later button with the same text stays false; in Unity,
		/// the result is true when the user clicks the control.
		/// </summary>
		public static bool Button(Rect position, string text) { sTexts.Add(text); return sPressNow.Remove(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
		public static string TextField(Rect position, string text) { return Typed(text); }
		public static string TextField(Rect position, string text, GUIStyle style) { return Typed(text); }
		public static string TextArea(Rect position, string text) { return Typed(text); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return Typed(text); }
		static string Typed(string text)
		{
			int i = sTypeNow.FindIndex(t => t.cur == (text ?? ""));
			if (i >= 0) { text = sTypeNow[i].text; sTypeNow.RemoveAt(i); }
			sTexts.Add(text);
			return text;
		}
		/// <summary>
		/// Gives back the value unchanged, whereas Unity lets the user drag the thumb and returns
		/// the new value.
		/// </summary>
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}
	// Unity 4 keeps the clipboard internal (callers reach it by reflection).
	public static class GUIUtility { internal static string systemCopyBuffer { get; set; } = ""; }

	public class AndroidJavaObject
	{
		readonly string mClass;
		readonly Type mType;
		readonly object mTarget;
		public AndroidJavaObject(string className, params object[] args)
		{
			mClass = className;
			mType = EngineHost.FindType(className);
			// Builds an instance of a C# type found by the Java class name, whereas Unity creates
			// the Java object through JNI.
			if (mType != null) mTarget = Activator.CreateInstance(mType, args);
			else Debug.Log("AndroidJavaObject: no class " + className + " on this host");
		}
		object Invoke(bool isStatic, string methodName, object[] args)
		{
			if (mType == null) return null;
			MethodInfo m = null;
			foreach (MethodInfo x in mType.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance)))
				if (x.Name == methodName && x.GetParameters().Length == args.Length) { m = x; break; }
			if (m == null) { Debug.LogError("AndroidJavaObject: no method " + mClass + "." + methodName); return null; }
			// A method that throws is logged and gives null here, whereas Unity raises an
			// AndroidJavaException.
			try { return m.Invoke(isStatic ? null : mTarget, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}
		public void Call(string methodName, params object[] args) { Invoke(false, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { object r = Invoke(false, methodName, args); return r is T t ? t : default(T); }
		public void CallStatic(string methodName, params object[] args) { Invoke(true, methodName, args); }
	}
}
