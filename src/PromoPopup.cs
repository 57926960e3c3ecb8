/*
 * Promotion popup that opens a link and logs it to analytics. Both the close button and the back
 * button play the close animation instead of calling Close directly.
 */
using UnityEngine;

public class PromoPopup : DGPopup {
    public Animator anim;

    public void OpenLink(string url) {
        Application.OpenURL(url);
        if (GoogleAnalyticsV4.getInstance() != null) {
            GoogleAnalyticsV4.getInstance().LogEvent("PromoPopup", url, string.Empty, 1);
        }
    }

    public void OnClickClose() {
        anim.Play("POPUP Banner Close");
    }

    public override void OnBackButtonPressed() {
        OnClickClose();
    }
}
