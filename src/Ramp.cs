/*
 * Finds sibling objects marked as ground ramp, platform or multiple platform and exposes their
 * geometry. Start scans every child of the parent, so the last matching sibling of each kind wins,
 * and this object counts too if it is flagged. Other code then asks for the ramp's rotation,
 * collider bounds or the platform's top height. These getters assume Start has run and that the
 * matching sibling exists.
 */
using UnityEngine;

public class Ramp : MonoBehaviour {


	public bool ini;
	public bool fin;
	public bool groundRamp;
	public bool groundPlatform;
	public bool groundMultiplePlatform;

	private Transform ramp;
	private Transform platform;
	private Transform multiplePlatform;
	
	void Start () {

		foreach (Transform child in this.transform.parent) {
			Ramp r = child.GetComponent<Ramp>();
			if (r != null) {
				if (r.groundRamp){
					ramp = child;
				}
				if (r.groundPlatform){
					platform = child;
				}
				if (r.groundMultiplePlatform){
					multiplePlatform = child;
				}
			}
		}

	}

	public Quaternion GetRampRot(){
		return Quaternion.LookRotation (ramp.forward, ramp.up);
	}

	public Quaternion GetRampInvRot(){
		// Reflect against up flips the y part of the ramp's forward, e.g. (0, 0.5, 0.87) becomes
		// (0, -0.5, 0.87), giving the mirrored downward rotation.
		return Quaternion.LookRotation (Vector3.Reflect(ramp.forward, Vector3.up));
	}

	public bool PlatformAfterRamp(){
		return platform != null;
	}

	public bool MultiplePlatformAfterRamp(){
		return multiplePlatform != null;
	}

	private Vector3 GetBoxCenter(BoxCollider box = null){
		if (box == null){
			box = GetComponent<BoxCollider> ();
		}
		// Scales the collider's local center by the transform's own localScale only; parent scale
		// and rotation are not applied.
		return new Vector3 (box.center.x * box.transform.localScale.x, box.center.y * box.transform.localScale.y, box.center.z * box.transform.localScale.z);
	}
	
	private Vector3 GetBoxSize(BoxCollider box = null){
		if (box == null){
			box = GetComponent<BoxCollider> ();
		}
		return new Vector3 (box.size.x * box.transform.localScale.x, box.size.y * box.transform.localScale.y, box.size.z * box.transform.localScale.z);
	}

	public Vector3 GetBoxMax(BoxCollider box = null){
		if (box == null){
			box = GetComponent<BoxCollider> ();
		}
		// Unlike the center and size helpers, bounds are already world-space and axis-aligned.
		return new Vector3 (box.bounds.max.x, box.bounds.max.y, box.bounds.max.z);
	}
	
	public Vector3 GetBoxMin(BoxCollider box = null){
		if (box == null){
			box = GetComponent<BoxCollider> ();
		}
		return new Vector3 (box.bounds.min.x, box.bounds.min.y, box.bounds.min.z);
	}

	public Vector3 GetGroundRampMax(){
		BoxCollider box = ramp.GetComponent<BoxCollider> ();
		return GetBoxMax (box);
	}

	public Vector3 GetGroundRampMin(){
		BoxCollider box = ramp.GetComponent<BoxCollider> ();
		return GetBoxMin (box);
	}

	public float GetPlatformHeight(){
		BoxCollider box = platform.GetComponent<BoxCollider> ();
		// Gives the platform top as world y plus the scaled center y plus half the scaled height.
		// For example, y 2, center 0.5, size 1 and scale 1 give 3.
		return platform.position.y + GetBoxCenter(box).y + GetBoxSize(box).y / 2.0f;
	}

	public Transform GetRamp(){
		return ramp;
	}

	public Transform GetPlatform(){
		return platform;
	}

	
}
