/*
 * Animates an on-screen emotional-point counter toward the player's current value. Awake sets the
 * label to the stored value at once. Each Update compares the player state with the displayed
 * value and either calls UpdateEpDisp to step the count or restores the label's color, position
 * and tweens. While the count climbs, a looping sound plays; it stops when the display reaches the
 * target and when the component is disabled.
 */
using UnityEngine;

public class EpDispCtrl : MonoBehaviour
{
	/// <summary>
	/// Kept as a double so sub-integer steps build up across frames; only its integer part is shown
	/// and compared.
	/// </summary>
	private double m_dispEp;

	private UILabel m_epLabel;

	private TweenColor m_epLabelTc;

	private TweenPosition m_epLabelTp;

	private Color m_defColor;

	/// <summary>
	/// Handle of the looping count-up sound; null when none is playing, so the sound is started
	/// only once per climb.
	/// </summary>
	private CriAtomExPlayback? m_epSeCtrl;

	private void Awake()
	{
		Transform transform = base.transform.SafeFind("LabelEp");
		m_epLabel = transform.GetSafeComponent<UILabel>();
		if (Singleton<UserStatus>.GetInstance().playerState != null)
		{
			m_dispEp = Singleton<UserStatus>.GetInstance().playerState.emotional;
		}
		else
		{
			m_dispEp = 0.0;
		}
		// The label shows the integer part, clamped to 0..9999999.
		m_epLabel.text = Mathf.Clamp((int)m_dispEp, 0, 9999999).ToString();
		m_epLabelTc = transform.GetSafeComponent<TweenColor>();
		m_epLabelTp = transform.GetSafeComponent<TweenPosition>();
		m_defColor = m_epLabel.color;
	}

	private void UpdateEpDisp()
	{
		int emotional = Singleton<UserStatus>.GetInstance().playerState.emotional;
		// A decrease is shown at once, with no tween or sound.
		if (emotional < (int)m_dispEp)
		{
			m_dispEp = emotional;
			m_epLabel.text = Mathf.Clamp((int)m_dispEp, 0, 9999999).ToString();
			return;
		}
		// Within half a point counts as arrived: tweens stop, the label gets its default color and
		// tween start position back, the value snaps to the target and the sound stops.
		if (Mathf.Abs((float)(m_dispEp - (double)emotional)) < 0.5f)
		{
			m_epLabel.color = m_defColor;
			m_epLabel.transform.localPosition = m_epLabelTp.from;
			m_epLabelTc.enabled = false;
			m_epLabelTp.enabled = false;
			m_dispEp = emotional;
			if (m_epSeCtrl.HasValue)
			{
				m_epSeCtrl.Value.Stop();
				m_epSeCtrl = null;
			}
		}
		else
		{
			if (!m_epLabelTc.enabled)
			{
				m_epLabelTc.enabled = true;
			}
			if (!m_epLabelTp.enabled)
			{
				m_epLabelTp.enabled = true;
			}
			// Each step is one sixtieth of the remaining gap, but at least 0.5. From 100 to 1300
			// the step is 20; with a gap of 10 it is clamped to 0.5, so the label needs two frames
			// per point.
			float num = Mathf.Clamp((emotional - (int)m_dispEp) / 60f, 0.5f, 9.999999E+06f);
			m_dispEp += num;
			// Caps overshoot so the display never passes the target.
			if ((int)m_dispEp > emotional)
			{
				m_dispEp = emotional;
			}
			if (!m_epSeCtrl.HasValue)
			{
				m_epSeCtrl = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_30", true);
			}
		}
		m_epLabel.text = Mathf.Clamp((int)m_dispEp, 0, 9999999).ToString();
	}

	private void Update()
	{
		if (Singleton<UserStatus>.GetInstance().playerState == null)
		{
			return;
		}
		if (Singleton<UserStatus>.GetInstance().playerState.emotional != (int)m_dispEp)
		{
			UpdateEpDisp();
			return;
		}
		m_epLabel.color = m_defColor;
		m_epLabel.transform.localPosition = m_epLabelTp.from;
		m_epLabelTc.enabled = false;
		m_epLabelTp.enabled = false;
		if (m_epSeCtrl.HasValue)
		{
			m_epSeCtrl.Value.Stop();
			m_epSeCtrl = null;
		}
	}

	/// <summary>
	/// Stops the looping sound so it does not keep playing after the counter is disabled.
	/// </summary>
	private void OnDisable()
	{
		if (m_epSeCtrl.HasValue)
		{
			m_epSeCtrl.Value.Stop();
			m_epSeCtrl = null;
		}
	}
}
