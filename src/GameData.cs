/*
 * Keeps the player's progress and settings in PlayerPrefs behind properties, each read with a
 * default (level 1, three hints, not ads-free, both volumes 100), beside plain fields that last
 * only for the session. Setting IsAdsFree to true also asks a running GameScene to remove the
 * banner space, while setting it false only saves the flag.
 */
using UnityEngine;

public class GameData : DGSingleton<GameData> {
    public int currentLevel;
    public int linkSound;
    public int adPlayCount;
    public float screenRate = 1f;

    public int Level {
        get { return PlayerPrefs.GetInt("Level", 1); }
        set { PlayerPrefs.SetInt("Level", value); }
    }

    public int HintCount {
        get { return PlayerPrefs.GetInt("HintCount", 3); }
        set { PlayerPrefs.SetInt("HintCount", value); }
    }

    /// <summary>
    /// Ads-free is granted here (shop, ads-free offer, restore), so the banner space goes with it.
    /// </summary>
    public bool IsAdsFree {
        get { return PlayerPrefs.GetInt("IsAdsFree", 0) == 1; }
        set {
            PlayerPrefs.SetInt("IsAdsFree", value ? 1 : 0);
            if (value && GameScene.Instance != null) {
                GameScene.Instance.RemoveBannerAds();
            }
        }
    }

    public int BgmVolumn {
        get { return PlayerPrefs.GetInt("BgmVolumn", 100); }
        set { PlayerPrefs.SetInt("BgmVolumn", value); }
    }

    public int SoundFxVolumn {
        get { return PlayerPrefs.GetInt("SoundFxVolumn", 100); }
        set { PlayerPrefs.SetInt("SoundFxVolumn", value); }
    }
}
