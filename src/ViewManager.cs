/*
 * Switches the game's UI between screens. It keeps one current BaseView and hides the previous
 * view whenever a different one is shown. At startup it hides every view and runs a timed
 * coroutine. That coroutine shows the splash screen and then the loading screen, and behind them
 * it warms up the game view, event controller, character selector and camera before revealing the
 * game view. The shared eventsObject is turned off whenever a menu-style view opens and back on
 * when play resumes. Other code reaches the manager through the static Instance assigned in Awake.
 */
using System;
using System.Collections;
using UnityEngine;

public class ViewManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check, so a later ViewManager's Awake replaces an earlier one.
    /// </summary>
    public static ViewManager Instance;

    [SerializeField]
    private GameObject background;

    [SerializeField]
    private SettingsView settingsView;

    [SerializeField]
    private GameCompleteView gameCompleteView;

    [SerializeField]
    private GameView gameView;

    [SerializeField]
    private GiftView giftView;

    [SerializeField]
    private GameObject loadingScreen;

    [SerializeField]
    private GameObject splashScreen;

    [SerializeField]
    private UnpackCharacterView unpackCharacterView;

    [SerializeField]
    private CharactersSelectorView selectCharacterView;

    [SerializeField]
    private SaveMeView saveMeView;

    [SerializeField]
    private AboutView aboutView;

    [SerializeField]
    private GameObject perspectiveCamera;

    [SerializeField]
    private PlayerInputController playerInputController;

    [SerializeField]
    private EventsController eventController;

    /// <summary>
    /// Turned off while menus, the save-me delay or loading are showing, and turned on again when
    /// gameplay is visible.
    /// </summary>
    public GameObject eventsObject;

    /// <summary>
    /// Holds the view last passed to ShowView, or one set directly by the save-me paths. ShowView
    /// hides it before showing a different view. It is null until the first view is shown.
    /// </summary>
    private BaseView currentView;

    [SerializeField]
    private PlayerSoundPlay playerSoundPlay;

    [SerializeField]
    private UICamera cameraUI;

    public GameView GameView {
        get {
            return this.gameView;
        }
    }

    public AboutView AboutView {
        get {
            return this.aboutView;
        }
    }

    public SaveMeView SaveMeView {
        get {
            return this.saveMeView;
        }
    }

    public CharactersSelectorView SelectCharacterView {
        get {
            return this.selectCharacterView;
        }
    }

    public UnpackCharacterView UnpackCharacterView {
        get {
            return this.unpackCharacterView;
        }
    }

    public GameObject LoadingScreen {
        get {
            return this.loadingScreen;
        }
    }

    public GameObject SplashScreen {
        get {
            return this.splashScreen;
        }
    }

    public GiftView GiftView {
        get {
            return this.giftView;
        }
    }

    public GameCompleteView GameCompleteView {
        get {
            return this.gameCompleteView;
        }
    }

    public SettingsView SettingsView {
        get {
            return this.settingsView;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        // Hides every view so that only the screens the startup coroutine enables are visible.
        HideAll();
        StartCoroutine(WaitAndStartGame());
    }

    private IEnumerator WaitAndStartGame()
    {
        splashScreen.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        splashScreen.SetActive(false);
        loadingScreen.SetActive(true);
        // Stays true until 0.3 seconds after the loading screen is removed.
        ScoreManager.loading = true;
        perspectiveCamera.SetActive(true);
        eventsObject.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        background.SetActive(false);
        // The game view is shown behind the loading screen. The next steps are each separated by a
        // fixed-update wait or a timed wait, so they run on later frames. Total startup takes 1.5
        // + 1.5 + 1 + 0.6 + 0.3 = 4.9 seconds, plus four fixed-update waits.
        ShowView(gameView);
        yield return new WaitForFixedUpdate();
        eventController.Test();
        eventController.TestClick();
        yield return new WaitForFixedUpdate();
        selectCharacterView.InstantiateCharacters();
        yield return new WaitForSeconds(1f);
        PlayerController.Instance.ForceStop();
        // HideAll leaves currentView set to gameView. The ShowView(gameView) call below therefore
        // calls Show without hiding the view first.
        HideAll();
        eventController.TestClick();
        yield return new WaitForFixedUpdate();
        Singleton<CameraController>.Instance.OnGameStartAction();
        Singleton<CameraController>.Instance.OnActivateEvent();
        cameraUI.TestClick();

        yield return new WaitForFixedUpdate();
        perspectiveCamera.SetActive(true);

        // Runs a forced garbage collection while the loading screen still covers the scene.
        GC.Collect();

        yield return new WaitForSeconds(0.6f);
        loadingScreen.SetActive(false);
        ShowView(gameView);
        Singleton<ThemeController>.Instance.SetThemeForSkin(SkinsController.Instance.GetCurrentSkinId());
        yield return new WaitForSeconds(0.3f);
        ScoreManager.loading = false;
        gameView.ShowDescription();
        if (gameView.GetComponent<GameView>() != null)
            gameView.GetComponent<GameView>().StartTapAnimation();
        // Jump sounds are allowed only once startup has finished.
        playerSoundPlay.allowPlayJump = true;
        eventsObject.SetActive(true);
    }

    public void HideAll()
    {
        settingsView.Hide();
        gameView.Hide();
        gameCompleteView.Hide();
        selectCharacterView.Hide();
        giftView.Hide();
        unpackCharacterView.Hide();
        saveMeView.Hide();
        aboutView.Hide();
    }

    public void ShowUnpackCharacterView()
    {
        eventsObject.SetActive(false);
        ShowView(unpackCharacterView);
    }

    public void ShowGiftView()
    {
        eventsObject.SetActive(false);
        ShowView(giftView);
    }

    public void ShowSettingsView()
    {
        eventsObject.SetActive(false);
        ShowView(settingsView);
    }

    public void ShowSelectCharacterView(bool withPurchaseEffect = false)
    {
        eventsObject.SetActive(false);

        // Without the purchase effect, the current character parameter is reset. With it, the
        // parameter is kept and the effect plays after the view is shown.
        if(!withPurchaseEffect)
            Singleton<TryCharacterController>.Instance.ResetCurrentCharacterParam();

        ShowView(selectCharacterView);

        if (withPurchaseEffect)
            selectCharacterView.ShowPurchaseEffect();
    }

    public void ReloadLoseView()
    {
        // The lose view may already be currentView, in which case ShowView would not hide it. The
        // explicit Hide, then Show, then OnEnable runs the view's setup again.
        gameCompleteView.TileManager.OnShowPreviousTile(true);
        eventsObject.SetActive(false);
        gameCompleteView.Hide();
        ShowView(gameCompleteView);
        gameCompleteView.OnEnable();
    }

    public void ShowAboutView()
    {
        eventsObject.SetActive(false);
        ShowView(aboutView);
    }

    public void ShowAboutViewDelay(float delay)
    {
        eventsObject.SetActive(false);
        StartCoroutine(ShowViewDelayed(aboutView, delay));
    }

    public void ShowLoseView(bool reLoadTileManager = true, bool addedWinCharacter = false)
    {
        // By default (true) this tile step is skipped. Passing false shows the previous tile,
        // forwarding addedWinCharacter.
        if(!reLoadTileManager)
            gameCompleteView.TileManager.OnShowPreviousTile(addedWinCharacter);

        eventsObject.SetActive(false);
        ShowView(gameCompleteView);
    }

    public void ShowSaveMeView(Enums.SaveMeType saveMeType)
    {
        StartCoroutine(ShowSaveMeViewDelay(saveMeType));
    }

    /// <summary>
    /// Bypasses ShowView. The game view is not hidden but made fully transparent through its
    /// UIPanel, so it stays active under the save-me view, and currentView is set by hand. The view
    /// appears 2 seconds after the call.
    /// </summary>
    private IEnumerator ShowSaveMeViewDelay(Enums.SaveMeType saveMeType)
    {
        eventsObject.SetActive(false);
        yield return new WaitForSeconds(2f);
        gameView.GetComponent<UIPanel>().alpha = 0f;
        saveMeView.Show(saveMeType);
        currentView = saveMeView;
    }

    public void ShowGameViewAfterSaveMe()
    {
        // Reverses the save-me delay: it restores the panel alpha, makes gameView current, and
        // then calls PauseController to allow pausing, pause, and continue, in that order.
        eventsObject.SetActive(true);
        saveMeView.Hide();
        gameView.GetComponent<UIPanel>().alpha = 1f;
        currentView = gameView;
        Singleton<PauseController>.Instance.AllowPause();
        Singleton<PauseController>.Instance.OnPauseGames();
        Singleton<PauseController>.Instance.OnClickContinueGame();
    }

    public void ShowGameCompleteAfterSaveMe()
    {
        // The game view and save-me view are hidden directly and the lose view is shown directly,
        // with currentView set by hand instead of through ShowView.
        eventsObject.SetActive(true);
        gameView.GetComponent<UIPanel>().alpha = 1f;
        gameView.Hide();
        saveMeView.Hide();
        currentView = gameCompleteView;
        gameCompleteView.Show();
    }

    public void ShowGameView(bool showLoading = false)
    {
        // With showLoading, eventsObject stays off until ShowLoadingScreen finishes 1.5 seconds
        // later. Otherwise it is turned back on at once.
        CharacterController.Instance.Init();
        eventsObject.SetActive(false);
        if (showLoading)
        {
            StartCoroutine(ShowLoadingScreen());
        }
        else
        {
            loadingScreen.SetActive(false);
            eventsObject.SetActive(true);
        }
        ShowView(gameView);
    }

    private IEnumerator ShowLoadingScreen()
    {
        perspectiveCamera.SetActive(true);
        loadingScreen.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        loadingScreen.SetActive(false);
        if (gameView.GetComponent<GameView>() != null)
            gameView.GetComponent<GameView>().StartTapAnimation();
        Singleton<ThemeController>.Instance.SetThemeForSkin(SkinsController.Instance.GetCurrentSkinId());
        eventsObject.SetActive(true);
    }

    public void ShowSettingsViewDelayed(float delay)
    {
        eventsObject.SetActive(false);
        StartCoroutine(ShowViewDelayed(settingsView, delay));
    }

    public void ShowLoseViewDelayed(float delay)
    {
        eventsObject.SetActive(false);
        StartCoroutine(ShowViewDelayed(gameCompleteView, delay));
    }

    public void ShowGameViewDelayed(float delay)
    {
        // Unlike the other delayed variants, this turns eventsObject on immediately rather than
        // after the delay.
        eventsObject.SetActive(true);
        StartCoroutine(ShowViewDelayed(gameView, delay));
    }

    private IEnumerator ShowViewDelayed(BaseView view, float delay)
    {
        // ShowView runs after the wait and hides whatever view is current at that moment, which
        // can differ from the view current when the call was made.
        yield return new WaitForSeconds(delay);
        ShowView(view);
    }

    private void ShowView(BaseView view)
    {
        // Passing the view that is already current calls Show on it again without hiding it first.
        if (currentView != null && view != currentView)
            currentView.Hide();

        view.Show();
        currentView = view;
    }

    public BaseView GetCurrentView()
    {
        return currentView;
    }
}
