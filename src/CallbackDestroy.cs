/*
 * Destroys its whole GameObject, not only this component.
 */
using UnityEngine;

public class CallbackDestroy : MonoBehaviour {
	public void OnFinishedToDestroy()
	{
		Destroy(this.gameObject);
	}
}
