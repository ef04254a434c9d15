using UnityEngine;

public class InputManager : MonoBehaviour {
    public void AddGameSceneInputDelegate(InputDelegate inputDelegate) { }
}
