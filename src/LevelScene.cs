using UnityEngine;

public class LevelScene : MonoBehaviour {
}
