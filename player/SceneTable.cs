using UnityEngine;

// The scene table: which scripts each scene index holds, with the references and start states its scene file would set.
// What it leaves unset the engine fills (a child for each engine or NGUI field, a component for each GetComponent).
public static partial class SceneTable {
    public static void Build(int index) {
        switch (index) {
            case 0:
                new GameObject("LoadingScene").AddComponent<LoadingScene>();
                break;
            case 1:
                BuildMenu();
                break;
            case 2:
                BuildStages();
                break;
            case 3:
                BuildGame();
                break;
        }
    }

    static GameObject Child(Transform parent, string name) {
        return parent.Find(name).gameObject;
    }

    // A child that the scene starts hidden.
    static GameObject Hidden(Transform parent, string name) {
        GameObject go = Child(parent, name);
        go.active = false;
        return go;
    }

    // An ArrowTypeChanger with its models (prefix0, prefix1, …).
    static ArrowTypeChanger Models(GameObject holder, string prefix, int count) {
        ArrowTypeChanger changer = holder.AddComponent<ArrowTypeChanger>();
        changer.models = new GameObject[count];
        for (int i = 0; i < count; i++) {
            changer.models[i] = Child(holder.transform, prefix + i);
        }
        return changer;
    }

    // An object kept across scenes (SceneNotDispose) with one of the game's single behaviours; a second one goes at once.
    static void Kept<T>() where T : Component {
        GameObject go = new GameObject(typeof(T).Name);
        go.AddComponent<T>();
        go.AddComponent<SceneNotDispose>();
    }

    // A panel whose show tween plays each time it opens; its end calls the method given.
    static void ShowTween(GameObject panel, MonoBehaviour target, string onFinished) {
        TweenScale tween = panel.AddComponent<TweenScale>();
        tween.from = new Vector3(0.8f, 0.8f, 0.8f);
        tween.duration = 0.3f;
        tween.enabled = false;
        tween.onFinished.Add(new EventDelegate(target, onFinished));
        panel.AddComponent<UIPlayTween>();
    }
}
