// Stand-in for Unity's input (UnityEngine): no keyboard, mouse or touches on this host; the gyroscope is a holder.
using System;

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
		public Quaternion attitude { get { return Quaternion.identity; } }
	}
	public static class Input
	{
		static readonly Gyroscope sGyro = new Gyroscope();
		public static Gyroscope gyro { get { return sGyro; } }
		public static bool touchSupported { get { return true; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { throw new IndexOutOfRangeException("Index out of bounds."); }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}
}
