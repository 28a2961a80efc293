using UnityEngine;

public class Controller : MonoBehaviour {

	public NitroParticles particles;
	public float impulseTime = 3f;
	public float impulseTimePerLevel = 1f;
	public float impulseSpeed = 5f;
	public float shieldTime = 10f;
	public float animatorSpeed = 1f;

	[HideInInspector]
	public float timeJump, timeMagnet, timeMultiply, timeSprint, timeImpulse;

	private float timeShield;
	private bool shield;
	private bool fullMultiply;
	private Collider tunnel;

	void Update() {
		GameAttribute ga = GameAttribute.gameAttribute;
		if (!ga.isPlaying || ga.pause || ga.life <= 0) {
			return;
		}
		float dt = Time.deltaTime;
		timeJump = Mathf.Max(0, timeJump - dt);
		timeMagnet = Mathf.Max(0, timeMagnet - dt);
		timeMultiply = Mathf.Max(0, timeMultiply - dt);
		timeSprint = Mathf.Max(0, timeSprint - dt);
		if (timeImpulse > 0) {
			timeImpulse -= dt;
			if (timeImpulse <= 0) {
				EndImpulse();
			}
		}
		if (shield) {
			timeShield -= dt;
			shield = timeShield > 0;
		}

		ga.speed = ga.GetSpeedWithoutEffects() + (IsImpulseActive() ? impulseSpeed : 0);
		float metres = ga.speed * dt;
		transform.position += Vector3.forward * metres;
		ga.ScoreAdd(metres, "");
	}

	void OnTriggerEnter(Collider other) {
		GameAttribute ga = GameAttribute.gameAttribute;
		Item item = other.GetComponentInParent<Item>();
		if (!enabled || item == null || !ga.isPlaying || ga.life <= 0) {
			return;
		}
		switch (item.typeItem) {
		case Item.TypeItem.Coin:
			ga.coin++;
			item.gameObject.SetActive(false);
			SoundManager.instance.PlayingSound("Coin", false, transform.position);
			break;
		case Item.TypeItem.Bill:
			ga.bill++;
			item.gameObject.SetActive(false);
			SoundManager.instance.PlayingSound("Bill", false, transform.position);
			break;
		case Item.TypeItem.Tunnel:
			tunnel = other;
			break;
		default:
			Hit();
			break;
		}
	}

	void Hit() {
		GameAttribute ga = GameAttribute.gameAttribute;
		if (ga.ageless) {
			return;
		}
		if (shield) {
			shield = false;
			timeShield = 0;
			return;
		}
		ga.life -= 1;
		ga.ActiveShakeCamera();
		SoundManager.instance.PlayingSound("Crash", false, transform.position);
		if (ga.life <= 0) {
			GameController.instace.GameOver();
		}
	}

	//ITEMS
	public void Impulse() {
		timeImpulse = impulseTime + impulseTimePerLevel * GameData.LoadNitroLevel(ShopCharacter.instance.GetSelectedPlayer());
		GameAttribute.gameAttribute.ageless = true;
		particles.PlayNitro();
		SoundManager.instance.PlayNitro();
	}

	void EndImpulse() {
		timeImpulse = 0;
		GameAttribute.gameAttribute.ageless = false;
		particles.DisableAll();
		SoundManager.instance.StartCoroutine(SoundManager.instance.StopNitro());
	}

	public bool IsImpulseActive() {
		return timeImpulse > 0;
	}

	public void Shield() {
		shield = true;
		timeShield = shieldTime;
	}

	public bool IsShieldActive() {
		return shield;
	}

	public void FullMultiply() {
		fullMultiply = true;
	}

	public void EndFullMultiply() {
		fullMultiply = false;
	}

	public bool IsFullMultiplyActive() {
		return fullMultiply;
	}

	public bool IsMultiplyActive() {
		return timeMultiply > 0;
	}

	//STATE
	public void Reset() {
		for (int i = 0; i < ShopCharacter.instance.players.Length; i++) {
			if (ShopCharacter.instance.players[i].player == gameObject) {
				transform.localPosition = ShopCharacter.instance.GetIniPlayerPos(i);
				transform.localRotation = ShopCharacter.instance.GetIniPlayerRot();
			}
		}
		shield = false;
		timeShield = 0;
		timeImpulse = 0;
		tunnel = null;
		GameAttribute.gameAttribute.ageless = false;
	}

	public void DisablePhysics() {
		GetComponent<BoxCollider>().enabled = false;
	}

	public void DisableAudioSourceComponent() {
		AudioSource audio = GetComponent<AudioSource>();
		if (audio != null) {
			audio.enabled = false;
		}
	}

	public bool IsTunnel() {
		if (tunnel == null || !tunnel.gameObject.activeInHierarchy || !GameAttribute.gameAttribute.isPlaying) {
			return false;
		}
		Bounds box = tunnel.bounds;
		float z = transform.position.z;
		return z >= box.min.z && z <= box.max.z;
	}

	//ANIMATION
	public void Animator(float speed) {
		foreach (Animator an in GetComponentsInChildren<Animator>()) {
			an.speed = speed;
		}
	}

	public float GetAnimatorSpeed() {
		return animatorSpeed;
	}

	public AnimatorController GetAnimatorController() {
		return GetComponent<AnimatorController>();
	}

	//BOX
	public Vector3 GetBoxCenter() {
		BoxCollider box = GetComponent<BoxCollider>();
		return new Vector3(box.center.x * transform.localScale.x, box.center.y * transform.localScale.y, box.center.z * transform.localScale.z);
	}

	public Vector3 GetBoxSize() {
		BoxCollider box = GetComponent<BoxCollider>();
		return new Vector3(box.size.x * transform.localScale.x, box.size.y * transform.localScale.y, box.size.z * transform.localScale.z);
	}
}
