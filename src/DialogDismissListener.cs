using UnityEngine;

// A dialog's closing: it fades out for a moment (on real time, so it also closes while the game is paused), then it is hidden or destroyed.
public class DialogDismissListener : MonoBehaviour {
    const float DISMISS_TIME = 0.2f;

    bool dismissing;
    bool destroyOnDismiss;
    float timeLeft;

    void OnEnable() {
        dismissing = false;
    }

    public bool IsDismissing() {
        return dismissing;
    }

    public void Dismiss(bool destroy) {
        if (!gameObject.active) {
            if (destroy) {
                Destroy(gameObject);
            }
            return;
        }
        if (dismissing) {   // already closing: a repeated close doesn't start it again
            destroyOnDismiss |= destroy;
            return;
        }
        dismissing = true;
        destroyOnDismiss = destroy;
        timeLeft = DISMISS_TIME;
    }

    void Update() {
        if (!dismissing) {
            return;
        }
        timeLeft -= Time.unscaledDeltaTime;
        if (timeLeft <= 0) {
            dismissing = false;
            if (destroyOnDismiss) {
                Destroy(gameObject);
            } else {
                gameObject.SetActiveRecursively(false);
            }
        }
    }
}
