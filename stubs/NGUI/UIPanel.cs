// Stand-in for the UI kit's panel (the widgets below it form one screen).
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public void Refresh() {
		NGUITools.MarkParentAsChanged(gameObject);
	}
}
