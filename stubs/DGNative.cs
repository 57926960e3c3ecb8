// Stand-in for the phone's native side. The editor has no native review sheet and no Facebook
// app; what it is asked is written to the log.
using UnityEngine;

public class DGNative : MonoBehaviour {
    public bool ShowNativeReview() {
        Debug.Log("native review unavailable");
        return false;
    }

    public static bool IsFacebookAppInstalled() {
        return false;
    }
}
