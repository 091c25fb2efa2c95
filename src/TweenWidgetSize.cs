/*
 * A UITweener that resizes a UISprite on the same GameObject by interpolating a Vector2 between
 * from and to and writing it into the sprite's width and height. The component removes itself in
 * Awake when no UISprite is present.
 */
using UnityEngine;

/// <summary>
/// Tween the sprite's size.
/// </summary>

public class TweenWidgetSize : UITweener
{
	public Vector2 from;
	public Vector2 to;
	
	[HideInInspector]
	public bool worldSpace = false;

	UIRect mRect;
	UISprite mSprite;
	Transform mTrans;

	void Awake()
	{
		mRect = GetComponent<UIRect>();
		mSprite = GetComponent<UISprite>();

		if (mSprite == null)
		{
			Destroy(this);
		}
	}


	[System.Obsolete("Use 'value' instead")]
	public Vector3 position { get { return value; } set { this.value = value; } }

	Vector3 dummy = Vector3.zero;

	public Vector2 value
	{
		get {
			return dummy;
		}
		set {
			dummy = value;

			if (mSprite != null)
			{
				// The cast truncates toward zero, so 100.7 becomes a width of 100.
				mSprite.width = (int)value.x;
				mSprite.height = (int)value.y;
			}
		}
	}

	/// <summary>
	/// Cached transform.
	/// </summary>
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// <summary>
	/// Tween the value.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) {
		value = from * (1f - factor) + to * factor;
	}

	/// <summary>
	/// Start the tweening operation.
	/// </summary>
	static public TweenWidgetSize Begin (GameObject go, float duration, Vector3 pos) {
		// Begin takes a Vector3 target, and only its x and y reach to. A duration of zero or less
		// jumps to the target and disables the tween.
		TweenWidgetSize comp = UITweener.Begin<TweenWidgetSize>(go, duration);
		comp.from = comp.value;
		comp.to = pos;

		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	[ContextMenu("Set 'From' to current value")]
	public override void SetStartToCurrentValue () { from = value; }

	[ContextMenu("Set 'To' to current value")]
	public override void SetEndToCurrentValue () { to = value; }

	[ContextMenu("Assume value of 'From'")]
	void SetCurrentValueToStart () { value = from; }

	[ContextMenu("Assume value of 'To'")]
	void SetCurrentValueToEnd () { value = to; }
}
