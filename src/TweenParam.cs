/*
 * A UITweener that moves no object: it only interpolates a stored Vector3 between from and to,
 * which other code reads through value.
 */
using UnityEngine;

/// <summary>
/// Tween a vector parameter.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Param")]
public class TweenParam : UITweener
{
	public Vector3 from;
	public Vector3 to;

	// ローカル変数
	private Vector3 vectorParam;
	
	[HideInInspector]
	public bool worldSpace = false;

	Transform mTrans;

	[System.Obsolete("Use 'value' instead")]
	public Vector3 param { get { return this.value; } set { this.value = value; } }

	/// <summary>
	/// ローカル変数にアクセス
	/// </summary>
	public Vector3 value
	{
		get {
			return vectorParam;
		}
		set {
			vectorParam = value;
		}
	}

	void Awake()
	{
	}

	/// <summary>
	/// Tween the value.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) {
		// Linear blend: factor 0.25 with from (0,0,0) and to (4,0,0) gives (1,0,0).
		value = from * (1f - factor) + to * factor;
	}
		

	/// <summary>
	/// Begin the tweening process.
	/// </summary>
	static public TweenParam Begin (GameObject go, float duration, Vector3 to) {
		// Begin starts from the current value; a duration of zero or less jumps straight to to and
		// leaves the tween disabled.
		TweenParam comp = UITweener.Begin<TweenParam>(go, duration);
		comp.from = comp.value;
		comp.to = to;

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
