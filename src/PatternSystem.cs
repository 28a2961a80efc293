/*
 * Builds an endless road from a fixed set of pattern objects laid end to end. Until loading
 * completes, Update prepares one pattern per frame, caching its Item and ControllerEnemyRandom
 * children and laying it in the row. Afterwards, while the game plays, each pattern the player has
 * passed is re-laid at nextZ, the far end of the row, which then moves on by patternLength.
 * Reseted loads whatever is left at once and rebuilds the row from this object's z;
 * ResetCountersSaveMe hides obstacles from just behind to just ahead of the player.
 */
using UnityEngine;

public class PatternSystem : MonoBehaviour {

	public GameObject[] patterns;
	public float patternLength = 50f;
	public float passedMargin = 10f;
	public float saveMeClearDistance = 30f;

	public static PatternSystem instance;

	private Item[][] items;
	private ControllerEnemyRandom[][] enemies;
	private int loaded;
	private float loadingPercent;
	private float nextZ;

	void Awake() {
		instance = this;
		items = new Item[patterns.Length][];
		enemies = new ControllerEnemyRandom[patterns.Length][];
	}

	void Update() {
		if (!GetLoadingComplete()) {
			if (loaded < patterns.Length) {
				Load(loaded);
			}
			// loaded counts prepared patterns, so 4 patterns give 25, 50, 75 and 100 over four
			// frames, and no patterns give 100 at once.
			loadingPercent = patterns.Length == 0 ? 100f : 100f * loaded / patterns.Length;
			return;
		}

		Controller player = GameController.instace.GetPlayerController();
		if (player == null || !GameAttribute.gameAttribute.isPlaying) {
			return;
		}
		float z = player.transform.position.z;
		for (int i = 0; i < patterns.Length; i++) {
			// With patternLength 50 and passedMargin 10, a pattern at z 100 moves once the player
			// passes z 160.
			if (z > patterns[i].transform.position.z + patternLength + passedMargin) {
				Lay(i, nextZ);
			}
		}
	}

	void Load(int i) {
		items[i] = patterns[i].GetComponentsInChildren<Item>(true);
		enemies[i] = patterns[i].GetComponentsInChildren<ControllerEnemyRandom>(true);
		Lay(i, transform.position.z + i * patternLength);
		loaded = i + 1;
	}

	// the pattern placed at z, its items shown and its police cars back home
	void Lay(int i, float z) {
		Vector3 pos = patterns[i].transform.position;
		patterns[i].transform.position = new Vector3(pos.x, pos.y, z);
		nextZ = Mathf.Max(nextZ, z + patternLength);
		foreach (Item item in items[i]) {
			item.gameObject.SetActive(true);
		}
		foreach (ControllerEnemyRandom enemy in enemies[i]) {
			enemy.Reset();
		}
	}

	public float GetLoadingPercent() {
		return loadingPercent;
	}

	// the items of every pattern, collected once as each pattern loads
	public Item[][] GetItems() {
		return items;
	}

	public bool GetLoadingComplete() {
		return loadingPercent >= 100f;
	}

	public void ResetCounters() {
		Reseted();
	}

	public void Reseted() {
		while (loaded < patterns.Length) {
			Load(loaded);
		}
		loadingPercent = 100f;
		nextZ = transform.position.z;
		for (int i = 0; i < patterns.Length; i++) {
			Lay(i, transform.position.z + i * patternLength);
		}
	}

	public void ResetCountersSaveMe() {
		float z = GameController.instace.GetPlayerController().transform.position.z;
		foreach (Item[] patternItems in items) {
			if (patternItems == null) {
				continue;
			}
			foreach (Item item in patternItems) {
				float itemZ = item.transform.position.z;
				if (item.IsObstacle() && itemZ > z - passedMargin && itemZ < z + saveMeClearDistance) {
					item.gameObject.SetActive(false);
				}
			}
		}
	}
}
