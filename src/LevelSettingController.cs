/*
 * Applies a level's layout settings to each layer as it is built. LoadSetting stores the setting,
 * looks up its shape definition and restarts a running circle counter. Format then walks a layer's
 * circles, offsetting, scaling, capping and recoloring each one, and finally gives the layer a
 * rotation. The position, scale and color lists are indexed by that counter modulo their length,
 * so they cycle across every circle formatted since the last LoadSetting rather than restarting
 * per layer. GetLayerByShape maps a layer index through the shape definition when one is loaded.
 */
using UnityEngine;

public class LevelSettingController {

    private LevelSetting levelSetting;
    private int layerNumber;
    private ShapeDefine shapeDefine;

    public LevelSettingController() { }

    public void LoadSetting (LevelSetting _levelSetting) {
        levelSetting = _levelSetting;
        if (levelSetting != null) {
            shapeDefine = DesignData.Instance.Settings.GetShapes(levelSetting.shapeName);
        } else {
            shapeDefine = null;
        }
        // Restarting at 0 makes each new setting begin at the first entry of its cyclic lists.
        layerNumber = 0;
    }

    public void Format (LayerPrefab _layer) {
        if (levelSetting == null) { return; }

        LayerController layerController = _layer.GetComponent<LayerController>();
        if (layerController == null) { return; }

        foreach (PillarCircle item in layerController.layerCircles) {
            if (item != null && item.visualContainer != null) {
                SetPosition(item.visualContainer);
                SetScale(item.visualContainer);
                SetupInnerCap(item.visualContainer);
                SetupColor(item.gameObject);
                // The counter advances only for circles that were formatted, so skipped ones use
                // up no list entry; e.g. with a 3-entry position list, the fifth formatted circle
                // (counter 4) uses entry 1.
                layerNumber++;
            }
        }
        // Runs once per layer after all its circles, since it rotates the layer controller as a
        // whole.
        SetRotation(layerController);
    }

    public int GetLayerByShape(int _layer) {
        // Without a loaded setting or shape the index passes through unchanged.
        if (levelSetting == null || shapeDefine == null) { return _layer; }
        return shapeDefine.GetReplaceLayer(_layer);
    }

    private void SetupInnerCap (Transform _parent) {
        if (levelSetting.innerCap != null) {
            // The cap goes under the container's first child, so a container with no children gets
            // no cap.
            if (_parent.childCount <= 0) { return; }
            Transform innerNbParent = _parent.GetChild(0);
            GameObject innerCap = GameObject.Instantiate(levelSetting.innerCap, innerNbParent);
            MeshRenderer[] meshRenderers = innerCap.transform.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < meshRenderers.Length; i++) {
                if (meshRenderers[i].sharedMaterial != null) {
                    // Each cap material is swapped for the skin's material of the same name, when
                    // the skin has one.
                    Material mat = DesignData.Instance.Settings.environmentSkin.GetMaterial(meshRenderers[i].sharedMaterial.name);
                    if (mat != null) {
                        meshRenderers[i].sharedMaterial = mat;
                    }
                }
            }
            innerCap.transform.localRotation = Quaternion.identity;
        }
    }

    private void SetRotation (LayerController _controller) {
        if (levelSetting.rotation != null && levelSetting.rotation.Count > 0) {
            // Children are zeroed first so the randomly picked entry is not added on top of an
            // earlier rotation.
            _controller.ResetChildRotation();
            _controller.SetRotation(levelSetting.rotation[Random.Range(0, levelSetting.rotation.Count)]);
        }
    }

    private void SetPosition (Transform _object) {
        if (levelSetting.position != null && levelSetting.position.Count > 0) {
            // Entries are x offsets added to the world position, so repeated calls accumulate.
            _object.position += ((Vector3.right * levelSetting.position[layerNumber % levelSetting.position.Count]));
        }
    }

    private void SetScale (Transform _object) {
        if (levelSetting.scale != null && levelSetting.scale.Count > 0) {
            float scale = levelSetting.scale[layerNumber % levelSetting.scale.Count] / 100f;
            // Entries are percentages: 150 on a container with x scale 2 gives (3, 1, 3); y is
            // always set to 1 and z is derived from the current x.
            _object.localScale = new Vector3(_object.localScale.x * scale, 1f, _object.localScale.x * scale);
        }
    }

    private void SetupColor (GameObject _parent) {
        if (levelSetting.color != null && levelSetting.color.Count > 0) {
            MeshRenderer[] renderers = _parent.GetComponentsInChildren<MeshRenderer>();
            int colorIndex = levelSetting.color[layerNumber % levelSetting.color.Count];
            string colorName = string.Empty;
            // Indices 0 and 1 keep the existing materials; higher ones look up a variant named by
            // appending the index, e.g. a material "M" with index 3 becomes "M3", and names the
            // skin lacks are left as they are.
            if (colorIndex > 1) {
                for (int i = 0; i < renderers.Length; i++) {
                    colorName = string.Empty;
                    if (renderers[i] != null && renderers[i].sharedMaterial != null) {
                        colorName = renderers[i].sharedMaterial.name + colorIndex;
                        Material mat = DesignData.Instance.Settings.environmentSkin.GetMaterial(colorName);
                        if (mat != null) {
                            renderers[i].sharedMaterial = mat;
                        }
                    }
                }
            }
        }
    }

}
