/*
 * Main menu buttons that open the game or settings view.
 */
using UnityEngine;

public class MainView : BaseView {

    public void OnPlayButton() {
		ViewManager.Instance.ShowGameView (false);
    }

    public void OnSettingsButton() {
		ViewManager.Instance.ShowSettingsView ();
    }
}
