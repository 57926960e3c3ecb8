using UnityEngine;

public class DGSingleton<T> : MonoBehaviour where T : MonoBehaviour {
    private static T _instance;

    /// <summary>
    /// The live instance: the one in the scene, else a new object kept across scenes. A destroyed
    /// instance compares equal to null, so it is looked up again.
    /// </summary>
    public static T Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<T>();
                if (_instance == null) {
                    GameObject obj = new GameObject(typeof(T).Name);
                    _instance = obj.AddComponent<T>();
                    DontDestroyOnLoad(obj);
                }
            }
            return _instance;
        }
    }
}
