/*
 * Shows the high score and the last score from ScoreManager each time it is enabled, and routes
 * its buttons through ViewManager to settings or a replay.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoseView : BaseView {
    
    [SerializeField]
    private Text highScoreValueText;

    [SerializeField]
    private Text scoreValueText;

    public override void OnEnable() {
        base.OnEnable ();

        highScoreValueText.text = ScoreManager.highScore.ToString ();

        scoreValueText.text = ScoreManager.score.ToString ();
    }

    public void OnSettingsButton() {
		ViewManager.Instance.ShowSettingsView ();
    }

    public void OnReplayButton() {
		ViewManager.Instance.ShowGameView (true);
    }
}
