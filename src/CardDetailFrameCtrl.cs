/*
 * Turns a horizontal drag on the detail frame into one page change: a rightward move fires
 * onClickChangeL, a leftward one onClickChangeR, and no further change fires until release.
 */
using UnityEngine;

public class CardDetailFrameCtrl : MonoBehaviour {

	public EventDelegate onClickChangeL;
	public EventDelegate onClickChangeR;

	private Vector3 m_tapStartPos;
	private bool m_isWaitRelease;

	private void Awake()
	{
		m_tapStartPos = Vector3.zero;
		m_isWaitRelease = false;
	}

	public void OnDrag()
	{
		if (m_isWaitRelease) return;

		// A zero start position means no drag has begun; the first drag event only records where
		// it started.
		if (Vector3.zero == m_tapStartPos)
		{
			m_tapStartPos = Input.mousePosition;
			return;
		}

		Vector3 absDirection = (Vector3)Input.mousePosition - m_tapStartPos;
		// The squared threshold is a tenth of the screen width squared: at width 1080, a move of
		// 108 pixels (11664 squared) fires a change.
		float threshold = Screen.width / 10.0f * Screen.width / 10.0f;

		if (absDirection.sqrMagnitude >= threshold)
		{
			if ((Input.mousePosition.x - m_tapStartPos.x) >= 0)
			{
				onClickChangeL.Execute();
			}
			else
			{
				onClickChangeR.Execute();
			}

			m_tapStartPos = Vector3.zero;
			m_isWaitRelease = true;
		}
	}

	public void OnPress(bool isDown_)
	{
		if (false == isDown_)
		{
			m_tapStartPos = Vector3.zero;
			m_isWaitRelease = false;
		}
	}
}
