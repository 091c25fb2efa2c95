/*
 * Instantiates a prefab under this object on Awake and fits it into the NGUI hierarchy. The copy's
 * local transform is reset, its panel and widget depths are offset by the host's depth, and all
 * its objects take this object's layer. Create does nothing while an instance already exists.
 */
using UnityEngine;

public class NguiPrefabWrapper : MonoBehaviour
{
	[SerializeField] private GameObject prefabObj;

	private GameObject instanceObj;

	public UIPanel parentPanel;
	public UIWidget parentWidget;
	
	protected void Awake()
	{
		Create();
	}

    public void Create()
    {
        if (instanceObj == null)
        {
            instanceObj = GameObject.Instantiate(prefabObj) as GameObject;
            instanceObj.transform.parent = this.transform;
            instanceObj.transform.localScale = Vector3.one;
            instanceObj.transform.localPosition = Vector3.zero;
            instanceObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

            // An assigned parent panel takes priority over one on this object. Each child panel's
            // depth becomes its own plus the base, so base 10 and child 2 give 12.
            UIPanel panel = parentPanel != null ? parentPanel : this.transform.GetComponent<UIPanel>();
            if (panel != null)
            {
                int baseDepth = panel.depth;
                // Passing true includes inactive children, so hidden panels are offset too.
                UIPanel[] childPanels = instanceObj.transform.GetComponentsInChildren<UIPanel>(true);
                foreach (UIPanel childPanel in childPanels)
                {
                    childPanel.depth += baseDepth;
                }
            }

            // Widgets get the same offset from the parent widget's depth.
            UIWidget widget = parentWidget != null ? parentWidget : this.transform.GetComponent<UIWidget>();
            if (widget != null)
            {
                int baseDepth = widget.depth;
                UIWidget[] childWidgets = instanceObj.transform.GetComponentsInChildren<UIWidget>(true);
                foreach (UIWidget childWidget in childWidgets)
                {
                    childWidget.depth += baseDepth;
                }
            }
			// Puts the whole copy on this object's layer.
			SetLayerByRecursive( instanceObj, this.gameObject.layer );
        }
    }

	private static void SetLayerByRecursive( GameObject go, int layer )
	{
		go.layer = layer;
		
		for( int i=0; i<go.transform.childCount; i++ ){
			SetLayerByRecursive( go.transform.GetChild(i).gameObject, layer );
		}
	}
}
