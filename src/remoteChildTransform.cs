using UnityEngine;

/// <summary>
/// A <see cref="Component"/> that copies a source <see cref="Transform"/>.
/// </summary>
public class RemoteChildTransform : MonoBehaviour
{
    /// <summary>
    /// The <see cref="Transform"/> to copy.
    /// </summary>
    public Transform parent;

    Vector3 localPosition;

    void Awake(){
		if( parent == null ){
			Destroy( this );
			return;
		}

		// Stores the offset from parent at start so Update keeps it fixed; only position follows,
		// not rotation or scale.
		localPosition = transform.localPosition - parent.transform.localPosition;
	}

    void Update()
    {
		// 値を渡して置くだけでよい、はず
		transform.localPosition = parent.localPosition + localPosition;
	}
	
}
