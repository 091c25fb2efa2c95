// Stand-in for NGUI's UITweener, TweenAlpha/Color/Position/Rotation/Scale and UIPlayTween: tweens advance each frame with Time, apply their value and fire onFinished; plus this project's start-tween tracking (InitStartTween/IsStartTween).
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	[HideInInspector] public Method method = Method.Linear;
	[HideInInspector] public Style style = Style.Once;
	[HideInInspector] public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	[HideInInspector] public bool ignoreTimeScale = true;
	[HideInInspector] public float delay = 0f;
	[HideInInspector] public float duration = 1f;
	[HideInInspector] public bool steeperCurves = false;
	[HideInInspector] public int tweenGroup = 0;
	[HideInInspector] public List<EventDelegate> onFinished = new List<EventDelegate>();
	[HideInInspector] public GameObject eventReceiver;
	[HideInInspector] public string callWhenFinished;
	// This project's flag: the tween does not count as a start tween (see IsStartTween).
	[HideInInspector] public bool isNoControllStartTween = false;

	bool mStarted = false;
	float mDelayLeft = 0f;
	float mDuration = 0f;
	float mAmountPerDelta = 1000f;
	float mFactor = 0f;
	List<EventDelegate> mTemp = null;

	// Start tweens: while InitStartTween is in force, every running Once tween without isNoControllStartTween is counted.
	static HashSet<UITweener> sStartTweens;
	static int sStartTweenUsers;

	public static void InitStartTween()
	{
		++sStartTweenUsers;
		if (sStartTweens == null) sStartTweens = new HashSet<UITweener>();
	}

	public static void TermStartTween()
	{
		if (--sStartTweenUsers > 0) return;
		sStartTweenUsers = 0;
		sStartTweens = null;
	}

	public static bool IsStartTween()
	{
		if (sStartTweens == null) return false;
		sStartTweens.RemoveWhere(t => t == null || !t.enabled || !t.gameObject.activeInHierarchy || t.isNoControllStartTween || t.style != Style.Once);
		return sStartTweens.Count > 0;
	}

	void TrackStart(bool running)
	{
		if (sStartTweens == null) return;
		if (running && !isNoControllStartTween && style == Style.Once) sStartTweens.Add(this);
		else sStartTweens.Remove(this);
	}

	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	/// <summary>
	/// Empty here, so a tween is first sampled on its first Update. NGUI's UITweener already
	/// samples once in Start.
	/// </summary>
	protected virtual void Start() { }

	protected virtual void OnEnable() { TrackStart(true); }
	protected virtual void OnDisable() { TrackStart(false); }

	protected virtual void Update()
	{
		Step(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
	}

	void Step(float delta)
	{
		if (!mStarted) { mStarted = true; mDelayLeft = delay; }
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += (duration == 0f) ? Mathf.Sign(amountPerDelta) * 2f : amountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			TrackStart(false);
			if (current != this)
			{
				UITweener before = current;
				current = this;
				try
				{
					if (onFinished != null)
					{
						mTemp = onFinished;
						onFinished = new List<EventDelegate>();
						EventDelegate.Execute(mTemp);
						for (int i = 0; i < mTemp.Count; ++i)
						{
							EventDelegate ed = mTemp[i];
							if (ed != null && !ed.oneShot) EventDelegate.Add(onFinished, ed, ed.oneShot);
						}
						mTemp = null;
					}
					if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
						eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
				}
				finally { mTemp = null; current = before; }
			}
		}
		else Sample(mFactor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

	public void RemoveOnFinished(EventDelegate del)
	{
		if (onFinished != null) EventDelegate.Remove(onFinished, del);
		if (mTemp != null) EventDelegate.Remove(mTemp, del);
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
				if (steeperCurves) val *= val;
				break;
			case Method.EaseOut:
				val = Mathf.Sin(0.5f * Mathf.PI * val);
				if (steeperCurves) { val = 1f - val; val = 1f - val * val; }
				break;
			case Method.EaseInOut:
				val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
				if (steeperCurves)
				{
					val = val * 2f - 1f;
					float sign = Mathf.Sign(val);
					val = 1f - Mathf.Abs(val);
					val = 1f - val * val;
					val = sign * val * 0.5f + 0.5f;
				}
				break;
			case Method.BounceIn: val = 1f - Bounce(1f - val); break;
			case Method.BounceOut: val = Bounce(val); break;
		}
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
	}

	static float Bounce(float val)
	{
		if (val < 0.363636f) return 7.5685f * val * val;
		if (val < 0.727272f) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
		if (val < 0.90909f) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
		val -= 0.9545454f;
		return 7.5625f * val * val + 0.984375f;
	}

	[Obsolete("Use PlayForward() instead")] public void Play() { Play(true); }
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		if (!enabled) enabled = true;
		else TrackStart(true);
		if (duration == 0f && delay <= 0f && gameObject.activeInHierarchy) Step(0f);
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void Toggle()
	{
		if (mFactor > 0f) mAmountPerDelta = -amountPerDelta;
		else mAmountPerDelta = Mathf.Abs(amountPerDelta);
		enabled = true;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp != null && comp.tweenGroup != 0)
		{
			comp = null;
			foreach (T t in go.GetComponents<T>()) if (t != null && t.tweenGroup == 0) { comp = t; break; }
		}
		if (comp == null)
		{
			comp = go.AddComponent<T>();
			if (comp == null) { Debug.LogError("Unable to add " + typeof(T) + " to " + NGUITools.GetHierarchy(go), go); return null; }
		}
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		comp.TrackStart(comp.enabled && go.activeInHierarchy);
		return comp;
	}

	public virtual void SetStartToCurrentValue() { }
	public virtual void SetEndToCurrentValue() { }
}

public class TweenAlpha : UITweener
{
	[Range(0f, 1f)] public float from = 1f;
	[Range(0f, 1f)] public float to = 1f;

	bool mCached = false;
	UIRect mRect;

	/// <summary>
	/// Only a UIRect on this object or among its children is looked for. NGUI's TweenAlpha also
	/// falls back to a SpriteRenderer or to a renderer's material when there is no UIRect.
	/// </summary>
	void Cache()
	{
		mCached = true;
		mRect = GetComponent<UIRect>();
		if (mRect == null) mRect = GetComponentInChildren<UIRect>();
	}

	[Obsolete("Use 'value' instead")] public float alpha { get { return value; } set { this.value = value; } }

	public float value
	{
		get { if (!mCached) Cache(); return mRect != null ? mRect.alpha : 0f; }
		set { if (!mCached) Cache(); if (mRect != null) mRect.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}

	public override void SetStartToCurrentValue() { from = value; }
	public override void SetEndToCurrentValue() { to = value; }
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	bool mCached = false;
	UIWidget mWidget;

	/// <summary>
	/// Only a UIWidget on the same object is looked for, so with no widget the getter gives black
	/// and the setter does nothing. NGUI's TweenColor also drives a SpriteRenderer, a renderer's
	/// material or a Light.
	/// </summary>
	void Cache() { mCached = true; mWidget = GetComponent<UIWidget>(); }

	[Obsolete("Use 'value' instead")] public Color color { get { return value; } set { this.value = value; } }

	public Color value
	{
		get { if (!mCached) Cache(); return mWidget != null ? mWidget.color : Color.black; }
		set { if (!mCached) Cache(); if (mWidget != null) mWidget.color = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}

	public override void SetStartToCurrentValue() { from = value; }
	public override void SetEndToCurrentValue() { to = value; }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	[HideInInspector] public bool worldSpace = false;

	Transform mTrans;
	UIRect mRect;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	[Obsolete("Use 'value' instead")] public Vector3 position { get { return value; } set { this.value = value; } }

	public Vector3 value
	{
		get { return worldSpace ? cachedTransform.position : cachedTransform.localPosition; }
		set
		{
			if (mRect == null || !mRect.isAnchored || worldSpace)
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

	protected virtual void Awake() { mRect = GetComponent<UIRect>(); }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin(go, duration, pos, false); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.worldSpace = worldSpace;
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}

	public override void SetStartToCurrentValue() { from = value; }
	public override void SetEndToCurrentValue() { to = value; }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool quaternionLerp = false;

	Transform mTrans;
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	[Obsolete("Use 'value' instead")] public Quaternion rotation { get { return value; } set { this.value = value; } }

	public Quaternion value { get { return cachedTransform.localRotation; } set { cachedTransform.localRotation = value; } }

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = quaternionLerp ? Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor) :
			Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = UITweener.Begin<TweenRotation>(go, duration);
		comp.from = comp.value.eulerAngles;
		comp.to = rot.eulerAngles;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}

	public override void SetStartToCurrentValue() { from = value.eulerAngles; }
	public override void SetEndToCurrentValue() { to = value.eulerAngles; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public bool updateTable = false;

	Transform mTrans;
	UITable mTable;
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	[Obsolete("Use 'value' instead")] public Vector3 scale { get { return value; } set { this.value = value; } }

	public Vector3 value { get { return cachedTransform.localScale; } set { cachedTransform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
		if (updateTable)
		{
			if (mTable == null) { mTable = NGUITools.FindInParents<UITable>(gameObject); if (mTable == null) { updateTable = false; return; } }
			mTable.repositionNow = true;
		}
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}

	public override void SetStartToCurrentValue() { from = value; }
	public override void SetEndToCurrentValue() { to = value; }
}

/// <summary>
/// In this stub the tweens start only through an explicit Play call. NGUI's UIPlayTween also plays
/// on its trigger event, a click by default. It can also enable inactive targets or disable them
/// when they finish, which this stub does not do.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public bool resetOnPlay = false;
	public bool includeChildren = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive = 0;

	// Plays the target's tweens of this group; onFinished runs once all of them have finished.
	public void Play(bool forward)
	{
		mActive = 0;
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		if (!NGUITools.GetActive(go)) return;
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			++mActive;
			if (resetOnPlay) { tw.Play(forward); tw.ResetToBeginning(); }
			EventDelegate.Add(tw.onFinished, OnFinished, true);
			tw.Play(forward);
		}
	}

	void OnFinished()
	{
		if (--mActive != 0 || current != null) return;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = null; }
	}
}
