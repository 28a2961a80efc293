/*
 * Sets a UILabel's font size from the device entry GUIResolution picked, choosing one of three
 * Inspector sizes. Refresh runs Init itself, so other code can call it before Start. Update
 * re-applies the chosen size whenever the label's size no longer matches it.
 */
using UnityEngine;

public class GUIFont: MonoBehaviour {

    public int sizeIpad2x;
    public int sizeIphone960;
    public int sizeIphone1136;

    private GUIResolution.Device device;

    private bool init = false;
    private UILabel label;

    /// <summary>
    /// Last size written to the label. It starts at 0, so the first Update after a bitmap font is
    /// present calls Refresh unless the label already reads 0.
    /// </summary>
    private int fontSize;

    void Start() {
        Init();
    }

    private void Init() {
        if (init == false) {
            init = true;
            label = GetComponent<UILabel>();
        }
    }

    void Update() {
        if (label == null || label.bitmapFont == null) return;

        if (label.fontSize != fontSize) {
            Refresh();
        }
    }

    public void Refresh() {
        Init();

        device = GUIResolution.instance.GetDevice();
        if (device != null) {
            // Only "iPhone4" and "iPhone5" get their own sizes; every other name, and a null
            // device, fall back to sizeIpad2x.
            switch (device.name) {
                case "iPad2x":
                    fontSize = sizeIpad2x;
                    break;
                case "iPad":
                    fontSize = sizeIpad2x;
                    break;
                case "iPhone4":
                    fontSize = sizeIphone960;
                    break;
                case "iPhone5":
                    fontSize = sizeIphone1136;
                    break;
                case "Nexus7":
                    fontSize = sizeIpad2x;
                    break;
                default:
                    fontSize = sizeIpad2x;
                    break;
            }
        } else {
            fontSize = sizeIpad2x;
        }

        label.fontSize = fontSize;
        label.MarkAsChanged();
    }
}
