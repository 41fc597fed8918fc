/*
 * Shows a short-lived text with an optional shadow copy and destroys its object lifeTime seconds
 * after Awake or the latest Init. Init sets both texts, applies the skin's score colors when dark
 * mode is requested, restarts the timer and plays the animation.
 */
using UnityEngine;

public class TextAnimation : MonoBehaviour {

    [SerializeField]
    private TextMesh textObject;
    [SerializeField]
    private TextMesh shadowTextObject;
    [SerializeField]
    private Animation anim;
    [SerializeField]
    private float lifeTime = 0.7f;

    private float timer = 1f;

    private void Awake () {
        // Set here as well, so the text still expires if Init is never called.
        timer = Time.time + lifeTime;
    }

    public void Init (string _text, bool _useDarkMode = false) {
        if (textObject != null) {
            textObject.text = _text;
        }
        if (shadowTextObject != null) {
            shadowTextObject.text = _text;
        }
        if (_useDarkMode) {
            if (textObject != null) {
                textObject.color = DesignData.Instance.Settings.environmentSkin.uiScoreColor;
            }
            if (shadowTextObject != null) {
                shadowTextObject.color = DesignData.Instance.Settings.environmentSkin.uiScoreShadowColor;
            }
        }
        timer = Time.time + lifeTime;
        if (anim != null) {
            anim.Play();
        }
    }

    private void Update () {
        if (timer <= Time.time) {
            GameObject.Destroy(this.gameObject);
        }
    }

}
