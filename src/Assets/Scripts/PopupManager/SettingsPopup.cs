/*
 * Settings panel for music, sound and vibration. Each setting has an on icon and an off icon, and
 * the handlers flip the matching saved flag together with its icons. OpenPopup first syncs all
 * icons from saved data, hides the vibration pair when the game design has no vibration, and hides
 * the restore container. Other buttons open the privacy popup, restore purchases or close the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopup : MenuPopup
{
    [SerializeField]
    private GameObject musicOff;
    [SerializeField]
    private GameObject musicOn;
    [SerializeField]
    private GameObject soundOff;
    [SerializeField]
    private GameObject soundOn;
    [SerializeField]
    private GameObject virbationOn;
    [SerializeField]
    private GameObject virbationOff;
    [SerializeField]
    private GameObject restoreContainer;
    [SerializeField]
    private InputField inputField;

    //Invoked when clicked on a settings button and the popup is opended
    public void OpenPopup()
    {
        ChangeSoundIcon();
        musicOn.SetActive(GameManager.Instance.userData.savedData.MusicOn);
        musicOff.SetActive(!GameManager.Instance.userData.savedData.MusicOn);

        // When the design has no vibration, both vibration icons are hidden rather than synced.
        if (DesignData.Instance.Settings.vibrationGame)
        {
            ChangeVibrationIcon();
        }
        else
        {
            virbationOff.SetActive(false);
            virbationOn.SetActive(false);
        }

        // restoreContainer may be unassigned, hence the null check.
        if (restoreContainer != null)
        {
            restoreContainer.SetActive(false);
        }

        Open();
    }

    public void OnDebugSoundChanged(string _args)
    {
        Debug.Log(_args);
        // The debug change uses the input field's current text; _args is only logged.
        GameManager.Instance.audioManager.DebugChangeSounds(inputField.text);
    }

    public void MuteMusic()
    {
        // Each mute and unmute handler sets both icons explicitly, so exactly one of the pair is
        // active afterwards.
        musicOn.SetActive(false);
        musicOff.SetActive(true);
        GameManager.Instance.userData.savedData.MusicOn = false;
    }

    public void UnmuteMusic()
    {
        musicOn.SetActive(true);
        musicOff.SetActive(false);
        GameManager.Instance.userData.savedData.MusicOn = true;
    }

    public void MuteSound()
    {
        soundOn.SetActive(false);
        soundOff.SetActive(true);
        GameManager.Instance.userData.savedData.SoundOn = false;
    }

    public void UnmuteSound()
    {
        soundOn.SetActive(true);
        soundOff.SetActive(false);
        GameManager.Instance.userData.savedData.SoundOn = true;
    }

   
    public void OnVibrationOn()
    {
        virbationOn.SetActive(true);
        virbationOff.SetActive(false);
        GameManager.Instance.userData.savedData.IsVibrationOn = true;
    }

    public void OnVibrationOff()
    {
        virbationOn.SetActive(false);
        virbationOff.SetActive(true);
        GameManager.Instance.userData.savedData.IsVibrationOn = false;
    }

    public void OnPrivacyPopup()
    {
        ActionsController.Instance.SendPlayButtonSound();
        UIManager.Instance.privacyPopup.Open();
        Close();
    }

    public void OnRestoreButton()
    {
        // Delegates entirely to the project SDK; nothing in the panel changes.
        GameManager.Instance.projectSDK.RestorePurchases();
    }

    public void OnCloseButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        Close();
    }

    private void ChangeSoundIcon()
    {
        // Used only by OpenPopup to match the sound icons to the saved flag.
        if (GameManager.Instance.userData.savedData.SoundOn)
        {
            soundOn.SetActive(true);
            soundOff.SetActive(false);
        }
        else
        {
            soundOn.SetActive(false);
            soundOff.SetActive(true);
        }
    }

    private void ChangeVibrationIcon()
    {
        if (GameManager.Instance.userData.savedData.IsVibrationOn)
        {
            virbationOn.SetActive(true);
            virbationOff.SetActive(false);
        }
        else
        {
            virbationOn.SetActive(false);
            virbationOff.SetActive(true);
        }
    }

    public void OnVibrationButton()
    {
        // Flips only the saved flag. The icons change only through OnVibrationOn, OnVibrationOff
        // or the next OpenPopup.
        GameManager.Instance.userData.savedData.IsVibrationOn = !GameManager.Instance.userData.savedData.IsVibrationOn;
    }

}
