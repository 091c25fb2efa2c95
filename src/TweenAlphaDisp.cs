using UnityEngine;

/// <summary>
/// Fades the object in (from -> to) with Show and out with Hide, deactivating it once hidden.
/// On shows it at once at full "to", ready for a Hide.
/// </summary>
public class TweenAlphaDisp : TweenAlpha {

	private bool m_isDisp = false;

	void Awake() {
		EventDelegate.Add (onFinished, OnFinishedCallback);
		m_isDisp = gameObject.activeSelf;
		if (enabled)
			enabled = false;
	}

	/// <summary>
	/// callback_ runs once, when this fade-in ends.
	/// </summary>
	public void Show(EventDelegate.Callback callback_ = null) {
		m_isDisp = true;
		gameObject.SetActive (true);
		if (callback_ != null) {
			EventDelegate.Add (onFinished, callback_, true);
		}
		PlayForward ();
	}

	public void Hide() {
		m_isDisp = false;
		PlayReverse ();
	}

	public void On() {
		m_isDisp = true;
		gameObject.SetActive (true);
		enabled = false;
		tweenFactor = 1f;
		value = to;
	}

	/// <summary>
	/// Deactivates only if still hidden when the tween ends, so a Show during a fade-out keeps it.
	/// </summary>
	public void OnFinishedCallback() {
		if (m_isDisp == false) {
			gameObject.SetActive (false);
		}
	}
}
