// Stand-in for the UI kit's button: the host sets current while it runs the button's handler.
using UnityEngine;

public class UIButton : MonoBehaviour {
	public static UIButton current;

	public bool isEnabled {
		get { return enabled; }
		set {
			enabled = value;
			BoxCollider col = GetComponent<BoxCollider>();
			if (col != null) {
				col.enabled = value;
			}
		}
	}
}
