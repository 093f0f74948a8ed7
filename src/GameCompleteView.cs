/*
 * Runs the end-of-game screen. On enable it fills the score, best-score and crystal labels, keeps
 * the crystal label current through a subscription, plays a crystal effect when an ads-success
 * message arrives, fades in the score holder and resets the polaroid to hidden. Sharing has two
 * halves that meet on `finishTween`: `StartPolaroidEffect` slides the polaroid in and sets the
 * flag when the slide finishes, while `SetTexture` caches the share image and starts
 * `ShowNewTexture`. That coroutine waits for the flag, reveals the image and then opens the share
 * call. `ClosePolaroid` cancels the pending share and plays the slide in reverse;
 * `StartButtomnEffect` slides the bottom buttons up one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCompleteView : BaseView
{
    [SerializeField]
    private UISprite backgroundSprite = null;

    [SerializeField]
    private ParticleSystem crystalEarnParticleSystem = null;
    [SerializeField]
    private AudioSource crystalEarnAudio = null;
    [SerializeField]
    private GameObject OrthographicCamera = null;
    [SerializeField]
    private TileManager tileManager = null;
    /// <summary>
    /// Read-only access to the serialized tile manager reference.
    /// </summary>
    public TileManager TileManager
    {
        get
        {
            return tileManager;
        }
    }

    public UILabel crystalLabel;
    public UILabel scoreLabel;
    public UILabel bestScoreLabel;
    public GameObject bestScoreObject = null;

    [SerializeField]
    private TweenPosition polaroidTweenPosition = null;
    [SerializeField]
    private TweenScale polaroidTweenScale = null;
    [SerializeField]
    private TweenAlpha polaroidTweenAlpha = null;
    public AnaliticsEventTrigger shareButttonEventTrigger = null;
    [SerializeField]
    private TweenAlpha scoreHolderTweenAlpha = null;
    [SerializeField]
    private List<TweenPosition> buttomButtonsTweenPositions = null;

    /// <summary>
    /// Set together with `shareTexture` by the first `SetTexture` call. While it is non-empty,
    /// `OnShareEvent` reuses the cached pair instead of asking `ShareController` again. `OnEnable`
    /// clears it, so each showing of the screen requests a fresh image.
    /// </summary>
    private string destination = null;

    /// <summary>
    /// Handle to the latest `ShowNewTexture` run, kept so `ClosePolaroid` can stop it before the
    /// share call happens.
    /// </summary>
    private Coroutine showNewTextureCoroutina = null;

    private Texture2D shareTexture = null;

    [SerializeField]
    private UILabel polaroidLabel = null;

    [SerializeField]
    private UITexture mainTexture2D = null;

    [SerializeField]
    private UISprite balckTexture2D = null;

    [SerializeField]
    private TweenAlpha blackTextureTweenAlpha = null;

    /// <summary>
    /// `OnShareEvent` sets this false and the polaroid slide-in's finish callback sets it true.
    /// `ShowNewTexture` waits on it, so the image and share call appear only after the polaroid has
    /// landed.
    /// </summary>
    private bool finishTween = false;

    /// <summary>
    /// Seconds between starting successive bottom-button tweens. With 0.01 and three buttons, they
    /// start at about 0.3, 0.31 and 0.32 s, each rounded up to whole frames.
    /// </summary>
    public float timeWait = 0.01f;

    public override void OnEnable()
    {
        base.OnEnable();
        this.bestScoreLabel.text = ScoreManager.highScore.ToString();
        UpdateBestScoreObject();
        this.scoreLabel.text = ScoreManager.score.ToString();
        this.crystalLabel.text = CoinsController.Instance.countOfCoins.ToString();
        // A new delegate over the same target and method compares equal, so the matching `-=` in
        // `OnDisable` removes this handler.
        CoinsController.onCrystalValueChangeAction += new Action<int>(this.OnCrystalValueChangeAction);
        this.backgroundSprite.color = Singleton<ThemeController>.Instance.CurrentThemeObject.UiBackGroundColor;
        Messenger.AddListener("AdsShowedSucceded", new Callback(this.AdsShowSucceded));
        OrthographicCamera.SetActive(true);
        // The score holder fade runs first; the polaroid tweens are then reset and the polaroid
        // object is deactivated, so a reopened screen never shows an old polaroid.
        ShowScoreHolderEffect();
        ForseStopAllTween();
        // Clearing the cached share data makes the next share request a new image for the current
        // score.
        destination = null;
        mainTexture2D.mainTexture = null;
        shareTexture = null;
        showNewTextureCoroutina = null;
        Singleton<ThemeController>.Instance.RestoreCurrentTheme();
    }

    private void UpdateBestScoreObject()
    {
        // Extra leftward offset on top of centring. A widget 100 units wide lands at x = -50 - 15
        // = -65.
        int delta = -15;
         // The widget bounds are measured relative to the camera that renders its layer, so the
         // size is in that camera's local units.
         Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(NGUITools.FindCameraForLayer(bestScoreObject.layer).transform, bestScoreObject.transform);
        bestScoreObject.transform.localPosition = new Vector3(-bounds.size.x/2 + delta, bestScoreObject.transform.localPosition.y, bestScoreObject.transform.localPosition.z);
    }

    void AdsShowSucceded()
    {
        // The `isPlaying` check keeps a second success signal from restarting particles that are
        // still running; the audio line runs on every signal regardless.
        if (!crystalEarnParticleSystem.isPlaying)
        {
            crystalEarnParticleSystem.Play(true);
        }
        crystalEarnAudio.PlayEffect(true);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener("AdsShowedSucceded", new Callback(this.AdsShowSucceded));
        CoinsController.onCrystalValueChangeAction -= new Action<int>(this.OnCrystalValueChangeAction);
        OrthographicCamera.SetActive(false);
        // The score holder is left reset and disabled, and each bottom button is put back at its
        // start offset with its tween disabled, ready for the next showing.
        ForceDisableScoreHolderEffect();
        ForceStopTweenPosition();
    }

    private void OnCrystalValueChangeAction(int i)
    {
        this.crystalLabel.text = CoinsController.Instance.countOfCoins.ToString();
    }

    public void OnSettingsEvent()
    {
        ViewManager.Instance.ShowSettingsView();
    }

    public void OnPlayEvent()
    {
        ViewManager.Instance.ShowGameView(true);
    }

    public void OnShopCall()
    {
    }

    public void OnLeaderBoardCall()
    {
        LeaderBoardsManager.Instance.OnShowLeaderBoard();
    }

    private void ShowScoreHolderEffect(bool isForse = false)
    {
        // Disable, reconfigure, reset, then enable: this restarts the tween from its first frame
        // even if it was mid-run. With `isForse` the alpha jumps to 1 after the 0.2 s delay
        // instead of fading.
        scoreHolderTweenAlpha.enabled = false;
        scoreHolderTweenAlpha.from = 0f;
        scoreHolderTweenAlpha.to = 1f;
        scoreHolderTweenAlpha.duration = isForse ? 0f : 0.3f;
        scoreHolderTweenAlpha.delay = 0.2f;
        scoreHolderTweenAlpha.ResetToBeginning();
        scoreHolderTweenAlpha.enabled = true;
    }

    private void ForceDisableScoreHolderEffect()
    {
        // Same setup as the show effect but never enabled, so the holder stays at its starting
        // alpha of 0 until `ShowScoreHolderEffect` runs again.
        scoreHolderTweenAlpha.enabled = false;
        scoreHolderTweenAlpha.from = 0f;
        scoreHolderTweenAlpha.to = 1f;
        scoreHolderTweenAlpha.duration = 0.3f;
        scoreHolderTweenAlpha.delay = 0f;
        scoreHolderTweenAlpha.ResetToBeginning();
    }

    public void StartButtomnEffect()
    {
        StartCoroutine(ExecuteShowEffectForBottomnCoroutina());
    }

    private IEnumerator ExecuteShowEffectForBottomnCoroutina()
    {
        // Button i starts roughly 0.3 + i × `timeWait` seconds after the call.
        yield return new WaitForSeconds(0.3f);

        for (int i = 0; i < buttomButtonsTweenPositions.Count; i++)
        {
            StartTweenPosition(buttomButtonsTweenPositions[i]);
            yield return new WaitForSeconds(timeWait);
        }
    }

    private void ForceStopTweenPosition()
    {
        // Each tween gets the same from/to setup but stays disabled.
        buttomButtonsTweenPositions.ForEach(p => StartTweenPosition(p, false));
    }


    private void StartTweenPosition(TweenPosition tweenPosition, bool isEnable = true)
    {
        // Only y is animated; x and z keep their current values. A button at (120, 0, 0) moves
        // from (120, -300, 0) to (120, 0, 0) over 0.4 s.
        Vector3 pos = tweenPosition.transform.localPosition;

        tweenPosition.enabled = false;
        pos.y = -300f;
        tweenPosition.from = pos;
        pos.y = 0f;
        tweenPosition.to = pos;
        tweenPosition.duration = 0.4f;
        tweenPosition.delay = 0;
        tweenPosition.ResetToBeginning();

        tweenPosition.enabled = isEnable;
    }

    public void OnShareEvent()
    {
        // Reset before the slide-in starts so `ShowNewTexture` waits for this animation rather
        // than seeing a stale true.
        finishTween = false;
        StartPolaroidEffect();
        // On the first share since enabling, `ShareController` builds the content and calls
        // `SetTexture` back with a destination and texture. Later presses replay the cached pair
        // directly.
        if (String.IsNullOrEmpty(destination))
        {
            Singleton<ShareController>.Instance.ShareCharacterScore(Localization.Get("const_share_title"), String.Format(Localization.Get("const_share_score"), ScoreManager.score, ScoreManager.highScore),
            new Callback<string, Texture2D>(SetTexture));
        }
        else
        {
            SetTexture(destination, shareTexture);
        }
        // The analytics trigger fires on every share press, cached or not.
        shareButttonEventTrigger.TriggerEvent();
    }


    void SetTexture(string _destination, Texture2D texture2D)
    {
        // Only the first texture and destination are kept. Later calls still start a new reveal
        // with the cached values.
        if(shareTexture == null)
        {
            shareTexture = texture2D;
            destination = _destination;
        }

        // Each call starts a new coroutine; the field holds only the most recent one.
        showNewTextureCoroutina = StartCoroutine(ShowNewTexture());
    }


    IEnumerator ShowNewTexture()
    {
        while (true)
        {
            // Polled once per frame via `yield return null` until the slide-in finish callback
            // sets the flag.
            if (finishTween)
            {
                mainTexture2D.mainTexture = shareTexture;

                // The black cover fades from opaque to clear over 0.3 s, uncovering the texture
                // just assigned.
                blackTextureTweenAlpha.enabled = false;
                blackTextureTweenAlpha.from = 1f;
                blackTextureTweenAlpha.to = 0f;
                blackTextureTweenAlpha.duration = 0.3f;
                blackTextureTweenAlpha.ResetToBeginning();
                blackTextureTweenAlpha.enabled = true;

                // A 1.2 s pause lets the revealed image be seen before the share call opens.
                yield return new WaitForSeconds(1.2f);

                Singleton<ShareController>.Instance.ShareContentGameView(Localization.Get("const_share_title"), String.Format(Localization.Get("const_share_score"), ScoreManager.score, ScoreManager.highScore), destination);
                yield break;
            }
            yield return null;
        }
    }

    public bool IsPolaroidOpen()
    {
        // The polaroid counts as open while its object is active. Opening activates it;
        // `ClosePolaroid`'s finish callback and `ForseStopAllTween` deactivate it.
        return polaroidTweenPosition.gameObject.activeSelf;
    }

    public void ClosePolaroid()
    {
        // Stopping the pending reveal means closing before the polaroid landed never triggers the
        // share call.
        if (showNewTextureCoroutina != null)
        {
            StopCoroutine(showNewTextureCoroutina);
        }

        polaroidTweenPosition.gameObject.SetActive(true);
        polaroidLabel.text = String.Format("#{0}", ScoreManager.score);

        polaroidTweenScale.enabled = false;
        polaroidTweenScale.from = Vector3.one;
        polaroidTweenScale.to = Vector3.zero;
        polaroidTweenScale.duration = 0.3f;
        polaroidTweenScale.ResetToBeginning();
        polaroidTweenScale.enabled = true;

        blackTextureTweenAlpha.enabled = false;
        // Starting from the cover's current alpha avoids a jump if its fade-out is still running.
        blackTextureTweenAlpha.from = blackTextureTweenAlpha.value;
        blackTextureTweenAlpha.to = 1f;
        blackTextureTweenAlpha.duration = 0.2f;
        blackTextureTweenAlpha.ResetToBeginning();
        blackTextureTweenAlpha.enabled = true;

        polaroidTweenPosition.enabled = false;

        // The exact reverse of the slide-in path in `StartPolaroidEffect`.
        polaroidTweenPosition.from = new Vector3(10, -175, -500);
        polaroidTweenPosition.to = new Vector3(-260, -1030, -500);
        polaroidTweenPosition.duration = 0.3f;
        polaroidTweenPosition.ResetToBeginning();

        // A one-shot callback (last argument true) deactivates the polaroid once it is off screen.
        EventDelegate.Add(polaroidTweenPosition.onFinished, () =>
        {
            polaroidTweenPosition.gameObject.SetActive(false);
        }, true);

        polaroidTweenPosition.enabled = true;
    }

    private void ForseStopAllTween()
    {
        // All three polaroid tweens are disabled and reset to neutral values. The black cover is
        // reset to alpha 0 without being enabled.
        polaroidTweenPosition.enabled = false;
        polaroidTweenPosition.from = Vector3.zero;
        polaroidTweenPosition.to = Vector3.zero;
        polaroidTweenPosition.duration = 0.5f;
        polaroidTweenPosition.ResetToBeginning();

        polaroidTweenScale.enabled = false;
        polaroidTweenScale.from = Vector3.zero;
        polaroidTweenScale.to = Vector3.zero;
        polaroidTweenScale.duration = 0.5f;
        polaroidTweenScale.ResetToBeginning();

        blackTextureTweenAlpha.enabled = false;
        blackTextureTweenAlpha.from = 0f;
        blackTextureTweenAlpha.to = 1f;
        blackTextureTweenAlpha.duration = 0.01f;
        blackTextureTweenAlpha.ResetToBeginning();

        polaroidTweenPosition.gameObject.SetActive(false);
    }

    private void StartPolaroidEffect()
    {
        polaroidTweenPosition.gameObject.SetActive(true);
        polaroidLabel.text = String.Format("#{0}", ScoreManager.score);

        polaroidTweenScale.enabled = false;
        polaroidTweenScale.from = Vector3.zero;
        polaroidTweenScale.to = Vector3.one;
        polaroidTweenScale.duration = 0.3f;
        polaroidTweenScale.ResetToBeginning();
        polaroidTweenScale.enabled = true;

        blackTextureTweenAlpha.enabled = false;
        blackTextureTweenAlpha.from = 0f;
        blackTextureTweenAlpha.to = 1f;
        // A 0.01 s fade makes the cover opaque almost at once, hiding any earlier image until
        // `ShowNewTexture` fades it out.
        blackTextureTweenAlpha.duration = 0.01f;
        blackTextureTweenAlpha.ResetToBeginning();
        blackTextureTweenAlpha.enabled = true;

        polaroidTweenPosition.enabled = false;

        polaroidTweenPosition.from = new Vector3(-260, -1030, -500);
        polaroidTweenPosition.to = new Vector3(10, -175, -500);
        polaroidTweenPosition.duration = 0.3f;

        // One-shot finish callback that releases `ShowNewTexture`. It is added before the reset
        // and enable, so it is in place when the slide runs.
        EventDelegate.Add(polaroidTweenPosition.onFinished, () =>
        {
            finishTween = true;
        }, true); 

        polaroidTweenPosition.ResetToBeginning();

        polaroidTweenPosition.enabled = true;
    }
}
