/*
 * Declares shared delegate types that pass a GameObject plus an optional bool, float, Vector2,
 * string, KeyCode or second GameObject, and DataBase enums for request and WWW connection state.
 */
using UnityEngine;

public delegate void VoidDelegate (GameObject go);

public delegate void BoolDelegate (GameObject go, bool state);

public delegate void FloatDelegate (GameObject go, float delta);

public delegate void VectorDelegate (GameObject go, Vector2 delta);

public delegate void StringDelegate (GameObject go, string text);

public delegate void KeyCodeDelegate (GameObject go, KeyCode key);

public delegate void ObjectDelegate (GameObject go, GameObject draggedObject);

namespace DataBase
{
		public enum State
		{
				Working,
				Success,
				ConnectionError,
				JsonPurseError
		}

		public enum WWWSTATE
		{
				Checking,
				Connect,
				Disconnect,
				NULLDATA
		}
}
