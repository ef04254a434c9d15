using UnityEngine;

// What InputManager hands the touch and the keys to each frame.
public interface InputDelegate {
    bool HandleTouchEvent();
    bool HandleKeyDownEvent(KeyCode keyCode);
    bool HandleKeyEvent(KeyCode keyCode);
    bool HandleKeyUpEvent(KeyCode keyCode);
    bool IsActive();
}
