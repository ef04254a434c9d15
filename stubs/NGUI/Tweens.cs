// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale) and EventDelegate. Tweens really
// interpolate each frame (on unscaled time, as NGUI's default) and run onFinished at the end.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate {
    public delegate void Callback();
    readonly Callback callback;
    readonly MonoBehaviour target;
    readonly string methodName;

    public EventDelegate(Callback call) { callback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public void Execute() {
        if (callback != null) callback();
        else if (target != null) Engine.Call(target, methodName);
    }
    public static void Execute(List<EventDelegate> list) {
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }
}

public abstract class UITweener : MonoBehaviour {
    public enum Style { Once, Loop, PingPong }
    public Style style = Style.Once;
    public float duration = 1f, delay;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float factor, startTime, direction = 1;
    bool started;

    protected abstract void OnUpdate(float factor);

    void Update() {
        float now = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        if (!started) { started = true; startTime = now + delay; }
        if (now < startTime) return;
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        factor += (duration > 0 ? delta / duration : 1) * direction;
        if (style == Style.Loop && factor > 1) factor -= 1;
        else if (style == Style.PingPong && (factor > 1 || factor < 0)) { factor = Mathf.Clamp01(factor); direction = -direction; }
        if (style == Style.Once && (factor >= 1 || factor <= 0)) {
            factor = Mathf.Clamp01(factor);
            OnUpdate(factor);
            enabled = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        OnUpdate(factor);
    }

    public void Play(bool forward) {
        direction = forward ? 1 : -1;
        enabled = true;
    }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    public void ResetToBeginning() {
        started = false;
        factor = direction > 0 ? 0 : 1;
        OnUpdate(factor);
    }

    public void AddOnFinished(EventDelegate.Callback c) { onFinished.Add(new EventDelegate(c)); }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener {
        // If the object has no such tween, this gives null and the next line throws, unlike NGUI,
        // whose Begin adds the component first.
        T comp = go.GetComponent<T>();
        comp.style = Style.Once;
        // A duration of zero or less completes only on the next Update here, whereas NGUI's Begin
        // methods snap such a tween to its end at once and disable it.
        comp.duration = duration;
        comp.delay = 0;
        comp.direction = 1;
        comp.factor = 0;
        comp.started = false;
        comp.enabled = true;
        return comp;
    }
}

public class TweenAlpha : UITweener {
    public float from = 1, to = 1;
    public float value {
        get { return GetComponent<UIWidget>().alpha; }
        set { GetComponent<UIWidget>().alpha = value; }
    }
    protected override void OnUpdate(float f) { value = Mathf.Lerp(from, to, f); }
    public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        return comp;
    }
}

public class TweenPosition : UITweener {
    public Vector3 from, to;
    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
    protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        return comp;
    }
}

public class TweenScale : UITweener {
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }
}
