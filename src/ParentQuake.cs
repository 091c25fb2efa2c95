/*
 * Each frame, copies any change in this object's local position onto its parent, so motion applied
 * here also moves the parent.
 */
using UnityEngine;

public class ParentQuake : MonoBehaviour 
{
	Vector3 m_prevPos;

	void Awake()
	{
		m_prevPos = transform.localPosition;
	}

	void Update()
	{
		if(transform.localPosition != m_prevPos)
		{
			transform.parent.localPosition = transform.parent.localPosition + (transform.localPosition - m_prevPos);
			m_prevPos = transform.localPosition;
		}
	}
}
