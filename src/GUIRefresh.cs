/*
 * On start, has GUIResolution fit the UI roots and refresh the resolution components under this
 * panel. It then broadcasts "Update" to the panel's children once right away and once more after
 * loading passes 50 percent.
 */
using UnityEngine;

public class GUIRefresh: MonoBehaviour {

    private UIPanel panel;
    private bool updated;

    private void Start() {
        panel = gameObject.GetComponent<UIPanel>();
        GUIResolution.instance.RefreshPanel(gameObject);
        UpdatePanel();
    }

    private void LateUpdate() {
        if (PatternSystem.instance.GetLoadingPercent() > 50f && updated == false) {
            UpdatePanel();
            updated = true;
        }
    }

    private void UpdatePanel() {
        if (panel != null) {
            panel.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
        }
    }
}
