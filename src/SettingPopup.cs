/*
 * Settings panel with music and sound sliders stored in GameData, a platform-specific game-center
 * icon and a leaderboard button. Its links open other popups under the same parent, then play this
 * panel's close animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPopup : DGPopup {
    public Animator anim;
    public Slider slBGM;
    public Slider slSFX;
    public Text txtBGM;
    public Text txtSFX;
    public Image imgGameCenter;

    /// <summary>
    /// Labels show the truncated integer percent, so a value of 57.8 reads "57%". On platforms
    /// other than Android and iPhone the icon keeps its prefab sprite.
    /// </summary>
    private void Awake() {
        slBGM.value = DGSingleton<GameData>.Instance.BgmVolumn;
        slSFX.value = DGSingleton<GameData>.Instance.SoundFxVolumn;
        txtBGM.text = string.Format("{0}%", (int)slBGM.value);
        txtSFX.text = string.Format("{0}%", (int)slSFX.value);
        if (Application.platform == RuntimePlatform.Android) {
            imgGameCenter.sprite = DGSingleton<SpritePool>.Instance.spGoogleGame;
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            imgGameCenter.sprite = DGSingleton<SpritePool>.Instance.spAppleGame;
        }
    }

    /// <summary>
    /// The value is cast to int for both the label and storage, so fractions are dropped.
    /// </summary>
    public void OnBgmValueChanged(float value) {
        txtBGM.text = string.Format("{0}%", (int)value);
        DGSingleton<GameData>.Instance.BgmVolumn = (int)value;
    }

    /// <summary>
    /// Toggles between 0 and 100: 0 becomes 100, and any other value, such as 35, becomes 0. Only
    /// the slider moves here; the label and GameData follow through the value-changed handler.
    /// </summary>
    public void OnClickBgmMute() {
        if (slBGM.value == 0) {
            slBGM.value = 100;
        } else {
            slBGM.value = 0;
        }
    }

    public void OnSfxValueChanged(float value) {
        txtSFX.text = string.Format("{0}%", (int)value);
        DGSingleton<GameData>.Instance.SoundFxVolumn = (int)value;
    }

    public void OnClickSfxMute() {
        if (slSFX.value == 0) {
            slSFX.value = 100;
        } else {
            slSFX.value = 0;
        }
    }

    public void OnClickPromotion() {
        // The new popup is created before this panel starts its close animation, under the same
        // parent.
        DGPopup.Create<PromoPopup>(DGSingleton<PrefabPool>.Instance.PREFAB_POPUP_IXRERA, transform.parent);
        OnClickClose();
    }

    public void OnClickSupporters() {
        DGPopup.Create<Ixrera.SupporterPanel>(DGSingleton<PrefabPool>.Instance.PREFAB_POPUP_SUPPORTERS, transform.parent);
        OnClickClose();
    }

    public void OnClickClose() {
        anim.Play("POPUP Setting Close");
    }

    public void OnClickGameCenter() {
        DGSingleton<GameCenterManager>.Instance.ShowLeaderBoard();
    }

    public override void OnBackButtonPressed() {
        OnClickClose();
    }
}
