/*
 * Any collider entering this trigger spawns the plate particle effect here, parented to this
 * object, and the entering object is deactivated.
 */
using UnityEngine;

public class PlateParticleCollider : MonoBehaviour {

    private ParticleSystem ps;

    private void OnTriggerEnter (Collider other) {
        ps = Instantiate(DesignData.Instance.ReferencesSettings.plateParticles, this.transform.position, Quaternion.identity, this.transform);
        ps.Play();
        other.gameObject.SetActive(false);
    }
}
