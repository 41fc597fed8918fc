/*
 * Plays a fading full-screen flash: Flash shows the overlay image in the given color, and Update
 * fades its alpha to zero over the given duration, then hides the object. Deactivation stops
 * Update, so the fade only runs between a Flash call and its end time.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraFlash : MonoBehaviour 
{
    [SerializeField]
    private Image cameraFlash;

    private float endTime;
    private float duration;
    private float t;
    private Color currentColor;
    private float initialAlpha;

    public void Flash(float _flashDuration, Color _color)
    {
        gameObject.SetActive(true);
        initialAlpha = _color.a;
        endTime = Time.time + _flashDuration;
        // Equals _flashDuration, since Time.time does not change within one frame.
        duration = endTime - Time.time;
        currentColor = _color;
        cameraFlash.color = _color;
        t = 0;

    }

    private void Update()
    {
        // t grows from 0 to 1 over the duration; for a 0.5 second flash with alpha 0.8, after 0.25
        // seconds t is 0.5 and the alpha is 0.4.
        t += Time.deltaTime / duration;
        cameraFlash.color = new Color(currentColor.r, currentColor.g, currentColor.b, Mathf.Lerp(initialAlpha, 0, t));

        // Hiding is tied to the end time rather than to t, so the object turns off on the first
        // frame at or after endTime.
        if(Time.time >= endTime)
        {
            gameObject.SetActive(false);
        }
    }
}
