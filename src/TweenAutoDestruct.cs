/*
 * Destroys the GameObject it sits on whenever OnFinishedDestroy is called.
 */
using UnityEngine;

public class TweenAutoDestruct : MonoBehaviour {
	public void OnFinishedDestroy() {
		Destroy(gameObject);
	}
}
