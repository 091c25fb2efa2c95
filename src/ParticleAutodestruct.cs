using UnityEngine;

public class ParticleAutodestruct : MonoBehaviour {
	private ParticleSystem _particle;	
	
	// Use this for initialization
	void Awake () {
		// Uses the particle system on this object, otherwise one from a child.
		if(particleSystem != null) {
			_particle = particleSystem;		
		} else {
			_particle = GetComponentInChildren<ParticleSystem>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The object is destroyed once no particles remain alive.
		if(_particle.IsAlive() == false) {
			Destroy(gameObject);
		}
	}
}
