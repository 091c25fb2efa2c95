/*
 * Adds angle_persec, scaled by frame time, to the Euler angles every frame.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour {

	public Vector3	angle_persec;


	void Update () {
		transform.eulerAngles += angle_persec*Time.deltaTime;
	}
}
