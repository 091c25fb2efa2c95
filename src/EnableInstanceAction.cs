using UnityEngine;

public class EnableInstanceAction : MonoBehaviour {

	//--------------------------------------------------------------------------------------
	public GameObject prefab;
	public Vector3 scale = Vector3.one;

	//--------------------------------------------------------------------------------------
	//プレファブが追加されて初期化されると実行される
	void OnEnable(){
		// Each enable adds another copy, so toggling the object on again stacks instances under
		// it.
		GameObject obj = Instantiate( prefab ) as GameObject;
		obj.transform.parent = this.transform;
		obj.transform.localScale = scale;
		// The copy is placed at this object's origin with the given scale.
		obj.transform.localPosition = Vector3.zero;
		obj.gameObject.SetActive(true);
	}

}
