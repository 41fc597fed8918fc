/*
 * Spawns a copy of the given prefab under the configured container and places it at the
 * container's origin.
 */
using UnityEngine;

public class PercentageProgressObject : MonoBehaviour {

    [SerializeField]
    private Transform percentageObjectContainer;

    public void Init (GameObject _percentage) {
        GameObject percentageObject = Instantiate(_percentage);
        percentageObject.transform.SetParent(percentageObjectContainer);
        percentageObject.transform.localPosition = Vector3.zero;
    }

}
