/*
 * Runs a tap-the-pinata gift round. Each tap credits coins, plays a sound and a pooled particle,
 * and the first tap starts a countdown ring; when the ring empties the pinata breaks, and a forced
 * click breaks it at once. After the break, WaitAndShowWin watches the Animator's Crack state and
 * then shows the win panel with the tap coins plus the BonusController gift. A crystal tween then
 * starts a delayed return to the lose view. Two flags gate input: startCalculate clears when
 * breaking starts, and buyCoins sets when the win panel appears. A tutorial hand loops during the
 * first giftHintMax openings, counted in PlayerPrefs.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GiftView : BaseView {
    
    /// <summary>
    /// Resized in OnEnable to the whole screen, measured in NGUI units by GetSizeWindow.
    /// </summary>
    public UIWidget mainWidget;
    
    public UILabel  labelCoins;
    
    public Animator pinataAnimation;
    
    [SerializeField] private AudioSource      crackHourseAudio;
    [SerializeField] private AudioSource      sucessHourseAudio;
    [SerializeField] private GameObject       perspectiveCamera;
    [SerializeField] private Light            lightDirection;
    [SerializeField] private ParticleSystem   pinataCrackParticleSystem;
    [SerializeField] private List<ParticleSystem> coinTapParticleSystem;
    /// <summary>
    /// Seconds between the break and the crack particles plus success sound, started together by
    /// BrokenPinata.
    /// </summary>
    [SerializeField]                            float particleBrockenWaitTime = 0.3f;
    [SerializeField] private GameObject         additionalOrthogonaryCamera;
    [SerializeField] private UISprite           timerSprite;
    [SerializeField] private GameObject         backButton;
    [SerializeField] private List<AudioSource>  tapAudio = new List<AudioSource>();
    public int clickCounter;
    public int userClickCounter;
    [SerializeField] private GameObject bottonPinataBroken;
    public TweenScale pinateShadowTwSc;
    
    /// <summary>
    /// Read from settings on every access, so each tap credits the current configured value.
    /// </summary>
    private int giftRewardTapReward {
        get {
            return SettingsManager.Instance.settings.giftRewardTapReward;
        }
    }
    
    /// <summary>
    /// Length of the countdown in whole seconds, started by the first tap; the pinata breaks when
    /// it elapses.
    /// </summary>
    private int giftRewardBreakDuration {
        get {
            return SettingsManager.Instance.settings.giftRewardBreakDuration;
        }
    }
    
    /// <summary>
    /// Set when the win panel appears; from then until the next OnEnable, taps and forced breaks
    /// are ignored.
    /// </summary>
    private bool buyCoins;
    public GameObject WinPanel;
    public GameObject giftRoot;
    public UILabel    freeGiftYouWon;
    public UILabel    timeLeftToNext;
    public TweenScale rootForCrystalTwSc;
    public TweenScale rootForLineTwSc;
    public float timeCrystal = 0.2f;
    public float timeLine = 0.3f;
    /// <summary>
    /// True while the pinata can still be broken. Breaking clears it, so later taps do nothing and
    /// the countdown's end does not break it a second time.
    /// </summary>
    bool startCalculate     = true;
    public GameObject bigBackButton;
    /// <summary>
    /// Non-null once the countdown is running, so only the first tap of a round starts it.
    /// </summary>
    Coroutine clickCoroutine = null;
    /// <summary>
    /// Running total shown on the win panel: every tap reward of this round plus the gift amount.
    /// </summary>
    int coinsWin;

    [SerializeField] private TweenAlpha    handRootTweenAlpha;
    [SerializeField] private TweenPosition handTweenPosition;
    [SerializeField] private TweenScale    circleTweenScale;
    [SerializeField] private TweenAlpha    circleTweenAlpha;
    
    /// <summary>
    /// Set on the first tap while the hint is active, so the hand switches to its faster loop only
    /// once per opening.
    /// </summary>
    private bool startSeconTween;
    
    /// <summary>
    /// Restores every per-round flag, counter and visual, so each enabling starts a fresh round.
    /// </summary>
    private void OnEnable() {
        base.OnEnable();
        // Clears triggers left from an earlier round, so a stale Tap or Broken cannot fire right
        // after Activate.
        pinataAnimation.ResetTrigger("Tap");
        pinataAnimation.ResetTrigger("Broken");
        clickCounter = 2;
        userClickCounter = 0;
        buyCoins = false;
        mainWidget.width = (int)GetSizeWindow().x;
        mainWidget.height = (int)GetSizeWindow().y;
        UpdateCoins();
        WinPanel.SetActive(false);
        // Paired with the removal in OnDisable; keeps the coin label current only while the view
        // is enabled.
        CoinsController.onCrystalValueChangeAction += OnCrystalValueChangeAction;
        pinataAnimation.SetTrigger("Activate");
        giftRoot.SetActive(true);
        startCalculate = true;
        bigBackButton.SetActive(false);
        StartShadowTweenScale();
        perspectiveCamera.SetActive(true);
        lightDirection.gameObject.SetActive(true);
        lightDirection.intensity = 0.1f;
        additionalOrthogonaryCamera.SetActive(true);
        timerSprite.gameObject.SetActive(false);
        clickCoroutine = null;
        backButton.SetActive(true);
        ForceStopHandTweens();
        // The hint hand appears after 0.5 s; a tap before then cancels this call in
        // ClickEventForHand.
        Invoke("StartHandAnimation", 0.5f);
        coinsWin = 0;
        ThemeController.Instance.SetDefaultLightning();
    }
    
    private void OnCrystalValueChangeAction(int i) {
        UpdateCoins();
    }
    
    private void UpdateCoins() {
        this.labelCoins.text = CoinsController.Instance.countOfCoins.ToString();
    }
    
    private void OnDisable() {
        base.OnDisable();
        ForceStopAll();
        perspectiveCamera.SetActive(false);
        lightDirection.gameObject.SetActive(false);
        additionalOrthogonaryCamera.SetActive(false);
        CoinsController.onCrystalValueChangeAction -= OnCrystalValueChangeAction;
    }    
    
    /// <summary>
    /// Converts the screen size into NGUI units, using the root's active height as the scale.
    /// Example: activeHeight 720 on a 1920x1080 screen gives a scale of 0.667 and a result of
    /// (1280, 720); Ceil rounds fractional results up.
    /// </summary>
    private Vector2 GetSizeWindow() {
        UIRoot  parentuirootcomponent = NGUITools.FindInParents<UIRoot>(this.gameObject);
        float   scalee                = (float)parentuirootcomponent.activeHeight / (float)Screen.height;
        Vector2 realandNgtuiScreen    = new Vector2(Mathf.Ceil(Screen.width * scalee), Mathf.Ceil(Screen.height * scalee));
        return realandNgtuiScreen;
    }
    
    /// <summary>
    /// Acts only while the back button is shown, which ends with the first tap.
    /// </summary>
    public void OnClickBackButton() {
        if (backButton.activeSelf) {
            ViewManager.Instance.ShowLoseView(false,true);
        }
        
    }
    
    /// <summary>
    /// Tap handler. Coins are credited at once on every tap rather than when the pinata breaks.
    /// Example: a tap reward of 5 and four taps give coinsWin 20 before the gift is added.
    /// </summary>
    public void OnGiftCliftEvent() {
        if (startCalculate && !buyCoins) {
            if (clickCoroutine == null) {
                clickCoroutine = StartCoroutine(PinataClickTimer());
            }  
            OnPlayTapSound();
            PlayParticleTap();
            this.pinataAnimation.SetTrigger("Tap");
            CoinsController.Instance.WinCoins(giftRewardTapReward);
            backButton.SetActive(false);
            ClickEventForHand();
            coinsWin += giftRewardTapReward;
        }
    }
    
    /// <summary>
    /// Counts elapsed time up to the break duration while the ring's fill falls from 1 to 0.
    /// Example: a duration of 5 s at time 2 s gives (5-2)/5 = 0.6.
    /// </summary>
    private IEnumerator PinataClickTimer() {
        float time = 0f;
        timerSprite.gameObject.SetActive(true);
        timerSprite.fillAmount = 1f;
        while (time <= giftRewardBreakDuration) {
            yield return null;
            time += Time.deltaTime;
            timerSprite.fillAmount = Mathf.Clamp01((giftRewardBreakDuration - time)/giftRewardBreakDuration);
        }
        timerSprite.gameObject.SetActive(false);
        // A forced break may already have cleared the flag; the check then stops a second break.
        if (startCalculate) {
            startCalculate = false;
            BrokenPinata();
        }
    }
    
    /// <summary>
    /// Breaks the pinata immediately, without crediting a tap reward or starting the countdown.
    /// </summary>
    public void OnClickGiftForse() {
        if (startCalculate && !buyCoins) {
            this.pinataAnimation.SetTrigger("Tap");
            BrokenPinata();
        }
    }
    
    /// <summary>
    /// Clearing startCalculate first blocks further taps. The Broken trigger leads into the Crack
    /// state that WaitAndShowWin watches. The hint hand is stopped because no more taps are
    /// expected.
    /// </summary>
    private void BrokenPinata() {
        bottonPinataBroken.SetActive(false);
        startCalculate = false;
        this.pinataAnimation.SetTrigger("Broken");
        crackHourseAudio.PlayEffect(true);
        StartCoroutine(WaitAndShowWin());
        StartCoroutine(WaitAndShowParticleBroken());
        ForceStopHandTweens();
    }
    
    IEnumerator WaitAndShowParticleBroken() {
        yield return new WaitForSeconds(particleBrockenWaitTime);
        pinataCrackParticleSystem.Play(true);
        sucessHourseAudio.PlayEffect(true);
    }
    
    /// <summary>
    /// Plays the first particle system in the pool that is idle; when all are playing, this tap
    /// shows no particle.
    /// </summary>
    void PlayParticleTap() {
        for (int i = 0; i < coinTapParticleSystem.Count; i++) {
            if (!coinTapParticleSystem[i].isPlaying) {
                coinTapParticleSystem[i].Play();
                break;
            }
        }
    }
    
    /// <summary>
    /// Rewinds the shadow tween and replays it from zero to full scale over 0.4 s.
    /// </summary>
    private void StartShadowTweenScale() {
        pinateShadowTwSc.enabled = false;
        pinateShadowTwSc.from = Vector3.zero;
        pinateShadowTwSc.to = Vector3.one;
        pinateShadowTwSc.duration = 0.4f;
        pinateShadowTwSc.ResetToBeginning();
        pinateShadowTwSc.enabled = true;
    }
    
    /// <summary>
    /// Polls Animator layer 0 every frame. At 90% of the Crack state it hides the shadow and shows
    /// the win panel; at 100% it hides the gift root and ends.
    /// </summary>
    private IEnumerator WaitAndShowWin() {
        WinCharacterController.Instance.ShowInNext();
        bool isEcxecute         = true;
        bool isEcxecuteParticle = true;
        while (true) {
            AnimatorStateInfo animatorStateInfo = pinataAnimation.GetCurrentAnimatorStateInfo(0);
            bool              bokenAnim         = animatorStateInfo.IsName("Crack");
            if (bokenAnim && animatorStateInfo.normalizedTime >= 0.30f && isEcxecuteParticle) {
                isEcxecuteParticle = false;
            }
            // isEcxecute limits the win panel to one showing, even though normalizedTime stays at
            // or above 0.9 for several frames.
            if (bokenAnim && animatorStateInfo.normalizedTime >= 0.9f && isEcxecute) {
                pinateShadowTwSc.gameObject.SetActive(false);
                ShowFreeCoins(BonusController.Instance.GetGift());
                isEcxecute = false;
            }
            else {
                if (bokenAnim && animatorStateInfo.normalizedTime >= 1.0f) {
                    giftRoot.SetActive(false);
                    yield break;
                }
                yield return null;
            }
        }
    }

    private void OnPlayTapSound() {
        tapAudio[0].PlayEffect(true);
    }
    
    /// <summary>
    /// Setting buyCoins blocks input from here on. The ribbon grows in y from 0 to 1 over timeLine,
    /// and the label shows tap coins plus this gift.
    /// </summary>
    private void ShowFreeCoins(int coins) {
        buyCoins = true;
        WinPanel.SetActive(true);
        Vector3 start = Vector3.one;
        start.y = 0;
        rootForLineTwSc.enabled = false;
        rootForLineTwSc.from = start;
        rootForLineTwSc.to = Vector3.one;
        rootForLineTwSc.duration = timeLine;
        rootForLineTwSc.ResetToBeginning();
        rootForLineTwSc.enabled = true;
        coinsWin += coins;
        freeGiftYouWon.text = coinsWin.ToString();
        timeLeftToNext.text = Localization.Get("lbl_gift_in") + " " + BonusController.Instance.GetLeftTime();
        // The crystal tween begins 0.1 s before the ribbon tween ends. Example: timeLine 0.3
        // starts it at 0.2 s.
        Invoke("StartCrystalTween",timeLine -0.1f);
    }
    
    /// <summary>
    /// The one-shot finish handler starts the delayed return to the lose view and shows the
    /// full-screen back button.
    /// </summary>
    private void StartCrystalTween() {
        Vector3 start = Vector3.zero;
        start.y = 0;
        rootForCrystalTwSc.enabled = false;
        rootForCrystalTwSc.from = start;
        rootForCrystalTwSc.to = Vector3.one;
        rootForCrystalTwSc.duration = timeCrystal;
        rootForCrystalTwSc.ResetToBeginning();
        EventDelegate.Add(rootForCrystalTwSc.onFinished, () => {
             StartCoroutine(WaitAndCloseThisView());
            bigBackButton.SetActive(true);
        }, true);
        rootForCrystalTwSc.enabled = true;
    }
    
    /// <summary>
    /// Goes to the lose view as soon as the player clicks the win panel.
    /// </summary>
    public void OnClickOnFreeGift() {
        StopCoroutine(WaitAndCloseThisView());
        ViewManager.Instance.ShowLoseView(false, true);
    }
    
    /// <summary>
    /// Waits BonusController's redirect delay, then opens the lose view without further input.
    /// </summary>
    private IEnumerator WaitAndCloseThisView() {
        yield return new WaitForSeconds(BonusController.Instance.GiftRewardRedirectDelay);
        ViewManager.Instance.ShowLoseView(false, true);
    }
    
    /// <summary>
    /// Leaves each tween disabled at its starting value, so the next opening plays it again from
    /// the beginning.
    /// </summary>
    private void ForceStopAll() {
        Vector3 start = Vector3.one;
        start.y = 0;
        rootForLineTwSc.enabled = false;
                rootForLineTwSc.from = start;
                rootForLineTwSc.to = Vector3.one;
                rootForLineTwSc.duration = timeLine;
                rootForLineTwSc.ResetToBeginning();

        rootForCrystalTwSc.enabled = false;
        rootForCrystalTwSc.from = Vector3.zero;
        rootForCrystalTwSc.to = Vector3.one;
        rootForCrystalTwSc.duration = timeCrystal;
        rootForCrystalTwSc.ResetToBeginning();

        pinateShadowTwSc.enabled = false;
        pinateShadowTwSc.from = Vector3.zero;
        pinateShadowTwSc.to = Vector3.one;
        pinateShadowTwSc.duration = 0.3f;
        pinateShadowTwSc.ResetToBeginning();
    }
    
    /// <summary>
    /// Stops the hand loop and rewinds every hand and circle tween with each left disabled. The
    /// hand root is parked at (0, -720) with a scale of 0.9.
    /// </summary>
    private void ForceStopHandTweens() {
        if (circleCoroutina != null) {
            StopCoroutine(circleCoroutina);
        }
        
        handRootTweenAlpha.transform.localPosition = new Vector3(0f, -720f);
        handRootTweenAlpha.transform.localScale = Vector3.one * 0.9f;
        handRootTweenAlpha.enabled = false;
        handRootTweenAlpha.from = 0.0f;
        handRootTweenAlpha.to = 1f;
        handRootTweenAlpha.duration = 0.3f;
        handRootTweenAlpha.ResetToBeginning();
        
        handTweenPosition.enabled = false;
        // Starting from the current value means a rewind leaves the hand where it is, not at some
        // earlier point.
        handTweenPosition.from = handTweenPosition.value;
        handTweenPosition.to = Vector3.zero;
        handTweenPosition.duration = 0.3f;
        handTweenPosition.worldSpace = false;
        handTweenPosition.ResetToBeginning();
        
        circleTweenScale.enabled = false;
        circleTweenScale.from = circleTweenScale.value;
        circleTweenScale.to = Vector3.zero;
        circleTweenScale.duration = 0.3f;
        circleTweenScale.ResetToBeginning();
        
        circleTweenAlpha.transform.localPosition = Vector3.zero;
        circleTweenAlpha.enabled = false;
        circleTweenAlpha.from = 0f;
        circleTweenAlpha.to = 1f;
        circleTweenAlpha.duration = 0.3f;
        circleTweenAlpha.ResetToBeginning();
    }

    private int giftHintMax {
        get {
            return SettingsManager.Instance.settings.giftHintMax;
        }
    }

    /// <summary>
    /// Adds one to the persisted opening count and shows the hint only while the count is within
    /// giftHintMax. Example: with a maximum of 3 the hint shows on openings 1 to 3.
    /// </summary>
    void StartHandAnimation() {
        int counter = PlayerPrefs.GetInt("giftHandCounter", 0);
        counter++;
        
        if (counter <= giftHintMax) {
            // HINT WILL SHOW FIRST N TIMES
            startSeconTween = false;
            
            handRootTweenAlpha.enabled = false;
            handRootTweenAlpha.from = 0f;
            handRootTweenAlpha.to = 1f;
            handRootTweenAlpha.duration = 0.2f;
            handRootTweenAlpha.ResetToBeginning();
            // One-shot handler: once the hand has faded in, it places the hand at zero and starts
            // the loop at 0.3 s per leg.
            EventDelegate.Add(handRootTweenAlpha.onFinished, ()=> {
                            
                handTweenPosition.enabled = false;
                handTweenPosition.from = Vector3.zero;
                handTweenPosition.to = Vector3.zero;
                handTweenPosition.duration = 0.01f;
                handTweenPosition.ResetToBeginning();
                circleCoroutina = StartCoroutine(TweenCoroutina(0.3f));
            }, true);
            
            handRootTweenAlpha.enabled = true;
        }
        
        // Saved on every opening, even when no hint shows, so the count keeps rising past the
        // maximum.
        PlayerPrefs.SetInt("giftHandCounter", counter);
        PlayerPrefs.Save();
    }

    private Coroutine circleCoroutina;

    /// <summary>
    /// Loops forever until stopped by ForceStopHandTweens. When the hand rests at (-36, 28), at
    /// zero, or with its tween disabled, it starts a leg toward zero; that leg's one-shot handler
    /// pulses the circle and sends the hand back.
    /// </summary>
    IEnumerator TweenCoroutina(float duration) {
        while (true) {
            if (handTweenPosition.value == new Vector3(-36f, 28f) || handTweenPosition.value == Vector3.zero || !handTweenPosition.enabled) {
                handTweenPosition.enabled = false;
                handTweenPosition.from = new Vector3(-36f, 28f);
                handTweenPosition.to = Vector3.zero;
                handTweenPosition.duration = duration;
                handTweenPosition.worldSpace = false;
                EventDelegate.Add(handTweenPosition.onFinished, () => {
                    StartScaleTween();
                    StartCircleAlpha();
                    handTweenPosition.enabled = false;
                    handTweenPosition.from = Vector3.zero;
                    handTweenPosition.to = new Vector3(-36f, 28f);
                    handTweenPosition.duration = duration;
                    handTweenPosition.worldSpace = false;
                    handTweenPosition.ResetToBeginning();
                    handTweenPosition.enabled = true;
                }, true);
                handTweenPosition.ResetToBeginning();
                handTweenPosition.enabled = true;
                // Covers both legs and returns 0.1 s early. Example: a duration of 0.3 waits 0.5 s
                // before checking again.
                yield return new WaitForSeconds(duration*2f-0.1f);
            }
            else {
                yield return null;
            }
        }
    }
    
    /// <summary>
    /// Circle grows from 0.6 to full scale over 0.25 s each time the hand reaches zero.
    /// </summary>
    private void StartScaleTween() {
        circleTweenScale.enabled = false;
        circleTweenScale.from = Vector3.one * 0.6f;
        circleTweenScale.to = Vector3.one;
        circleTweenScale.duration = 0.25f;
        circleTweenScale.ResetToBeginning();
        circleTweenScale.enabled = true;
    }

    /// <summary>
    /// Circle fades from 0.5 to transparent over 0.4 s, in step with the scale pulse.
    /// </summary>
    private void StartCircleAlpha() {
        circleTweenAlpha.enabled = false;
        circleTweenAlpha.from = 0.5f;
        circleTweenAlpha.to = 0f;
        circleTweenAlpha.duration = 0.4f;
        circleTweenAlpha.ResetToBeginning();
        circleTweenAlpha.enabled = true;
    }

    /// <summary>
    /// Reads the count without adding to it. A tap before StartHandAnimation has run cancels it, so
    /// that opening is never counted.
    /// </summary>
    void ClickEventForHand() {
        int counter = PlayerPrefs.GetInt("giftHandCounter", 0);
        
        if (counter <= giftHintMax) {
            if (startSeconTween) {
                return;
            }
            startSeconTween = true;

            CancelInvoke("StartHandAnimation");
            ForceStopHandTweens();
            StartSecondHandTween();
        }
    }

    /// <summary>
    /// Shows the hand instantly at full alpha and at zero, then loops at the faster 0.2 s per leg.
    /// </summary>
    void StartSecondHandTween() {
        handRootTweenAlpha.enabled = false;
        handRootTweenAlpha.from = 1f;
        handRootTweenAlpha.to = 1f;
        handRootTweenAlpha.duration = 0.01f;
        handRootTweenAlpha.ResetToBeginning();
        
        handTweenPosition.enabled = false;
        handTweenPosition.from = Vector3.zero;
        handTweenPosition.to = Vector3.zero;
        handTweenPosition.duration = 0.01f;
        handTweenPosition.ResetToBeginning();
        circleCoroutina = StartCoroutine(TweenCoroutina(0.2f));
    }
}
