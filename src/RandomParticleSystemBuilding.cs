/*
 * At start, turns on particle emission with a one-in-seven chance; otherwise it is left unchanged.
 */
using UnityEngine;

public class RandomParticleSystemBuilding : MonoBehaviour {

	private ParticleSystem particle;

	// Use this for initialization
	void Start () {
		particle = this.GetComponent <ParticleSystem>();

		if (Random.Range(0, 7) >= 6){
			particle.enableEmission = true;
		}
	}
}
