// Stand-in for the ad service: a test-mode network whose banner, interstitial and reward video are
// always ready. Each ad shown is written to the log; an ads-free player is shown no banner and no
// interstitial.
using System;
using UnityEngine;

public class AdsManager : MonoBehaviour {
    public enum Placement { Game }

    bool isInterstitialLoaded;

    // The standard banner is 50 dp high.
    public float GetBannerHeight() {
        return 50f * Screen.dpi / 160f;
    }

    public void InitInterstitial() {
        isInterstitialLoaded = true;
    }

    public void ShowBanner() {
        if (!DGSingleton<GameData>.Instance.IsAdsFree) {
            Debug.Log("ad banner");
        }
    }

    public void ShowInterstitialAds(Placement placement, Action<bool> onClosed) {
        bool isShown = isInterstitialLoaded && !DGSingleton<GameData>.Instance.IsAdsFree;
        if (isShown) {
            Debug.Log("ad interstitial " + placement);
        }
        onClosed(isShown);
    }

    public bool IsRewardVideoLoaded() {
        return true;
    }

    public void ShowRewardVideo(Action<bool> onFinished) {
        Debug.Log("ad reward video");
        onFinished(true);
    }
}
