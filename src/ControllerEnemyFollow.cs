/*
 * Moves the police car behind the player's horse. Run is a coroutine that follows at
 * followDistance until Stop, then lets the car slow to a halt; Reset puts the car back at its
 * Awake position. Each Run or Reset raises a counter, so an older Run loop exits without touching
 * newer state. Movement pauses whenever the game is paused, over or without a player controller.
 */
using UnityEngine;
using System.Collections;

public class ControllerEnemyFollow : MonoBehaviour {

	public float followDistance = 4f;
	public float catchUpSpeed = 5f;
	public float dropBackTime = 1.5f;
	public float animatorSpeed = 1f;

	private Vector3 iniPos;
	private Quaternion iniRot;
	private bool running;
	private bool following;
	private int run;

	void Awake() {
		iniPos = transform.localPosition;
		iniRot = transform.localRotation;
	}

	// the police car follows the horse until Stop, then drops back and stops
	public IEnumerator Run() {
		// The id ties this loop to the latest Run. A later Run or Reset makes it leave at its next
		// check and skip the final SetRunning.
		int id = ++run;
		following = true;
		SetRunning(true);
		while (following && id == run) {
			if (Moving()) {
				Transform player = GameController.instace.GetPlayerController().transform;
				Vector3 pos = transform.position;
				float targetZ = player.position.z - followDistance;
				// z gains the game speed plus catchUpSpeed per second but never gets closer than
				// followDistance behind the horse, and x copies the horse's x.
				pos.z = Mathf.Min(pos.z + (GameAttribute.gameAttribute.speed + catchUpSpeed) * Time.deltaTime, targetZ);
				pos.x = player.position.x;
				transform.position = pos;
			}
			yield return null;
		}
		float speed = GameAttribute.gameAttribute.speed;
		while (speed > 0 && id == run) {
			if (Moving()) {
				// Speed falls by the game speed divided by dropBackTime each second, so at a
				// steady 8 with 1.5 s the car comes to rest in about 1.5 s.
				speed -= GameAttribute.gameAttribute.speed * Time.deltaTime / dropBackTime;
				transform.position += Vector3.forward * Mathf.Max(speed, 0) * Time.deltaTime;
			}
			yield return null;
		}
		if (id == run) {
			SetRunning(false);
		}
	}

	bool Moving() {
		GameAttribute ga = GameAttribute.gameAttribute;
		return ga.isPlaying && !ga.pause && ga.life > 0 && GameController.instace.GetPlayerController() != null;
	}

	public void Stop() {
		following = false;
	}

	void SetRunning(bool on) {
		running = on;
		if (ShopCharacter.instance.enemyWithBones) {
			if (on) {
				GetAnimatorController().Resume();
				GetAnimatorController().CharacterRun();
			} else {
				GetAnimatorController().PlayerIdle();
			}
		} else {
			// Without bones, the animators run at animatorSpeed while the car is running and at 0
			// otherwise.
			Animator(GetAnimatorSpeed());
		}
	}

	public void Reset() {
		run++;
		following = false;
		SetRunning(false);
		transform.localPosition = iniPos;
		transform.localRotation = iniRot;
	}

	public void DisablePhysics() {
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null) {
			box.enabled = false;
		}
	}

	public void Animator(float speed) {
		foreach (Animator an in GetComponentsInChildren<Animator>()) {
			an.speed = speed;
		}
	}

	public float GetAnimatorSpeed() {
		return running ? animatorSpeed : 0;
	}

	public AnimatorController GetAnimatorController() {
		return GetComponent<AnimatorController>();
	}
}
