/*
 * Offers the ads-free purchase. Awake fills the price label from the store. OnClickBuy shows the
 * busy indicator and starts the purchase. OnPurchasePerformed then hides the indicator and, once
 * the server's JSON reply passes its checks, marks the player ads-free in GameData.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsPromoPopup : DGPopup {
    public Text txtPrice;

    /// <summary>
    /// The price label keeps its prefab text when the store returns a null or empty localized
    /// price.
    /// </summary>
    private void Awake() {
        string txt = DGSingleton<StoreManager>.Instance.GetLocalizedPrice(Define.IAP_ADS_FREE);
        if (!string.IsNullOrEmpty(txt)) {
            txtPrice.text = txt;
        }
    }

    public override void Start() {
        base.Start();
    }

    public void OnClickBuy() {
        DGSingleton<Indicator>.Instance.Show(true);
        // OnPurchasePerformed is the callback, and the indicator shown just above stays up until
        // that callback hides it.
        DGSingleton<StoreManager>.Instance.PerformIAP(Define.IAP_ADS_FREE, OnPurchasePerformed);
        if (GoogleAnalyticsV4.getInstance() != null) {
            GoogleAnalyticsV4.getInstance().LogEvent("AdsFree", "ClickBuy", DGSingleton<GameData>.Instance.Level.ToString(), 1);
        }
    }

    /// <summary>
    /// The purchase only counts when isSuccess is true, the response exists, result_packet.status
    /// is 0 and product_id is a string equal to the ads-free id. Any other reply is ignored
    /// silently, except a null response, which is logged as an error.
    /// </summary>
    void OnPurchasePerformed(bool isSuccess, WWW response) {
        DGSingleton<Indicator>.Instance.Hide();
        if (isSuccess) {
            if (response != null) {
                JSONObject jsonObject = new JSONObject(response.text);
                if (jsonObject != null) {
                    if (jsonObject.HasField("result_packet")) {
                        if (jsonObject["result_packet"]["status"].n == 0) {
                            if (jsonObject.HasField("product_id")) {
                                if (jsonObject["product_id"].IsString) {
                                    string productId = jsonObject["product_id"].str;
                                    if (productId.CompareTo(Define.IAP_ADS_FREE) == 0) {
                                        DGSingleton<GameData>.Instance.IsAdsFree = true;
                                    }
                                    // The shop sound plays for any string product id, not only the
                                    // ads-free one.
                                    DGSingleton<SFXManager>.Instance.PlayEffect("Shop", 0);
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
