using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The project's own tween: tweenFactor runs 0 to 1 (forward) or 1 to 0 (reverse) over duration
/// seconds of UnityEngine.Time, shaped by animationCurve. At the end it disables itself and runs
/// onFinished. Subclasses apply the factor in OnUpdate.
/// </summary>
public class TweenBase : MonoBehaviour
{
	public enum PlayState {
		Forward,
		Reverse,
	}

	public AnimationCurve       animationCurve;                       /// null(またはキーなし)なら線形
	public float                duration = 1.0f;
	public List<EventDelegate>  onFinished = new List<EventDelegate>();

	[HideInInspector]
	public PlayState            move = PlayState.Forward;             /// 最後に再生した向き

	float                       m_factor;                             /// 時間の進み(0-1)
	float                       m_tweenFactor;                        /// カーブ後の値

	/// <summary>
	/// The curved value of the last step: 0 at the beginning, 1 at the end.
	/// </summary>
	public float tweenFactor { get { return m_tweenFactor; } }

	public void PlayForward() { Play(PlayState.Forward); }

	public void PlayReverse() { Play(PlayState.Reverse); }

	void Play(PlayState move_)
	{
		move    = move_;
		enabled = true;
	}

	/// <summary>
	/// Back to the start of the current direction (0 forward, 1 reverse), applied at once.
	/// </summary>
	public void ResetToBeginning()
	{
		m_factor = (move == PlayState.Reverse) ? 1.0f : 0.0f;
		Sample(m_factor, false);
	}

	public void AddOnFinished(EventDelegate.Callback del_) { EventDelegate.Add(onFinished, del_); }

	public void RemoveOnFinished(EventDelegate.Callback del_) { EventDelegate.Remove(onFinished, del_); }

	protected virtual void Update()
	{
		float step = (duration > 0.0f) ? Time.deltaTime / duration : 1.0f;
		m_factor += (move == PlayState.Forward) ? step : -step;

		if ((move == PlayState.Forward && m_factor >= 1.0f) || (move == PlayState.Reverse && m_factor <= 0.0f)) {
			m_factor = Mathf.Clamp01(m_factor);
			Sample(m_factor, true);
			enabled = false;

			// A callback may add or remove callbacks, so a copy is walked; one removed meanwhile
			// does not run.
			foreach (EventDelegate del in new List<EventDelegate>(onFinished)) {
				if (!onFinished.Contains(del)) { continue; }
				if (del.oneShot) { onFinished.Remove(del); }
				del.Execute();
			}
			return;
		}

		Sample(m_factor, false);
	}

	void Sample(float factor_, bool isFinished_)
	{
		m_tweenFactor = (animationCurve != null && animationCurve.length > 0) ? animationCurve.Evaluate(factor_) : factor_;
		OnUpdate(m_tweenFactor, isFinished_);
	}

	/// <summary>
	/// 値の反映(継承先で)
	/// </summary>
	protected virtual void OnUpdate(float factor_, bool isFinished_) { }
}
