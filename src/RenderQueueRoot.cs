using UnityEngine;

public class RenderQueueRoot : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Only this component is removed on wake; the GameObject stays.
		Destroy(this);
	}
}
