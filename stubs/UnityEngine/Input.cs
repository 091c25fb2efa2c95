// Stand-in for Unity's input (UnityEngine): no keyboard; one touch at a time as the host sends it (EngineHost.TouchScreen: a stroke of
// points, one a frame, began at the first, moved through the rest, ended a frame after the last), also seen as mouse button 0; the gyroscope is a holder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, Alpha2 = 50, Alpha3 = 51,
		A = 97, B = 98, C = 99, E = 101, G = 103, J = 106, O = 111, P = 112, S = 115, T = 116, X = 120, Z = 122,
		JoystickButton0 = 330, JoystickButton1 = 331
	}
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}
	public class Gyroscope
	{
		public bool enabled { get; set; }
		/// <summary>
		/// Always the identity rotation, whereas Unity gives the device's attitude when the
		/// gyroscope is enabled.
		/// </summary>
		public Quaternion attitude { get { return Quaternion.identity; } }
	}
	public static class Input
	{
		static readonly Gyroscope sGyro = new Gyroscope();
		public static Gyroscope gyro { get { return sGyro; } }
		public static bool touchSupported { get { return true; } }
		internal static readonly Queue<Vector2[]> sQueued = new Queue<Vector2[]>();
		static TouchPhase? sPhase;
		static Vector2 sPos;
		static Vector2[] sStroke;
		static int sAt;
		internal static void Clear() { sQueued.Clear(); sPhase = null; }
		internal static void NextFrame()
		{
			if (Held)
			{
				if (++sAt < sStroke.Length) { sPhase = sStroke[sAt] == sPos ? TouchPhase.Stationary : TouchPhase.Moved; sPos = sStroke[sAt]; }
				else sPhase = TouchPhase.Ended;
			}
			else if (sQueued.Count > 0) { sStroke = sQueued.Dequeue(); sAt = 0; sPos = sStroke[0]; sPhase = TouchPhase.Began; }
			else sPhase = null;
		}
		public static int touchCount { get { return sPhase != null ? 1 : 0; } }
		public static Touch[] touches { get { return sPhase != null ? new[] { GetTouch(0) } : new Touch[0]; } }
		public static Touch GetTouch(int index)
		{
			if (sPhase == null || index != 0) throw new IndexOutOfRangeException("Index out of bounds.");
			return new Touch { fingerId = 0, position = sPos, phase = sPhase.Value };
		}
		public static Vector3 mousePosition { get { return new Vector3(sPos.x, sPos.y, 0f); } }
		/// <summary>
		/// Always false, as is GetKeyDown, since no keyboard is fed; Unity reports the real key
		/// state.
		/// </summary>
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		static bool Held { get { return sPhase == TouchPhase.Began || sPhase == TouchPhase.Moved || sPhase == TouchPhase.Stationary; } }
		public static bool GetMouseButton(int button) { return button == 0 && Held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && sPhase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && sPhase == TouchPhase.Ended; }
	}
}
