using UnityEngine;

public class SetFPS : MonoBehaviour {

	public int fpsTarget;

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = fpsTarget;		
	}
}
