using UnityEngine;

/// <summary>
/// NGUIより前面にレンダリングする
/// </summary>
public class RenderFrontThanNGUI : MonoBehaviour {

    [SerializeField]
    private int _RenderQueue = 4000;

    void Start()
    {
        // This covers the object itself and its direct children only. Children without a
        // renderer are skipped in the loop below.
        if (this.renderer != null)
        {
            renderer.material.renderQueue = _RenderQueue;
        }

        Transform pTF = transform;
        for (int j = 0; j < pTF.childCount; ++j)
        {
            Renderer pChildRenderer = pTF.GetChild(j).gameObject.renderer;
            if (pChildRenderer != null)
            {
                pChildRenderer.material.renderQueue = _RenderQueue;
            }
        }
    }
}
