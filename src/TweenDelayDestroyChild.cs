/*
 * Picks the first TweenParam on this object or its children whose group equals tgtGroup; once that
 * tween is disabled with value.x exactly 1, every child object is destroyed and the value reset to
 * zero.
 */
using UnityEngine;

/*
 * 子のAlphaを参照し、子を削除する
 */
public class TweenDelayDestroyChild : MonoBehaviour {

	public int tgtGroup;
	TweenParam[] m_tweenerList;
	TweenParam m_tgtTween;

	void Awake() {
		m_tweenerList = GetComponentsInChildren<TweenParam> ();

		foreach (TweenParam tp in m_tweenerList) {
			if (tp.tweenGroup == tgtGroup) {
				m_tgtTween = tp;
				break;
			}
		}
	}

	void Update() {
		if (m_tgtTween == null || m_tgtTween.enabled == true) {
			return;
		}

		if (m_tgtTween.value.x == 1f) {
			Transform[] children = GetComponentsInChildren<Transform> ();

			foreach (Transform child in children) {
				if (child == transform) {
					continue;
				}
				Destroy (child.gameObject);
			}
			m_tgtTween.value = Vector3.zero;
		}
	}

}
