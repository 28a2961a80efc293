/*
 * Bends the world shader and runs a day/night cycle by writing values into a set of shared
 * materials, the skybox and the render settings. Awake publishes the component as a static
 * instance, which other scripts read for the curve distance and offset. Start records the initial
 * brightness, offset, fog red value and cloud alpha. If curveShader is set, InitCurve resets the
 * night state and pushes starting values to every material, and the ChangeCurve coroutine then
 * loops about every 0.1 seconds. Each pass drifts the X offset toward a randomly chosen target
 * and, if dayNight is on, calls UpdateNight to fade brightness, fog, skybox blend and clouds and
 * to toggle rain.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]

public class SettingMaterial : MonoBehaviour {
	
	public bool curveShader = true;
	/// <summary>
	/// Percent chance (0–100) per pass of rolling a new drift direction once the offset is within 5
	/// of its target.
	/// </summary>
	public float changeOffsetXOdds = 5.0f;
	public float maxOffsetX = 100.0f;

	public bool diffuseShader;
	/// <summary>
	/// Curve offset sent to materials as _QOffset; only x changes at runtime.
	/// </summary>
	public Vector4 offset;
	
	public bool dayNight = true;
	public float brightness = 2.78f;
	public float brightnessMin = 1.5f;
	public float nightDuration = 30.0f;
	public float dayDuration = 60.0f;
	public float distance = 100.0f;
	public Material[] materials;

	public static SettingMaterial instance;

	
	private float brightnessIni;
	private Vector4 offsetIni;
	/// <summary>
	/// Drift direction of -1, 0 or 1, multiplied by maxOffsetX to give the target x; it starts at
	/// 0.
	/// </summary>
	private float dir;
	private float updateTime;
	/// <summary>
	/// nightTime and dayTime are absolute Time.time deadlines. After InitNight, the phase that is
	/// not pending holds -1, so at most one of them is positive.
	/// </summary>
	private float nightTime = 0f;
	private float dayTime = 0f;
	private float skyboxBlend = 0f;
	private float fogIniR = 0f;
	private ParticleSystem clouds;
	private float cloudsAlpha = 0f;
	private bool doingTunnel;
	private float lightningTime = 0;
	private float lastTime = 0;
	private float lastLightningTime = 0;

	/// <summary>
	/// Steps per pass: offset x moves 0.5, brightness 0.01, skybox blend and fog 0.004, clouds
	/// 0.007. With the defaults, brightness falls from 2.78 to 1.5 in about 128 passes, roughly
	/// 12.8 seconds.
	/// </summary>
	private float inc = 0.5f;
	private float skyboxBlendInc = 0.004f;
	private float brightnessInc = 0.01f;
	private float fogInc = 0.004f;
	private float partFactor = 0.5f;
	private float cloudInc = 0.007f;


	/// <summary>
	/// Set in Awake so that other scripts can read it from their Start and Update.
	/// </summary>
	void Awake(){
		instance = this;
	}

	void Start(){
		
		offsetIni = offset;
		brightnessIni = brightness;
		fogIniR = RenderSettings.fogColor.r;
		// GameController.instace must already exist here, since the clouds come from its cloud
		// particle object.
		clouds = GameController.instace.cloudParticles.particleSystem;
		cloudsAlpha = clouds.startColor.a;

		if (curveShader) {
			InitCurve ();
			StartCoroutine (ChangeCurve ());
		}
	}

	void InitCurve(){
		
		InitNight ();
		
		// Reseeds Unity's random generator from the clock, truncating the ticks to int, so drift
		// directions differ between runs.
		Random.seed = (int)System.DateTime.Now.Ticks;
		
		for (int i=0; i<materials.Length; i++) {
			materials [i].SetVector ("_QOffset", offset);
			materials [i].SetFloat ("_Brightness", brightness);
			materials [i].SetFloat ("_Dist", distance);
			// Copies the main texture's current tiling and offset into separate vector properties,
			// read once here at init.
			materials [i].SetVector ("_TexTiling", materials [i].GetTextureScale ("_MainTex"));
			materials [i].SetVector ("_TexOffset", materials [i].GetTextureOffset ("_MainTex"));
		}
		
		RenderSettings.skybox.SetFloat("_Blend", skyboxBlend);
	
	}

	/// <summary>
	/// Restores the starting offset and reapplies the current brightness and skybox blend;
	/// brightness and the night timers are not reset.
	/// </summary>
	public void ResetCurve(){
		
		offset = offsetIni;
		for (int i=0; i<materials.Length; i++) {
			materials [i].SetVector ("_QOffset", offset);
			materials [i].SetFloat ("_Brightness", brightness);
		}
		
		RenderSettings.skybox.SetFloat("_Blend", skyboxBlend);
		
	}
	
	IEnumerator ChangeCurve(){
		
		while (true) {
            if (GameAttribute.gameAttribute != null && !GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying && GameAttribute.gameAttribute.life > 0)
            {
				// A new direction can only be rolled when x is within 5 of the current target.
				// Random.Range(-1, 2) on ints yields -1, 0 or 1. For example, with maxOffsetX 100,
				// dir 1 and x 97, a roll under 5 picks a new direction.
				if (Mathf.Abs(offset.x - maxOffsetX * dir) < 5 && Random.Range(0f, 100f) < changeOffsetXOdds) {
					dir = Random.Range(-1, 2);
				}
				float newDir = maxOffsetX * dir;
				// Steps 0.5 toward the target and stops once within 0.5 of it, so x never
				// overshoots.
				if (offset.x + inc < newDir) {
					offset.x += inc;
				} else if (offset.x - inc > newDir) {
					offset.x -= inc;
				}
            
				// Materials are written at most once per 0.1 seconds of game time.
				if (Time.time - updateTime > 0.1f){
					updateTime = Time.time;
					for (int i=0; i < materials.Length; i ++){
						materials[i].SetVector("_QOffset", offset);
					}
				}
			}
			if (dayNight) {
				UpdateNight();
			}
			if (Time.timeScale == 0)
			{ 
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(0.1f);
			if (Time.timeScale == 0)
			{ 
				yield return new WaitForFixedUpdate();
			}
		}
	}

	/// <summary>
	/// Resets to full day: blend 0, starting brightness, fog and clouds restored, next night due
	/// dayDuration seconds from now, rain and lightning off.
	/// </summary>
	void InitNight(){
		skyboxBlend = 0f;
		brightness = brightnessIni;
		float fogDif = fogIniR - RenderSettings.fogColor.r;
		// The same difference is added to all three fog channels, so only red is certain to return
		// exactly to its recorded start.
		RenderSettings.fogColor = new Color(RenderSettings.fogColor.r + fogDif, RenderSettings.fogColor.g + fogDif, RenderSettings.fogColor.b + fogDif);
		clouds.startColor = new Color(1, 1, 1, cloudsAlpha);
		nightTime = Time.time + dayDuration;
		dayTime = -1f;
		GameController.instace.rainParticles.SetActive(false);
		GameController.instace.lightningParticles.SetActive(false);
	}

	void UpdateNight(){
		// Runs before the pause check, so the thunder timer keeps updating while paused.
		ThunderSound();
		if (GameAttribute.gameAttribute != null && GameAttribute.gameAttribute.pause) {
			return;
		}
		// Dusk: each pass darkens until brightness reaches brightnessMin. It then schedules day
		// nightDuration seconds later and starts the rain unless the player is in a tunnel.
		if (nightTime > 0 && Time.time > nightTime) {
			if (brightness > brightnessMin) {
				brightness -= brightnessInc;
				// While the box screen is open, materials show full day brightness even as the
				// internal value keeps dropping.
				if (GUIControllerGP.instance.IsBoxScreenOpen ()) {
					for (int i = 0; i < materials.Length; i++) {
						materials [i].SetFloat ("_Brightness", brightnessIni);
					}
				} else {
					for (int i = 0; i < materials.Length; i++) {
						materials [i].SetFloat ("_Brightness", brightness);
					}
				}
				skyboxBlend += skyboxBlendInc;
				RenderSettings.skybox.SetFloat ("_Blend", skyboxBlend);
				RenderSettings.fogColor = new Color (RenderSettings.fogColor.r - fogInc, RenderSettings.fogColor.g - fogInc, RenderSettings.fogColor.b - fogInc);
				clouds.startColor = new Color (clouds.startColor.r - cloudInc, clouds.startColor.g - cloudInc, clouds.startColor.b - cloudInc, cloudsAlpha);
			} else {
				dayTime = Time.time + nightDuration;
				nightTime = -1f;
				// Reaching night inside a tunnel holds the rain back; the tunnel block below
				// starts it when the player leaves.
				if (GameController.instace.GetPlayerController () != null && GameController.instace.GetPlayerController ().IsTunnel ()) {
					doingTunnel = true;
				} else if (!doingTunnel) {
					GameController.instace.rainParticles.SetActive (true);
					GameController.instace.lightningParticles.SetActive (true);
					SoundManager.instance.PlayRain ();
				}
			}
		} else if (dayTime > 0 && Time.time > dayTime) {
			// Dawn mirrors dusk, raising brightness back to brightnessIni, then schedules the next
			// night dayDuration seconds out.
			if (brightness < brightnessIni) {
				brightness += brightnessInc;
				if (GUIControllerGP.instance.IsBoxScreenOpen ()) {
					for (int i = 0; i < materials.Length; i++) {
						materials [i].SetFloat ("_Brightness", brightnessIni);
					}
				} else {
					for (int i = 0; i < materials.Length; i++) {
						materials [i].SetFloat ("_Brightness", brightness);
					}
				}
				skyboxBlend -= skyboxBlendInc;
				RenderSettings.skybox.SetFloat ("_Blend", skyboxBlend);
				// Rain stops once brightness is within partFactor of full, e.g. above 2.28 with
				// the defaults.
				if (brightness > brightnessIni - partFactor) {
					GameController.instace.rainParticles.SetActive (false);
					GameController.instace.lightningParticles.SetActive (false);
					SoundManager.instance.StopRain ();
				}
				RenderSettings.fogColor = new Color (RenderSettings.fogColor.r + fogInc, RenderSettings.fogColor.g + fogInc, RenderSettings.fogColor.b + fogInc);
				clouds.startColor = new Color (clouds.startColor.r + cloudInc, clouds.startColor.g + cloudInc, clouds.startColor.b + cloudInc, cloudsAlpha);
			} else {
				dayTime = -1f;
				nightTime = Time.time + dayDuration;
			}
		}
		if (GameController.instace != null && GameController.instace.GetPlayerController () != null) {
			// At night, entering a tunnel stops the rain once, and leaving it while still night
			// restarts it. When day returns, the flag just clears.
			if (IsNight() && GameController.instace.GetPlayerController ().IsTunnel () && !doingTunnel) {
				GameController.instace.rainParticles.SetActive(false);
				GameController.instace.lightningParticles.SetActive(false);
				SoundManager.instance.StopRain ();
				doingTunnel = true;
			} else if (doingTunnel) {
				if (!IsNight()) {
					doingTunnel = false;
				} else if (!GameController.instace.GetPlayerController ().IsTunnel ()) {
					GameController.instace.rainParticles.SetActive (true);
					GameController.instace.lightningParticles.SetActive (true);
					SoundManager.instance.PlayRain ();
					doingTunnel = false;
				}
			}
		}

		// Outside the play panel at night, the rain sound follows whether any menu overlay is
		// open.
		if (IsNight () && !GUIControllerGP.instance.IsPanelPlayActive ()) {
			if (GUIControllerGP.instance.IsOptionsActive () || GUIControllerGP.instance.IsCoinsAndBillsActive () || GUIControllerGP.instance.IsScoreActive () || GUIControllerGP.instance.IsBoxScreenOpen () || GUIControllerGP.instance.IsSaveMeScreen ()) {
				SoundManager.instance.StopRain ();
			} else {
				SoundManager.instance.PlayRain ();
			}
		}
		

		if (GUIControllerGP.instance != null && !GUIControllerGP.instance.IsPanelPlayActive ()) {  //Cuando navegamos por el menu de la tienda ponemos la luz diurna pues como esta con color skyBox el barco, el humo, etc... es muy cutre y se nota más transparente
			if (GUIControllerGP.instance.IsBoxScreenOpen () || GUIControllerGP.instance.IsScoreActive ()) {
				for (int i = 0; i < materials.Length; i++) {
					materials [i].SetFloat ("_Brightness", brightnessIni);
				}
			} else {
				for (int i = 0; i < materials.Length; i++) {
					materials [i].SetFloat ("_Brightness", brightness);
				}
			}
		}
	}

	public bool IsNight(){
		// True from the moment brightness reaches brightnessMin until dawn raises it back above
		// that value.
		return brightness <= brightnessMin;
	}

	public void ThunderSound(){
		if (PatternSystem.instance != null && PatternSystem.instance.GetLoadingComplete()) {
			// lightningTime adds elapsed time while lightning is active and resets to 0 once it
			// reaches 30. Thunder therefore sounds at whole seconds 1, 11, 20 and 22 of each
			// cycle.
			if (GameController.instace.lightningParticles.activeSelf && lightningTime < 30) {
				lightningTime += (Time.time - lastTime);
			} else {
				lightningTime = 0;
			}
			if ((int)lightningTime == 1 ||  (int)lightningTime == 11 ||  (int)lightningTime == 20 ||  (int)lightningTime == 22 ){
				// The integer check stays true for about a second, so this one-second gap stops
				// repeat plays within it.
				if (Time.time - lastLightningTime > 1) {
					lastLightningTime = Time.time;
					if (!GUIControllerGP.instance.IsOptionsActive () && !GUIControllerGP.instance.IsCoinsAndBillsActive () && !GUIControllerGP.instance.IsScoreActive () && !GUIControllerGP.instance.IsBoxScreenOpen () && !GUIControllerGP.instance.IsSaveMeScreen ()) { 
						SoundManager.instance.PlayingSound ("Thunder", false, new Vector3 ());
					}
				}
			}
			lastTime = Time.time;
		}
	}
}
