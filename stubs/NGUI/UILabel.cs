// Stand-in for the UI kit's text label.
public class UILabel : UIWidget {
	public string text = "";
	public int fontSize = 16;
	public UIFont bitmapFont;
}
