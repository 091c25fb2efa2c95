/*
 * NGUI tweener that shakes a transform around base_value, which Begin captures. Each update builds
 * a unit-range shake vector, either as per-axis sine waves with random phase or as random values
 * renewed on a timer. It scales that vector per axis by an amplitude that blends from `from` to
 * `to` over the tween. The value setter writes world or local position, or moves an anchored
 * UIRect by the difference. The meaning of speed depends on shakeType: cycles over the tween for
 * WAVE, seconds between new random values for RANDOM.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Shake")]
public class TweenShake : UITweener
{
	public enum SHAKE_TYPE
	{
		RANDOM = 0,
		WAVE,
	}

	public float speed = 1.0f;
	
	public Vector3 from;
	public Vector3 to;
	[HideInInspector]
	public Vector3 base_value;

	public SHAKE_TYPE shakeType;
	
	Vector3 shake; // Random pos
	[HideInInspector]
	public Vector3 shake_offset; // Wave offset
	[HideInInspector]
	public bool worldSpace = false;
	
	Transform mTrans;
	UIRect mRect;

	float _random_time;
	
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	
	/// <summary>
	/// Current value of the property.
	/// </summary>

	[Obsolete("Use 'value' instead")]
	public Vector3 position { get { return this.value; } set { this.value = value; } }
	
	/// <summary>
	/// Current value, wrapped for convenience.
	/// </summary>

	public Vector3 value
	{
		get
		{
			return worldSpace ? cachedTransform.position : cachedTransform.localPosition; 
		}
		set
		{
			// For an anchored rect in local space, the new position becomes a delta from the
			// current one, and MoveRect shifts the rect and its anchors by it.
			if (mRect == null ||!mRect.isAnchored || worldSpace)
			{
				if (worldSpace) cachedTransform.position = value;
				else cachedTransform.localPosition = value;
			}
			else
			{
				value -= cachedTransform.localPosition;
				NGUIMath.MoveRect(mRect, value.x, value.y);
			}
		}
	}
	
	void Awake()
	{
		mRect = GetComponent<UIRect>();
	}
	
	protected override void OnUpdate (float factor, bool isFinished)
	{
		if (shakeType == SHAKE_TYPE.WAVE) {
			// Each axis is sin(2π·(offset + factor·speed)), so speed counts full cycles over the
			// tween. For example, offset 0, speed 1, factor 0.25 gives sin(π/2) = 1.
			float f = factor * speed;
			shake = new Vector3 (Mathf.Sin (360 * Mathf.Deg2Rad * (shake_offset.x + f)),
			                     Mathf.Sin (360 * Mathf.Deg2Rad * (shake_offset.y + f)),
			                     Mathf.Sin (360 * Mathf.Deg2Rad * (shake_offset.z + f)));
		} else {
			// The timer counts real frame time, not the tween factor. With speed 0.1, a new random
			// vector is chosen about every 0.1 s.
			_random_time -= Time.deltaTime;
			if(_random_time <= 0){
				shake = new Vector3 (UnityEngine.Random.Range (-1.0f, 1.0f),
				                     UnityEngine.Random.Range (-1.0f, 1.0f),
				                     UnityEngine.Random.Range (-1.0f, 1.0f));
				_random_time = speed;
			}
		}
		// Amplitude is blended per axis: at factor 0.5, with from (10,0,0) and to (0,0,0), x moves
		// by shake.x·5 around base_value.
		value = base_value + Vector3.Scale (shake, from) * (1f - factor) + Vector3.Scale (shake, to) * factor;
	}
	
	static public TweenShake Begin (GameObject go, float duration, float _speed, Vector3 _from, Vector3 _to, SHAKE_TYPE _type = SHAKE_TYPE.WAVE)
	{
		TweenShake comp = UITweener.Begin<TweenShake>(go, duration);
		comp.from = _from;
		comp.to = _to;

		comp.speed = _speed;
		comp._random_time = _speed;

		// The current position is captured before any sampling, so the shake stays centered where
		// the object was when Begin was called.
		comp.base_value = comp.value;

		comp.shakeType = _type;
		
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}

		// A random phase per axis keeps the three axes out of step.
		if (_type == SHAKE_TYPE.WAVE) {
			comp.shake_offset = new Vector3 (UnityEngine.Random.Range (-1.0f, 1.0f),
			                                                UnityEngine.Random.Range (-1.0f, 1.0f),
			                                                UnityEngine.Random.Range (-1.0f, 1.0f));
		}

		return comp;
	}

	/// <summary>
	/// These overrides do nothing, so the context-menu items never copy the transform into from or
	/// to.
	/// </summary>
	[ContextMenu("Set 'From' to current value")]
	public override void SetStartToCurrentValue () { }
	[ContextMenu("Set 'To' to current value")]
	public override void SetEndToCurrentValue () { }
	[ContextMenu("Assume value of 'From'")]
	void SetCurrentValueToStart () { }
	[ContextMenu("Assume value of 'To'")]
	void SetCurrentValueToEnd () { }

	public void DestroyComponent()
	{
		Destroy(this);
	}

}
