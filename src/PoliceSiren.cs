/*
 * Drives a siren's sound and two alternating lens flares each frame. Start caches the parent Item,
 * the AudioSource, both LensFlare components and any enemy controllers found up the hierarchy.
 * Update decides from the enable flag, play state and player distance whether the siren is active.
 * It then either silences it or plays the sound and steps the blue/red pulse cycle. The flare
 * brightness values are written at the end of the frame.
 */
using UnityEngine;

public class PoliceSiren : MonoBehaviour {

	public GameObject blueLight;
	public GameObject redLight;
	private AudioSource sirena;
	private LensFlare blueFlare;
	private LensFlare redFlare;
	private Item item;
	private float maxBrightness;
	private float minBrightness;
	private float deltaBrightness;
	private float blueBrightness;
	private float redBrightness;
	private bool blueOn;
	private bool lightUp;
	/// <summary>
	/// Player distance beyond which the siren is off. It is also set as the audio source's maximum
	/// hearing distance.
	/// </summary>
	private float distOn = 15f;

	private ControllerEnemyRandom enemyRandom;
	private ControllerEnemyFollow enemyFollow;

	[HideInInspector]
	public bool enable = true;

	// Use this for initialization
	void Start () {
		deltaBrightness = 0.1f;
		maxBrightness = 1f;
		blueBrightness = redBrightness = minBrightness = 0;
		blueOn = true;
		lightUp = true;

		item = transform.GetComponentInParent<Item> ();
		sirena = transform.GetComponent<AudioSource> ();
		sirena.maxDistance = distOn;
		blueFlare = blueLight.GetComponent<LensFlare> ();
		redFlare = redLight.GetComponent<LensFlare> ();
		blueFlare.fadeSpeed = 10;
		redFlare.fadeSpeed = 10;
		enemyRandom = GetComponentInParent <ControllerEnemyRandom>();
		enemyFollow = GetComponentInParent <ControllerEnemyFollow>();
	}
	
	// Update is called once per frame
	void Update () {

		if (SettingMaterial.instance != null) {
			Shader.SetGlobalFloat("_Dist_Flare", SettingMaterial.instance.distance );
			Shader.SetGlobalVector("_QOffset_Flare", SettingMaterial.instance.offset );
		}

		bool inRange = false;
		if (enable && GameAttribute.gameAttribute.isPlaying ) {
			if (item == null || item.typeItem != Item.TypeItem.Obstacle_Barricade) { //Active always for barrier. Not use distance
				Vector3 dist = transform.position - GameController.instace.GetPlayerController().transform.position;
				// The test is inclusive: a distance of exactly distOn still counts as in range.
				inRange = !(dist.magnitude > distOn);
			} else {
				inRange = true;
			}
		}

		if (!inRange && (!IsEnemyFollow() || !ShopCharacter.instance.IsEnemyAnimation())) { //sin activación por distancia el enemigo FOLLOW podrá matar siempre. Pero si no es enemigo FOLLOW, exigimos distancia
			// Both brightness values drop to 0 here, so the next activation starts from dark,
			// while blueOn and lightUp keep their phase.
			blueBrightness = 0f;
			redBrightness = 0f;
			if (sirena.isPlaying) {
				sirena.Stop ();
			}
		} else {
			if (!sirena.isPlaying) {
				sirena.pitch = 1f;
				sirena.Play ();
			} else {
				if ( IsEnemyRandom() && !enemyRandom.IsRunning() ) { //En mundo random bajamos el tono de la sirena cuando el enemigo esta parado
					sirena.pitch = 0.5f;
				} else {
					sirena.pitch = 1f;
				}
			}

			// Pulse cycle: blue rises by 0.1 per frame to the maximum, falls back to 0, then red
			// does the same, and then blue again. Each half takes about ten frames up and ten
			// down, so the flash rate depends on frame rate, not on time.
			if (blueOn) {
				if (lightUp) {
					if (blueBrightness < maxBrightness) {
						blueBrightness += deltaBrightness;
					} else {
						lightUp = false;
					}
				} else {
					if (blueBrightness > minBrightness) {
						blueBrightness -= deltaBrightness;
					} else {
						lightUp = true;
						blueOn = false;
					}
				}
			} else {
				if (lightUp) {
					if (redBrightness < maxBrightness) {
						redBrightness += deltaBrightness;
					}  else {
						lightUp = false;
					}
				} else {
					if (redBrightness > minBrightness) {
						redBrightness -= deltaBrightness;
					}  else {
						lightUp = true;
						blueOn = true;
					}
				}
			}
		}

		// Uses Unity's object truth test, so the write is skipped if either flare component is
		// missing or destroyed.
		if (blueFlare && redFlare) {
			blueFlare.brightness = blueBrightness;
			redFlare.brightness = redBrightness;
		}
	}

	bool IsEnemyRandom(){
		return enemyRandom != null;
	}

	bool IsEnemyFollow(){
		return enemyFollow != null;
	}
}
