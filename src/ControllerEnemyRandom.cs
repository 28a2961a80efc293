/*
 * Drives an obstacle that stays still until the player comes within range ahead of it. It then
 * moves toward negative z at runSpeed with its child animators playing, and freezes again once it
 * is more than range behind the player. The passed flag limits it to one run until Reset restores
 * the start position.
 */
using UnityEngine;

public class ControllerEnemyRandom : MonoBehaviour {

	public float range = 30f;
	public float runSpeed = 6f;
	public float animatorSpeed = 1f;

	private Vector3 iniPos;
	private bool running;
	private bool passed;

	void Awake() {
		iniPos = transform.localPosition;
	}

	// the police car runs toward the horse once it comes within range
	void Update() {
		GameAttribute ga = GameAttribute.gameAttribute;
		Controller player = GameController.instace.GetPlayerController();
		if (player == null || !ga.isPlaying || ga.pause || ga.life <= 0) {
			return;
		}
		float dist = transform.position.z - player.transform.position.z;
		// With range 30, the obstacle at z 100 and the player at z 75, dist is 25 and the run
		// starts.
		if (!running && !passed && dist > 0 && dist < range) {
			running = true;
			Animator(animatorSpeed);
		}
		if (running) {
			transform.position -= Vector3.forward * runSpeed * Time.deltaTime;
			if (dist < -range) {
				running = false;
				passed = true;
				Animator(0);
			}
		}
	}

	public void Reset() {
		running = false;
		passed = false;
		transform.localPosition = iniPos;
		Animator(0);
	}

	public bool IsRunning() {
		return running;
	}

	public void Animator(float speed) {
		foreach (Animator an in GetComponentsInChildren<Animator>()) {
			an.speed = speed;
		}
	}

	public float GetAnimatorSpeed() {
		return running ? animatorSpeed : 0;
	}
}
