// Stand-ins for the analytics services (the Google Analytics plug-in and the game's analytics
// wrapper): each event is written to the log.
using UnityEngine;

public class GoogleAnalyticsV4 {
    static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public static GoogleAnalyticsV4 getInstance() {
        return instance;
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
        Debug.Log(string.Format("analytics {0} / {1} / {2} / {3}", eventCategory, eventAction, eventLabel, value));
    }
}

public class DGAnalytics : MonoBehaviour {
    public void LogLevel(int level, bool isClear) {
        Debug.Log(string.Format("analytics level {0} {1}", level, isClear ? "clear" : "fail"));
    }

    public void LogSpentCredits(int level, string item, int amount) {
        Debug.Log(string.Format("analytics level {0} spent {1} {2}", level, amount, item));
    }
}
