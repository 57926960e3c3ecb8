/*
 * Review prompt that records in PlayerPrefs which review-popup id it was shown for and logs the
 * showing. Its review button opens either the native review dialog or the store URL, logs the
 * choice and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviewPopup : DGPopup {
    public bool isNative = false;

    public override void Start() {
        base.Start();
        // The id is written when the popup starts, not when the player reviews, so showing the
        // popup alone stores it.
        PlayerPrefs.SetInt(Define.KEY_REVIEWED_ID, DGSingleton<ConfigManager>.Instance.REVIEW_POPUP_ID);
        if (GoogleAnalyticsV4.getInstance() != null) {
            GoogleAnalyticsV4.getInstance().LogEvent("Review", "ShowPopup", DGSingleton<GameData>.Instance.Level.ToString(), 1);
        }
    }

    public override void Close() {
        base.Close();
    }

    public void OnClickReview() {
        if (isNative) {
            DGSingleton<DGNative>.Instance.ShowNativeReview();
        } else {
            Application.OpenURL(Define.ReviewUrl);
        }
        if (GoogleAnalyticsV4.getInstance() != null) {
            GoogleAnalyticsV4.getInstance().LogEvent("Review", "GoWrite", DGSingleton<GameData>.Instance.Level.ToString(), 1);
        }
        Close();
    }

    public override void OnBackButtonPressed() {
        Close();
    }
}
