using UnityEngine;

public class ConfigManager : MonoBehaviour {
    public bool ADS_BANNER_ENABLED = true;
    public int REVIEW_POPUP_LEVEL = 3;
    public int REVIEW_POPUP_ID = 1;
    // Percent of shown interstitials followed by the ads-free offer.
    public int ADS_FREE_PROMO_SHOW_RATE = 30;
}
