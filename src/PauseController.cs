/*
 * Freezes gameplay by setting Time.timeScale to 0 and fading in a half-opaque panel, then resumes
 * it after a visible countdown. Input events and game over only switch whether pausing is allowed,
 * and OnPauseGames acts only while that switch is on and the game view is showing.
 * OnClickContinueGame starts the WaitAndStartGame coroutine, which counts down and then calls
 * ContinGame. ContinGame fades the panel out and restores time when the fade ends. The inProcess
 * flag marks a running countdown, so a new pause request stops it first.
 */
using System.Collections;
using UnityEngine;

public class PauseController : Singleton<PauseController>
{
    /// <summary>
    /// Cleared only inside the panel fade-out callback, so it stays true for the whole countdown
    /// and the fade.
    /// </summary>
    private bool isGameOnPause;
    private bool inProcess;
    /// <summary>
    /// Any gesture turns this on and game over turns it off, so pausing waits for the first input
    /// after a round ends.
    /// </summary>
    private bool isAllowPause;
    public UILabel waitLable;
    public TweenScale seconTS;
    public GameObject continueButton;
    public TweenAlpha pausePanel;
    private int secondWait = 3;
    private Coroutine waitAndStartGame;

    public bool IsGameOnPause
    {
        get
        {
            return isGameOnPause;
        }
    }

    public void OnEnable()
    {
        EventsController.onClickAction += OnClik;
        EventsController.onDoubleClickAction += OnClik;
        EventsController.onLeftSwipeAction += OnClik;
        EventsController.onRightSwipeAction += OnClik;
        EventsController.onUpSwipeAction += OnClik;
        EventsController.onDownSwipeAction += OnClik;
        EventsController.onPressAndHold += OnClik;
        EventsController.onPressDown += OnClik;
        EventsController.onPressUp += OnClik;

        // The game-over handler is an anonymous delegate.
        LevelController.onGameOverAction += delegate (Enums.DeathType type)
        {
            isAllowPause = false;
        };
    }

    private void OnClik(bool test)
    {
        OnClik();
    }

    private void OnClik()
    {
        isAllowPause = true;
    }

    public void AllowPause()
    {
        isAllowPause = true;
    }
    
    public void OnPauseGames()
    {
        // Checks the view first; the overlay and loading screen checks block pausing while either
        // is active.
        if (CurrentViewIsGameView() && isAllowPause
            && !ViewManager.Instance.GameView.descriptionFone.activeSelf
            && !ViewManager.Instance.LoadingScreen.activeSelf)
        {
            // If already paused with no countdown running, the call changes nothing.
            if (isGameOnPause)
            {
                // A pause during the countdown stops the coroutine and shows the continue button
                // again, with time still frozen.
                if (inProcess)
                {
                    if (waitAndStartGame != null)
                    {
                        StopCoroutine(waitAndStartGame);
                    }
                    inProcess = false;
                    Time.timeScale = 0;
                    this.waitLable.gameObject.SetActive(false);
                    continueButton.SetActive(true);
                    pausePanel.enabled = false;
                    pausePanel.from = 0.0f;
                    pausePanel.to = 0.5f;
                    pausePanel.duration = 0.2f;
                    pausePanel.ResetToBeginning();
                    pausePanel.gameObject.SetActive(true);
                    pausePanel.enabled = true;
                    isGameOnPause = true;
                }
            }
            else
            {
                if (inProcess)
                {
                    if (waitAndStartGame != null)
                    {
                        StopCoroutine(waitAndStartGame);
                    }
                    inProcess = false;
                }
                // Any running countdown has been stopped above, so a finished countdown cannot
                // resume play behind the new pause.
                Time.timeScale = 0;
                
                this.waitLable.gameObject.SetActive(false);
                continueButton.SetActive(true);
                pausePanel.enabled = false;
                pausePanel.from = 0.0f;
                pausePanel.to = 0.5f;
                pausePanel.duration = 0.2f;
                pausePanel.ResetToBeginning();
                pausePanel.gameObject.SetActive(true);
                pausePanel.enabled = true;
                isGameOnPause = true;
            }
        }
    }

    public void OnClickContinueGame()
    {
        // Ignores repeat clicks while a countdown runs, so only one coroutine is tracked in
        // waitAndStartGame.
        if (!inProcess)
        {
            continueButton.SetActive(false);
            waitAndStartGame = StartCoroutine(WaitAndStartGame());
        }
    }

    private void ContinGame()
    {
        pausePanel.enabled = false;
        pausePanel.from = 0.5f;
        pausePanel.to = 0.0f;
        pausePanel.duration = 0.2f;
        pausePanel.ResetToBeginning();
        pausePanel.gameObject.SetActive(true);
        // The true flag removes the callback after it fires once, so repeated resumes do not stack
        // handlers.
        EventDelegate.Add(pausePanel.onFinished, delegate ()
        {
            isGameOnPause = false;
            Time.timeScale = 1;
            pausePanel.gameObject.SetActive(false);
        }, true);
        pausePanel.enabled = true;
    }

    private IEnumerator WaitAndStartGame()
    {
        inProcess = true;
        int second = 0;
        waitLable.text = (secondWait - second).ToString();
        waitLable.gameObject.SetActive(true);

        seconTS.enabled = false;
        seconTS.from = Vector3.one * 2.0f;
        seconTS.to = Vector3.one * 0.8f;
        seconTS.duration = 2.5f;
        seconTS.ResetToBeginning();
        seconTS.enabled = true;
        // With secondWait at 3, the label shows 3, 2, then 1, about 0.7 seconds each, so play
        // resumes after roughly 2.1 real seconds.
        while (second< secondWait)
        {
            waitLable.text = (secondWait - second++).ToString();
            // Uses real time because Time.timeScale is 0 here, which would stop scaled timers.
            float pauseEndTime = Time.realtimeSinceStartup + 0.7f;
            while (Time.realtimeSinceStartup <= pauseEndTime)
            {
                yield return 0;
            }
        }

        inProcess = false;
        ContinGame();
    }

    private void OnChangeSecondIn(int second)
    {
        seconTS.enabled = false;
        seconTS.from = Vector3.one;
        seconTS.to = Vector3.one * 1.5f;
        seconTS.duration = 0.3f;
        seconTS.ResetToBeginning();
        EventDelegate.Add(seconTS.onFinished, delegate() {
            waitLable.text = second.ToString();
            OnChangeSecondOut();
        }, true);
        seconTS.enabled = true;
    }

    private void OnChangeSecondOut()
    {
        seconTS.enabled = false;
        seconTS.from = Vector3.one * 1.5f;
        seconTS.to = Vector3.one;
        seconTS.duration = 0.3f;
        seconTS.ResetToBeginning();
        seconTS.enabled = true;
    }

    private bool CurrentViewIsGameView()
    {
        return ViewManager.Instance.GetCurrentView() != null
            && ViewManager.Instance.GetCurrentView()==ViewManager.Instance.GameView;
    }

    /// <summary>
    /// Unity sends both losing and regaining focus here, and both route to the same pause logic,
    /// ignoring pauseStatus.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        OnPauseGames();
    }
}
