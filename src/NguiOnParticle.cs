/*
 * Keeps a particle system drawn over an NGUI interface. At start it sets a render queue on its own
 * renderer and every descendant's. Whenever its transform changes, it maps its UI-camera position
 * into the main camera's world so the effect appears at the same screen spot.
 */
using UnityEngine;


public class NguiOnParticle : MonoBehaviour
{
	[SerializeField]
	private int _RenderQueue = 4000;

	[SerializeField]
	private string _CameraPath = "UI Root/Camera";

	public float _posZ = 0.0f;

	private ParticleSystem	m_target = null;
	private Camera			uiCamera = null;

    private bool isFirst = true;

	public ParticleSystem particleSystem
	{
		get
		{
			return m_target;
		}
	}

	void Awake()
	{
		m_target = this.GetComponent<ParticleSystem>();
		// Cleared so that only later moves trigger a reposition, while isFirst forces the first
		// one.
		transform.hasChanged = false;
		uiCamera = GameObject.Find( _CameraPath ).GetComponent<Camera>();
	}
	
	void Start()
	{
		SetRenderQueue( this, _RenderQueue );
	}

	void Update()
	{
		if( transform.hasChanged || isFirst)
		{
			// Resets to the parent's position before mapping, so earlier mapped offsets don't
			// accumulate.
			transform.localPosition = new Vector3( 0, 0, 0 );
		    Vector3 pos = Camera.main.ViewportToWorldPoint( uiCamera.WorldToViewportPoint ( transform.position ) );

		    transform.position = pos;
            
		    
		    pos = transform.localPosition;
		    // Depth comes from _posZ divided by the world Z scale, not from the mapped point.
		    pos.z = _posZ / transform.lossyScale.z;
		    transform.localPosition = pos;
		    
		    isFirst = false; 
            // Cleared after the writes above so this method's own moves don't trigger another
            // pass.
            transform.hasChanged = false;
            
		}
	}
	
	/// <summary>
	/// Recurses through all descendants and sets the queue on each renderer's material.
	/// </summary>
	private static void SetRenderQueue( Component comp, int rq )
	{
		if( comp.renderer != null ){
			comp.renderer.material.renderQueue = rq;
		}

		Transform t = comp.transform;
		
		for (int i = 0; i < t.childCount; ++i) {
			SetRenderQueue(t.GetChild(i), rq);
		}
	}
}
