/*
 * Two-button confirmation dialog. OpenPopup fills the title, the message and both button labels,
 * and registers the OK and cancel callbacks that the base class's OnOkBtn and OnCancelBtn invoke.
 * StartWaitAnim locks both buttons and cycles "Wait" dots on the OK label until ClosePopup stops
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ConfirmationPopup : MenuPopup
{

    [SerializeField]
    private Text title;
    [SerializeField]
    private Text info;
    [SerializeField]
    private Text okText;
    [SerializeField]
    private Text cancelText;
    [SerializeField]
    private Button okBtn;
    [SerializeField]
    private Button cancelBtn;

    private bool waitAnimStarted = false;
    private int dotsCounter;

    public void OpenPopup(string _title, string _info, string _okText, string _cancelText, OnOk _onOk, OnCancel _onCancel)
    {
        ClearDelegates();
        title.text = _title;
        info.text = _info;
        okText.text = _okText;
        cancelText.text = _cancelText;

        // SetButtons takes the cancel callback first, then the OK callback.
        SetButtons(_onCancel, _onOk);

        Open();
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
        Close();
    }

    public void StartWaitAnim()
    {
        dotsCounter = 1;
        waitAnimStarted = true;
        okBtn.interactable = false;
        cancelBtn.interactable = false;

        StartCoroutine("WaitAnim");
    }

    /// <summary>
    /// The loop has no exit condition, so only StopCoroutine by name, as in ClosePopup, ends it.
    /// From dotsCounter 1 the label reads "Wait.", "Wait..", "Wait..." and repeats each second.
    /// </summary>
    IEnumerator WaitAnim()
    {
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

    public void PlaySound()
    {
        ActionsController.Instance.SendPlayButtonSound();
    }

}
