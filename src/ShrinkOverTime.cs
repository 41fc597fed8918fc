/*
 * Waits delayToShrink seconds, then shrinks the object uniformly from its x scale toward zero over
 * timeToShrink seconds and destroys it. The timers are absolute times set in Awake, OnEnable and
 * Init; e.g. values of 0.5 and 0.5 start shrinking at 0.5 s and destroy the object at about 1 s.
 */
using UnityEngine;

public class ShrinkOverTime : MonoBehaviour {

    private float shrinkTimer;
    private float delayTimer;
    private float shrinkTime;
    [SerializeField]
    public float timeToShrink = 0.5f;
    [SerializeField]
    public float delayToShrink = 0.5f;

    private float initialSize = 1f;

    private void Awake () {
        shrinkTimer = Time.time + timeToShrink + delayToShrink;
        delayTimer = Time.time + delayToShrink;
        initialSize = this.transform.localScale.x;
    }

    /// <summary>
    /// Overrides the Inspector values and restarts both timers from the current time.
    /// </summary>
    public void Init (float _timeToShrink, float _delayToShrink) {
        timeToShrink = _timeToShrink;
        delayToShrink = _delayToShrink;
        shrinkTimer = Time.time + timeToShrink + delayToShrink;
        delayTimer = Time.time + delayToShrink;
        initialSize = this.transform.localScale.x;
    }

    private void Update () {
        if (delayTimer <= Time.time) {
            if (shrinkTimer >= Time.time) {
                this.transform.localScale = Vector3.one * Mathf.Lerp(initialSize, 0f, shrinkTime);
                // Progress is added each frame as a fraction of timeToShrink and feeds the lerp on
                // the next frame.
                shrinkTime += Time.deltaTime / timeToShrink;
            } else {
                Destroy(this.gameObject);
            }
        }
    }

    private void OnEnable () {
        shrinkTimer = Time.time + timeToShrink + delayToShrink;
        delayTimer = Time.time + delayToShrink;
        initialSize = this.transform.localScale.x;
    }
}
