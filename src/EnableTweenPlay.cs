/*
 * Each time the object is enabled, restarts the first UITweener found on it and plays it forward
 * from the beginning.
 */
using UnityEngine;

public class EnableTweenPlay : MonoBehaviour {
	void OnEnable(){

		//TWEENを取得
		UITweener tw = this.transform.GetSafeComponent<UITweener>();

		tw.ResetToBeginning();
		tw.enabled = true;
		tw.PlayForward();
	}
}
