/*
 * Copies the assigned text asset's contents into the privacy label on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivacyPopup : MenuPopup
{

    [SerializeField]
    private TextAsset privacyFile;
    public Text privacyText;
    // Use this for initialization
    void Awake()
    {
        privacyText.text = privacyFile.text;
    }
}
