/*
 * Fades an object in and out with one alpha tween: reverse shows it, forward hides it.
 */
using UnityEngine;

public class HumanMain : MonoBehaviour
{
	private UIWidget m_widget;

	private TweenAlpha m_tweenAlpha;

	private void Awake()
	{
		m_tweenAlpha = GetComponent<TweenAlpha>();
	}

	public void Show()
	{
		if (base.gameObject.activeSelf)
		{
			// If a hide is in progress, removing its finish callback cancels the deactivation and
			// the tween is reversed; if the object is already shown, nothing happens.
			if (EventDelegate.Remove(m_tweenAlpha.onFinished, OnAlphaFinish))
			{
				m_tweenAlpha.PlayReverse();
			}
			return;
		}
		base.gameObject.SetActive(true);
		m_tweenAlpha.PlayReverse();
	}

	public void Hide()
	{
		if (base.gameObject.activeSelf)
		{
			// OnAlphaFinish deactivates the object after the fade and removes itself, so later
			// tweens do not trigger it.
			EventDelegate.Add(m_tweenAlpha.onFinished, OnAlphaFinish);
			m_tweenAlpha.PlayForward();
		}
	}

	public void OnAlphaFinish()
	{
		EventDelegate.Remove(m_tweenAlpha.onFinished, OnAlphaFinish);
		base.gameObject.SetActive(false);
	}
}
