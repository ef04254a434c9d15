using UnityEngine;

public class SceneNotDispose : MonoBehaviour {
    // Use this for initialization
    void Awake() {
        // This object survives scene loads and is destroyed only on quit or through Dispose.
        DontDestroyOnLoad(gameObject);
    }

    public void OnApplicationQuit() { //clear before scene is unloaded
        Destroy(gameObject);
    }

    public void Dispose() {
        Destroy(gameObject);
    }
}
