using UnityEngine;

// The magnifier's view of the target, magDis metres from it, shown round the glass of the bow's magnifier.
public class MagnifyGlass : MonoBehaviour {
    public float magDis;
    public UISprite magnifier;

    GameObject center;

    public void SetCameraVisible(bool visible) {
        magnifier.gameObject.SetActiveRecursively(visible && center != null && center.active);
    }

    public void SetMagnifierCenter(GameObject center) {
        this.center = center;
    }
}
