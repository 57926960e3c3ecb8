// Stand-in for the leaderboard service: what it is asked is written to the log.
using UnityEngine;

public class GameCenterManager : MonoBehaviour {
    public void ReportLeaderboard(string leaderboardId, long score) {
        Debug.Log(string.Format("leaderboard {0} {1}", leaderboardId, score));
    }

    public void ReportLevelAchievement(int level) {
        Debug.Log("achievement level " + level);
    }

    public void ShowLeaderBoard() {
        Debug.Log("leaderboard shown");
    }
}
