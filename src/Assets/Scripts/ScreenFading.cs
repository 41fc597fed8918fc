/*
 * Grows an object while fading its child mesh renderers to transparent, then destroys the object.
 * Init must run before the first Update, because Update uses renderers and duration, which only
 * Init sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveEffect : MonoBehaviour
{
    private float duration;
    private float size;
    private float initialAlpha;
    private AnimationCurve curve;

    private float waveTimer;
    private MeshRenderer[] renderers;
    private Vector3 initialSize;
    private Vector3 toSize;
    private Vector3 scaleModifier;

    public void Init(float _duration, float _size, float _initialAlpha, AnimationCurve _curve, Vector3 _scaleModifier)
    {
        duration = _duration;
        size = _size;
        curve = _curve;
        initialAlpha = _initialAlpha;
        waveTimer = 0;
        renderers = transform.GetComponentsInChildren<MeshRenderer>();
        initialSize = transform.localScale;
        scaleModifier = _scaleModifier;
        // The target adds the modifier scaled by size, e.g. initial (1,1,1), modifier (1,1,0) and
        // size 2 give (3,3,1).
        toSize = initialSize + _scaleModifier * _size; 
    }
    private void Update()
    {
        if(waveTimer < 1)
        {
            transform.localScale = Vector3.Lerp(initialSize, toSize, waveTimer);
            foreach (var renderer in renderers)
            {
                // Reading renderer.material creates a per-renderer material instance, which is why
                // each one is destroyed before the object at the end.
                renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, Mathf.Lerp(initialAlpha, 0f, waveTimer));
            }
            // The timer reaches 1 after duration seconds, e.g. 0.5 s at 60 fps adds about 0.033
            // per frame, or about 30 frames. A duration of 0 gives an infinite step, so the object
            // is destroyed on the next frame.
            waveTimer += Time.deltaTime / duration;
        }
        else
        {
            foreach (var renderer in renderers)
            {
                Destroy(renderer.material);
            }
            Destroy(gameObject);
        }
    }
}
