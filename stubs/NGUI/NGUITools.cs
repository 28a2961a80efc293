// Stand-in for the UI kit's helper functions.
using UnityEngine;

public static class NGUITools {
	public static void MarkParentAsChanged(GameObject go) {
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) {
			// MarkAsChanged is empty in these stubs, so this call has no effect, whereas NGUI
			// tells each rect under the object that its parent changed.
			w.MarkAsChanged();
		}
	}

	public static void AddWidgetCollider(GameObject go) {
		BoxCollider col = go.GetComponent<BoxCollider>();
		if (col == null) {
			col = go.AddComponent<BoxCollider>();
		}
		col.isTrigger = true;
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) {
			col.center = Vector3.zero;
			col.size = new Vector3(w.width, w.height, 0f);
		}
	}
}
