// Stand-in for the UI kit's anchor (keeps its object placed on the screen; nothing is drawn).
using UnityEngine;

public class UIAnchor : MonoBehaviour {
	public bool runOnlyOnce = true;

	void Update() {
		if (runOnlyOnce) {
			enabled = false;
		}
	}
}
