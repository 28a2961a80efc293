/*
 * Sizes a UIStretch on this object relative to its parent, using one of three Inspector vectors
 * picked by device name. While loading runs, both the stretch and any UIAnchor keep recalculating
 * every frame. Once loading passes 75 percent or completes, Update applies their wanted run-once
 * flags a single time.
 */
using UnityEngine;

public class GUIStretch: MonoBehaviour {

    public Vector2 stretchIpad2x;
    public Vector2 stretchIphone960;
    public Vector2 stretchIphone1136;
    /// <summary>
    /// Run-once setting given to the UIStretch after loading; until then it is held false.
    /// </summary>
    public bool stretchRunOnlyOnce = false;

    private GUIResolution.Device device;
    private UIStretch stretch;
    private UIAnchor anchor;
    /// <summary>
    /// The UIAnchor's own runOnlyOnce from the Inspector. It is saved here so Update can restore it
    /// after loading.
    /// </summary>
    private bool anchorOnce;

    private bool init = false;

    /// <summary>
    /// Set when the post-loading flags are applied, so Update applies them only once.
    /// </summary>
    private bool once = false;

    void Start() {
        Refresh();
    }

    void Update() {
        if(( PatternSystem.instance.GetLoadingPercent() > 75f || 
             PatternSystem.instance.GetLoadingComplete()) && once == false) {
            once = true;
            if (stretchRunOnlyOnce) {
                stretch.runOnlyOnce = true;
            } else {
                stretch.runOnlyOnce = false;
            }
            if (anchor != null) {
                anchor.runOnlyOnce = anchorOnce;
            } 
        }
    }

    private void Init() {
        if (init == false) {
            init = true;

            // Reuses an existing UIStretch or adds one, so Refresh also works on objects set up
            // without it.
            if (gameObject.GetComponent<UIStretch>()) {
                stretch = gameObject.GetComponent<UIStretch>();
            } else {
                stretch = gameObject.AddComponent<UIStretch>();
            }

            stretch.style = UIStretch.Style.Both;

            stretch.runOnlyOnce = false;

            anchor = GetComponent<UIAnchor>();
            if (anchor != null) {
                anchorOnce = anchor.runOnlyOnce;
                anchor.runOnlyOnce = false;
                anchor.enabled = true;
            }
        }
    }

    public void Refresh() {
        Init();

        device = GUIResolution.instance.GetDevice();
        if (device != null) {
            // Here "Nexus7" takes the iPhone1136 vector, while unknown names and a null device
            // take the iPad2x one.
            switch (device.name) {
                case "iPad2x":
                    stretch.relativeSize = new Vector2( stretchIpad2x.x,
                                                        stretchIpad2x.y);
                    break;
                case "iPad":
                    stretch.relativeSize = new Vector2( stretchIpad2x.x,
                                                        stretchIpad2x.y);
                    break;
                case "iPhone4":
                    stretch.relativeSize = new Vector2( stretchIphone960.x,
                                                        stretchIphone960.y);
                    break;
                case "iPhone5":
                    stretch.relativeSize = new Vector2( stretchIphone1136.x,
                                                        stretchIphone1136.y);
                    break;
                case "Nexus7":
                    stretch.relativeSize = new Vector2( stretchIphone1136.x,
                                                        stretchIphone1136.y);
                    break;
                default:
                    stretch.relativeSize = new Vector2( stretchIpad2x.x,
                                                        stretchIpad2x.y);
                    break;
            }
        } else {
            stretch.relativeSize = new Vector2( stretchIpad2x.x,
                                                stretchIpad2x.y);
        }
    }
}
