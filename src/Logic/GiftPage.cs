/*
 * Runs the free gift screen. Show resets it to the unopened first page, and OpenGiftButton hides
 * the spin button and starts a coroutine that waits for the open animation plus a delay.
 * OnGiftOpened then credits coins, fills the earned and double-gift labels, schedules the next
 * gift time and raises onOpenGift. The first gift ever pays freeGiftCurrencyFirstGiftOpened and
 * later ones pay freeGiftCurrency. Once a gift is opened, Update counts down to the saved gift
 * timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class GiftPage : AbstractMenuPage
{
    [Space]
    [Header("Dev Parameters")]
    [SerializeField]
    private GameObject firstPage;
    [SerializeField]
    private GameObject secondPage;
    
    [SerializeField]
    private Text headerCoins;
    [SerializeField]
    private GOEarnedLabel earnedLabel;
    [SerializeField]
    private GODoubleGiftLabel doubleGift;
    [SerializeField]
    private GOUntilNextLabel untilNext;
    [SerializeField]
    private Text untilNextTime;
    [SerializeField]
    private Animation anim;
    [SerializeField]
    private Animation openedAnimation;
    [SerializeField]
    private GameObject spinButton;

    [SerializeField]
    private float openAnimationDelay = 0.3f;

    public ScoreAnimation scoreAnim;

    [Header("Design Parameters")]
    public int totalLoginsForConstantTime = 20;
    public int constantTimeValue = 120;
    public List<int> timesForFreeGift = new List<int>();

    public delegate void OnOpenGiftDel();
    public OnOpenGiftDel onOpenGift;

    public OnOpenGiftDel onDoubleGift;

    private TimeSpan remainingTime;

    private bool giftOpened = false;

    /// <summary>
    /// Cached from saved data in Show. It keeps the value from before this opening even after
    /// OnGiftOpened saves FirstGiftOpened as true.
    /// </summary>
    private bool firstGiftOpened = false;

    /// <summary>
    /// Index into timesForFreeGift of the last wait used; GetNextValue advances it.
    /// </summary>
    private int currentIndex = 0;

    public override void Show()
    {
        base.Show();
        GameManager.Instance.projectSDK.HideBanner();
        this.anim.Play("WinGiftIdle");
        this.giftOpened = false;
        this.firstPage.SetActive(true);
        this.secondPage.SetActive(false);

        this.spinButton.SetActive(true);
        this.untilNext.gameObject.SetActive(false);

        this.UpdateHeader();
        this.firstGiftOpened = GameManager.Instance.userData.savedData.FirstGiftOpened;


    }
    

    public void OpenGiftButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        this.spinButton.SetActive(false);
        this.StartCoroutine(this.OpenGiftAnim());
    }

    private IEnumerator OpenGiftAnim()
    {
        this.anim.Play("OpenGiftAnimation");

        // Polls once per frame until the open animation stops, then waits a further
        // openAnimationDelay seconds.
        while (this.anim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(this.openAnimationDelay);

        this.OnGiftOpened();
    }

    private void OnGiftOpened()
    {
        int lastTimeFreeGift = GameManager.Instance.userData.savedData.LastTimeFreeGift;
        
        // Resumes from the wait saved last time; a value not in the list restarts at index 0.
        if (!this.timesForFreeGift.Contains(lastTimeFreeGift))
        {
            this.currentIndex = 0;
        }
        else
        {
            this.currentIndex = this.timesForFreeGift.IndexOf(lastTimeFreeGift);
        }

        this.firstPage.SetActive(false);
        this.secondPage.SetActive(true);

        this.earnedLabel.Activate();

        if (!this.firstGiftOpened)
        {
            // The score animation starts from the balance before AddFreeCoins, so it counts up to
            // the new total.
            this.scoreAnim.IncreaseScore(GameManager.Instance.userData.savedData.SoftCurrency,
                GameManager.Instance.userData.savedData.SoftCurrency + DesignData.Instance.Settings.freeGiftCurrencyFirstGiftOpened);
            
            GameManager.Instance.AddFreeCoins(DesignData.Instance.Settings.freeGiftCurrencyFirstGiftOpened);

            this.earnedLabel.Init(DesignData.Instance.Settings.freeGiftCurrencyFirstGiftOpened.ToString());
        }
        else
        {
            // The gift notification is only registered for repeat gifts, and only when the player
            // accepted notifications.
            if (GameManager.Instance.userData.savedData.NotificationPopupStatus == NotificationPopup.ACCEPT)
            {
                GameManager.Instance.RegisterGiftNotification();
            }
            
            this.scoreAnim.IncreaseScore(GameManager.Instance.userData.savedData.SoftCurrency,
                GameManager.Instance.userData.savedData.SoftCurrency + DesignData.Instance.Settings.freeGiftCurrency);

            GameManager.Instance.AddFreeCoins(DesignData.Instance.Settings.freeGiftCurrency);

            this.earnedLabel.Init(DesignData.Instance.Settings.freeGiftCurrency.ToString());
        }

        this.earnedLabel.Animate(true);

        this.doubleGift.gameObject.SetActive(true);
        this.doubleGift.Init(this.firstGiftOpened);
        this.doubleGift.Activate();
        this.doubleGift.Animate(false);
        
        // The next gift unlocks GetNextValue() minutes from now.
        GameManager.Instance.userData.savedData.OpenGiftTimer = UnbiasedTime.Instance.Now().AddMinutes(this.GetNextValue());
        this.giftOpened = true;
        if (this.onOpenGift != null)
        {
            this.onOpenGift();
        }

        GameManager.Instance.userData.savedData.FirstGiftOpened = true;
    }

    private void Update()
    {
        if (this.giftOpened)
        {
            this.remainingTime = GameManager.Instance.userData.savedData.OpenGiftTimer.Subtract(UnbiasedTime.Instance.Now());

            // Once the timer passes, the last shown text stays as it was.
            if (this.remainingTime.TotalSeconds >= 0)
            {
                this.untilNextTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", this.remainingTime.Hours, this.remainingTime.Minutes, this.remainingTime.Seconds);
            }
        }
    }

    private int GetNextValue()
    {
        // After totalLoginsForConstantTime logins, every wait is constantTimeValue and
        // LastTimeFreeGift is left unchanged.
        if (GameManager.Instance.userData.savedData.TotalLogin >= this.totalLoginsForConstantTime)
        {
            return this.constantTimeValue;
        }

        if (!this.firstGiftOpened)
        {
            this.currentIndex = 0;
        }
        else
        {
            // Advances one step but stops at the last entry. For example, with [5, 30, 60] and a
            // last wait of 30, index 1 becomes 2 and returns 60, and after that 60 repeats.
            // Expects at least one entry.
            if (this.timesForFreeGift.Count > this.currentIndex + 1)
            {
                this.currentIndex++;
            }
        }

        GameManager.Instance.userData.savedData.LastTimeFreeGift = this.timesForFreeGift[this.currentIndex];

        return this.timesForFreeGift[this.currentIndex];
    }

    public void OnBackButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        UIManager.Instance.ChangePage((int)Pages.SETTINGS);
    }

    public void UpdateHeader()
    {
        this.headerCoins.text = GameManager.Instance.userData.savedData.SoftCurrency.ToString();
    }

    public void OnStoreButton()
    {
        UIManager.Instance.ChangePage((int)Pages.STORE);
    }
}
