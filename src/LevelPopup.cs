/*
 * Shows the current level as a title, for example currentLevel 12 gives "Lv. 12"; the back button
 * closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelPopup : DGPopup {
    public RectTransform rtSafeArea;
    public Text txtLevel;

    private void Awake() {
        txtLevel.text = string.Format("Lv. {0}", DGSingleton<GameData>.Instance.currentLevel);
    }

    public override void OnBackButtonPressed() {
        Close();
    }
}
