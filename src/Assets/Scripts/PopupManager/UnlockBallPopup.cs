/*
 * Announces an unlocked character. OpenPopup fills the texts and both button callbacks, sets the
 * icon from the skin manager's texture for the given id, opens the popup, and then plays each
 * assigned particle system. StartWaitAnim locks both buttons and cycles "Wait" dots on the OK
 * label each second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockBallPopup : MenuPopup
{
    [SerializeField]
    Text title;
    [SerializeField]
    Text info;
    [SerializeField]
    Text okText;
    [SerializeField]
    Text cancelText;
    [SerializeField]
    Image charIcon;
    [SerializeField]
    Button okBtn;
    [SerializeField]
    Button cancelBtn;
    [SerializeField]
    ParticleSystem[] particlesToPlay;

    private bool waitAnimStarted = false;
    private int dotsCounter;


    public void OpenPopup(string _title, string _info, int _charId, string _okText, string _cancelText, OnOk _onOk, OnCancel _onCancel)
    {
        ClearDelegates();
        title.text = _title;
        info.text = _info;
        okText.text = _okText;
        cancelText.text = _cancelText;

        SetButtons(_onCancel, _onOk);

        charIcon.sprite = GameManager.Instance.skinManager.GetPlayerSkin(_charId).playerTexture;

        Open();
        // Runs after Open has activated the popup object.
        PlayParticles();
    }

    public void ClosePopup()
    {
        if (waitAnimStarted)
        {
            StopCoroutine("WaitAnim");
            waitAnimStarted = false;
            okBtn.interactable = true;
            cancelBtn.interactable = true;
        }
        // This deactivates the object directly rather than through Close, so no CloseAnim plays
        // and UIManager's current popup is not cleared here. Deactivation also ends any coroutines
        // running on this object.
        this.gameObject.SetActive(false);
    }

    public void StartWaitAnim()
    {
        dotsCounter = 1;
        waitAnimStarted = true;
        okBtn.interactable = false;
        cancelBtn.interactable = false;

        StartCoroutine(WaitAnim());
    }

    IEnumerator WaitAnim()
    {
        // The loop has no exit condition of its own. From dotsCounter 1 the label cycles "Wait.",
        // "Wait..", "Wait...".
        while (true)
        {
            if (dotsCounter % 3 == 0)
                okText.text = "Wait...";
            else if (dotsCounter % 3 == 2)
                okText.text = "Wait..";
            else
                okText.text = "Wait.";

            ++dotsCounter;

            yield return new WaitForSeconds(1);
        }
    }

    private void PlayParticles()
    {
        foreach(ParticleSystem particle in particlesToPlay)
        {
            // Empty array slots are skipped.
            if(particle != null)
            {
                particle.Play();
            }
        }
    }

    public void PlaySound()
    {
        ActionsController.Instance.SendPlayButtonSound();
    }

}
