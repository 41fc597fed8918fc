/*
 * Counts down a wait whose length depends on the Android API level, showing the remaining whole
 * seconds. It then closes itself and initializes the audio manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MenuPopup {
    [Header("Dev Paramters")]
    public Text uiCounter;
    float TimeToWait;
    float timer;
    bool start;

    public override void Open() {
        base.Open();
        int apiLevel = GameManager.getApiInt();
        Debug.LogError("Api level " + apiLevel);
        // API levels below 23, from 23 to 25, and above 25 each select one of three configured
        // wait times.
        if (apiLevel < 23) {
            TimeToWait = DesignData.Instance.Settings.androidLoadingScreenWaitTimeBelow6;
        } else if (apiLevel >= 23 && apiLevel <= 25) {
            TimeToWait = DesignData.Instance.Settings.androidLoadingScreenWaitTimeBelow6_7;
        } else {
            TimeToWait = DesignData.Instance.Settings.androidLoadingScreenWaitTimeAbove7;
        }
        start = true;
        timer = TimeToWait + Time.time;
    }

    private void Update() {
        // `start` is cleared so `Close` and `InitAudioManager` run only once. While waiting, a
        // timer of 12.0 at time 9.4 displays 3.
        if (start && Time.time >= timer) {
            Close();
            GameManager.Instance.audioManager.InitAudioManager();
            start = false;
        } else {
            uiCounter.text = (Mathf.Round(timer - Time.time)).ToString();
        }
    }
}
