/*
 * Leaderboard buttons on a singleton: showing the board reports ScoreManager.highScore under
 * leaderBoardId before opening it, and achievements open directly.
 */
using UnityEngine;

public class LeaderBoardsManager : Singleton<LeaderBoardsManager>
{
    public string leaderBoardId = "best_score";

    public void OnShowLeaderBoard()
    {
        LeaderboardService.ReportScore(leaderBoardId, ScoreManager.highScore);
        LeaderboardService.ShowLeaderboard(leaderBoardId);
    }

    public void OnShowAchivementsUI()
    {
        LeaderboardService.ShowAchievements();
    }
}
