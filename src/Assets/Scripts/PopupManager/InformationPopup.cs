/*
 * Single-button message popup. OpenPopup sets the title, the message and the button label, and
 * registers an OK callback that the base OnOkBtn invokes before closing. StartWaitAnim locks the
 * button and cycles "Loading" dots on its label each second. ClosePopup or ChangeText ends that
 * state, and ChangeText also swaps in new texts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InformationPopup : MenuPopup
{
    [SerializeField]
    Text title;
    [SerializeField]
    Text info;
    [SerializeField]
    Text okText;
    [SerializeField]
    private Button onBtn;

    private bool waitAnimStarted = false;
    private int dotsCounter;
    

    public void OpenPopup(string _title, string _info, string _okText, OnOk _onOk)
    {
        UIManager.Instance.currentPopup = this;
        ClearDelegates();
        title.text = _title;
        info.text = _info;
        okText.text = _okText;
        SetButtons(_onOk);
        Open();
    }

    public void ClosePopup()
    {
        if (waitAnimStarted)
        {
            StopCoroutine("WaitAnim");
            waitAnimStarted = false;
            onBtn.interactable = true;
        }
        Close();
    }

    public void StartWaitAnim()
    {
        dotsCounter = 1;
        waitAnimStarted = true;
        onBtn.interactable = false;

        StartCoroutine("WaitAnim");
    }

    IEnumerator WaitAnim()
    {
        // The loop ends when waitAnimStarted is false as well as on StopCoroutine. From
        // dotsCounter 1 the label cycles through one, two, then three dots.
        while (waitAnimStarted)
        {
            if (dotsCounter % 3 == 0)
                okText.text = "Loading...";
            else if (dotsCounter % 3 == 2)
                okText.text = "Loading..";
            else
                okText.text = "Loading.";

            ++dotsCounter;

            yield return new WaitForSeconds(1);
        }
    }

    public void ChangeText(string _btnText, string _infoText)
    {
        // Stopping by name matches the string-based StartCoroutine in StartWaitAnim.
        StopCoroutine("WaitAnim");
        waitAnimStarted = false;
        onBtn.interactable = true;
        okText.text = _btnText;
        info.text = _infoText;
    }


    public void PlaySound()
    {
        ActionsController.Instance.SendPlayButtonSound();
    }


}
