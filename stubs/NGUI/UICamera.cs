// Stand-in for NGUI's UICamera and UIEventListener: event state (current touch, hovered/selected object, scheme) and message delivery by SendMessage; no raycasts (nothing is drawn): a screen touch goes to fallThrough.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }
	public enum ClickNotification { None, Always, BasedOnDelta }
	public enum EventType { World_3D, UI_3D, World_2D, UI_2D, World = World_3D, UI = UI_3D }

	public class MouseOrTouch
	{
		public Vector2 pos, lastPos, delta, totalDelta;
		public Camera pressedCam;
		public GameObject last, current, pressed, dragged;
		public float pressTime = 0f, clickTime = 0f;
		public ClickNotification clickNotification = ClickNotification.Always;
		public bool touchBegan = true, pressStarted = false, dragStarted = false;
		public int ignoreDelta = 0;
		public float deltaTime { get { return touchBegan ? 0f : RealTime.time - pressTime; } }
		public bool isOverUI { get { return current != null && NGUITools.FindInParents<UIRoot>(current) != null; } }
	}

	public delegate void OnScreenResize();
	public delegate void OnCustomInput();
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public static List<UICamera> list = new List<UICamera>();

	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static Vector3 lastWorldPosition = Vector3.zero;
	public static RaycastHit lastHit;
	public static UICamera current = null;
	public static Camera currentCamera = null;
	public static int currentTouchID = -100;
	public static KeyCode currentKey = KeyCode.None;
	public static MouseOrTouch currentTouch = null;
	public static bool inputHasFocus = false;
	public static GameObject fallThrough;
	public static GameObject genericEventHandler;
	public static GameObject hoveredObject;
	public static bool isDragging = false;
	public static OnCustomInput onCustomInput;
	public static VoidDelegate onClick, onDoubleClick;
	public static BoolDelegate onPress, onHover, onSelect;
	public static MouseOrTouch controller = new MouseOrTouch();
	public static MouseOrTouch[] mouse = { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
	static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
	static GameObject mSelected;
	static bool mNotifying = false;

	public EventType eventType = EventType.UI_3D;
	public LayerMask eventReceiverMask = -1;
	public bool debug = false;
	public bool useMouse = true, useTouch = true, allowMultiTouch = true, useKeyboard = true, useController = true;
	public bool stickyTooltip = true;
	public float tooltipDelay = 1f;
	public float mouseDragThreshold = 4f, mouseClickThreshold = 10f, touchDragThreshold = 40f, touchClickThreshold = 40f;
	public float rangeDistance = -1f;
	public string scrollAxisName = "Mouse ScrollWheel", verticalAxisName = "Vertical", horizontalAxisName = "Horizontal";
	public KeyCode submitKey0 = KeyCode.Return, submitKey1 = KeyCode.JoystickButton0, cancelKey0 = KeyCode.Escape, cancelKey1 = KeyCode.JoystickButton1;

	Camera mCam;
	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	public static Camera mainCamera { get { UICamera m = eventHandler; return m != null ? m.cachedCamera : null; } }
	public static UICamera eventHandler
	{
		get { foreach (UICamera c in list) if (c != null && c.enabled && NGUITools.GetActive(c.gameObject)) return c; return null; }
	}

	/// <summary>
	/// In this stub the mouse array and controller are counted only when one of them is
	/// currentTouch. NGUI's touchCount also adds each pressed mouse button and the pressed
	/// controller.
	/// </summary>
	public static int touchCount
	{
		get
		{
			int n = 0;
			foreach (MouseOrTouch t in mTouches.Values) if (t.pressed != null) ++n;
			if (currentTouch != null && currentTouch.pressed != null && !mTouches.ContainsValue(currentTouch)) ++n;
			return n;
		}
	}

	public static int dragCount { get { int n = 0; foreach (MouseOrTouch t in mTouches.Values) if (t.dragged != null) ++n; return n; } }

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) Notify(old, "OnSelect", false);
			if (value != null) Notify(value, "OnSelect", true);
		}
	}

	public static bool IsPressed(GameObject go)
	{
		if (currentTouch != null && currentTouch.pressed == go) return true;
		foreach (MouseOrTouch t in mTouches.Values) if (t.pressed == go) return true;
		return false;
	}

	public static MouseOrTouch GetTouch(int id)
	{
		MouseOrTouch t;
		if (!mTouches.TryGetValue(id, out t)) { t = new MouseOrTouch(); t.pressTime = RealTime.time; t.touchBegan = true; mTouches[id] = t; }
		return t;
	}

	public static void RemoveTouch(int id) { mTouches.Remove(id); }

	// Nothing is drawn, so a screen position hits no collider.
	public static bool Raycast(Vector3 inPos) { lastHit = new RaycastHit(); hoveredObject = null; return false; }
	public static bool IsHighlighted(GameObject go) { return hoveredObject == go; }

	public static UICamera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera c in list)
		{
			Camera cam = c != null ? c.cachedCamera : null;
			if (cam != null && (cam.cullingMask & mask) != 0) return c;
		}
		return null;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (mNotifying) return;
		mNotifying = true;
		try
		{
			if (NGUITools.GetActive(go))
			{
				go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
				if (genericEventHandler != null && genericEventHandler != go)
					genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			}
		}
		finally { mNotifying = false; }
	}

	// NGUI's press/release handling for currentTouch (its target is currentTouch.current): press, then on release a click if still pressed.
	public void ProcessTouch(bool pressed, bool unpressed)
	{
		MouseOrTouch t = currentTouch;
		if (t == null) return;
		current = this;
		currentCamera = cachedCamera;
		// This stub sends no OnDragStart or OnDrag and calls none of the static onPress, onClick
		// or onDoubleClick delegates. NGUI's ProcessTouch sends drag events as the touch moves and
		// calls those delegates alongside the messages.
		if (pressed)
		{
			t.pressStarted = true;
			t.pressed = t.current;
			t.dragged = t.current;
			t.clickNotification = ClickNotification.Always;
			t.totalDelta = Vector2.zero;
			t.dragStarted = false;
			t.pressTime = RealTime.time;
			if (t.pressed != null) Notify(t.pressed, "OnPress", true);
			if (t.pressed != mSelected) selectedObject = t.pressed;
		}
		if (unpressed)
		{
			t.pressStarted = false;
			if (t.pressed != null)
			{
				if (t.dragStarted) { Notify(t.last, "OnDragOut", t.dragged); Notify(t.dragged, "OnDragEnd", null); }
				Notify(t.pressed, "OnPress", false);
				if (t.pressed == t.current && t.clickNotification != ClickNotification.None)
				{
					float time = RealTime.time;
					Notify(t.pressed, "OnClick", null);
					if (t.clickTime + 0.35f > time) Notify(t.pressed, "OnDoubleClick", null);
					t.clickTime = time;
				}
				else if (t.dragStarted) Notify(t.current, "OnDrop", t.dragged);
			}
			t.dragStarted = false;
			t.pressed = null;
			t.dragged = null;
		}
	}

	// A touch on the screen (as the game reads it from Input) hits no widget here, nothing being drawn: its press and release go to fallThrough.
	void Update()
	{
		if (this != eventHandler || fallThrough == null || Input.touchCount == 0) return;
		TouchPhase p = Input.GetTouch(0).phase;
		if (p == TouchPhase.Began || p == TouchPhase.Ended) Notify(fallThrough, "OnPress", p == TouchPhase.Began);
	}

	protected virtual void Awake() { }
	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void FloatDelegate(GameObject go, float delta);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);
	public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

	public object parameter;
	public VoidDelegate onSubmit, onClick, onDoubleClick, onDragStart, onDragEnd, onDragOver, onDragOut;
	public BoolDelegate onHover, onPress, onSelect, onTooltip;
	public FloatDelegate onScroll;
	public VectorDelegate onDrag;
	public ObjectDelegate onDrop;
	public KeyCodeDelegate onKey;

	void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnScroll(float delta) { if (onScroll != null) onScroll(gameObject, delta); }
	void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDragOver() { if (onDragOver != null) onDragOver(gameObject); }
	void OnDragOut() { if (onDragOut != null) onDragOut(gameObject); }
	void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
	void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }
	void OnKey(KeyCode key) { if (onKey != null) onKey(gameObject, key); }
	void OnTooltip(bool show) { if (onTooltip != null) onTooltip(gameObject, show); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
