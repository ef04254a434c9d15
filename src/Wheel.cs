using UnityEngine;

public class Wheel : MonoBehaviour {
    public void StartRolling(float speed, int startIndex, int rounds) { }
    public void SetResult(int index) { }
    public int GetState() { return 0; }
}
