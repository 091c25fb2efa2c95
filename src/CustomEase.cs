using UnityEngine;

/// <summary>
/// Eased values stepped by Time.deltaTime.
/// </summary>
public static class CustomEase
{
	/// <summary>
	/// Ease curves over t in 0..1, giving 0 at t = 0 and 1 at t = 1 (BackOut overshoots between).
	/// </summary>
	public static class EaseFunc
	{
		public static float Linear(float t) { return t; }

		public static float ExpoIn(float t) { return (t <= 0f) ? 0f : Mathf.Pow(2f, 10f * (t - 1f)); }

		public static float ExpoOut(float t) { return (t >= 1f) ? 1f : 1f - Mathf.Pow(2f, -10f * t); }

		public static float BackOut(float t)
		{
			const float s = 1.70158f;
			t -= 1f;
			return t * t * ((s + 1f) * t + s) + 1f;
		}
	}

	/// <summary>
	/// A value that To moves to a target over a time; Step advances it, and at the end it is the
	/// target exactly.
	/// </summary>
	public class EaseVal
	{
		public delegate float EaseEq(float t);

		float m_value;
		float m_from;
		float m_to;
		float m_len;
		float m_time;
		bool m_active;
		EaseEq m_eq;

		public EaseVal(float value_, EaseEq eq_)
		{
			m_value = m_from = m_to = value_;
			m_eq = eq_;
		}

		/// <summary>
		/// Sets the value at once and stops any ease.
		/// </summary>
		public void Init(float value_)
		{
			m_value = m_from = m_to = value_;
			m_time = m_len = 0f;
			m_active = false;
		}

		/// <summary>
		/// Eases from the current value to to_ over len_ seconds (eq_ null: the one given at
		/// construction, else linear).
		/// </summary>
		public void To(float to_, float len_, EaseEq eq_)
		{
			m_from = m_value;
			m_to = to_;
			m_len = len_;
			m_time = 0f;
			if (eq_ != null) { m_eq = eq_; }
			m_active = true;
		}

		/// <summary>
		/// Advances one frame; true when the value moved, including the step that lands on the
		/// target, false once it rests.
		/// </summary>
		public bool Step()
		{
			if (!m_active) { return false; }
			m_time += Time.deltaTime;
			if (m_len <= 0f || m_time >= m_len) {
				m_time = m_len;
				m_value = m_to;
				m_active = false;
				return true;
			}
			m_value = m_from + (m_to - m_from) * Eased();
			return true;
		}

		public float Get() { return m_value; }

		/// <summary>
		/// Eased progress of the current move, 0 to 1 when it rises and 1 to 0 when it falls.
		/// </summary>
		public float GetDirectionalProgress()
		{
			float e = Eased();
			return (m_to >= m_from) ? e : 1f - e;
		}

		float Eased()
		{
			float t = (m_len <= 0f) ? 1f : Mathf.Clamp01(m_time / m_len);
			return (m_eq != null) ? m_eq(t) : t;
		}
	}
}
