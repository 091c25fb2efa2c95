/*
 * Shows or hides either this object or its parent object, through public methods that take no
 * arguments.
 */
using UnityEngine;

public class ActiveCtrl : Base {
	public  void SetEnable()
	{
		gameObject.SetActive(true);
	}
	public  void SetDisable()
	{
		gameObject.SetActive(false);
	}
	public  void SetParentEnable()
	{
		transform.parent.gameObject.SetActive(true);
	}
	public  void SetParentDisable()
	{
		transform.parent.gameObject.SetActive(false);
	}
}
