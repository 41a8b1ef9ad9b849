using UnityEngine;

/// <summary>
/// The best score and best combo leaderboards of the platform's game service.
/// </summary>
public class LeaderBoardScript : MonoBehaviour
{
    public static string leaderboardBestScoreID = "leaderboard_best_score";
    public static string leaderboardBestComboID = "leaderboard_best_combo";

    /// <summary>
    /// Signs the player in to the game service.
    /// </summary>
    public static void Initialize()
    {
        Social.localUser.Authenticate((bool _success) => Debug.Log("Leaderboard sign-in: " + _success));
    }

    /// <summary>
    /// Sends the best combo to the combo board, the best score to any other.
    /// </summary>
    public void ReportScore(string _id)
    {
        long score = _id == leaderboardBestComboID ? GameInstance.BestCombo : GameInstance.BestScore;
        Social.ReportScore(score, _id, (bool _success) => Debug.Log("Score " + score + " sent to " + _id + ": " + _success));
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
