/*
 * Gives this object's renderer a private copy of its shared material with renderQueue applied,
 * falling back to a ParticleSystem or MeshRenderer renderer, and destroys that copy on OnDestroy.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour {

	Material mMat;
	public int renderQueue = 3000;
	public bool testReset;

	void Awake () {
		Renderer  render = renderer;
		if(render == null) {
			ParticleSystem ps = GetComponent<ParticleSystem>();
			if(ps != null) {
				render = ps.renderer;
			}
		}
		if(render == null) {
			MeshRenderer mr = GetComponent<MeshRenderer>();
			if(mr != null) {
				render = mr.renderer;
			}
		}
		
		if(render != null) {
			mMat = new Material(render.sharedMaterial);
			mMat.renderQueue = renderQueue;
			render.material = mMat;
		}
	}
	void OnDestroy () {
		if(mMat != null) {
			DestroyImmediate(mMat);
		}
	}
}
