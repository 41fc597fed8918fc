/*
 * When coin generation is on and a star prefab is set, spawns one star at this object's position
 * and parents it here.
 */
using UnityEngine;

public class StarInstantiator : MonoBehaviour {

    private void Awake () {
        if (DesignData.Instance.Settings.generateCoins && DesignData.Instance.ReferencesSettings.starObject != null) {
            Transform objTransform = Instantiate(DesignData.Instance.ReferencesSettings.starObject, this.transform.position, Quaternion.identity).transform;
            objTransform.SetParent(this.transform);
        }
    }
}
