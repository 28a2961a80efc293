/*
 * Keeps the camera at a fixed offset from the player's horse, tilted rotX degrees about x, but
 * only while a controller exists, is enabled and the game is playing; otherwise the camera stays
 * put. ActiveShake adds a sine jitter of up to shakeAmount on x and y for shakeTime seconds, and
 * Reset restores the pose recorded in Awake.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public Vector3 offset = new Vector3(0, 4f, -8f);
	public float rotX = 15f;
	public float shakeTime = 0.4f;
	public float shakeAmount = 0.3f;

	public static CameraFollow instace;

	private Vector3 iniPos;
	private Quaternion iniRot;
	private float shake;

	void Awake() {
		instace = this;
		iniPos = transform.position;
		iniRot = transform.rotation;
	}

	void LateUpdate() {
		Controller player = GameController.instace.GetPlayerController();
		if (player == null || !player.enabled || !GameController.instace.IsPlaying()) {
			return;
		}
		Vector3 pos = player.transform.position + offset;
		if (shake > 0) {
			shake -= Time.deltaTime;
			pos += new Vector3(Mathf.Sin(Time.time * 60f), Mathf.Sin(Time.time * 45f), 0) * shakeAmount;
		}
		transform.position = pos;
		transform.rotation = Quaternion.Euler(rotX, 0, 0);
	}

	public void ActiveShake() {
		shake = shakeTime;
	}

	public void Reset() {
		shake = 0;
		transform.position = iniPos;
		transform.rotation = iniRot;
	}
}
