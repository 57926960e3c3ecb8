/*
 * Keeps a static list of open popups, newest last: Create instantiates a prefab and appends its
 * popup, Close and OnDestroy remove it, and BackButtonPressed hands the back key to the last
 * entry, so that call needs at least one popup open. FindPopup returns the earliest open popup of
 * the asked type.
 */
using System.Collections.Generic;
using UnityEngine;

public class DGPopup : MonoBehaviour {
    // Open popups, the top one last.
    private static List<DGPopup> popups = new List<DGPopup>();

    public static T Create<T>(GameObject prefab, Transform parent) where T : DGPopup {
        T popup = Instantiate(prefab, parent).GetComponent<T>();
        popups.Add(popup);
        return popup;
    }

    public static int GetPopupCount() {
        return popups.Count;
    }

    public static void BackButtonPressed() {
        popups[popups.Count - 1].OnBackButtonPressed();
    }

    public static T FindPopup<T>() where T : DGPopup {
        return popups.Find(p => p is T) as T;
    }

    public virtual void Start() {
    }

    public virtual void Close() {
        popups.Remove(this);
        Destroy(gameObject);
    }

    public virtual void OnBackButtonPressed() {
        Close();
    }

    private void OnDestroy() {
        popups.Remove(this);
    }
}
