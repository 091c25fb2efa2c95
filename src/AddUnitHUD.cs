/*
 * At start, instantiates the prefab under the UI camera that renders the prefab's layer, resets
 * the child's local transform, points its UnitHUD at this object, then removes this component.
 */
using UnityEngine;

/// <summary>
/// Sample script showing how easy it is to implement a unit health bar.
/// </summary>

[AddComponentMenu("NGUI/Examples/Add Unit HUD")]
public class AddUnitHUD : MonoBehaviour
{
	public GameObject prefab;

	void Start ()
	{
		if (prefab != null)
		{
			UICamera cam = UICamera.FindCameraForLayer(prefab.layer);

			if (cam != null)
			{
				GameObject go = cam.gameObject;
				GameObject child = Instantiate(prefab) as GameObject;
				Transform t = child.transform;
				t.parent = go.transform;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;

				UnitHUD th = child.GetComponent<UnitHUD>();

				if (th != null)
				{
					th.target = transform;
				}
			}
			else
			{
				Debug.LogWarning("No camera found for layer " + LayerMask.LayerToName(prefab.layer), gameObject);
			}
		}
		// Runs whether or not setup succeeded, so the setup happens only once and the GameObject
		// itself stays in place.
		Destroy(this);
	}
}
