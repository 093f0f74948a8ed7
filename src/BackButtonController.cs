/*
 * Turns each press of the Escape key into the back action of whichever view the ViewManager
 * reports as current. Update polls the key every frame and hands off to BackButtonPressed. That
 * method first bails out while the loading screen is active. It then compares the current view
 * against a fixed sequence of known views and calls that view's own back handler.
 */
using UnityEngine;

public class BackButtonController : MonoBehaviour
{
    #region Unity lifecycle

    /// <summary>
    /// GetKeyDown is true only on the frame the key goes down, so holding the key fires one back
    /// action, not one per frame.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButtonPressed();
        }
    }

    #region private functions

    private BaseView GetCurrentView()
    {
        return ViewManager.Instance.GetCurrentView();
    }

    private ViewManager GetVievManager()
    {
        return ViewManager.Instance;
    }

    private bool ViewIsOpen(BaseView baseView)
    {
        return GetCurrentView() == baseView;
    }

    private void BackButtonPressed()
    {
        // While the loading screen is showing, back presses do nothing, so they cannot act on a
        // view hidden beneath it.
        if (GetVievManager().LoadingScreen.activeSelf)
        {
            return;
        }

        // In the game view, the pause button's visibility decides the action. If it is visible,
        // back toggles pause; if it is hidden, back quits the application.
        if (ViewIsOpen(GetVievManager().GameView))
        {
            if (GetVievManager().GameView.pauseButtton.activeSelf)
            {
                if (PauseController.Instance.IsGameOnPause)
                {
                    PauseController.Instance.OnClickContinueGame();
                }
                else
                {
                    PauseController.Instance.OnPauseGames();
                }
            }
            else
            {
                Application.Quit();
            }
        }
        else if (ViewIsOpen(GetVievManager().GameCompleteView))
        {
            // An open polaroid is closed first; only a second press, with no polaroid open,
            // reaches OnPlayEvent.
            if (GetVievManager().GameCompleteView.IsPolaroidOpen())
            {
                GetVievManager().GameCompleteView.ClosePolaroid();
            }
            else
            {
                GetVievManager().GameCompleteView.OnPlayEvent();
            }
        }
        else if (ViewIsOpen(GetVievManager().SelectCharacterView))
        {
            GetVievManager().SelectCharacterView.OnBackButtonClick();
        }
        else if (ViewIsOpen(GetVievManager().SettingsView))
        {
            GetVievManager().SettingsView.OnBackEvent();
        }
        else if (ViewIsOpen(GetVievManager().GiftView))
        {
            GetVievManager().GiftView.OnClickBackButton();
        }
        else if (ViewIsOpen(GetVievManager().UnpackCharacterView))
        {
            GetVievManager().UnpackCharacterView.OnClickBackButton();
        }
        else if (ViewIsOpen(GetVievManager().AboutView))
        {
            GetVievManager().AboutView.OnBackButton();
        }
        else if (ViewIsOpen(GetVievManager().SaveMeView))
        {
            // The chain stops at the first matching view. If the current view is not in the chain,
            // the press is ignored.
            GetVievManager().SaveMeView.OnNoButtonClick();
        }
    }

    #endregion
}
#endregion
