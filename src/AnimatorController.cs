/*
 * Drives every Animator on this object and its children together. Pause keeps the last positive
 * speed it meets and zeroes all of them, Resume restores that speed (1 before any Pause), and
 * PlayerIdle and CharacterRun play the Idle or Run state.
 */
using UnityEngine;

public class AnimatorController : MonoBehaviour {

	private int playerId;
	private float speed = 1f;

	public void SetPlayerId(int id) {
		playerId = id;
	}

	public void Pause() {
		foreach (Animator an in GetComponentsInChildren<Animator>()) {
			if (an.speed > 0) {
				speed = an.speed;
			}
			an.speed = 0;
		}
	}

	public void Resume() {
		foreach (Animator an in GetComponentsInChildren<Animator>()) {
			an.speed = speed;
		}
	}

	public void PlayerIdle() {
		Play("Idle");
	}

	public void CharacterRun() {
		Play("Run");
	}

	void Play(string state) {
		foreach (Animator an in GetComponentsInChildren<Animator>()) {
			an.Play(state);
		}
	}
}
