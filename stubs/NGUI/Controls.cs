// Stand-in for NGUI's interactive controls (UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider, UIScrollBar, UIPopupList, UIInput): they take the OnClick/OnPress/... messages, keep their values and run their EventDelegate lists.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	[NonSerialized] protected Color mStartingColor = Color.white;
	[NonSerialized] protected State mState = State.Normal;
	[NonSerialized] protected bool mInitDone = false;
	[NonSerialized] protected UIWidget mWidget;

	public State state { get { return mState; } set { SetState(value, false); } }
	public Color defaultColor { get { if (!mInitDone) OnInit(); return mStartingColor; } set { if (!mInitDone) OnInit(); mStartingColor = value; } }
	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected virtual void Awake() { if (!mInitDone) OnInit(); }
	protected virtual void Start() { if (!isEnabled) SetState(State.Disabled, true); }

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null) mStartingColor = mWidget.color;
	}

	protected virtual void OnEnable() { if (mInitDone && !isEnabled) SetState(State.Disabled, true); }

	protected virtual void OnDisable()
	{
		if (mInitDone && tweenTarget != null)
		{
			SetState(State.Normal, true);
			TweenColor tc = tweenTarget.GetComponent<TweenColor>();
			if (tc != null) { tc.value = mStartingColor; tc.enabled = false; }
		}
	}

	protected virtual void OnHover(bool isOver)
	{
		if (!isEnabled) return;
		if (!mInitDone) OnInit();
		if (tweenTarget != null) SetState(isOver ? State.Hover : State.Normal, false);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		if (!mInitDone) OnInit();
		if (tweenTarget == null) return;
		if (isPressed) SetState(State.Pressed, false);
		else SetState(UICamera.hoveredObject == gameObject ? State.Hover : State.Normal, false);
	}

	protected virtual void OnDragOver() { if (isEnabled) SetState(State.Pressed, false); }
	protected virtual void OnDragOut() { if (isEnabled) SetState(State.Normal, false); }
	protected virtual void OnSelect(bool isSelected) { if (isEnabled && tweenTarget != null) OnHover(isSelected); }

	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone) { mInitDone = true; OnInit(); }
		if (mState == state) return;
		mState = state;
		UpdateColor(instant);
	}

	public void UpdateColor(bool instant)
	{
		if (tweenTarget == null) return;
		Color c = mState == State.Hover ? hover : mState == State.Pressed ? pressed : mState == State.Disabled ? disabledColor : mStartingColor;
		TweenColor tc = TweenColor.Begin(tweenTarget, duration, c);
		if (instant && tc != null) { tc.value = tc.to; tc.enabled = false; }
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public bool dragHighlight = false;
	/// <summary>
	/// This stub keeps the state sprites but never swaps them in, while NGUI's UIButton shows them
	/// as its state changes.
	/// </summary>
	public string hoverSprite, pressedSprite, disabledSprite;
	public bool pixelSnap = false;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// A button without any collider counts as hit when it receives a tap (no raycasts here); with one, the collider's state rules.
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			if (col != null) return col.enabled;
			Collider2D c2d = GetComponent<Collider2D>();
			// NGUI's own UIButton counts a button with no enabled collider as disabled, while this
			// stub counts it as enabled.
			return c2d == null || c2d.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			Collider2D c2d = GetComponent<Collider2D>();
			if (col != null) col.enabled = value;
			else if (c2d != null) c2d.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { UISprite sp = mWidget as UISprite; return sp != null ? sp.spriteName : null; }
		set { UISprite sp = mWidget as UISprite; if (sp != null) sp.spriteName = value; }
	}

	protected override void OnEnable()
	{
		if (isEnabled) { if (mInitDone) OnHover(UICamera.hoveredObject == gameObject); }
		else SetState(State.Disabled, true);
	}

	protected override void OnDragOver() { if (isEnabled && (dragHighlight || UICamera.currentTouch == null || UICamera.currentTouch.pressed == gameObject)) base.OnDragOver(); }
	protected override void OnDragOut() { if (isEnabled && (dragHighlight || UICamera.currentTouch == null || UICamera.currentTouch.pressed == gameObject)) base.OnDragOut(); }

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try { EventDelegate.Execute(onClick); }
			finally { current = null; }
		}
	}
}

public class UIToggle : UIWidgetContainer
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;
	public delegate bool Validate(bool choice);

	public int group = 0;
	public UIWidget activeSprite;
	/// <summary>
	/// This stub never plays activeAnimation, while NGUI's UIToggle plays it forward or in reverse
	/// when the state changes.
	/// </summary>
	public Animation activeAnimation;
	public bool startsActive = false;
	public bool instantTween = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public Validate validator;

	[NonSerialized] bool mIsActive = true;
	[NonSerialized] bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone || !mStarted) Set(value);
		}
	}

	[Obsolete("Use 'value' instead")] public bool isChecked { get { return value; } set { this.value = value; } }

	public static UIToggle GetActiveToggle(int group)
	{
		foreach (UIToggle t in list) if (t != null && t.group == group && t.mIsActive) return t;
		return null;
	}

	protected virtual void OnEnable() { list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }

	protected virtual void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		bool instant = instantTween;
		instantTween = true;
		Set(startsActive);
		instantTween = instant;
	}

	protected virtual void OnClick()
	{
		if (enabled && (group == 0 || !mIsActive || optionCanBeNone)) value = !value;
	}

	public void Set(bool state)
	{
		if (validator != null && !validator(state)) return;
		if (!mStarted) { mIsActive = state; startsActive = state; if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f; return; }
		if (mIsActive == state) return;
		if (group != 0 && state)
		{
			foreach (UIToggle cb in list.ToArray())
				if (cb != this && cb != null && cb.group == group) cb.Set(false);
		}
		mIsActive = state;
		if (activeSprite != null)
		{
			if (instantTween || !NGUITools.GetActive(this)) activeSprite.alpha = state ? 1f : 0f;
			else TweenAlpha.Begin(activeSprite.gameObject, 0.15f, state ? 1f : 0f);
		}
		if (current == null)
		{
			UIToggle tog = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = tog; }
		}
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public OnDragFinished onDragFinished;
	public Transform thumb;
	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;
	[SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	protected Transform mTrans;
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	public Camera cachedCamera { get { return NGUITools.FindCameraForLayer(gameObject.layer); } }

	public UIWidget foregroundWidget { get { return mFG; } set { if (mFG != value) { mFG = value; ForceUpdate(); } } }
	public UIWidget backgroundWidget { get { return mBG; } set { if (mBG != value) { mBG = value; ForceUpdate(); } } }
	public FillDirection fillDirection { get { return mFill; } set { if (mFill != value) { mFill = value; ForceUpdate(); } } }

	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set { Set(value, true); }
	}

	public float alpha
	{
		get { if (mFG != null) return mFG.alpha; if (mBG != null) return mBG.alpha; return 1f; }
		set
		{
			if (mFG != null) { mFG.alpha = value; if (mFG.GetComponent<Collider>() != null) mFG.GetComponent<Collider>().enabled = value > 0.001f; }
			if (mBG != null) { mBG.alpha = value; if (mBG.GetComponent<Collider>() != null) mBG.GetComponent<Collider>().enabled = value > 0.001f; }
			if (thumb != null)
			{
				UIWidget w = thumb.GetComponent<UIWidget>();
				if (w != null) w.alpha = value;
			}
		}
	}

	protected bool isHorizontal { get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; } }
	protected bool isInverted { get { return mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom; } }

	protected void Set(float input, bool notify)
	{
		float val = Mathf.Clamp01(input);
		if (mValue == val) return;
		float before = value;
		mValue = val;
		if (notify && before != value && current == null && NGUITools.GetActive(this) && EventDelegate.IsValid(onChange))
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
		ForceUpdate();
	}

	protected void Start()
	{
		OnStart();
		if (current == null && onChange != null)
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
		ForceUpdate();
	}

	protected virtual void OnStart() { }

	public virtual void ForceUpdate()
	{
		// Only a Filled foreground sprite is updated here and the thumb is never moved, while
		// NGUI's progress bar also trims other foregrounds through their draw region and places
		// the thumb at the value.
		if (mFG == null) return;
		UIBasicSprite sprite = mFG as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
		{
			sprite.fillDirection = isHorizontal ? UIBasicSprite.FillDirection.Horizontal : UIBasicSprite.FillDirection.Vertical;
			sprite.invert = isInverted;
			sprite.fillAmount = value;
		}
	}

	// A drag moves the value by the drag distance over the bar's length (no screen projection here).
	protected void DragBy(Vector2 delta)
	{
		UIWidget w = mBG != null ? mBG : mFG;
		float len = w != null ? (isHorizontal ? w.width : w.height) : 100f;
		float d = (isHorizontal ? delta.x : delta.y) / Mathf.Max(1f, len);
		value = mValue + (isInverted ? -d : d);
	}
}

public class UISlider : UIProgressBar
{
	protected override void OnStart()
	{
		GameObject bg = mBG != null && mBG.GetComponent<Collider>() != null ? mBG.gameObject : gameObject;
		UIEventListener bgl = UIEventListener.Get(bg);
		bgl.onPress += OnPressBackground;
		bgl.onDrag += OnDragBackground;
		if (thumb != null && thumb.GetComponent<Collider>() != null && (mFG == null || thumb != mFG.cachedTransform))
		{
			UIEventListener fgl = UIEventListener.Get(thumb.gameObject);
			fgl.onPress += OnPressForeground;
			fgl.onDrag += OnDragForeground;
		}
	}

	protected void OnPressBackground(GameObject go, bool isPressed)
	{
		// A press on the background does not move the value here, while NGUI's slider jumps the
		// value to the pressed point.
		if (!isPressed && onDragFinished != null) onDragFinished();
	}

	protected void OnDragBackground(GameObject go, Vector2 delta)
	{
		if (UICamera.currentScheme == UICamera.ControlScheme.Controller) return;
		DragBy(delta);
	}

	protected void OnPressForeground(GameObject go, bool isPressed)
	{
		if (!isPressed && onDragFinished != null) onDragFinished();
	}

	protected void OnDragForeground(GameObject go, Vector2 delta)
	{
		if (UICamera.currentScheme == UICamera.ControlScheme.Controller) return;
		DragBy(delta);
	}
}

public class UIScrollBar : UISlider
{
	[SerializeField] protected float mSize = 1f;

	[Obsolete("Use 'value' instead")] public float scrollValue { get { return value; } set { this.value = value; } }

	public float barSize
	{
		get { return mSize; }
		set { float v = Mathf.Clamp01(value); if (mSize != v) { mSize = v; ForceUpdate(); } }
	}

	public override void ForceUpdate()
	{
		if (mFG == null) { base.ForceUpdate(); return; }
		UIBasicSprite sprite = mFG as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled) { base.ForceUpdate(); return; }
		if (mBG == null) return;
		float len = isHorizontal ? mBG.width : mBG.height;
		int fg = Mathf.Max(isHorizontal ? mFG.minWidth : mFG.minHeight, Mathf.RoundToInt(len * mSize));
		if (isHorizontal) mFG.width = fg; else mFG.height = fg;
	}
}

public class UIPopupList : UIWidgetContainer
{
	public enum Position { Auto, Above, Below }
	public enum OpenOn { ClickOrTap, RightClick, DoubleClick, Manual }
	public delegate void LegacyEvent(string val);

	public static UIPopupList current;

	public UIAtlas atlas;
	public UIFont bitmapFont;
	public int fontSize = 16;
	public string backgroundSprite, highlightSprite;
	public Position position = Position.Auto;
	public List<string> items = new List<string>();
	public List<object> itemData = new List<object>();
	public Vector2 padding = new Vector3(4f, 4f);
	public Color textColor = Color.white, backgroundColor = Color.white, highlightColor = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public bool isAnimated = true;
	public bool isLocalized = false;
	public OpenOn openOn = OpenOn.ClickOrTap;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public UILabel textLabel;

	[SerializeField] string mSelectedItem;
	[NonSerialized] bool mOpen;

	public bool isOpen { get { return mOpen; } }
	public bool isValid { get { return bitmapFont != null; } }

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (mSelectedItem == null) return;
			// The label shows the item as it stands even when isLocalized is set, while NGUI's
			// popup first passes the item through Localization.
			if (textLabel != null) textLabel.text = mSelectedItem;
			TriggerCallbacks();
		}
	}

	[Obsolete("Use 'value' instead")] public string selection { get { return value; } set { this.value = value; } }

	public object data { get { int i = items.IndexOf(mSelectedItem); return i >= 0 && i < itemData.Count ? itemData[i] : null; } }

	public void Clear() { items.Clear(); itemData.Clear(); }
	public void AddItem(string text) { items.Add(text); itemData.Add(null); }
	public void AddItem(string text, object data) { items.Add(text); itemData.Add(data); }
	public void RemoveItem(string text) { int i = items.IndexOf(text); if (i != -1) { items.RemoveAt(i); if (i < itemData.Count) itemData.RemoveAt(i); } }

	protected void TriggerCallbacks()
	{
		if (current == this) return;
		UIPopupList old = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = old; }
	}

	protected virtual void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem)) { if (items.Count > 0) value = items[0]; }
		else { string s = mSelectedItem; mSelectedItem = null; value = s; }
	}

	/// <summary>
	/// In this stub, a DoubleClick list opens on a single click and a RightClick list never opens
	/// from a click, while NGUI's UIPopupList opens the first on a double click and the second on a
	/// right click.
	/// </summary>
	protected virtual void OnClick() { if (enabled && openOn != OpenOn.Manual && openOn != OpenOn.RightClick) SetOpen(!mOpen); }
	protected virtual void OnSelect(bool isSelected) { if (!isSelected) SetOpen(false); }
	public void Show() { SetOpen(true); }
	public void Close() { SetOpen(false); }
	// While open, the list is a child object "Drop-down List" of the popup (callers look for it by that name).
	[NonSerialized] GameObject mChild;
	void SetOpen(bool open)
	{
		mOpen = open;
		if (open && mChild == null)
		{
			mChild = new GameObject("Drop-down List"); mChild.transform.SetParent(transform, false);
			foreach (string item in items) { var it = new GameObject(item); it.transform.SetParent(mChild.transform, false); it.AddComponent<UILabel>().text = item; it.AddComponent<Entry>().popup = this; }
		}
		else if (!open && mChild != null) { Destroy(mChild); mChild = null; }
	}
	// An item of the open list (an object named as it): a click on it selects it and closes the list.
	class Entry : MonoBehaviour { public UIPopupList popup; void OnClick() { popup.value = name; popup.Close(); } }
}

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public enum OnReturnKey { Default, Submit, NewLine }
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public OnReturnKey onReturnKey = OnReturnKey.Default;
	public KeyboardType keyboardType = KeyboardType.Default;
	public bool hideInput = false;
	public Validation validation = Validation.None;
	public int characterLimit = 0;
	/// <summary>
	/// This stub never reads or writes savedAs, while NGUI's UIInput loads and saves its value
	/// under that PlayerPrefs key.
	/// </summary>
	public string savedAs;
	public GameObject selectOnTab;
	public Color activeTextColor = Color.white;
	public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
	public Color selectionColor = new Color(1f, 223f / 255f, 141f / 255f, 0.5f);
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnValidate onValidate;

	[SerializeField] protected string mValue;
	internal override void FillPlaceholder() { if (label == null) label = EngineHost.NewPlaceholder("Label", transform).AddComponent<UILabel>(); }
	[NonSerialized] protected string mDefaultText = "";
	[NonSerialized] protected Color mDefaultColor = Color.white;
	[NonSerialized] protected bool mDoInit = true;

	public string defaultText
	{
		get { if (mDoInit) Init(); return mDefaultText; }
		set { if (mDoInit) Init(); mDefaultText = value; UpdateLabel(); }
	}

	[Obsolete("Use UIInput.value instead")] public string text { get { return value; } set { this.value = value; } }

	public string value
	{
		get { if (mDoInit) Init(); return mValue ?? ""; }
		set
		{
			if (mDoInit) Init();
			value = Validate(value ?? "");
			if (mValue != value)
			{
				mValue = value;
				UpdateLabel();
				ExecuteOnChange();
			}
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (!value) { if (isSelected) UICamera.selectedObject = null; }
			else UICamera.selectedObject = gameObject;
		}
	}

	[Obsolete("Use UIInput.isSelected instead")] public bool selected { get { return isSelected; } set { isSelected = value; } }

	public bool isValid { get { return true; } }

	protected void Init()
	{
		if (!mDoInit) return;
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label == null) return;
		mDoInit = false;
		mDefaultText = label.text;
		mDefaultColor = label.color;
		label.supportEncoding = false;
	}

	protected virtual void Start() { if (mDoInit) Init(); UpdateLabel(); }

	public string Validate(string val)
	{
		if (string.IsNullOrEmpty(val)) return "";
		StringBuilder sb = new StringBuilder(val.Length);
		foreach (char ch in val)
		{
			char c = ch;
			if (onValidate != null) c = onValidate(sb.ToString(), sb.Length, c);
			else if (validation != Validation.None) c = Validate(sb.ToString(), sb.Length, c);
			if (c != 0) sb.Append(c);
		}
		if (characterLimit > 0 && sb.Length > characterLimit) return sb.ToString(0, characterLimit);
		return sb.ToString();
	}

	protected char Validate(string text, int pos, char ch)
	{
		if (validation == Validation.None || !enabled) return ch;
		switch (validation)
		{
			case Validation.Integer:
				if (ch >= '0' && ch <= '9') return ch;
				if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
				return (char)0;
			case Validation.Float:
				if (ch >= '0' && ch <= '9') return ch;
				if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
				if (ch == '.' && !text.Contains(".")) return ch;
				return (char)0;
			case Validation.Alphanumeric:
				return char.IsLetterOrDigit(ch) && ch < 128 ? ch : (char)0;
			case Validation.Username:
				if (ch >= 'A' && ch <= 'Z') return (char)(ch - 'A' + 'a');
				return (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') ? ch : (char)0;
			case Validation.Name:
				if (char.IsLetter(ch)) return (pos == 0 || text[pos - 1] == ' ') ? char.ToUpper(ch) : char.ToLower(ch);
				if (ch == ' ') return (pos > 0 && text[pos - 1] != ' ') ? ch : (char)0;
				return (char)0;
		}
		return ch;
	}

	public void Submit()
	{
		if (!NGUITools.GetActive(this)) return;
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = null; }
	}

	protected void ExecuteOnChange()
	{
		if (current != null || !EventDelegate.IsValid(onChange)) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}

	public void UpdateLabel()
	{
		if (label == null) return;
		if (mDoInit) Init();
		string s = mValue ?? "";
		if (string.IsNullOrEmpty(s) && !isSelected) { label.text = mDefaultText; label.color = mDefaultColor; return; }
		label.text = inputType == InputType.Password ? new string('*', s.Length) : s;
		label.color = isSelected ? activeTextColor : mDefaultColor;
	}

	public void RemoveFocus() { isSelected = false; }

	protected virtual void OnSelect(bool isSelected)
	{
		if (isSelected) selection = this;
		else if (selection == this) selection = null;
		UpdateLabel();
	}

	/// <summary>
	/// This stub appends the text at the end, while NGUI's Insert puts it at the caret and replaces
	/// any selected text.
	/// </summary>
	public void Insert(string text) { value = value + text; }
}
