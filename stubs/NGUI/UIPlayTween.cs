// Stand-in for NGUI's UIPlayTween with the OnActivate trigger: each time its object turns on, the target's tweens play from the start.
using UnityEngine;

public class UIPlayTween : MonoBehaviour {
    public GameObject tweenTarget;

    void OnEnable() {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        foreach (UITweener tween in target.GetComponentsInChildren<UITweener>(true)) {
            tween.PlayForward();
            tween.ResetToBeginning();
        }
    }
}
