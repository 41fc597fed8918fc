/*
 * Positions a stage and its layers and owns an optional crust: CreateCrust builds the crust once,
 * UpdatePosition lowers the layers, and DropCrust opens the crust's inner radius over time in
 * Update.
 */
using UnityEngine;

public class StageContainer : MonoBehaviour {

    public Transform layersContainer;
    private Crust stageCrust;
    private float normalHeight;
    private bool dropCrust;
    private float startTime;
    private float endInnerRad;

    public Vector3 startPosition {
        get {
            // With a crust, the start height is the crust's height before the extra 120 was added.
            return stageCrust == null ?
                Vector3.zero : Vector3.up * normalHeight;
        }
    }

    public void SetStartPosition (float zOffset, float angle) {
        layersContainer.localPosition = new Vector3(0f, 0f, -zOffset);
        transform.rotation = Quaternion.Euler(0f, angle, 0f);
    }

    public void UpdatePosition (float yOffset, float angle) {
        // Offsets accumulate, lowering the layers further on each call.
        layersContainer.localPosition -= Vector3.up * yOffset;

        if (stageCrust != null) {
            stageCrust.transform.localPosition = Vector3.zero;
        }
    }

    public void CreateCrust (int layersNb, float height) {
        if (stageCrust == null) {
            Debug.LogError("LAYERS NB: " + layersNb);
            stageCrust = Instantiate(DesignData.Instance.ReferencesSettings.crustPrefab,layersContainer, false);
            // The crust is one layer taller than the layers, e.g. 4 layers of height 0.5 give 2.5.
            stageCrust.InitCurst(Vector3.zero, height * (layersNb + 1), layersNb);
            stageCrust.transform.localPosition = Vector3.up * stageCrust.Height;
            stageCrust.InnerRadius = 0f;
            // normalHeight keeps the unextended height for startPosition.
            normalHeight = stageCrust.Height;
            stageCrust.Height += 120f;
        }
    }

    public void DropCrust () {
        if (stageCrust != null) {
            stageCrust.DropCrust();
            StartDropAnim();
        }
    }

    private void Update () {
        if (dropCrust) {
            UpdateDrop();
        }
    }

    private void StartDropAnim () {
        dropCrust = true;
        startTime = Time.time;
        // The crust opens to 0.3 short of its outer radius, leaving a rim.
        endInnerRad = stageCrust.Radius - 0.3f;
    }

    private void UpdateDrop () {
        float timePassed = Time.time - startTime;
        float timeLerp = timePassed / DesignData.Instance.Settings.stageCrustAnimDuration;
        // The inner radius grows linearly from 0 over stageCrustAnimDuration, then snaps to its
        // end value.
        stageCrust.InnerRadius = Mathf.Lerp(0f, endInnerRad, timeLerp);
        if (timeLerp >= 1f) {
            dropCrust = false;
            stageCrust.InnerRadius = endInnerRad;
        }
    }

}
