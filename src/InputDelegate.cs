using UnityEngine;

// What InputManager hands the touch and the keys to each frame.
public interface InputDelegate {
    bool HandleTouchEvent();
    bool HandleKeyUpEvent(KeyCode keyCode);
    bool IsActive();
}
