/*
 * On click, activates m_SetActiveObjects and then deactivates m_SetDeactiveObjects, so an object
 * listed in both ends up inactive.
 */
using UnityEngine;

public class BtnOnClickSetActive : MonoBehaviour {
	
	public GameObject [] m_SetActiveObjects;
	public GameObject [] m_SetDeactiveObjects;
	
	//---
	// ボタン専用メソッド
	//---
	public void OnClick()
	{
		foreach(var obj in m_SetActiveObjects )
			obj.SetActive(true);
		
		foreach(var obj in m_SetDeactiveObjects )
			obj.SetActive(false);
	}
}
