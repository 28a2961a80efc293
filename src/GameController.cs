/*
 * Runs one race from start to score screen, and other components reach it through the static
 * instace field. StartPlaying resets and enables the player and the chasing enemy, records the
 * start z used for speed growth, and starts the tutorial timer. GameOver pauses the race and opens
 * the save-me countdown: SaveMe cancels the countdown to continue the race, or the countdown
 * expires into RaceOver, which pays out, saves and shows the score. EndPlaying disables the actors
 * and returns the shop scene to its menu state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

	//RACE
	public float speedInc = 0.01f;
	public float speedMax = 15f;
	public float scoreMax = 9999999f;
	public float fullMultiplyValue = 2f;
	public int consumibleItemsMax = 10;

	//SAVE ME
	public int saveMeCost = 1;
	public float saveMeTime = 5f;

	//WORLD
	public GameObject rainParticles;
	public GameObject lightningParticles;
	public GameObject cloudParticles;

	//TUTORIAL
	public string[] tutorialSteps = {"run", "shield", "end"};
	public float tutorialStepTime = 4f;
	[HideInInspector]
	public int tutorialStep;
	[HideInInspector]
	public bool firstPlay;

	//STORE
	[HideInInspector]
	public bool noAds;
	[HideInInspector]
	public bool coinsx2;

	public static GameController instace;

	private bool doingTutorial;
	private ControllerEnemyRandom[] enemyRandoms;
	private float runStartZ;
	private bool saveMeOpen;
	private bool saveMePaused;
	private float saveMeLeft;

	void Awake() {
		instace = this;
		noAds = GameData.LoadNoAds();
		coinsx2 = GameData.LoadCoinsx2();
		firstPlay = GameData.LoadTutorial();
		TutorialInit();
	}

	void Start() {
		GetEnemyRandomController();
	}

	//PLAYERS
	public Controller GetPlayerController() {
		if (ShopCharacter.instance == null) {
			return null;
		}
		GameObject player = ShopCharacter.instance.GetPlayer();
		return player != null ? player.GetComponent<Controller>() : null;
	}

	public ControllerEnemyFollow GetEnemyFollowController() {
		if (ShopCharacter.instance == null || ShopCharacter.instance.GetEnemy() == null) {
			return null;
		}
		return ShopCharacter.instance.GetEnemy().GetComponent<ControllerEnemyFollow>();
	}

	public ControllerEnemyRandom[] GetEnemyRandomController() {
		// The list is built once from every pattern, including inactive children. Before
		// PatternSystem exists, an empty array is returned and nothing is cached, so a later call
		// tries again.
		if (enemyRandoms == null && PatternSystem.instance != null) {
			List<ControllerEnemyRandom> list = new List<ControllerEnemyRandom>();
			foreach (GameObject pattern in PatternSystem.instance.patterns) {
				list.AddRange(pattern.GetComponentsInChildren<ControllerEnemyRandom>(true));
			}
			enemyRandoms = list.ToArray();
		}
		return enemyRandoms ?? new ControllerEnemyRandom[0];
	}

	//RACE
	public bool IsPlaying() {
		return GameAttribute.gameAttribute.isPlaying;
	}

	public IEnumerator StartRecording() {
		yield return null;
	}

	public void StartPlaying() {
		int selected = ShopCharacter.instance.GetSelectedPlayer();
		Controller player = GetPlayerController();
		// There are no null checks here, so a selected player and an enemy must exist when a race
		// starts.
		player.Reset();
		player.GetComponent<BoxCollider>().enabled = true;
		player.enabled = true;
		runStartZ = player.transform.position.z;
		ShopCharacter.instance.AnimatorRace(selected, 1);
		ShopCharacter.instance.ShowBuildingsBehind();

		ControllerEnemyFollow enemy = GetEnemyFollowController();
		enemy.gameObject.SetActive(true);
		enemy.enabled = true;
		BoxCollider enemyBox = enemy.GetComponent<BoxCollider>();
		if (enemyBox != null) {
			enemyBox.enabled = true;
		}

		// Tutorial state is reset from firstPlay on every race, so the tutorial keeps running
		// until FinishTutorial clears firstPlay.
		TutorialInit();
		GameAttribute.gameAttribute.Init();
		if (IsDoingTutorial()) {
			StopCoroutine("EndTutorial");
			StartCoroutine("EndTutorial");
		}
		MusicOn();
	}

	public float GetSpeedTotalInc() {
		Controller player = GetPlayerController();
		if (player == null || !player.enabled || !IsPlaying()) {
			return 0;
		}
		// Grows with the distance run since the start: speedInc 0.01 and 500 units past runStartZ
		// give 5. It is 0 while not playing or while the player is disabled.
		return speedInc * Mathf.Max(0, player.transform.position.z - runStartZ);
	}

	public void EndPlaying() {
		StopCoroutine("SaveMeCountDown");
		saveMeOpen = false;
		GameAttribute.gameAttribute.isPlaying = false;
		GameAttribute.gameAttribute.Reset();
		GameAttribute.gameAttribute.pause = false;

		Controller player = GetPlayerController();
		if (player != null) {
			player.enabled = false;
		}
		ControllerEnemyFollow enemy = GetEnemyFollowController();
		if (enemy != null) {
			enemy.enabled = false;
			enemy.gameObject.SetActive(false);
		}
		ShopCharacter.instance.Init();
		ShopCharacter.instance.EndEnemyAnimation();
		MusicOn();
	}

	void MusicOn() {
		SoundManager sound = SoundManager.instance;
		// Starts the menu music only if neither the nitro track nor the normal track is already
		// playing, so a playing track is not restarted.
		if (!sound.musicNitro.isPlaying && !sound.musicSound.isPlaying) {
			sound.musicSound.Play();
		}
	}

	//SAVE ME
	public void GameOver() {
		GameAttribute.gameAttribute.Pause();
		GUIControllerGP.instance.SaveMeOn(GetSaveMeCost());
		saveMeOpen = true;
		saveMePaused = false;
		saveMeLeft = saveMeTime;
		StopCoroutine("SaveMeCountDown");
		StartCoroutine("SaveMeCountDown");
	}

	IEnumerator SaveMeCountDown() {
		int shown = -1;
		while (saveMeLeft > 0) {
			// The label changes only when the rounded-up seconds change; with 5 s left it shows 5
			// until the time drops to 4 or below, then shows 4.
			if (shown != Mathf.CeilToInt(saveMeLeft)) {
				shown = Mathf.CeilToInt(saveMeLeft);
				GUIControllerGP.instance.SetSaveMeCountDown(shown);
			}
			yield return null;
			// While paused, the remaining time is held, and ResetSaveMe can refill it; once it
			// reaches 0 the race ends.
			if (!saveMePaused) {
				saveMeLeft -= Time.deltaTime;
			}
		}
		RaceOver();
	}

	public int GetSaveMeCost() {
		// The cost grows with each save-me in the race: with saveMeCost 1, the first costs 1 and
		// the second costs 2.
		return saveMeCost * (GameAttribute.gameAttribute.saveMeCount + 1);
	}

	public void PauseSaveMeCountDown() {
		saveMePaused = true;
	}

	public void ResumeSaveMeCountDown() {
		saveMePaused = false;
	}

	public void ResetSaveMe() {
		if (saveMeOpen) {
			saveMeLeft = saveMeTime;
			saveMePaused = false;
		}
	}

	public void SaveMe() {
		StopCoroutine("SaveMeCountDown");
		saveMeOpen = false;
		saveMePaused = false;
		GameAttribute.gameAttribute.saveMeCount++;
		GameAttribute.gameAttribute.ResetAttributesSaveMe();
		GameAttribute.gameAttribute.Resume();
	}

	void RaceOver() {
		saveMeOpen = false;
		GameAttribute ga = GameAttribute.gameAttribute;
		GUIControllerGP.instance.SaveMeOff();
		GUIControllerGP.instance.HideGuiGP();

		int score = (int)ga.distance;
		// The coin doubler applies only to coins; bills are paid as collected.
		int coins = coinsx2 ? ga.coin * 2 : ga.coin;
		ShopCharacter.instance.AddCoins(coins);
		ShopCharacter.instance.AddBills(ga.bill);
		// The high score is saved only when beaten, but the score is reported after every race.
		if (score > GameData.LoadHighScore()) {
			GameData.SaveHighScore(score);
		}
		AlleTro.Bridge.reportScore(score, AppEventHandler.LeaderboardId);
		GUIControllerGP.instance.SetHighScore(GameData.LoadHighScore());

		// A tutorial still running at race end is finished here, which also saves the tutorial
		// flag as false.
		if (IsDoingTutorial()) {
			StopCoroutine("EndTutorial");
			FinishTutorial();
		}
		GameData.SaveMissionsAttributes();
		GameData.SaveToDisk();
		ga.isPlaying = false;
		ga.pause = false;
		GUIControllerGP.instance.ShowScore(score, coins, ga.bill);
		ShopCharacter.instance.ShowCarOnScore();
	}

	//TUTORIAL
	public void TutorialInit() {
		tutorialStep = 0;
		doingTutorial = firstPlay;
	}

	public bool IsDoingTutorial() {
		return doingTutorial;
	}

	public int GetTutorialStepInd(string name) {
		// Returns -1 for a name that is not in tutorialSteps.
		return System.Array.IndexOf(tutorialSteps, name);
	}

	IEnumerator EndTutorial() {
		float time = 0;
		// Time counts only while racing, unpaused and alive, and the step advances once per
		// tutorialStepTime of it. With three steps and 4 s each, the tutorial finishes after two
		// advances, about 8 s of play.
		while (tutorialStep < tutorialSteps.Length - 1) {
			GameAttribute ga = GameAttribute.gameAttribute;
			if (ga.isPlaying && !ga.pause && ga.life > 0) {
				time += Time.deltaTime;
			}
			if (time >= tutorialStepTime) {
				time = 0;
				tutorialStep++;
			}
			yield return null;
		}
		FinishTutorial();
	}

	void FinishTutorial() {
		doingTutorial = false;
		firstPlay = false;
		GameData.SaveTutorial(false);
		GameData.SaveToDisk();
		GUIControllerGP.instance.goAnim.SetActive(false);
	}
}
