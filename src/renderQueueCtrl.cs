using UnityEngine;

/// <summary>
/// A <see cref="Component"/> that synchronize write-depth with copies a source <see cref="Transform"/>.
/// </summary>
public class RenderQueueCtrl : MonoBehaviour
{
    /// <summary>
    /// The <see cref="RenderQueue"/> to copy.
    /// </summary>
    public int renderQueue;
    void Awake(){
		// Accessing renderer.material makes a per-object material instance, so only this object's
		// draw order changes.
		renderer.material.renderQueue = renderQueue;
	}
}
