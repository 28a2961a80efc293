// Stand-in for the UI kit's texture widget.
using UnityEngine;

public class UITexture : UIWidget {
	public Texture mainTexture;

	public override void MakePixelPerfect() {
		if (mainTexture != null) {
			width = mainTexture.width;
			height = mainTexture.height;
		}
	}
}
