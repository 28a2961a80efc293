/*
 * Plays sound effects and music through assigned AudioSources, the effects only while GameData's
 * sound setting is on and the listener is unpaused. Nitro music stands in for the looping main
 * music, and StopNitro, an IEnumerator stepped once per frame, cross-fades back over nitroFadeTime
 * seconds. PlayNitro, and any StopNitro that gets past its first check, bump nitroFade. An older
 * fade then quits on its next step, after the newer call has already put the volumes back.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

	public AudioSource musicSound, musicNitro, rainSound;
	public AudioSource[] sounds;
	public float nitroFadeTime = 1f;

	public static SoundManager instance;

	private int nitroFade;
	private float nitroVolume = -1f;
	private float musicVolume;

	void Awake() {
		instance = this;
	}

	void Start() {
		musicSound.loop = true;
		musicSound.Play();
	}

	bool SoundOn() {
		return GameData.LoadSound() && !AudioListener.pause;
	}

	public void PlayingSound(string name) {
		PlayingSound(name, false);
	}

	public void PlayingSound(string name, bool loop) {
		AudioSource sound = FindSound(name);
		if (sound != null && SoundOn()) {
			sound.loop = loop;
			sound.Play();
		}
	}

	public void PlayingSound(string name, bool loop, Vector3 pos) {
		AudioSource sound = FindSound(name);
		if (sound != null && SoundOn()) {
			sound.transform.position = pos;
			sound.loop = loop;
			sound.Play();
		}
	}

	AudioSource FindSound(string name) {
		foreach (AudioSource sound in sounds) {
			// The first source whose GameObject has this name wins; an unknown name plays nothing.
			if (sound != null && sound.gameObject.name == name) {
				return sound;
			}
		}
		return null;
	}

	public void PlayRain() {
		if (!rainSound.isPlaying && SoundOn()) {
			rainSound.loop = true;
			rainSound.Play();
		}
	}

	public void StopRain() {
		if (rainSound.isPlaying) {
			rainSound.Stop();
		}
	}

	public void PlayNitro() {
		nitroFade++;
		RestoreVolumes();
		musicSound.Pause();
		musicNitro.loop = true;
		musicNitro.Play();
	}

	public IEnumerator StopNitro() {
		if (!musicNitro.isPlaying) {
			yield break;
		}
		int fade = ++nitroFade;
		RestoreVolumes();
		nitroVolume = musicNitro.volume;
		musicVolume = musicSound.volume;
		musicSound.volume = 0;
		musicSound.Play();
		for (float t = 0; t < nitroFadeTime; t += Time.deltaTime) {
			// At t = 0.5 in a 1 s fade, nitro is at half its saved volume and the main music at
			// half of its own.
			musicNitro.volume = nitroVolume * (1f - t / nitroFadeTime);
			musicSound.volume = musicVolume * t / nitroFadeTime;
			yield return null;
			if (fade != nitroFade) {
				yield break;
			}
		}
		musicNitro.Stop();
		RestoreVolumes();
	}

	// volumes changed by an unfinished fade go back to their set values
	void RestoreVolumes() {
		if (nitroVolume >= 0) {
			musicNitro.volume = nitroVolume;
			musicSound.volume = musicVolume;
			nitroVolume = -1f;
		}
	}
}
