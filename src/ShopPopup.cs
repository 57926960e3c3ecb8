/*
 * Shop for hint packs and the ads-free pack. Awake hides options that are owned or unsupported and
 * fills the price labels. Each buy button shows the busy indicator and starts a store purchase
 * whose reply reaches OnPurchasePerformed, which hides the indicator, checks the JSON, credits
 * hints or ads-free, counts the purchase in PlayerPrefs and closes the shop. A rewarded video
 * grants one free hint, and restore re-checks the ads-free purchase. Close is refused while the
 * indicator is active, so the popup stays open during a pending purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPopup : DGPopup {
    public Animator anim;
    public GameObject btnRestore;
    public GameObject objAdsFree;
    public Text txtPriceHint1;
    public Text txtPriceHint5;
    public Text txtPriceHint10;
    public Text txtPriceHint20;
    public Text txtPriceHint50;
    public Text txtPriceAdsFree;

    /// <summary>
    /// Players who already own ads-free see neither the ads-free offer nor the restore button. On
    /// Android the restore button is hidden for everyone.
    /// </summary>
    private void Awake() {
        if (DGSingleton<GameData>.Instance.IsAdsFree) {
            objAdsFree.SetActive(false);
            btnRestore.SetActive(false);
        } else if (Application.platform == RuntimePlatform.Android) {
            btnRestore.SetActive(false);
        }
        // Each price label keeps its prefab text when the store returns a null or empty price for
        // that product.
        string txt = DGSingleton<StoreManager>.Instance.GetLocalizedPrice(Define.IAP_Hint_1);
        if (!string.IsNullOrEmpty(txt)) {
            txtPriceHint1.text = txt;
        }
        txt = DGSingleton<StoreManager>.Instance.GetLocalizedPrice(Define.IAP_Hint_5);
        if (!string.IsNullOrEmpty(txt)) {
            txtPriceHint5.text = txt;
        }
        txt = DGSingleton<StoreManager>.Instance.GetLocalizedPrice(Define.IAP_Hint_10);
        if (!string.IsNullOrEmpty(txt)) {
            txtPriceHint10.text = txt;
        }
        txt = DGSingleton<StoreManager>.Instance.GetLocalizedPrice(Define.IAP_Hint_20);
        if (!string.IsNullOrEmpty(txt)) {
            txtPriceHint20.text = txt;
        }
        txt = DGSingleton<StoreManager>.Instance.GetLocalizedPrice(Define.IAP_Hint_50);
        if (!string.IsNullOrEmpty(txt)) {
            txtPriceHint50.text = txt;
        }
        txt = DGSingleton<StoreManager>.Instance.GetLocalizedPrice(Define.IAP_ADS_FREE);
        if (!string.IsNullOrEmpty(txt)) {
            txtPriceAdsFree.text = txt;
        }
    }

    public override void Start() {
        base.Start();
        if (GoogleAnalyticsV4.getInstance() != null) {
            GoogleAnalyticsV4.getInstance().LogEvent("Shop", "ShowPopup", DGSingleton<GameData>.Instance.Level.ToString(), 1);
        }
    }

    /// <summary>
    /// The back button goes through this override too, so it also does nothing while the indicator
    /// is up.
    /// </summary>
    public override void Close() {
        if (!DGSingleton<Indicator>.Instance.IsActive()) {
            base.Close();
        }
    }

    /// <summary>
    /// Every purchase button follows the same order: Indicator.Show first, then PerformIAP with
    /// OnPurchasePerformed, where the indicator is hidden again.
    /// </summary>
    public void OnClickHint1() {
        DGSingleton<Indicator>.Instance.Show(true);
        DGSingleton<StoreManager>.Instance.PerformIAP(Define.IAP_Hint_1, OnPurchasePerformed);
    }
    public void OnClickHint5() {
        DGSingleton<Indicator>.Instance.Show(true);
        DGSingleton<StoreManager>.Instance.PerformIAP(Define.IAP_Hint_5, OnPurchasePerformed);
    }
    public void OnClickHint10() {
        DGSingleton<Indicator>.Instance.Show(true);
        DGSingleton<StoreManager>.Instance.PerformIAP(Define.IAP_Hint_10, OnPurchasePerformed);
    }
    public void OnClickHint20() {
        DGSingleton<Indicator>.Instance.Show(true);
        DGSingleton<StoreManager>.Instance.PerformIAP(Define.IAP_Hint_20, OnPurchasePerformed);
    }
    public void OnClickHint50() {
        DGSingleton<Indicator>.Instance.Show(true);
        DGSingleton<StoreManager>.Instance.PerformIAP(Define.IAP_Hint_50, OnPurchasePerformed);
    }
    public void OnClickAdsFree() {
        DGSingleton<Indicator>.Instance.Show(true);
        DGSingleton<StoreManager>.Instance.PerformIAP(Define.IAP_ADS_FREE, OnPurchasePerformed);
    }

    public void OnClickFreeHint() {
        // Grants exactly one hint when the video callback reports success. The scene's hint label
        // and free-hint button are updated only when a GameScene instance exists.
        DGSingleton<AdsManager>.Instance.ShowRewardVideo((bool isOk) => {
            if (isOk) {
                DGSingleton<GameData>.Instance.HintCount += 1;
                if (GameScene.Instance != null) {
                    // "N0" formats the count with group separators and no decimals, using
                    // Define.numFormat.
                    GameScene.Instance.txtHintCount.text = DGSingleton<GameData>.Instance.HintCount.ToString("N0", Define.numFormat);
                    GameScene.Instance.btnFreeHint.SetActive(false);
                }
            }
        });
    }

    public void OnClickRestore() {
        DGSingleton<Indicator>.Instance.Show(true);
        // Restore only checks the ads-free product on success; hint packs are not restored here.
        DGSingleton<StoreManager>.Instance.RestoreIAP((isSuccess, x) => {
            DGSingleton<Indicator>.Instance.Hide();
            if (isSuccess) {
                if (DGSingleton<StoreManager>.Instance.SimpleRestoreIAP(Define.IAP_ADS_FREE)) {
                    DGSingleton<GameData>.Instance.IsAdsFree = true;
                    objAdsFree.SetActive(false);
                    btnRestore.SetActive(false);
                    DGSingleton<SFXManager>.Instance.PlayEffect("Shop", 0);
                }
            }
        });
    }

    /// <summary>
    /// Acts only when isSuccess is true, the response exists, result_packet.status is 0 and
    /// product_id is a string. Otherwise it returns with the popup still open and logs only the
    /// null-response case.
    /// </summary>
    private void OnPurchasePerformed(bool isSuccess, WWW response) {
        DGSingleton<Indicator>.Instance.Hide();
        if (isSuccess) {
            if (response != null) {
                JSONObject jsonObject = new JSONObject(response.text);
                if (jsonObject != null) {
                    if (jsonObject.HasField("result_packet")) {
                        if (jsonObject["result_packet"]["status"].n == 0) {
                            if (jsonObject.HasField("product_id")) {
                                if (jsonObject["product_id"].IsString) {
                                    DGSingleton<SFXManager>.Instance.PlayEffect("Shop", 0);
                                    string productId = jsonObject["product_id"].str;
                                    // Hint packs add 4, 22, 48, 104 or 260 hints. The ads-free id
                                    // adds 0 but unlocks ads-free and hides its offer, and an
                                    // unknown id adds nothing.
                                    int hintToAdd = 0;
                                    if (productId.CompareTo(Define.IAP_Hint_1) == 0) {
                                        hintToAdd += 4;
                                    } else if (productId.CompareTo(Define.IAP_Hint_5) == 0) {
                                        hintToAdd += 22;
                                    } else if (productId.CompareTo(Define.IAP_Hint_10) == 0) {
                                        hintToAdd += 48;
                                    } else if (productId.CompareTo(Define.IAP_Hint_20) == 0) {
                                        hintToAdd += 104;
                                    } else if (productId.CompareTo(Define.IAP_Hint_50) == 0) {
                                        hintToAdd += 260;
                                    } else if (productId.CompareTo(Define.IAP_ADS_FREE) == 0) {
                                        DGSingleton<GameData>.Instance.IsAdsFree = true;
                                        objAdsFree.SetActive(false);
                                        btnRestore.SetActive(false);
                                    }
                                    DGSingleton<GameData>.Instance.HintCount += hintToAdd;
                                    // Per-product purchase counter keyed by the product id, so a
                                    // second purchase of the same pack stores 2.
                                    PlayerPrefs.SetInt(productId, PlayerPrefs.GetInt(productId, 0) + 1);
                                    if (GameScene.Instance != null) {
                                        GameScene.Instance.txtHintCount.text = DGSingleton<GameData>.Instance.HintCount.ToString("N0", Define.numFormat);
                                    }
                                    if (GoogleAnalyticsV4.getInstance() != null) {
                                        GoogleAnalyticsV4.getInstance().LogEvent("Shop", string.Format("Purchased {0}", productId), DGSingleton<GameData>.Instance.Level.ToString(), 1);
                                    }
                                    DGSingleton<SFXManager>.Instance.PlayEffect("Shop", 0);
                                    // Indicator.Hide already ran at the top of this callback,
                                    // before this Close checks whether the indicator is active.
                                    Close();
                                }
                            }
                        }
                    }
                }
            } else {
                Debug.LogError("Purchase response is null");
            }
        }
    }

    public override void OnBackButtonPressed() {
        Close();
    }
}
