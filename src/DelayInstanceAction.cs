/*
 * Spawns one copy of prefab delayTime seconds after each enable, under tgtParent or else this
 * object's parent, at this object's local position and the given scale.
 */
using UnityEngine;

public class DelayInstanceAction : MonoBehaviour
{
	public	float 		delayTime;
	public	float 		targetFps;
	public	GameObject 	prefab;
	public	Transform	tgtParent;

	public	Vector3		scale = Vector3.one;

	/// <summary>
	/// 10000 marks the idle state, so the countdown skips it. It is restored after a spawn, so each
	/// enable creates only one instance.
	/// </summary>
	private	float		m_delay = 10000f;

	private	void OnEnable()
	{
		m_delay = targetFps * delayTime;
	}

	private void Update () 
	{
		if( m_delay != 10000f )
		{
			m_delay -= Time.deltaTime * targetFps;			
		}

		if( m_delay <= 0f )
		{
			GameObject efct = (GameObject)GameObject.Instantiate( prefab );
			if( tgtParent == null )
			{
				efct.transform.parent = this.transform.parent;
			}
			else
			{
				efct.transform.parent = tgtParent;
			}
			efct.transform.localScale = scale;
			efct.transform.localPosition = this.transform.localPosition;
			efct.gameObject.SetActive( true );
			m_delay = 10000f;
		}
	}
}
