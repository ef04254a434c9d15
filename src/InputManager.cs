using UnityEngine;

// Each frame hands the touch and the back key to the scene's input delegate.
public class InputManager : MonoBehaviour {
    InputDelegate inputDelegate;

    public void AddGameSceneInputDelegate(InputDelegate inputDelegate) {
        this.inputDelegate = inputDelegate;
    }

    void Update() {
        if (inputDelegate == null || !inputDelegate.IsActive()) {
            return;
        }
        inputDelegate.HandleTouchEvent();
        if (Input.GetKeyUp(KeyCode.Escape)) {
            inputDelegate.HandleKeyUpEvent(KeyCode.Escape);
        }
    }
}
