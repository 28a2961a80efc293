/*
 * Treats a set of particle systems as one nitro effect, turning emission on before play and off
 * after stop, and pausing or resuming only the systems already in the matching state.
 */
using UnityEngine;

public class NitroParticles : MonoBehaviour {

	public ParticleSystem[] nitro;

	public void PlayNitro() {
		foreach (ParticleSystem p in nitro) {
			p.enableEmission = true;
			p.Play();
		}
	}

	public void PauseNitro() {
		foreach (ParticleSystem p in nitro) {
			if (p.isPlaying) {
				p.Pause();
			}
		}
	}

	public void ResumeNitro() {
		foreach (ParticleSystem p in nitro) {
			if (p.isPaused) {
				p.Play();
			}
		}
	}

	public void DisableAll() {
		foreach (ParticleSystem p in nitro) {
			p.Stop();
			p.enableEmission = false;
		}
	}
}
