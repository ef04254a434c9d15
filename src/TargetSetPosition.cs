using UnityEngine;

public class TargetSetPosition : MonoBehaviour {
    public float targetPositionZ;

    public int InitPositions() { return 0; }
}
