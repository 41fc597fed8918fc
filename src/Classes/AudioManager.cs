using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the background music and the game's sounds (button, shoot, die) as the player's settings allow.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [Header("Dev Parameters")]
    [SerializeField]
    private AudioSource musicSource;
    [SerializeField]
    private AudioSource soundSource;
    [SerializeField]
    private AudioClip buttonSound;
    [SerializeField]
    private List<AudioClip> backgroundMusics;

    private void Awake()
    {
        ActionsController.Instance.onPlayButtonSound += OnPlayButtonSound;
        ActionsController.Instance.onShoot += OnShoot;
        ActionsController.Instance.onPlayerDeath += OnPlayerDeath;
    }

    private void Update()
    {
        //the settings popup turns the music on and off
        musicSource.mute = !GameManager.Instance.userData.savedData.MusicOn;
    }

    public void InitAudioManager()
    {
        ChangeBackgroundMusic(GameManager.Instance.userData.savedData.MusicTrack);
    }

    public void ChangeBackgroundMusic(int _musicIndex)
    {
        //no music of that index: the music stays as it is
        if (_musicIndex < 0 || _musicIndex >= backgroundMusics.Count)
        {
            return;
        }

        musicSource.clip = backgroundMusics[_musicIndex];
        musicSource.loop = true;
        musicSource.mute = !GameManager.Instance.userData.savedData.MusicOn;
        musicSource.Play();
    }

    /// <summary>
    /// Debug field of the settings popup: the index of the background music to try.
    /// </summary>
    public void DebugChangeSounds(string _sounds)
    {
        int _musicIndex;
        if (int.TryParse(_sounds, out _musicIndex))
        {
            ChangeBackgroundMusic(_musicIndex);
        }
    }

    private void OnPlayButtonSound()
    {
        PlaySound(buttonSound);
    }

    private void OnShoot()
    {
        PlaySound(DesignData.Instance.Settings.shootSound);
    }

    private void OnPlayerDeath(int _layerIndex)
    {
        PlaySound(DesignData.Instance.Settings.dieSound);
    }

    private void PlaySound(AudioClip _clip)
    {
        if (_clip != null && GameManager.Instance.userData.savedData.SoundOn)
        {
            soundSource.PlayOneShot(_clip);
        }
    }
}
