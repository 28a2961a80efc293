using UnityEngine;

public class RandomJumpingBuilding : MonoBehaviour {

	private Animator anim;

	// Use this for initialization
	void Start () {

		anim = this.GetComponent <Animator>();
		anim.speed = Random.Range(0.8f, 1.2f);

		if (activeAnim () == true) {
			gameObject.SetActive (false);
		} else {
			gameObject.SetActive (true);
		}

	}

	public bool activeAnim (){

		int a = Random.Range(0, 9);

		if (a >= 1){ //actuamos solo el 88% de las veces
			return true;
		} else {
			return false;
		}
	}
}
