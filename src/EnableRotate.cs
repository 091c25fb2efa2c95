/*
 * Applies the fixed Euler rotation every time the component becomes enabled.
 */
using UnityEngine;

public class EnableRotate : MonoBehaviour
{
	public Vector3	rotation;
	
	void OnEnable()
	{
		transform.eulerAngles = rotation;
	}
}
