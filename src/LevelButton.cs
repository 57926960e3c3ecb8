/*
 * One cell of the level grid. Build shows the number and the active sprite for levels up to
 * GameData.Level, and greys out and disables later levels. OnClick loads the level only if it is
 * unlocked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {
    public Button btnLevel;
    public Text txtLevel;

    int level;

    void Start() {
    }

    public void Build(int level, int lastLevel) {
        this.level = level;
        if (level <= DGSingleton<GameData>.Instance.Level) {
            txtLevel.gameObject.SetActive(true);
            txtLevel.text = level.ToString();
            btnLevel.interactable = true;
            btnLevel.image.sprite = DGSingleton<SpritePool>.Instance.spLevelButtonActive;
        } else {
            txtLevel.gameObject.SetActive(false);
            btnLevel.interactable = false;
            btnLevel.image.sprite = DGSingleton<SpritePool>.Instance.spLevelButtonInactive;
        }
    }

    /// <summary>
    /// Rechecks the current GameData.Level rather than relying on the interactable state set when
    /// the cell was built.
    /// </summary>
    public void OnClick() {
        if (level <= DGSingleton<GameData>.Instance.Level) {
            GameScene.Instance.LoadLevel(level);
        }
    }
}
