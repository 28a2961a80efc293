/*
 * Moves the player's horse each frame: forward at the shared GameAttribute speed, sideways toward
 * the chosen lane, and up a ramp and back down after a jump, adding the distance to the score.
 * Mouse swipes pick the lane, and trigger contacts with Items collect pickups or call Hit. Timers
 * count down the magnet, multiplier, impulse and shield effects that the public item methods
 * start, and Reset puts the horse back at its shop position. GameAttribute, ShopCharacter,
 * PatternSystem and SoundManager are reached through their static instances.
 */
using UnityEngine;

public class Controller : MonoBehaviour {

	public NitroParticles particles;
	public float impulseTime = 3f;
	public float impulseTimePerLevel = 1f;
	public float impulseSpeed = 5f;
	public float shieldTime = 10f;
	public float animatorSpeed = 1f;
	public float laneWidth = 2f;
	public int lanes = 3;
	public float laneChangeSpeed = 10f;
	public float sideHitSlow = 3f;
	public float magnetTime = 5f;
	public float magnetTimePerLevel = 2f;
	public float magnetRadius = 3f;
	public float multiplyTime = 5f;
	public float multiplyTimePerLevel = 2f;
	public float multiplyValue = 2f;

	[HideInInspector]
	public float timeJump, timeMagnet, timeMultiply, timeSprint, timeImpulse;

	private float timeShield;
	private bool shield;
	private bool fullMultiply;
	private Collider tunnel;
	private int lane, laneFrom;
	private bool swiping;
	private Vector3 swipeFrom;
	private Ramp rampUp;
	private float groundY;

	void Update() {
		GameAttribute ga = GameAttribute.gameAttribute;
		if (!ga.isPlaying || ga.pause || ga.life <= 0) {
			return;
		}
		float dt = Time.deltaTime;
		// landing is true only on the frame the jump timer runs out, for example timeJump 0.01
		// with dt 0.016. It must be read before the timer is decreased.
		bool landing = timeJump > 0 && timeJump <= dt;
		timeJump = Mathf.Max(0, timeJump - dt);
		timeMagnet = Mathf.Max(0, timeMagnet - dt);
		timeMultiply = Mathf.Max(0, timeMultiply - dt);
		timeSprint = Mathf.Max(0, timeSprint - dt);
		// EndImpulse runs once, on the frame timeImpulse crosses zero, and undoes the speed and
		// ageless set by Impulse.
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

		// Once the side-hit counter has run out, the side-hit count is restored one time.
		if (ga.sideHitCounterReset <= 0 && !ga.SideHitRestored()) {
			ga.RestoreSideHit();
		}
		// Swipe runs before the move, so a lane picked this frame is already the target.
		Swipe();

		// ga.speed is shifted by the change in GetSpeedWithoutEffects over the frame rather than
		// set to it. That keeps the impulse bonus and side-hit slowdown already in it.
		float speedBefore = ga.GetSpeedWithoutEffects();
		float metres = ga.speed * dt;
		Vector3 pos = transform.position + transform.forward * metres;
		// x slides toward the lane centre at laneChangeSpeed; going from 0 to lane -1 (x -2) at 10
		// a second takes 0.2 s.
		pos.x = Mathf.MoveTowards(pos.x, lane * laneWidth, laneChangeSpeed * dt);
		// While climbing, y is clamped at the platform height, where the climb ends and the horse
		// levels out.
		if (rampUp != null && pos.y >= rampUp.GetPlatformHeight()) {
			pos.y = rampUp.GetPlatformHeight();
			rampUp = null;
			transform.rotation = Quaternion.identity;
		}
		if (landing) {
			pos.y = groundY;
			transform.rotation = Quaternion.identity;
		}
		transform.position = pos;
		ga.speed += ga.GetSpeedWithoutEffects() - speedBefore;
		ga.ScoreAdd(metres, "");

		// The magnet collects coins within magnetRadius of the new position through Touch, with no
		// collider.
		if (timeMagnet > 0) {
			foreach (Item[] patternItems in PatternSystem.instance.GetItems()) {
				foreach (Item item in patternItems) {
					if (item.gameObject.activeInHierarchy && item.typeItem == Item.TypeItem.Coin && Vector3.Distance(item.transform.position, pos) <= magnetRadius) {
						Touch(item, null);
					}
				}
			}
		}
	}

	// a mouse drag past 40 px moves the horse one lane left or right
	void Swipe() {
		// swipeFrom is the press point. There is one lane change per press, since swiping is
		// cleared once the drag passes 40 px.
		if (Input.GetMouseButtonDown(0)) {
			swipeFrom = Input.mousePosition;
			swiping = true;
		}
		float dx = Input.mousePosition.x - swipeFrom.x;
		if (swiping && Mathf.Abs(dx) > 40) {
			int to = lane + (dx < 0 ? -1 : 1);
			// With 3 lanes the limit is (3 - 1) / 2 = 1, so lane stays in -1..1. A swipe past the
			// edge is used up without moving.
			if (Mathf.Abs(to) <= (lanes - 1) / 2) {
				laneFrom = lane;
				lane = to;
			}
			swiping = false;
		}
		if (Input.GetMouseButtonUp(0)) {
			swiping = false;
		}
	}

	/// <summary>
	/// Exact comparison works because MoveTowards lands exactly on its target; until then, a hit
	/// counts as a side hit.
	/// </summary>
	bool IsChangingLane() {
		return transform.position.x != lane * laneWidth;
	}

	void OnTriggerEnter(Collider other) {
		GameAttribute ga = GameAttribute.gameAttribute;
		if (!enabled || !ga.isPlaying || ga.life <= 0) {
			return;
		}
		Ramp ramp = other.GetComponent<Ramp>();
		// An ini ramp records the ground height and tilts the horse to climb; Update does the
		// climbing.
		if (ramp != null && ramp.ini && ramp.PlatformAfterRamp()) {
			groundY = transform.position.y;
			rampUp = ramp;
			transform.rotation = ramp.GetRampRot();
		} else if (ramp != null && ramp.fin && ramp.PlatformAfterRamp() && transform.position.y >= ramp.GetPlatformHeight()) {
			transform.rotation = ramp.GetRampInvRot();
			// The jump time is the height divided by the rate of descent. For y 3.5 over groundY
			// 0, with forward.y -0.5 and speed 8, it is 3.5 / 4 = 0.875 s.
			timeJump = (transform.position.y - groundY) / (-transform.forward.y * ga.speed);
		}
		// The Item may be on the collider's object or on one of its parents.
		Item item = other.GetComponentInParent<Item>();
		if (item != null) {
			Touch(item, other);
		}
	}

	void Touch(Item item, Collider other) {
		GameAttribute ga = GameAttribute.gameAttribute;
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
		case Item.TypeItem.Magnet:
			// Magnet and multiplier times grow with the selected horse's upgrade level; magnet
			// level 2 gives 5 + 2 * 2 = 9 s.
			timeMagnet = magnetTime + magnetTimePerLevel * GameData.LoadMagnetLevel(ShopCharacter.instance.GetSelectedPlayer());
			item.gameObject.SetActive(false);
			break;
		case Item.TypeItem.Multiply:
			timeMultiply = multiplyTime + multiplyTimePerLevel * GameData.LoadMultScoreLevel(ShopCharacter.instance.GetSelectedPlayer());
			ga.multiplyValue = multiplyValue;
			item.gameObject.SetActive(false);
			break;
		case Item.TypeItem.Tunnel:
			// A tunnel is only remembered here; IsTunnel checks it later.
			tunnel = other;
			break;
		default:
			// Every other type, obstacles included, counts as a hit.
			Hit();
			break;
		}
	}

	void Hit() {
		GameAttribute ga = GameAttribute.gameAttribute;
		// During an impulse nothing hurts.
		if (ga.ageless) {
			return;
		}
		if (IsChangingLane()) {
			// a side hit: back to the lane it came from, slower while the police car closes in; the last one is caught
			lane = laneFrom;
			ga.sideHit -= 1;
			// Starting from sideHit 2, the first side hit leaves 1 and slows the horse by 3 with
			// no shake or sound; the next one reaches 0 and ends the run. This branch comes before
			// the shield check, so a shield does not soften a hit taken while changing lanes.
			if (ga.sideHit > 0) {
				ga.speed -= sideHitSlow;
				ga.StartSideHitCounter(sideHitSlow, false);
				return;
			}
			ga.life = 0;
		} else if (shield) {
			shield = false;
			timeShield = 0;
			return;
		} else {
			ga.life -= 1;
		}
		// Only hits that cost life shake the camera and play the crash, and GameOver runs once
		// life reaches 0.
		ga.ActiveShakeCamera();
		SoundManager.instance.PlayingSound("Crash", false, transform.position);
		if (ga.life <= 0) {
			GameController.instace.GameOver();
		}
	}

	//ITEMS
	public void Impulse() {
		// Nitro level 1 gives 3 + 1 * 1 = 4 s of impulse. Speed rises by impulseSpeed, and
		// EndImpulse takes the same amount back.
		timeImpulse = impulseTime + impulseTimePerLevel * GameData.LoadNitroLevel(ShopCharacter.instance.GetSelectedPlayer());
		GameAttribute.gameAttribute.ageless = true;
		GameAttribute.gameAttribute.speed += impulseSpeed;
		particles.PlayNitro();
		SoundManager.instance.PlayNitro();
	}

	void EndImpulse() {
		timeImpulse = 0;
		GameAttribute.gameAttribute.ageless = false;
		GameAttribute.gameAttribute.speed -= impulseSpeed;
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
		// Finds this horse's index in the shop list to take its starting position and rotation.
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
		// Back in the middle lane, with no climb in progress.
		lane = laneFrom = 0;
		rampUp = null;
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
		// The horse is in a tunnel when a remembered tunnel collider is active, the game is
		// playing and the horse's z is within the collider's bounds.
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
		// The collider's centre and size are scaled by the object's local scale, so center y 1 at
		// scale 2 gives 2.
		return new Vector3(box.center.x * transform.localScale.x, box.center.y * transform.localScale.y, box.center.z * transform.localScale.z);
	}

	public Vector3 GetBoxSize() {
		BoxCollider box = GetComponent<BoxCollider>();
		return new Vector3(box.size.x * transform.localScale.x, box.size.y * transform.localScale.y, box.size.z * transform.localScale.z);
	}
}
