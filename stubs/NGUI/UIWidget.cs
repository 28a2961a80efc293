// Stand-in for the UI kit's base widget: a sized, coloured rectangle (nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;

	public virtual void MakePixelPerfect() {
	}

	public void MarkAsChanged() {
		// nothing is drawn, so there is no geometry to rebuild
	}
}
