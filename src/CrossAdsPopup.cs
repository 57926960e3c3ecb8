/*
 * Cross-promotion popup whose install button opens the Google link on Android and the Apple link
 * on every other platform, including the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;

public class CrossAdsPopup : DGPopup {
    public Text txtTitle;
    public Text txtBody;
    public DGPicture imgBanner;
    public string urlApple;
    public string urlGoogle;

    public void OnClickInstall() {
        if (Application.platform == RuntimePlatform.Android) {
            Application.OpenURL(urlGoogle);
        } else {
            Application.OpenURL(urlApple);
        }
    }

    public override void OnBackButtonPressed() {
        Close();
    }
}
