using UnityEngine;

public class Quake : MonoBehaviour {
	/// <summary>
	/// The shake offset. Its sign flips every frame, so the object jumps between org+offset and
	/// org-offset each frame. Set it to zero to stop the shake.
	/// </summary>
	public float x = 0;
	public float y = 0;

	private Vector3 org;
	private int count = 0;
	// Use this for initialization
	void Start () {
		// The position is captured once, so moving the object yourself afterwards will be
		// overridden.
		org = this.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		this.transform.localPosition = org + new Vector3(x, y, 0);
		x *= -1;
		y *= -1;
	}
}
