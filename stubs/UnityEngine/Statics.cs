// Stand-in for Unity's static services (UnityEngine): Debug, Time, Application, Screen, SystemInfo, QualitySettings, Caching, Profiler, LayerMask.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true in this stub, unlike Unity, where it is false in a player built without the
		/// development option.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		/// <summary>
		/// Writes to standard output and ignores the context object; Unity sends the message to its
		/// own log and uses context to highlight that object in the editor.
		/// </summary>
		static void Write(string kind, object message, Object context)
		{
			string s = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine(kind == null ? s : kind + ": " + s);
		}
		public static void Log(object message) { Write(null, message, null); }
		public static void Log(object message, Object context) { Write(null, message, context); }
		public static void LogWarning(object message) { Write("Warning", message, null); }
		public static void LogWarning(object message, Object context) { Write("Warning", message, context); }
		public static void LogError(object message) { Write("Error", message, null); }
		public static void LogError(object message, Object context) { Write("Error", message, context); }
		public static void LogException(Exception exception) { Write("Exception", exception, null); }
		public static void LogException(Exception exception, Object context) { Write("Exception", exception, context); }
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", "", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed", message, null); }
		/// <summary>
		/// Break and both DrawLine overloads do nothing in this stub; Unity pauses the editor on
		/// Break and draws the line in the Scene view.
		/// </summary>
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Time
	{
		internal const float kStep = 1f / 60f;
		internal static int sFrameCount;
		internal static float sTime, sUnscaledTime;
		static readonly Stopwatch sClock = Stopwatch.StartNew();
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// A fixed 1/60 s scaled by timeScale, unlike Unity, which measures how long the last frame
		/// really took.
		/// </summary>
		public static float deltaTime { get { return kStep * timeScale; } }
		public static float unscaledDeltaTime { get { return kStep; } }
		public static float time { get { return sTime; } }
		public static float unscaledTime { get { return sUnscaledTime; } }
		public static int frameCount { get { return sFrameCount; } }
		public static float realtimeSinceStartup { get { return (float)sClock.Elapsed.TotalSeconds; } }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		// Android: the code's platform switches then take the store/device paths (the store answers through the billing stand-in).
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get { string p = EngineHost.PersistentDataPath; System.IO.Directory.CreateDirectory(p); return p; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return System.IO.Path.Combine(dataPath, "StreamingAssets"); } }
		public static string temporaryCachePath { get { string p = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-stand-in", "cache"); System.IO.Directory.CreateDirectory(p); return p; } }
		public static string version { get; set; } = "1.0.0";
		public static string bundleIdentifier { get; set; } = "jp.local.game";
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int loadedLevel { get { return EngineHost.sLoadedLevel; } }
		public static string loadedLevelName { get { return EngineHost.sLoadedLevelName; } }
		public static int levelCount { get { return EngineHost.SceneCount; } }
		public static void LoadLevel(string name) { EngineHost.QueueLoad(EngineHost.SceneIndex(name), name, false, false); }
		public static void LoadLevel(int index) { EngineHost.QueueLoad(index, null, false, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.QueueLoad(EngineHost.SceneIndex(name), name, false, true); }
		public static AsyncOperation LoadLevelAsync(int index) { return EngineHost.QueueLoad(index, null, false, true); }
		public static void LoadLevelAdditive(string name) { EngineHost.QueueLoad(EngineHost.SceneIndex(name), name, true, false); }
		public static void LoadLevelAdditive(int index) { EngineHost.QueueLoad(index, null, true, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineHost.QueueLoad(EngineHost.SceneIndex(name), name, true, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return EngineHost.QueueLoad(index, null, true, true); }
		/// <summary>
		/// Unity closes the player on Quit; this stub only sends OnApplicationQuit, saves
		/// PlayerPrefs and logs the call, and the process keeps running.
		/// </summary>
		public static void Quit() { EngineHost.SendAll("OnApplicationQuit", null); PlayerPrefs.Save(); Debug.Log("Application.Quit"); }
		/// <summary>
		/// Only logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		// Nothing is drawn: the shot is a blank 2x2 PNG, written under persistentDataPath as a device writes it.
		public static void CaptureScreenshot(string filename) { System.IO.File.WriteAllBytes(System.IO.Path.Combine(persistentDataPath, filename), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAC0lEQVR4nGNgQAYAAA4AAamRc7EAAAAASUVORK5CYII=")); }
	}

	public class AsyncOperation : YieldInstruction, IWaitable
	{
		internal bool mDone;
		internal float mProgress;
		public bool isDone { get { return mDone; } }
		public float progress { get { return mProgress; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		bool IWaitable.IsDone { get { return mDone; } }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public static class Screen
	{
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 1136;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "stand-in"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static bool supportsGyroscope { get { return false; } }
	}

	public static class QualitySettings
	{
		static int sLevel;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { sLevel = index; }
		public static int GetQualityLevel() { return sLevel; }
	}

	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}

	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); } }
	}

	public struct LayerMask
	{
		int mMask;
		public int value { get { return mMask; } set { mMask = value; } }
		public static implicit operator int(LayerMask m) { return m.mMask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mMask = i }; }
		static readonly string[] sNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static string LayerToName(int layer) { return layer >= 0 && layer < sNames.Length ? sNames[layer] : ""; }
		public static int NameToLayer(string name) { int i = Array.IndexOf(sNames, name); return i >= 0 && name.Length > 0 ? i : -1; }
	}
}
