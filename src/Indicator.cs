using UnityEngine;

/// <summary>
/// The busy overlay shown while a purchase or a restore waits for the store.
/// </summary>
public class Indicator : MonoBehaviour {
    private bool isShowing = false;

    public void Show(bool isShow) {
        isShowing = isShow;
    }

    public void Hide() {
        isShowing = false;
    }

    public bool IsActive() {
        return isShowing;
    }
}
