using UnityEngine;

public class MagnifyGlass : MonoBehaviour {
    public float magDis;

    public void SetCameraVisible(bool visible) { }
    public void SetMagnifierCenter(GameObject center) { }
}
