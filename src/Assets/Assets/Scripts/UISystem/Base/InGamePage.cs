/*
 * Drives the in-game HUD: `Show` builds the page for the current level, and event handlers then
 * keep it updated until `Hide`. `Show` decides which score text, progress widget, fever containers
 * and tutorials are visible from the design settings and the current level. It then subscribes the
 * handlers to `ActionsController` events, and `Hide` removes the same handlers. The handlers
 * refresh the score and currency texts, progress fill and fever UI, and play animations. `Awake`
 * must run first, because it caches the `Shadow` components that `Show` writes to. The UI methods
 * at the end send game events or pause through `Time.timeScale`.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InGamePage : AbstractMenuPage {

    #region PARAMETERS

    #region DESIGN

    [Header("Design Parameters")]
    [SerializeField]
    AudioClip[] bestScoreSounds;

    [SerializeField]
    Color newBestScoreColor;

    [SerializeField]
    Color newBestScoreShadowColor;

    [SerializeField]
    RectTransform headerContainer;

    [Header("Fever Animations")]
    [SerializeField]
    FeverAnimation fever1Animation;
    [SerializeField]
    FeverAnimation fever2Animation;
    [SerializeField]
    FeverAnimation fever3Animation;


    #endregion DESIGN

    #region DEV

    [Space(40)]
    [Header("Dev Parameters")]
    [SerializeField]
    UILevelStageProgression levelStageProgression;

    [SerializeField]
    RectTransform progressBar;

    [SerializeField]
    Text normalCurrentScore;

    [SerializeField]
    Text stageCurrentScore;

    [SerializeField]
    Text softCurrency;

    [SerializeField]
    GameObject pausePage;

    [SerializeField]
    GameObject timePrgressBg;

    [SerializeField]
    GameObject endlessIndicator;

    [SerializeField]
    GameObject canonTutorial;

    [SerializeField]
    Animation voodooScoreAnim;

    [SerializeField]
    Animation onFireTutAnim;

    [SerializeField]
    Animation scoreAnim;

    [SerializeField]
    Animation best;

    [SerializeField]
    Animation perfect;

    [SerializeField]
    Animation scoreAnimation;

    [SerializeField]
    Animation[] perfectScorAnimations;

    [SerializeField]
    Animation noMoreTime;

    [SerializeField]
    Image timeProgress;

    [SerializeField]
    Image progressBarImage;

    [SerializeField]
    Text currentLevelText;
    [SerializeField]
    Text nextLevelText;

    [SerializeField]
    Text perfectAnimText;

    [SerializeField]
    SpriteFillAnimation currentProgressionAnimation;

    [SerializeField]
    UIOnFire typeOneFireLinearProgress;

    [SerializeField]
    UIOnFire typeOneFireCircularProgress;

    [SerializeField]
    UIOnFire typeTwoFireLinearProgress;

    [SerializeField]
    UIOnFire typeTwoFireCircularProgress;

    [SerializeField]
    UIOnFire typeThreeFiverProgress;

    [SerializeField]
    UIOnFire typeFourFeverProgress;

    /// <summary>
    /// `ChangeFeverType` fills `mainFever` and `secondFever` from the serialized containers during
    /// `Show`. They stay null until then, so `OnPerfectScore` and `Hide` depend on `Show` having
    /// run first.
    /// </summary>
    UIOnFire mainFever;

    UIOnFire secondFever;

    [SerializeField]
    float increaseProgresionAnimationTime = 0.7f;

    [SerializeField]
    float perfectScoreAnimationDuration = 1f;

    [SerializeField]
    int canonTutorialDisplayTimes = 2;

    Text currentScore;

    Shadow scoreShadow;
    Shadow currentScoreShadow;


    Color defaultScoreColor;

    Color defaultScoreShadowColor;

    Color defaultCurrentScoreColor;

    Color defaultCurrentScoreShadowColor;

    Animation currentAnimation;

    float animationDurationTimer;

    #endregion DEV
    #endregion PARAMETERS

    #region UNITY_METHODS

    /// <summary>
    /// `GetComponent` is used without null checks, so both `softCurrency` and `normalCurrentScore`
    /// need a `Shadow` component; `Show` later writes `effectColor` on both shadows.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        scoreShadow = softCurrency.gameObject.GetComponent<Shadow>();
        defaultScoreShadowColor = scoreShadow.effectColor;
        defaultScoreColor = softCurrency.color;


        currentScoreShadow = normalCurrentScore.gameObject.GetComponent<Shadow>();
        defaultCurrentScoreColor = normalCurrentScore.color;
        defaultCurrentScoreShadowColor = currentScoreShadow.effectColor;
    }

    void Start() {
    }

    /// <summary>
    /// Only the type one and two containers are switched off here. Containers are turned back on
    /// only through `mainFever` or `secondFever` in `OnPerfectScore`.
    /// </summary>
    void HideOnFireUI()
    {
        typeOneFireCircularProgress.gameObject.SetActive(false);
        typeOneFireLinearProgress.gameObject.SetActive(false);
        typeTwoFireLinearProgress.gameObject.SetActive(false);
        typeTwoFireCircularProgress.gameObject.SetActive(false);
    }

    /// <summary>
    /// The field is passed by `ref` so one method can fill either `mainFever` or `secondFever`.
    /// `Type1` and `Type2` map to the linear containers, not the circular ones. For example,
    /// `Type3` stores `typeThreeFiverProgress` and calls `Init(Type3)` on it. A value that matches
    /// no case leaves the field as it was, and `Init` runs on that earlier value.
    /// </summary>
    void ChangeFeverType(ref UIOnFire feverContainer, FeverTypes feverType) {
        switch (feverType) {
            case FeverTypes.Type1:
                feverContainer = typeOneFireLinearProgress;
                break;
            case FeverTypes.Type2:
                feverContainer = typeTwoFireLinearProgress;
                break;
            case FeverTypes.Type3:
                feverContainer = typeThreeFiverProgress;
                break;
            case FeverTypes.Type4:
                feverContainer = typeFourFeverProgress;
                break;
        }

        feverContainer.Init(feverType);
    }

    /// <summary>
    /// The first shot after `Show` dismisses the cannon tutorial that `CheckCanonTutorial` may have
    /// turned on.
    /// </summary>
    void OnShoot() {
        if (canonTutorial.activeSelf) {
            canonTutorial.gameObject.SetActive(false);
        }
    }

    #endregion UNITY_METHODS

    #region CLASS_METHODS

    /// <summary>
    /// Order matters in `Show`: `currentScore` must be chosen before its text and colour are
    /// written. Its visibility is set more than once, and the last write wins.
    /// </summary>
    public override void Show()
    {
        base.Show();

        CheckCanonTutorial();
        HideOnFireUI();
        HideOnFireTut();
        endlessIndicator.SetActive(GameManager.Instance.levelController.currentLevel.isendless);

        normalCurrentScore.gameObject.SetActive(!DesignData.Instance.Settings.IsStageGame);
        stageCurrentScore.gameObject.SetActive(DesignData.Instance.Settings.IsStageGame);

        // `AnimateVoodooScore` also writes to the text chosen here, so it keeps targeting that
        // text until the next `Show`.
        currentScore = DesignData.Instance.Settings.IsStageGame ? stageCurrentScore : normalCurrentScore;

        if (DesignData.Instance.Settings.useTwoFevers) {
            ChangeFeverType(ref mainFever, DesignData.Instance.Settings.mainFeverInfo.feverType);
            ChangeFeverType(ref secondFever, DesignData.Instance.Settings.secondFeverInfo.feverType);
        }
        else {
            ChangeFeverType(ref mainFever, DesignData.Instance.Settings.mainFeverInfo.feverType);
        }

        // Non-endless normal levels get the fill bar and non-endless stage games get the stage
        // widget. Endless levels get neither.
        progressBar.gameObject.SetActive(!GameManager.Instance.levelController.currentLevel.isendless && !DesignData.Instance.Settings.IsStageGame);
        levelStageProgression.gameObject.SetActive(!GameManager.Instance.levelController.currentLevel.isendless && DesignData.Instance.Settings.IsStageGame);
        levelStageProgression.InitStageProgression();

        bool useEndless = GameManager.Instance.levelController.currentLevel.isendless;

        currentScore.gameObject.SetActive(DesignData.Instance.Settings.useVoodooScoring);
        currentScore.text = useEndless ? GameManager.Instance.userData.currentSession.currentEndlessScore.ToString() : GameManager.Instance.userData.currentSession.currentScore.ToString();
        currentScore.color = DesignData.Instance.Settings.environmentSkin.uiScoreColor;

        softCurrency.gameObject.SetActive(DesignData.Instance.Settings.displayCoins);

        // This condition reduces to `!isMode || isendless`, so mode levels show the score only
        // when they are endless. It overrides the `useVoodooScoring` choice made a few lines
        // above.
        if (!GameManager.Instance.levelController.currentLevel.isMode || (GameManager.Instance.levelController.currentLevel.isMode && GameManager.Instance.levelController.currentLevel.isendless)) {

            currentScore.gameObject.SetActive(true);

        } else {

            currentScore.gameObject.SetActive(false);
        }

        softCurrency.text = GameManager.Instance.userData.savedData.SoftCurrency.ToString();
        softCurrency.color = DesignData.Instance.Settings.environmentSkin.uiScoreColor;

        scoreShadow.effectColor = DesignData.Instance.Settings.environmentSkin.uiScoreShadowColor;

        currentScoreShadow.effectColor = DesignData.Instance.Settings.environmentSkin.uiScoreShadowColor;

        best.gameObject.SetActive(false);
        timeProgress.gameObject.SetActive(false);
        timePrgressBg.SetActive(false);

        perfect.gameObject.SetActive(false);

        int currentLevelNo = 0;
        int nextLevelNo = 0;

        // In mode levels the current number is the unlocked level for this player type and world.
        // The next number is -1 on the last level, which the text shows as "F". Otherwise the
        // endless index is used: index 4 shows 4 and 5.
        if (GameManager.Instance.levelController.currentLevel.isMode) {
            World currentWorld = GameManager.Instance.levelController.currentLevel.world;
            PlayerType pt = GameManager.Instance.levelController.currentLevel.playerType;

            currentLevelNo = GameManager.Instance.userData.savedData.GetModUnlockedLevel(pt, currentWorld);

            nextLevelNo = GameManager.Instance.levelController.currentLevel.isLastLevel ? -1 : currentLevelNo + 1;
        }
        else {
            currentLevelNo = GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex;

            nextLevelNo = currentLevelNo + 1;
        }

        currentLevelText.text = currentLevelNo.ToString();

        nextLevelText.text = nextLevelNo == -1 ? "F" : nextLevelNo.ToString();

        progressBarImage.fillAmount = 0;

        // `Show` and `Hide` must alternate, because `+=` adds a handler again on every call. A
        // second `Show` without a `Hide` would run each handler twice per event.
        ActionsController.Instance.onCurrentScoreChanged += OnPlayerCoin;
        ActionsController.Instance.onSoftCurrencyChanged += OnPlayerSoftCurrency;
        ActionsController.Instance.onLevelProgressionIncreased += OnProgressionIncreased;
        ActionsController.Instance.onPerfectScore += OnPerfectScore;
        ActionsController.Instance.onHitMessage += OnHitMessage;
        ActionsController.Instance.onChangeInvincibility += OnChangeInvincibility;

        ActionsController.Instance.onShoot += OnShoot;
        ActionsController.Instance.onChangeStageProgress += OnChangeStageProgress;

        GameManager.Instance.adsController.ShowBanner();

        if (!DesignData.Instance.Settings.displayInGameScore && !GameManager.Instance.levelController.currentLevel.isMode)
            normalCurrentScore.gameObject.SetActive(false);

    }

    /// <summary>
    /// `Hide` removes the same eight handlers that `Show` added. It resets the fill bar and its
    /// animation so the next `Show` starts from zero.
    /// </summary>
    public override void Hide(OnHideAnimationEnd _hide) {
        base.Hide(_hide);

        ActionsController.Instance.onCurrentScoreChanged -= OnPlayerCoin;
        ActionsController.Instance.onSoftCurrencyChanged -= OnPlayerSoftCurrency;
        ActionsController.Instance.onLevelProgressionIncreased -= OnProgressionIncreased;
        ActionsController.Instance.onPerfectScore -= OnPerfectScore;
        ActionsController.Instance.onHitMessage -= OnHitMessage;
        ActionsController.Instance.onChangeInvincibility -= OnChangeInvincibility;
        ActionsController.Instance.onChangeStageProgress -= OnChangeStageProgress;
        ActionsController.Instance.onShoot -= OnShoot;

        progressBarImage.fillAmount = 0;
        currentProgressionAnimation.Reset();

        mainFever.gameObject.SetActive(false);
    }

    private void OnChangeInvincibility(bool _on) {
    }

    /// <summary>
    /// The tutorial appears only when a weapon prefab is set and the saved counter is below
    /// `canonTutorialDisplayTimes`. The counter rises once per `Show`, so with the default of 2 it
    /// appears on the first two shows only.
    /// </summary>
    void CheckCanonTutorial() {

        if (DesignData.Instance.Settings.weaponPrefab != null && GameManager.Instance.userData.savedData.CanonTutorialDisplayed < canonTutorialDisplayTimes) {
            canonTutorial.gameObject.SetActive(true);
            GameManager.Instance.userData.savedData.CanonTutorialDisplayed++;
        }
        else {
            canonTutorial.gameObject.SetActive(false);
        }
    }

    void OnChangeStageProgress() {
        levelStageProgression.UpdateStageProgression();
    }

    /// <summary>
    /// `perfectAnimText` must carry a `Shadow`, since its `effectColor` is set without a null
    /// check.
    /// </summary>
    private void OnHitMessage() {
        perfectAnimText.text = DesignData.Instance.Settings.GetHitMessage();

        perfectAnimText.color = DesignData.Instance.Settings.environmentSkin.uiScoreColor;
        perfectAnimText.gameObject.GetComponent<Shadow>().effectColor = DesignData.Instance.Settings.environmentSkin.uiScoreShadowColor;

        perfect.gameObject.SetActive(true);
        perfect.Play();
    }

    private void OnPlayerSoftCurrency(int _point) {
        softCurrency.text = _point.ToString();

        if (scoreAnimation != null) {
            scoreAnimation.Play();
        }
    }

    /// <summary>
    /// `_points` is ignored: after `voodooScoreUIAnimationDelay` seconds, `AnimateVoodooScore`
    /// reads the score from the session instead. `Invoke` finds the method by its name string, so
    /// renaming `AnimateVoodooScore` requires changing this string too.
    /// </summary>
    private void OnPlayerCoin(int _points) {
        Invoke("AnimateVoodooScore", DesignData.Instance.Settings.voodooScoreUIAnimationDelay);
    }

    private void AnimateVoodooScore() {
        voodooScoreAnim.Play();

        bool useEndless = GameManager.Instance.levelController.currentLevel.isendless;

        // This is the same endless-or-normal choice that `Show` makes, so both show the same
        // session value.
        currentScore.text = useEndless ? GameManager.Instance.userData.currentSession.currentEndlessScore.ToString() : GameManager.Instance.userData.currentSession.currentScore.ToString();
    }

    /// <summary>
    /// The fever is stored in the session first, because the on-fire check below reads it from
    /// there. With two fevers, whichever container matches the type is turned on. If neither
    /// matches, no container starts, but the vignette and tutorial logic still run.
    /// </summary>
    private void OnPerfectScore(FeverInfo feverType) {

        GameManager.Instance.userData.currentSession.currentFever = feverType;

        if (DesignData.Instance.Settings.useTwoFevers) {

            if (feverType.feverType == mainFever.feverType) {
                mainFever.gameObject.SetActive(true);
                mainFever.StartInvincible();
            } else if (feverType.feverType == secondFever.feverType) {
                secondFever.gameObject.SetActive(true);
                secondFever.StartInvincible();
            }

        } else {
            mainFever.gameObject.SetActive(true);
            mainFever.StartInvincible();
        }

        UIManager.Instance.ActivateFireVigniete(DesignData.Instance.Settings.useOnFireVigniete && true);

        // Only `Type1` counts as on fire. `SawOnFireTut` is saved, so the tutorial plays once
        // overall and hides itself after `invincibleTime` seconds.
        bool isOnFire = GameManager.Instance.userData.currentSession.currentFever.feverType == FeverTypes.Type1;

        if (isOnFire && !GameManager.Instance.userData.savedData.SawOnFireTut) {
            onFireTutAnim.gameObject.SetActive(true);
            onFireTutAnim.Play();

            GameManager.Instance.userData.savedData.SawOnFireTut = true;
            Invoke("HideOnFireTut", DesignData.Instance.Settings.invincibleTime);
        }

    }

    void HideOnFireTut()
    {
        onFireTutAnim.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stage games skip the fill bar entirely. Otherwise the fill animates from its current amount
    /// to `progression / finishTarget`, capped at 1. The float cast avoids integer division:
    /// progression 3 of target 12 animates to 0.25, and 15 of 12 stops at 1.
    /// </summary>
    private void OnProgressionIncreased(int _progression) {

        if (!DesignData.Instance.Settings.IsStageGame) {
            if (currentProgressionAnimation != null && progressBarImage != null) {
                currentProgressionAnimation.Init(increaseProgresionAnimationTime,
                                             progressBarImage.fillAmount,
                                             Mathf.Min(1,
                                             (float) _progression / GameManager.Instance.levelController.currentLevel.finishTarget),
                                             null,
                                             null);
            }
        }
    }

    /// <summary>
    /// The loop checks once per frame end until `best` stops playing, then plays the
    /// "BestScoreIdle" clip. That clip must exist on the same `Animation` component.
    /// </summary>
    private IEnumerator OnIdleAnimation() {

        while (best.isPlaying) {
            yield return new WaitForEndOfFrame();
        }

        best.Play("BestScoreIdle");
    }

    #endregion CLASS_METHODS

    #region UI_METHODS

    /// <summary>
    /// `timeScale` 0 freezes time-scaled updates and animations until `OnResumeGame` sets it back
    /// to 1.
    /// </summary>
    public void OnPauseGame() {
        pausePage.SetActive(true);
        Time.timeScale = 0f;
    }

    public void OnResumeGame() {
        pausePage.SetActive(false);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// When the app goes to the background (`_status` true) while this page is active, the game
    /// pauses. It stays paused on return until `OnResumeGame` is called.
    /// </summary>
    private void OnApplicationPause(bool _status) {

        if (gameObject.activeSelf && _status) {
            OnPauseGame();
        }
    }

    //The +1 Button clicked, it sends the collect points event
    public void OnScoreButton() {
        ActionsController.Instance.SendPlayerCollectPoints(1);
    }

    //The Perfect Button clicked, it sends the collect points and perfect score events
    public void OnPerfectButton() {
        // This sends 2 points plus a perfect-score event that always carries the main fever info,
        // so the button never triggers the second fever.
        ActionsController.Instance.SendPlayerCollectPoints(2);
        ActionsController.Instance.SendPerfectScore(DesignData.Instance.Settings.mainFeverInfo);
    }

    //The OnFever button pressed, it sends the fever mode event
    public void OnFeverMode(bool _on) {
        ActionsController.Instance.SendOnFeverMode(_on);
    }

    //It sends the Event of Dying
    public void OnGameOver() {
        ActionsController.Instance.SendPlayerDeath(-1);
    }

    //It sends the Event of Winning the Game
    public void OnWinGmae() {
        ActionsController.Instance.SendOnFinishLevel();
    }

    //It sends the Event of Passing a Layer
    public void OnPassLayer() {
        // The progression sent is one past the session's current value. For example, at
        // progression 5, `OnProgressionIncreased` later receives 6.
        ActionsController.Instance.SendOLevelnProgressionIncreased(GameManager.Instance.userData.currentSession.currentProgression + 1);
    }

    #endregion UI_METHODS
}
