using UnityEngine;

// The scene backgrounds, one for each map, kept across scenes; each has its sky with the drifting clouds.
public class SceneManager : SingletonDontDestroy<SceneManager> {
    public const int SCENE_COUNT = 5;
    public static bool is_random_scene;

    int sceneIndex;

    public void SetScene(int index) {
        if (index < 0 || index >= SCENE_COUNT) {
            index = sceneIndex;
        }
        sceneIndex = index;
        for (int i = 0; i < SCENE_COUNT; i++) {
            transform.Find("scene" + i).gameObject.SetActiveRecursively(i == index);
        }
    }

    public int GetSceneIndex() {
        return sceneIndex;
    }

    public EffectCloud GetEffectCloud() {
        return transform.Find("scene" + sceneIndex + "/sky").GetComponent<EffectCloud>();
    }

    // The menu's background: a random one after the loading screen asked for it, else the last one.
    public void SetSceneBackground() {
        if (is_random_scene) {
            is_random_scene = false;
            sceneIndex = Random.Range(0, SCENE_COUNT);
        }
        SetScene(sceneIndex);
    }
}
