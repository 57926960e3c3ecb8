// Stand-in for the billing service. It answers unpaid: it has no prices, every purchase fails and a
// restore finds nothing. Only a test may switch it to paid; a purchase then answers with the receipt
// the game reads. Answers come a second later, as a store's do.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class StoreManager : MonoBehaviour {
    internal bool isPaid;
    internal readonly Dictionary<string, string> prices = new Dictionary<string, string>();
    readonly List<string> purchased = new List<string>();

    public string GetLocalizedPrice(string productId) {
        return prices.TryGetValue(productId, out string price) ? price : null;
    }

    public void PerformIAP(string productId, Action<bool, WWW> onPerformed) {
        DOVirtual.DelayedCall(1f, () => {
            if (isPaid) {
                purchased.Add(productId);
                onPerformed(true, new WWW("{\"result_packet\":{\"status\":0},\"product_id\":\"" + productId + "\"}"));
            } else {
                onPerformed(false, null);
            }
        });
    }

    public void RestoreIAP(Action<bool, string> onRestored) {
        DOVirtual.DelayedCall(1f, () => onRestored(true, null));
    }

    public bool SimpleRestoreIAP(string productId) {
        return purchased.Contains(productId);
    }
}
