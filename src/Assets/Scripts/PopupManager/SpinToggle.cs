/*
 * Colors a music-track toggle's label by its state. When the toggle is on, it also saves its track
 * index and switches the background music to that track.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinToggle : MonoBehaviour
{
    [SerializeField]
    private Text label;

    private Toggle toggleRef;

    private Color selectedColor;
    private Color deselectedColor;
    
    public void InitToggle(Color _select, Color _deselect, bool _isOn = false)
    {
        selectedColor = _select;
        deselectedColor = _deselect;

        // InitToggle must run before OnStateChange, because OnStateChange reads toggleRef.
        toggleRef = GetComponent<Toggle>();

        toggleRef.isOn = _isOn;
        // For a toggle that starts on, this saves the already-saved track again and calls
        // ChangeBackgroundMusic with it.
        ChangeLabelColor(GameManager.Instance.userData.savedData.MusicTrack);
    }

    public void OnStateChange(int _musicIndex)
    {
        ChangeLabelColor(_musicIndex);
    }

    private void ChangeLabelColor(int _musicIndex)
    {
        if (toggleRef.isOn)
        {
            label.color = selectedColor;
            GameManager.Instance.userData.savedData.MusicTrack = _musicIndex;
            GameManager.Instance.audioManager.ChangeBackgroundMusic(_musicIndex);
        }
        else
        {
            label.color = deselectedColor;
        }
    }
}
