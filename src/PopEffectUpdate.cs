/*
 * While enabled, spawns a copy of the prefab beside this object every timming ticks, counting 60
 * ticks per second. With isMoveCheck it spawns only if the object has moved since the last spawn.
 */
using UnityEngine;

public class PopEffectUpdate : MonoBehaviour 
{
	public GameObject effectPrefab;
	public float timming = 0;
	public bool isMoveCheck;
	
	float m_count;
	
	public Vector3 scale = Vector3.one;
	
	Vector3 m_prevPos = Vector3.zero;

	void OnEnable()
	{
		m_count = 0f;
		m_prevPos = Vector3.zero;
	}

	void Update()
	{
		if(effectPrefab == null) return;
	
		m_count += Time.deltaTime * 60f;
		
		if(m_count < timming) return;
		
		// Subtracting keeps the remainder: with timming 10, a count of 12 leaves 2.
		m_count -= timming;
		
		if(isMoveCheck && m_prevPos == transform.localPosition) return;
		
		GameObject effect = (GameObject)Object.Instantiate(effectPrefab);
		effect.transform.parent = transform.parent;
		effect.transform.localScale = scale;
		effect.transform.localPosition = transform.localPosition;
		effect.gameObject.SetActive(true);
		
		m_prevPos = transform.localPosition;
	}
}
