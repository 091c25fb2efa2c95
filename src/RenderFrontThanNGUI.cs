using UnityEngine;

/// <summary>
/// NGUIより前面にレンダリングする
/// </summary>
public class RenderFrontThanNGUI : MonoBehaviour {

    [SerializeField]
    private int _RenderQueue = 4000;

    void Start()
    {
        // This covers the object itself and its direct children only. Each child must have a
        // renderer for the loop below.
        if (this.renderer != null)
        {
            renderer.material.renderQueue = _RenderQueue;
        }

        Transform pTF = transform;
        for (int j = 0; j < pTF.childCount; ++j)
        {
            pTF.GetChild(j).gameObject.renderer.material.renderQueue = _RenderQueue;
        }
    }
}
