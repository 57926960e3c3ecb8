/*
 * Quit confirmation: quitting exits the app, while the back button only closes the popup.
 */
using UnityEngine;

public class ExitPopup : DGPopup {
    public void OnClickQuit() {
        Application.Quit();
    }

    public override void OnBackButtonPressed() {
        Close();
    }
}
