/*
 * Writes one number into a main TextMesh and its shadow copy and places the object in the world. A
 * text that is not assigned is skipped, and score keeps the last number shown.
 */
using UnityEngine;

/// <summary>
/// The 3D number of a tower: the rings left beside the current donut, or a crust's / ring's own number on it.
/// </summary>
public class ScoreUpdater : MonoBehaviour {

    [SerializeField]
    private TextMesh textObject;
    [SerializeField]
    private TextMesh shadowTextObject;

    [HideInInspector]
    public int score;

    public void UpdateScore (int _score, Vector3 _position) {
        score = _score;
        SetText(_score);
        // A tower number is moved by the design offset and turned only about the vertical axis,
        // whereas UpdateCrustScore keeps the exact point and the current rotation.
        transform.position = _position + DesignData.Instance.Settings.donutNbOffset;
        transform.rotation = Quaternion.Euler(0f, DesignData.Instance.Settings.donutNbRotation, 0f);
    }

    public void UpdateCrustScore (int _score, Vector3 _position) {
        score = _score;
        SetText(_score);
        transform.position = _position;
    }

    public void ApplySkin () {
        // Colors come from the current environment skin, and SetText never touches them, so a skin
        // change shows only after this runs again.
        if (textObject != null) {
            textObject.color = DesignData.Instance.Settings.environmentSkin.uiScoreColor;
        }
        if (shadowTextObject != null) {
            shadowTextObject.color = DesignData.Instance.Settings.environmentSkin.uiScoreShadowColor;
        }
    }

    private void SetText (int _score) {
        if (textObject != null) {
            textObject.text = _score.ToString();
        }
        if (shadowTextObject != null) {
            shadowTextObject.text = _score.ToString();
        }
    }
}
