/*
 * Picks one entry of deviceList as the current device in Awake, first by exact screen size and
 * otherwise by the nearest aspect ratio, and publishes itself as a static instance. RefreshPanel
 * pins the height of the UIRoot objects to that device and tells the GUIFont, GUIStretch and
 * GUITextureResolution components under a GameObject to re-apply their per-device values. The
 * private helpers re-mark widgets and rebuild colliders over several frames.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUIResolution: MonoBehaviour {

    public static GUIResolution instance;

    [System.Serializable]
    public class Device {
        public string name;
        public int width;
        public int height;
        public float pixelSize = 1f;
    }

    public Device[] deviceList;
    /// <summary>
    /// Index into deviceList. It stays -1 only when the list is empty, because the aspect pass
    /// always seeds a candidate.
    /// </summary>
    private int device;

    /// <summary>
    /// When true, an entry also matches the screen rotated by 90 degrees, in both passes, and
    /// FixRoot picks the root height to match.
    /// </summary>
    public bool useForBothLandscapePortrait;

    void Awake() {
        instance = this;
        GetResolution();
    }

    public void GetResolution() {

        device = -1;

        float currentAspect = ((float)Screen.width / (float)Screen.height);

        for (int i = 0; i < deviceList.Length; i++) {
            Device d = deviceList[i];
            if (useForBothLandscapePortrait) {
                if ((d.width == Screen.width && d.height == Screen.height) || // Portrait 
                    (d.width == Screen.height && d.height == Screen.width)) { // Landscape
                    device = i;
                    break;
                }
            } else {
                if (d.width == Screen.width && d.height == Screen.height) {
                    device = i;
                    break;
                }
            }
        }

        // No exact size match, so the smallest aspect difference wins. Example with both
        // orientations allowed: a 1280x800 screen (1.6) against 640x960 (rotated 1.5) and 640x1136
        // (rotated 1.775) gives differences of 0.1 and 0.175, so 640x960 is chosen.
        if (device == -1) {

            int bestDevice = -1;
            float bestAspectDiff = 0f;

            for (int i = 0; i < deviceList.Length; i++) {
                Device d = deviceList[i];
                float devAspect = ((float)d.width / (float)d.height);

                checkAspect(currentAspect, devAspect, ref i, ref bestAspectDiff, ref bestDevice);
                if (useForBothLandscapePortrait) {
                    devAspect = ((float)d.height / (float)d.width);
                    checkAspect(currentAspect, devAspect, ref i, ref bestAspectDiff, ref bestDevice);
                }
            }

            device = bestDevice;
        }
    }

    /// <summary>
    /// The first candidate seeds the minimum, and later ones replace it only when strictly smaller,
    /// so ties keep the earlier entry. Only the index is recorded, not which orientation matched.
    /// </summary>
    private void checkAspect(float aspect, float deviceAspect, ref int i, ref float bestAspectDiff, ref int bestDevice) {

        float aspectDiff = Mathf.Abs(aspect - deviceAspect);

        if (bestDevice == -1) {
            bestAspectDiff = aspectDiff;
            bestDevice = i;
        } else if (aspectDiff < bestAspectDiff) {
            bestAspectDiff = aspectDiff;
            bestDevice = i;
        }
    }

    public Device GetDevice() {
        return deviceList[device];
    }

    /// <summary>
    /// FixRoot runs first so the roots are scaled before each component re-reads the device.
    /// Components are looked up only on active objects that also carry a UIWidget.
    /// </summary>
    public void RefreshPanel(GameObject go) {

        FixRoot();

        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
        if (widgets != null) {
            foreach (UIWidget w in widgets) {
                GUIFont f = w.GetComponent<GUIFont>();
                GUIStretch s = w.GetComponent<GUIStretch>();
                GUITextureResolution t = w.GetComponent<GUITextureResolution>();

                if (f != null) {
                    f.Refresh();
                }
                if (s != null) {
                    s.Refresh();
                }
                if (t != null) {
                    t.Refresh();
                }
            }
        }
    }

    /// <summary>
    /// Root height is the device height times pixelSize. With both orientations allowed and the
    /// screen aspect more than 0.01 away from the entry's width/height, the width is used instead.
    /// Example: a 768x1024 entry with pixelSize 1 on a 1024x768 screen (1.333 against 0.75) gives
    /// 768.
    /// </summary>
    private void FixRoot() {
        int width = deviceList[device].width;
        int height = deviceList[device].height;
        int manualHeight = (int)(height * deviceList[device].pixelSize);

        if (useForBothLandscapePortrait) {
            float currentAspect = ((float)Screen.width / (float)Screen.height);
            float devAspect = ((float)deviceList[device].width / (float)deviceList[device].height);
            float aspectDiff = Mathf.Abs(currentAspect - devAspect);

            if (aspectDiff > 0.01f) {
                manualHeight = (int)(width * deviceList[device].pixelSize);
            }
        }

        // FindObjectsOfTypeAll also returns inactive roots, so every loaded UIRoot gets the same
        // fixed height.
        UIRoot[] roots = (UIRoot[])Resources.FindObjectsOfTypeAll(typeof(UIRoot));
        if (roots == null || roots.Length == 0) {
            Debug.LogWarning("retinaPro; Could not find the UIRoot. Please add a UIRoot to your scene. The manual height will be set to :" + manualHeight);
        } else {
            foreach (UIRoot root in roots) {
                // Setting manual, minimum and maximum to the same value fixes the virtual height
                // whatever the screen height.
                root.scalingStyle = UIRoot.Scaling.Constrained;
                root.manualHeight = manualHeight;
                root.minimumHeight = manualHeight;
                root.maximumHeight = manualHeight;
            }
        }
    }

    /// <summary>
    /// Makes the object and all its widgets pixel-perfect and redraws them, notifying the panel
    /// both before and after the widget pass.
    /// </summary>
    private void RefreshVisible(GameObject go) {

        if (go == null) {
            return;
        }

        UIPanel panel = go.GetComponent<UIPanel>();
        if (panel != null) {
            NGUITools.MarkParentAsChanged(go);
            go.BroadcastMessage("CreatePanel", SendMessageOptions.DontRequireReceiver);
        }

        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null) {
            widget.MakePixelPerfect();
            widget.MarkAsChanged();
        }

        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
        if (widgets != null) {
            foreach (UIWidget w in widgets) {
                w.MakePixelPerfect();
                w.MarkAsChanged();
            }
        }

        if (panel != null) {
            panel.Refresh();
            go.BroadcastMessage("CreatePanel", SendMessageOptions.DontRequireReceiver);
            NGUITools.MarkParentAsChanged(go);
        }
    }

    /// <summary>
    /// Spreads the work over end-of-frame waits so each step sees the layout of the last one. The
    /// order is: redraw, wait two frames, rebuild colliders and redraw, wait, then redraw again.
    /// </summary>
    private IEnumerator refreshColliders(GameObject go) {
        yield return new WaitForEndOfFrame();
        RefreshVisible(go);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        FixColliders(go);
        RefreshVisible(go);
        yield return new WaitForEndOfFrame();
        RefreshVisible(go);
        yield return null;
    }

    /// <summary>
    /// Refits every BoxCollider on the object and its children to its widget, then rebuilds the
    /// panel.
    /// </summary>
    private void FixColliders(GameObject go) {

        if (go == null) {
            return;
        }

        UIPanel panel = go.GetComponent<UIPanel>();
        BoxCollider col = go.GetComponent<BoxCollider>();
        if (col != null) {
            NGUITools.AddWidgetCollider(col.gameObject);
        }

        BoxCollider[] widgets = go.GetComponentsInChildren<BoxCollider>();
        if (widgets != null) {
            foreach (BoxCollider w in widgets) {
                NGUITools.AddWidgetCollider(w.gameObject);
            }
        }

        if (panel != null) {
            go.BroadcastMessage("CreatePanel", SendMessageOptions.DontRequireReceiver);
            panel.Refresh();
        }
    }
}
