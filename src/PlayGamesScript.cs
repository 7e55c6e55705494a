/*
 * Sends a score to a leaderboard and ignores whether reporting succeeds.
 */
using UnityEngine;

public class PlayGamesScript
{
    public static void AddScoreToLeaderboard(string leaderboardId, long score)
    {
        Social.ReportScore(score, leaderboardId, success => { });
    }
}
