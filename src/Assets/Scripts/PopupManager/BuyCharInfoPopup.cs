/*
 * Confirms buying a character for a soft-currency price. OpenPopup stores the character index and
 * the price, then opens the popup. OnBuy buys only when the saved soft currency covers the price.
 * While waiting, the OK button is locked and a one-second loop animates "Loading" dots on its
 * label; StartWaitAnim begins that state and ClosePopup or ChangeText ends it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuyCharInfoPopup : MenuPopup
{
    [SerializeField]
    private string text;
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

    private int amount = 0;
    private int chIndex = 0;

    public void OpenPopup(int _chIndex, int _amount)
    {
        amount = _amount;
        chIndex = _chIndex;
        info.text = "Buy this character for " + _amount;
        ClearDelegates();
        Open();
    }


    public void OnBuy()
    {
        // With too little currency nothing happens and the popup stays open. On success the
        // current page must be a CharacterSelectPage, since the cast result is used without a
        // check.
        if (amount <= GameManager.Instance.userData.savedData.SoftCurrency)
        {
            GameManager.Instance.skinManager.BuyCharacter(chIndex);
            (UIManager.Instance.currentPage as CharacterSelectPage).OnPremiumButton();
            Close();
        }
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

    /// <summary>
    /// Starting from dotsCounter 1, the label reads "Loading.", "Loading..", "Loading..." and
    /// repeats, one step per second. The loop also ends once waitAnimStarted is cleared.
    /// </summary>
    IEnumerator WaitAnim()
    {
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
        StopCoroutine("WaitAnim");
        waitAnimStarted = false;
        onBtn.interactable = true;
        okText.text = _btnText;
        info.text = _infoText;
    }

    public void PlaySound()
    {

    }


}
