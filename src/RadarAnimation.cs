using UnityEngine;

public class RadarAnimation : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
		Animator anim = this.GetComponent <Animator>();
		anim.speed = Random.Range(-0.3f, 0.3f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
