// Stand-in for NGUI's widgets: UIWidget, UILabel, UISprite, UITexture, UIButtonColor and UIButton. They hold what the
// game sets; nothing is drawn (the player's `show` prints the active ones).
using UnityEngine;

public class UIRect : MonoBehaviour {
    public class AnchorPoint {
        public int absolute;
    }
    public AnchorPoint bottomAnchor = new AnchorPoint(), topAnchor = new AnchorPoint();
}

public class UIWidget : UIRect {
    public int width = 100, height = 100;
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
    /// <summary>
    /// This does nothing here; in NGUI it snaps the widget to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget {
    public string text = "";
}

public class UISprite : UIWidget {
    public enum Flip { Nothing, Horizontally }
    public string spriteName = "";
    public Flip flip = Flip.Nothing;
}

public class UITexture : UIWidget {
    public Texture mainTexture;
}

public class UIButtonColor : MonoBehaviour {
    public enum State { Normal, Disabled }
    public Color defaultColor = Color.white, disabledColor = Color.gray;
    public State state = State.Normal;
}

// Tapping a button runs its onClick delegates; a disabled one (isEnabled false) takes no taps, as its collider is off.
public class UIButton : UIButtonColor {
    bool enabledForTaps = true;
    string normal = "";
    public string hoverSprite, pressedSprite, disabledSprite;
    public System.Collections.Generic.List<EventDelegate> onClick = new System.Collections.Generic.List<EventDelegate>();

    public bool isEnabled {
        get { return enabledForTaps; }
        set {
            enabledForTaps = value;
            state = value ? State.Normal : State.Disabled;
        }
    }
    public string normalSprite {
        get { return normal; }
        set {
            normal = value;
            UISprite sprite = (UISprite)gameObject.FindComponent(typeof(UISprite));
            if (sprite != null) sprite.spriteName = value;
        }
    }
    void OnClick() {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

// NGUI's per-object event hooks; the player's `click` sends OnClick.
public class UIEventListener : MonoBehaviour {
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    void OnClick() {
        if (onClick != null) onClick(gameObject);
    }
    /// <summary>
    /// This gives null when the object has no listener, whereas NGUI's Get adds one.
    /// </summary>
    public static UIEventListener Get(GameObject go) { return go.GetComponent<UIEventListener>(); }
}

public static class NGUITools {
    // The nearest T in the object or its parents; with none, the top object holds one (a scene holds what its scripts ask for).
    public static T FindInParents<T>(GameObject go) where T : Component {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent) {
            T found = (T)t.gameObject.FindComponent(typeof(T));
            if (found != null) return found;
        }
        return go.transform.root.gameObject.GetComponent<T>();
    }
}
