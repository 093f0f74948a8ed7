/*
 * Runs the in-game overlay. On enable it shows the intro (logo, help text, character-select
 * button) and subscribes to score, best-score and crystal changes and to every input event from
 * `EventsController`. It also starts the level and invokes the static `onShowAction`. The first
 * input of any kind hides the intro, shows the pause button, fades in the score holder and
 * broadcasts `StartCharacterSound` once per showing. `OnDisable` removes the same handlers,
 * invokes `onHideAction` and clears the sound flag.
 */
using System;
using UnityEngine;

public class GameView : BaseView
{
    public UILabel scoreValueText;
    public UILabel bestScoreValueText;
    public UITexture logoTexture;
    public UILabel description;
    public UILabel crystalValueText;
    public UILabel fpsValueText;
    public GameObject bestScoreObject = null;
    public GameObject descriptionFone = null;

    [SerializeField]
    private TweenAlpha scoreHolder = null;
    public ExtendMenu extendMenuItem = null;
    public Transform coinsRoot = null;
    public GameObject SelectCharacterButtton = null;
    public GameObject pauseButtton = null;
    [SerializeField]
    private GameObject perspectiveCamera = null;
    [SerializeField]
    private GameObject additionalOrthogonaryCamera = null;
    [SerializeField]
    private GameObject handObject = null;
    [SerializeField]
    private GameObject fpsBuildView = null;

    /// <summary>
    /// Makes `StartCharacterSound` broadcast only on the first input after each enable; `OnDisable`
    /// resets it.
    /// </summary>
    private bool isStartJump = false;

    private float updateInterval = 0.3F;

    private float accum = 0; 
    private int frames = 0; 
    private float timeleft;

    /// <summary>
    /// Static, so shared by every instance. Starting as empty lambdas lets `OnEnable` and
    /// `OnDisable` invoke these without a null check, while other code can add handlers.
    /// </summary>
    public static Action onShowAction = () =>
    {

    };
    
    public static Action onHideAction = () =>
    {
    };
    

    public override void OnEnable()
    {
        base.OnEnable();
        ShowDescription();
        // Restores normal scale in case the crystal pulse was cut off at 1.2×.
        coinsRoot.localScale = Vector3.one;
        ScoreManager.onScoreValueChangeAction += new Action<int>(this.OnScoreValueChangeAction);
        ScoreManager.onBestScoreValueChangeAction += new Action<int>(this.OnBestScoreValueChangeAction);
        CoinsController.onCrystalValueChangeAction += new Action<int>(this.OnCrystalValueChangeAction);
        this.crystalValueText.text = CoinsController.Instance.countOfCoins.ToString();
        this.bestScoreValueText.text = ScoreManager.highScore.ToString();
        UpdateBestScoreObject();
        // A level start is requested every time this view is enabled.
        LevelController.Instance.StartGame();
        onShowAction();
        // Every gesture and press is routed to the same handler, so any input dismisses the intro.
        EventsController.onClickAction += new Action(this.OnClik);
        EventsController.onDoubleClickAction += new Action(this.OnClik);
        EventsController.onLeftSwipeAction += new Action(this.OnClik);
        EventsController.onRightSwipeAction += new Action(this.OnClik);
        // The up-swipe event carries a bool, so it goes through the overload that discards the
        // argument.
        EventsController.onUpSwipeAction += new Action<bool>(this.OnClik);
        EventsController.onDownSwipeAction += new Action(this.OnClik);
        EventsController.onPressAndHold += new Action(this.OnClik);
        EventsController.onPressDown += new Action(this.OnClik);
        EventsController.onPressUp += new Action(this.OnClik);
        extendMenuItem.gameObject.SetActive(true);
        additionalOrthogonaryCamera.SetActive(false);
        ForceShowScoreHolder();
        // The FPS panel follows the debug setting each time the view is shown.
        fpsBuildView.SetActive(SettingsDebugView.fpsActivate);
    }

    private void ForceShowScoreHolder()
    {
        // Runs alpha from 1 to 0 in 0.003 s, so the score holder ends up hidden at start. `OnClik`
        // later relies on this 0 to know it should fade in.
        scoreHolder.enabled = false;
        scoreHolder.from = 1f;
        scoreHolder.to = 0f;
        scoreHolder.duration = 0.003f;

        scoreHolder.ResetToBeginning();
        scoreHolder.enabled = true;
    }

    private void OnBestScoreValueChangeAction(int i)
    {
        bestScoreValueText.text = i.ToString();
        UpdateBestScoreObject();
    }

    private void UpdateBestScoreObject()
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(NGUITools.FindCameraForLayer(bestScoreObject.layer).transform, bestScoreObject.transform);
        // Centres the object horizontally on its own width: 80 units wide gives x = -40.
        bestScoreObject.transform.localPosition = new Vector3(-bounds.size.x/2, bestScoreObject.transform.localPosition.y, bestScoreObject.transform.localPosition.z);
    }

    private void OnCrystalValueChangeAction(int i)
    {
        this.crystalValueText.text = i.ToString();
        // Pulses the coin root up to 1.2× over 0.1 s. A one-shot finish callback then resets the
        // text and scales it back to 1 over 0.1 s.
        EventDelegate.Add(TweenScale.Begin(coinsRoot.gameObject, 0.1f, Vector3.one * 1.2f).onFinished, () =>
        {
            this.crystalValueText.text = i.ToString();
            TweenScale.Begin(coinsRoot.gameObject, 0.1f, Vector3.one);
        }, true);
    }

    public void ShowDescription()
    {
        logoTexture.gameObject.SetActive(true);
        descriptionFone.SetActive(true);
        SelectCharacterButtton.SetActive(true);
        pauseButtton.SetActive(false);
        description.text = Localization.Get("lbl_home_help");
    }

    public void StartTapAnimation()
    {
        handObject.SetActive(true);
        handObject.GetComponent<Animator>().SetTrigger("tap");
    }

    private void OnClik(bool test)
    {
        OnClik();
    }

    private void OnClik()
    {
        // Hides the intro elements and collapses the extend menu once play input begins.
        this.description.text = string.Empty;
        descriptionFone.SetActive(false);
        logoTexture.gameObject.SetActive(false);
        handObject.SetActive(false);
        SelectCharacterButtton.SetActive(false);
        pauseButtton.SetActive(true);
        extendMenuItem.ForceHideAllButton();
        extendMenuItem.gameObject.SetActive(false);

        // The fade-in runs only while the holder is still at 0. After it starts the value rises
        // toward 1, so later inputs skip this block.
        if (scoreHolder.value == 0f)
        {
            scoreHolder.enabled = false;
            scoreHolder.from = 0f;
            scoreHolder.to = 1f;
            scoreHolder.duration = 0.3f;
            scoreHolder.ResetToBeginning();
            scoreHolder.enabled = true;
        }

        // The flag flips to true here, so later inputs skip the broadcast until `OnDisable` resets
        // it.
        if (!isStartJump)
        {
            Messenger.Broadcast("StartCharacterSound");
            isStartJump = !isStartJump;
        }
    }

    private void OnScoreValueChangeAction(int i)
    {
        this.scoreValueText.text = i.ToString();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        ScoreManager.onScoreValueChangeAction -= new Action<int>(this.OnScoreValueChangeAction);
        ScoreManager.onBestScoreValueChangeAction -= new Action<int>(this.OnBestScoreValueChangeAction);
        CoinsController.onCrystalValueChangeAction -= new Action<int>(this.OnCrystalValueChangeAction);
        EventsController.onClickAction -= new Action(this.OnClik);
        EventsController.onDoubleClickAction -= new Action(this.OnClik);
        EventsController.onLeftSwipeAction -= new Action(this.OnClik);
        EventsController.onRightSwipeAction -= new Action(this.OnClik);
        EventsController.onUpSwipeAction -= new Action<bool>(this.OnClik);
        EventsController.onDownSwipeAction -= new Action(this.OnClik);
        EventsController.onPressAndHold -= new Action(this.OnClik);
        EventsController.onPressDown -= new Action(this.OnClik);
        EventsController.onPressUp -= new Action(this.OnClik);
        onHideAction();
        isStartJump = false;
    }

    public void OnSettingsButton()
    {
        // The extend menu's buttons are hidden before the settings view opens.
        extendMenuItem.ForceHideAllButton();
        ViewManager.Instance.ShowSettingsView();
    }

    public void OnSelectCharacterButton()
    {
        extendMenuItem.ForceHideAllButton();
        // The extend menu is hidden entirely before the character-select view opens.
        extendMenuItem.gameObject.SetActive(false);
        ViewManager.Instance.ShowSelectCharacterView(false);
    }

    public void OnPause()
    {
        Singleton<PauseController>.Instance.OnPauseGames();
    }

    public void OnLeaderBoardClick()
    {
        LeaderBoardsManager.Instance.OnShowLeaderBoard();
    }

    public void OnAchivementsClick()
    {
        LeaderBoardsManager.Instance.OnShowAchivementsUI();
    }
}
