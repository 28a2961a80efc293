/*
 * At start, enables the particle emitter with a two-in-seven chance; otherwise it is left
 * unchanged.
 */
using UnityEngine;

public class RandomParticlesBuilding : MonoBehaviour {

	private ParticleEmitter particle;

	// Use this for initialization
	void Start () {
	
		particle = this.GetComponent <ParticleEmitter>();

		if (Random.Range(0, 7) >= 5){
			particle.enabled = true;
		}
	}
}
