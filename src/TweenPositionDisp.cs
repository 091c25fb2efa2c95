using UnityEngine;

public class TweenPositionDisp : TweenPosition {

	private bool m_isDisp = false;
	public bool IsDisp { get { return m_isDisp; } }

	public bool isStartDisp = true;

	/// <summary>
	/// Add keeps other finish delegates. The shown state is taken from whether the object is
	/// active, and the tween is disabled so it does not play on enable.
	/// </summary>
	void Awake() {
		EventDelegate.Add (base.onFinished, OnFinishedCallback);
		m_isDisp = gameObject.activeSelf;
		if (enabled)
			enabled = false;
	}

	public void Disp(bool flag_ = true) {
		if (flag_) {
			Show ();
		} else {
			Hide ();
		}
	}

	public void Hide() {
		// Hide and Show do nothing when already in the requested state.
		if (m_isDisp == false)
			return;

		// With isStartDisp, `from` is the shown position, so forward hides and reverse shows.
		if (isStartDisp) {
			PlayForward ();
		} else {
			PlayReverse ();
		}

		m_isDisp = false;
	}

	public void Show() {
		if (m_isDisp == true)		// 表示中だったら
			return;

		// Activated before the play, so an Awake that runs on this first activation does not
		// disable the tween the play has just started.
		gameObject.SetActive (true);
		if (isStartDisp) {
			PlayReverse ();
		} else {
			PlayForward ();
		}

		m_isDisp = true;
	}



	/// <summary>
	/// Deactivates only if still hidden when the tween ends. A Show during a hide keeps the object
	/// active.
	/// </summary>
	public void OnFinishedCallback() {
		if (m_isDisp == false) {
			gameObject.SetActive (false);
		}
	}
}
