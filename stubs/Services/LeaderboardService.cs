// Stand-in for the platform's leaderboards and achievements (Google Play Games / Game Center): records and prints.
using System;
using System.Collections.Generic;

public static class LeaderboardService
{
    /// <summary>Best score reported to each board.</summary>
    public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

    /// <summary>What was opened, in order: a board id, or "achievements".</summary>
    public static readonly List<string> Opened = new List<string>();

    public static void ReportScore(string board, long score)
    {
        long best;
        if (!Scores.TryGetValue(board, out best) || score > best)
        {
            Scores[board] = score;
        }
        Console.WriteLine("[leaderboard] score " + score + " reported to " + board);
    }

    public static void ShowLeaderboard(string board)
    {
        Opened.Add(board);
        Console.WriteLine("[leaderboard] opened " + board);
    }

    public static void ShowAchievements()
    {
        Opened.Add("achievements");
        Console.WriteLine("[leaderboard] opened achievements");
    }
}
