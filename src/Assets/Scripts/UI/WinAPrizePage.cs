/*
 * A prize page that awards a random character from ordered batches. Show resets the page to the
 * first view with the win button. Pressing the button plays the spin animation, and after
 * openAnimationDelay seconds OpenGift switches to the second view. It then picks and buys a skin
 * from the current batch, shows its sprite and name, advances the saved batch counter and raises
 * onWinAPrize. GetBatch moves forward through prizeBatches, pruning owned characters and skipping
 * batches left empty, and falls back to all locked characters once the batches run out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinAPrizePage : AbstractMenuPage
{
    public delegate void OnWinAPrize();

    // Dev
    [SerializeField]
    public CharactersList[] prizeBatches;
    [Space]
    [Header("Dev Paramters")]
    [SerializeField]
    private Text coinsToUnlockText;

    // design
    [Header("Design Paramters")]
    [SerializeField]
    private float openAnimationDelay = 5f;

    [SerializeField]
    private GameObject firstPage;
    [SerializeField]
    private GameObject secondPage;
    [SerializeField]
    private Text headerCoin;
    [SerializeField]
    private Image leftAnimBall;
    [SerializeField]
    private Text characterName;
    [SerializeField]
    private GameObject animGo;
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private Animation openePrizeAnim;
    [SerializeField]
    private GameObject winButton;

    public OnWinAPrize onWinAPrize;

    private int currentIndex = -1;
    public float animSpeed = 130;

    int currentBatch;
    List<int> CharactersUnlocked;

    List<int> currentBatchList;

    public override void Show()
    {
        base.Show();
        GameManager.Instance.projectSDK.HideBanner();
        winButton.SetActive(true);
        firstPage.SetActive(true);
        secondPage.SetActive(false);
        coinsToUnlockText.text = DesignData.Instance.Settings.currencyToBuyPlayerSkin.ToString();

        UpdateHeader();
    }

    void ChangeAnimSprite()
    {
        // currentIndex holds the id of the won skin. It starts at -1, and this method runs only
        // after OpenGift has set it.
        leftAnimBall.sprite = GameManager.Instance.skinManager.GetPlayerSkin(currentIndex).playerTexture;
        characterName.text = GameManager.Instance.skinManager.GetPlayerSkin(currentIndex).CharacterName;
    }

    public void OnButtonClick()
    {
        ActionsController.Instance.SendPlayButtonSound();
        winButton.SetActive(false);
        StartCoroutine(OpenGiftAnim());
    }

    void UpdateHeader()
    {
        headerCoin.text = GameManager.Instance.userData.savedData.SoftCurrency.ToString();
    }

    // Dev

    public void GoBack()
    {
        ActionsController.Instance.SendPlayButtonSound();
        // A null current level sends the player to the main page. Otherwise a finished level
        // returns to the endless win page and an unfinished one to the game-over page.
        if (GameManager.Instance.levelController.currentLevel == null)
        {
            UIManager.Instance.ChangePage(UIManager.Pages.Main);
        }
        else if (GameManager.Instance.levelController.currentLevel.finished)
        {
            UIManager.Instance.ChangePage(UIManager.Pages.WinEndless);
        }
        else
        {
            UIManager.Instance.ChangePage(UIManager.Pages.EndlessGameOver);
        }
    }

    public void OnContinue()
    {
        ActionsController.Instance.SendPlayButtonSound();
        if (GameManager.Instance.levelController.currentLevel == null)
        {
            UIManager.Instance.ChangePage(UIManager.Pages.Main);
            return;
        }

        // For a finished level, the level's own continue takes over. Otherwise the won skin is
        // equipped and the unplayed flag is cleared before leaving.
        if (GameManager.Instance.levelController.currentLevel.finished)
        {
            GameManager.Instance.levelController.currentLevel.OnContinue();
        }
        else
        {
            // equip player skin
            GameManager.Instance.skinManager.SetPlayerSkin(currentIndex);
            GameManager.Instance.userData.savedData.HasUnplayedSkin = false;
            OnCollectedPrize();
        }
    }

    /// <summary>
    /// Uses the same routing as OnContinue, but keeps the current skin and leaves HasUnplayedSkin
    /// as it is.
    /// </summary>
    public void OnContinueWithCurrentSkin()
    {
        ActionsController.Instance.SendPlayButtonSound();
        if (GameManager.Instance.levelController.currentLevel == null)
        {
            UIManager.Instance.ChangePage(UIManager.Pages.Main);
            return;
        }

        if (GameManager.Instance.levelController.currentLevel.finished)
        {
            GameManager.Instance.levelController.currentLevel.OnContinue();
        }
        else
        {
            OnCollectedPrize();
        }
    }

    void OnCollectedPrize()
    {
        // A positive session score leads to the game-over page, and a score of zero leads to the
        // main page.
        if (GameManager.Instance.userData.currentSession.currentScore > 0)
        {
            UIManager.Instance.ChangePage(UIManager.Pages.EndlessGameOver);
        }
        else
        {
            UIManager.Instance.ChangePage(UIManager.Pages.Main);
        }
    }

    public void OnStorePage()
    {
        UIManager.Instance.ChangePage(UIManager.Pages.CharacterSelect);
    }

    IEnumerator OpenGiftAnim()
    {
        anim.Play("PrizeSpinAnimation");
        // The wait is set by openAnimationDelay (5 s by default), not by the length of the
        // animation clip.
        yield return new WaitForSeconds(openAnimationDelay);
        OpenGift();
    }

    // dev

    public void OpenGift()
    {
        firstPage.SetActive(false);
        secondPage.SetActive(true);

        // The flag is set before the batch lookup and cleared again below if there is nothing left
        // to win.
        GameManager.Instance.userData.savedData.HasUnplayedSkin = true;

        if (openePrizeAnim != null)
        {
            openePrizeAnim.Play();
        }
        currentBatch = GameManager.Instance.userData.savedData.CharacterBatch;
        CharactersUnlocked = GameManager.Instance.userData.savedData.characters;
        GetBatch();
        // An empty list here can only come from the locked-character fallback, so nothing is
        // awarded and the page continues with the current skin.
        if (currentBatchList.Count == 0)
        {
            GameManager.Instance.userData.savedData.HasUnplayedSkin = false;
            OnContinueWithCurrentSkin();
            return;
        }
        // Random.Range with int arguments excludes the upper bound, so ind is always a valid index
        // from 0 to Count - 1.
        int ind = Random.Range(0, currentBatchList.Count);
        currentIndex = currentBatchList[ind];
        GameManager.Instance.skinManager.BuyCharacter(currentIndex);

        ChangeAnimSprite();
        characterName.text = GameManager.Instance.skinManager.GetPlayerSkin(currentIndex).CharacterName;

        // The counter moves on after every award, so the next prize comes from the following batch
        // even if this batch still has characters left.
        GameManager.Instance.userData.savedData.CharacterBatch++;

        if (onWinAPrize != null)
        {
            onWinAPrize();
        }

        UpdateHeader();
    }

    void GetBatch()
    {
        // Past the last batch, prizes are drawn from all locked characters.
        if (currentBatch >= prizeBatches.Length)
        {
            currentBatchList = GameManager.Instance.skinManager.GetLockedCharacters();
            return;
        }

        // The loop runs over a copy, so owned ids can be removed from the batch's own list during
        // the loop. Those removals stay in prizeBatches for later calls.
        List<int> newList = new List<int>(prizeBatches[currentBatch].characters);
        for (int i = 0; i < newList.Count; i++)
        {
            if (CharactersUnlocked.Contains(newList[i]))
            {
                prizeBatches[currentBatch].characters.Remove(newList[i]);
            }
        }

        // currentBatchList refers to the batch's list itself, not to a copy.
        currentBatchList = prizeBatches[currentBatch].characters;

        // A batch left empty bumps the saved counter and recurses into the next batch. Example:
        // with 3 batches and batch 1 fully owned, the counter becomes 2 and batch 2 is tried. If
        // that batch is empty too, the counter becomes 3 and the locked-character fallback is
        // used.
        if (prizeBatches[currentBatch].characters.Count <= 0)
        {
            currentBatch = ++GameManager.Instance.userData.savedData.CharacterBatch;

            if (currentBatch >= prizeBatches.Length)
            {
                currentBatchList = GameManager.Instance.skinManager.GetLockedCharacters();

            }
            else
            {
                GetBatch();
            }
        }
    }
}
