using UnityEngine;

public class DifficultyManager : MonoBehaviour {
    public void SetDifficultyLevel(int difficulty) { }
}
