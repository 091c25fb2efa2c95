using UnityEngine;

/// <summary>
/// ボタンの色変化(カスタム)
/// Tints tweenTarget's widget with the hover and pressed colours and returns it to the colour it
/// had at Init. With isNoControllColor the colour is left alone.
/// </summary>
public class UIButtonColorCustom : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public float duration = 0.2f;
	public bool isNoControllColor = false;      /// 色を制御しない

	protected Color mColor = Color.white;
	protected bool mStarted = false;

	/// <summary>
	/// The colour the button returns to; read from the target widget at Init.
	/// </summary>
	public Color defaultColor
	{
		get { if (!mStarted) { mStarted = true; Init(); } return mColor; }
		set { mColor = value; }
	}

	protected virtual void Start()
	{
		if (!mStarted) { mStarted = true; Init(); }
	}

	protected virtual void OnEnable() { }

	protected virtual void OnDisable()
	{
		// A tint left by a press or hover is dropped at once.
		if (mStarted && tweenTarget != null && !isNoControllColor) {
			TweenColor tc = tweenTarget.GetComponent<TweenColor>();
			if (tc != null) {
				tc.value = mColor;
				tc.enabled = false;
			}
		}
	}

	protected void Init()
	{
		if (tweenTarget == null) { tweenTarget = gameObject; }
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget != null) { mColor = widget.color; }
	}

	void Tint(Color color_)
	{
		if (!mStarted) { mStarted = true; Init(); }
		if (isNoControllColor || tweenTarget == null) { return; }
		TweenColor.Begin(tweenTarget, duration, color_);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!enabled) { return; }
		Tint(isPressed ? pressed : (UICamera.hoveredObject == gameObject ? hover : mColor));
	}

	protected virtual void OnHover(bool isOver)
	{
		if (!enabled) { return; }
		Tint(isOver ? hover : mColor);
	}

	protected virtual void OnDragOver()
	{
		if (!enabled) { return; }
		Tint(pressed);
	}

	protected virtual void OnDragOut()
	{
		if (!enabled) { return; }
		Tint(mColor);
	}

	protected virtual void OnSelect(bool isSelected)
	{
		if (!enabled) { return; }
		OnHover(isSelected);
	}
}
