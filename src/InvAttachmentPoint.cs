using UnityEngine;

/// <summary>
/// Attach this script to any object where you want items to be attachable to.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour { public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach the specified prefab to this object.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// The same prefab again keeps the current child. Null removes it.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null)
				Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform ct = mChild.transform;
				// Parenting keeps world values, so local position, rotation and scale are reset to
				// sit exactly on this point.
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
