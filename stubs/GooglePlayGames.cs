// Stand-in for the Play Games sign-in service: the leaderboard shows the best score that
// UnityEngine.Social kept.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Debug.Log("Play Games activated");
            return Instance;
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Social.scores.TryGetValue(leaderboardId, out long best);
            Debug.Log("leaderboard " + leaderboardId + ": best " + best);
        }
    }
}
