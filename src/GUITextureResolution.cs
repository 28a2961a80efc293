/*
 * Swaps a UITexture's image for the one matching the current device name. When calculatePixelSize
 * is set, it also sizes the widget to the texture's pixels times the device pixelSize. Awake adds
 * a UIStretch that keeps the texture filling its parent.
 */
using UnityEngine;

public class GUITextureResolution: MonoBehaviour {

    public bool calculatePixelSize;

    public Texture2D texIphone960X2;
    public Texture2D texIphone1136X2;
    public Texture2D texIpad;
    public Texture2D texIpadX2;

    private UITexture texture;
    private GUIResolution.Device device;

    private bool init;

    void Awake() {
        // Forced off at wake, so the Inspector value has no effect and pixel sizing runs only if
        // the flag is set true later.
        calculatePixelSize = false;

        UIStretch stretch = gameObject.AddComponent<UIStretch>();
        stretch.style = UIStretch.Style.Both;
        // A relative size of 1.01 by 1 makes the texture one percent wider than its parent.
        stretch.relativeSize = new Vector2(1.01f, 1f);
        stretch.runOnlyOnce = false;
    }

    void Start() {
        Refresh();
    }

    private void Init() {
        if (init == false) {
            init = true;
            texture = transform.GetComponent<UITexture>();
        }
    }

    public void Refresh() {
        Init();

        device = GUIResolution.instance.GetDevice();
        if (device != null) {
            switch (device.name) {
                case "iPad2x":
                    texture.mainTexture = texIpadX2;
                    break;
                case "iPad":
                    texture.mainTexture = texIpad;
                    break;
                case "iPhone4":
                    texture.mainTexture = texIphone960X2;
                    break;
                case "iPhone5":
                    texture.mainTexture = texIphone1136X2;
                    break;
                case "Nexus7":
                    texture.mainTexture = texIpadX2;
                    break;
                default:
                    texture.mainTexture = texIpadX2;
                    break;
            }
        } else {
            texture.mainTexture = texIpadX2;
        }

        if (calculatePixelSize) {
            CalculatePixelSize();
        }
    }

    void Update() {
        if (calculatePixelSize) {
            CalculatePixelSize();
        }
    }

    /// <summary>
    /// Example: a 2048-pixel-wide texture with pixelSize 0.5 gives a width of 1024; the int cast
    /// truncates fractions.
    /// </summary>
    private void CalculatePixelSize() {
        if (device != null) {
            texture.width = (int)(texture.mainTexture.width * device.pixelSize);
            texture.height = (int)(texture.mainTexture.height * device.pixelSize);
        }
    }
}
