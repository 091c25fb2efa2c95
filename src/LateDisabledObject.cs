/*
 * Deactivates its own GameObject m_late seconds of scaled game time after every enable, using a
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class LateDisabledObject : MonoBehaviour {

	public float	m_late		= 2.0f;

	void OnEnable()
	{
		StartCoroutine( LateDisabled() );
	}

	IEnumerator LateDisabled()
	{
		yield return new WaitForSeconds( m_late );
		this.gameObject.SetActive(false);
	}

}
