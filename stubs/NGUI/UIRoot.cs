// Stand-in for the UI kit's root: how the UI's virtual height follows the screen.
using UnityEngine;

public class UIRoot : MonoBehaviour {
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}
