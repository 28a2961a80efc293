// Stand-in for the UI kit's bitmap font asset.
using UnityEngine;

public class UIFont : MonoBehaviour {
}
