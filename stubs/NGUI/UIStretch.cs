// Stand-in for the UI kit's stretch: sizes the widget on its object from the screen size.
using UnityEngine;

public class UIStretch : MonoBehaviour {
	public enum Style { None, Horizontal, Vertical, Both }

	public Style style = Style.None;
	public Vector2 relativeSize = Vector2.one;
	public bool runOnlyOnce = true;

	void Update() {
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
			if (style == Style.Horizontal || style == Style.Both) {
				widget.width = Mathf.RoundToInt(Screen.width * relativeSize.x);
			}
			if (style == Style.Vertical || style == Style.Both) {
				widget.height = Mathf.RoundToInt(Screen.height * relativeSize.y);
			}
		}
		if (runOnlyOnce) {
			enabled = false;
		}
	}
}
