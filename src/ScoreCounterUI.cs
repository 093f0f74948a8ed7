/*
 * Shows the current score and the best score each time the object is enabled.
 */
using UnityEngine;

public class ScoreCounterUI : MonoBehaviour
{
	[SerializeField]
	private UILabel scoreLabel;

	[SerializeField]
	private UILabel bestScoreLabel;

	private void OnEnable()
	{
		scoreLabel.text = ScoreManager.score.ToString();
		// The localized text must hold a {0} placeholder for the high score.
		bestScoreLabel.text = string.Format(Localization.Get("lbl_best_score"), ScoreManager.highScore.ToString());
	}
}
