using UnityEngine;

// A panel that shows for a moment, closes itself, then calls what SetOnFinished gave it.
public class SelfDismiss : MonoBehaviour {
    public float showTime = 1.5f;

    EventDelegate onFinished;
    float timeShown;

    void OnEnable() {
        timeShown = 0;
    }

    public void SetOnFinished(EventDelegate finished) {
        onFinished = finished;
    }

    void Update() {
        timeShown += Time.deltaTime;
        if (timeShown >= showTime) {
            gameObject.SetActiveRecursively(false);
            if (onFinished != null) {
                EventDelegate finished = onFinished;
                onFinished = null;
                finished.Execute();
            }
        }
    }
}
