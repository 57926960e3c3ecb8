using UnityEngine;

public class PromoPopupBanner : MonoBehaviour {
    public string urlApple;
    public string urlGoogle;
    public string urlOneLink;

    public void OnClick() {
        string url = string.Empty;
#if UNITY_IOS || UNITY_EDITOR
        url = urlApple;
#elif UNITY_ANDROID
        url = urlGoogle;
#endif
        Application.OpenURL(url);
        if (GoogleAnalyticsV4.getInstance() != null) {
            GoogleAnalyticsV4.getInstance().LogEvent("PromoPopup", url, string.Empty, 1);
        }
    }
}
