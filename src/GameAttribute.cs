/*
 * Holds the run's starting settings and live state as a static instance that other scripts read
 * and write. Init resets the values and starts the side-hit recovery countdown. That countdown
 * coroutine counts down only while playing, adds speed back, and stops the following enemy when it
 * ends. Pause and Resume freeze and restore animations and nitro. Reset clears the scene and
 * controllers and stops this component's coroutines. ScoreAdd applies multipliers before adding
 * score.
 */
using UnityEngine;
using System.Collections;

public class GameAttribute : MonoBehaviour {

	// Scene initial values
	public float starterSpeed = 5f;
	public float starterLife = 1f;
	public float starterSideHit = 1f;
	public float sideHitMax = 2f;
	public float starterSideHitCounterReset = 20f;
	public float starterSideHitCounterSlow = 5f;
	[HideInInspector]
	public float starterFirstSideHitCounterReset;
	
	//Values dynamic from current scene
	[HideInInspector]
	public float distance;
	[HideInInspector]
	public int coin;
	[HideInInspector]
	public int bill;
	public float speed = 5f;
	[HideInInspector]
	public float life = 3f;
	[HideInInspector]
	public float sideHit = 2f;
	[HideInInspector]
	public float sideHitCounterReset = 20f;
	[HideInInspector]
	public float sideHitCounterSlow = 5f;
	[HideInInspector]
	public bool isPlaying;
	[HideInInspector]
	public bool pause;
	[HideInInspector]
	public bool suspended;
	[HideInInspector]
	public bool ageless;
    [HideInInspector]
    public bool deleyDetect;
	[HideInInspector]
	public float multiplyValue;
	[HideInInspector]
	public int saveMeCount;
	[HideInInspector]
	public bool firstTimeHitCounter = false;

	//Reference for GameController
    public static GameAttribute gameAttribute;
	
	void Awake() {
		gameAttribute = this;
	}

	// Use this for initialization
	void Start () {
		starterFirstSideHitCounterReset = starterSideHitCounterReset / 2;
	}

	public void Init(){
		PatternSystem.instance.ResetCounters();
		ResetAttributes();
		StartSideHitCounter(0, true);
	}

	public void ActiveShakeCamera() {
		CameraFollow.instace.ActiveShake();
	}

	/// <summary>
	/// Starts the following enemy's Run coroutine and a fresh countdown, both on this component, so
	/// Reset's StopAllCoroutines ends them.
	/// </summary>
	public void StartSideHitCounter(float restoreSpeed, bool firstTime) {
		firstTimeHitCounter = firstTime;

		StartCoroutine(GameController.instace.GetEnemyFollowController().Run());
		if (firstTime) {
			sideHitCounterReset = starterFirstSideHitCounterReset;
		} else {
			sideHitCounterReset = starterSideHitCounterReset;
		}
		sideHitCounterSlow = starterSideHitCounterSlow;
		StartCoroutine(UpdateSideHitCounter(restoreSpeed));
	}
	
	//Controla o tempo para voltar a atacar com os itens, teste e outro caso, pega o tempo pre setado e vai diminuindo.
	IEnumerator UpdateSideHitCounter(float restoreSpeed) {
		bool speedRestored = false;
		while ((sideHitCounterReset > 0 || sideHitCounterSlow > 0) && life > 0 && SideHitRestored() == false) {
			if (!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying) {
				sideHitCounterReset -= Time.deltaTime;
				sideHitCounterSlow -= Time.deltaTime;
			}
			if (speedRestored == false && sideHitCounterSlow <= 0) {
				speed += restoreSpeed;
				speedRestored = true;
			}
			// At timeScale 0 it waits for a fixed update instead of the next frame.
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate();
			} else {
				yield return null;
			}
		}
		GameController.instace.GetEnemyFollowController().Stop();

		if (SideHitRestored() == true && speedRestored == false) {
			speed += restoreSpeed;
			speedRestored = true;
		}
	}

	/// <summary>
	/// Sets sideHit exactly to sideHitMax, which the float equality in SideHitRestored depends on.
	/// </summary>
	public void RestoreSideHit() {
		sideHit = sideHitMax;
	}

	public bool SideHitRestored() {
		return sideHit == sideHitMax;
	}

	/// <summary>
	/// Boned characters pause through their animator controller; others get animator speed 0.
	/// Resume restores their stored speed the same way.
	/// </summary>
	public void Pause() {

		if (ShopCharacter.instance.charactersWithBones) {
			GameController.instace.GetPlayerController().GetAnimatorController().Pause();	
		} else {
			GameController.instace.GetPlayerController().Animator(0);
		}
		
		if (ShopCharacter.instance.enemyWithBones) {
			GameController.instace.GetEnemyFollowController().GetAnimatorController().Pause();
		} else {
			GameController.instace.GetEnemyFollowController().Animator(0);
		}		
		GameController.instace.GetPlayerController().particles.PauseNitro();
		foreach (ControllerEnemyRandom enemyRandom in GameController.instace.GetEnemyRandomController()) {
			enemyRandom.Animator(0);
		}
		pause = true;
	}
	
	public void Resume() {
		
		if (ShopCharacter.instance.charactersWithBones) {
			GameController.instace.GetPlayerController().GetAnimatorController().Resume();
		} else {
			GameController.instace.GetPlayerController().Animator(GameController.instace.GetPlayerController().GetAnimatorSpeed());
		}

		if (ShopCharacter.instance.enemyWithBones) {
			GameController.instace.GetEnemyFollowController().GetAnimatorController().Resume();
		} else {
			GameController.instace.GetEnemyFollowController().Animator(GameController.instace.GetEnemyFollowController().GetAnimatorSpeed());
		}		
		GameController.instace.GetPlayerController().particles.ResumeNitro();
		foreach (ControllerEnemyRandom enemyRandom in GameController.instace.GetEnemyRandomController()) {
			enemyRandom.Animator(enemyRandom.GetAnimatorSpeed());
		}
		pause = false;
	}

	/// <summary>
	/// StopAllCoroutines ends the countdown and enemy coroutines started here. The nitro sound stop
	/// in ResetController runs on SoundManager and is not affected.
	/// </summary>
	public void Reset() {
		PatternSystem.instance.ResetCounters();
		ResetSceneElements();
		if (CameraFollow.instace != null) {
			CameraFollow.instace.Reset();
		}
		ResetController();
		if (GameController.instace.GetPlayerController() != null) {
			GameController.instace.GetPlayerController().EndFullMultiply();
		}
		this.StopAllCoroutines();
	}

	/// <summary>
	/// Does not start the side-hit countdown; Init does that right after.
	/// </summary>
	public void ResetAttributes() {
		speed = starterSpeed;
		distance = 0f;
		coin = 0;
		bill = 0;
		life = starterLife;
		saveMeCount = 0;
		sideHit = starterSideHit;
		sideHitCounterReset = starterSideHitCounterReset;
		sideHitCounterSlow = starterSideHitCounterSlow;
		pause = false;
		suspended = false;
		deleyDetect = false;
		ageless = false;
		isPlaying = true;
		Missions.instance.ResetMissionAttributes();
	}

	/// <summary>
	/// Unlike ResetAttributes, keeps distance, coins, bills, speed and saveMeCount, and restarts
	/// the countdown as a first-time one.
	/// </summary>
	public void ResetAttributesSaveMe() {
		life = starterLife;
		sideHit = starterSideHit;
		StartSideHitCounter(0, true);
		pause = false;
		suspended = false;
		deleyDetect = false;
		ageless = false;
		isPlaying = true;
		PatternSystem.instance.ResetCountersSaveMe();
	}

	public void ResetSceneElements() {
		PatternSystem.instance.Reseted();
	}

	public void ResetController() {
		
		if (GameController.instace.GetPlayerController() != null) {
	        GameController.instace.GetPlayerController().Reset();
			GameController.instace.GetPlayerController().timeJump = 0;
			GameController.instace.GetPlayerController().timeMagnet = 0;
			GameController.instace.GetPlayerController().timeMultiply = 0;
			GameController.instace.GetPlayerController().timeSprint = 0;
			GameController.instace.GetPlayerController().timeImpulse = 0;
			GameController.instace.GetPlayerController().DisablePhysics();
			GameController.instace.GetPlayerController().particles.DisableAll();

			if (!ShopCharacter.instance.playIdleSoundInStarterPlatform) {
				GameController.instace.GetPlayerController().DisableAudioSourceComponent();
			}

			if (ShopCharacter.instance.charactersWithBones) {
				GameController.instace.GetPlayerController().GetAnimatorController().PlayerIdle();
			}
		}

		if (GameController.instace.GetEnemyFollowController() != null) {
			GameController.instace.GetEnemyFollowController().Reset();
			GameController.instace.GetEnemyFollowController().DisablePhysics();
		}

		SoundManager.instance.StartCoroutine(SoundManager.instance.StopNitro());
	}

	/// <summary>
	/// Example: starterSpeed 5 plus a total increase of 12 gives 17, which is cut to 15 if speedMax
	/// is 15.
	/// </summary>
	public float GetSpeedWithoutEffects() {
		float speedWithoutEffects = starterSpeed + GameController.instace.GetSpeedTotalInc();
		
		if (speedWithoutEffects > GameController.instace.speedMax) {
			speedWithoutEffects = GameController.instace.speedMax;
		}

		return speedWithoutEffects;
	}

	/// <summary>
	/// Skipped during the tutorial. The mission reward multiplier is scaled by multiplyValue and by
	/// fullMultiplyValue when those effects are active, so 10 points with reward 2 and
	/// multiplyValue 2 add 40. If the total would reach scoreMax, the whole addition is dropped
	/// rather than clamped.
	/// </summary>
	public void ScoreAdd(float addScore, string text) {
		if (GameController.instace.IsDoingTutorial() == false) {
			float defaultMultiplyValue = Missions.instance.GetScoreMultiplyReward();
			if (GameController.instace.GetPlayerController().IsMultiplyActive()) {
				defaultMultiplyValue = defaultMultiplyValue * multiplyValue;
			}
			if (GameController.instace.GetPlayerController().IsFullMultiplyActive()) {
				defaultMultiplyValue = defaultMultiplyValue * GameController.instace.fullMultiplyValue;
			}
			text = text + "" + (addScore * defaultMultiplyValue);
			
			float addedScore = (addScore * defaultMultiplyValue);
			if (distance + addedScore < GameController.instace.scoreMax) {
				distance += addedScore;
				Missions.instance.distance += addedScore;
				Missions.instance.totalDistance += addedScore;
				GUIControllerGP.instance.ScoreAdd(text, false);
			}
		}
	}
}
