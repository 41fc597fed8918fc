/*
 * Keeps this object's meshes in the current environment skin. It applies the skin on Awake and
 * again whenever the skin-change action fires, replacing each renderer's shared material with the
 * skin material of the same name where one exists.
 */
using UnityEngine;

public class SkinnableObject : MonoBehaviour {

    private void Awake () {
        RegisterActions();
        ApplySkin(DesignData.Instance.Settings.environmentSkin);
    }

    private void ApplySkin (EnvironmentSkin _skin) {
        MeshRenderer renderer = this.GetComponent<MeshRenderer>();
        if (renderer != null) {
            Material mat = _skin.GetMaterial(renderer.sharedMaterial.name);
            if (mat != null) {
                renderer.sharedMaterial = mat;
            }
        }
        MeshRenderer[] renderers = this.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renderers.Length; i++) {
            Material mat = _skin.GetMaterial(renderers[i].sharedMaterial.name);
            if (mat != null) {
                renderers[i].sharedMaterial = mat;
            }
        }
    }

    private void RegisterActions () {
        ActionsController.Instance.onChangeEnvironmentSkin += ApplySkin;
    }

    private void UnregisterActions () {
        ActionsController.Instance.onChangeEnvironmentSkin -= ApplySkin;
    }

    /// <summary>
    /// Removes the handler so the action no longer calls into this destroyed object.
    /// </summary>
    private void OnDestroy () {
        UnregisterActions();
    }

}
