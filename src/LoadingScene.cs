/*
 * Loads the scene whose index is in GameHelper.NEXTSCENE. Update waits a little over 0.1 s of real
 * time, measured from Start or OnEnable. It then starts one asynchronous load through a coroutine,
 * flagging scenes 1 and 2 as random.
 */
using UnityEngine;
using System.Collections;

public class LoadingScene : MonoBehaviour {

    private bool loaded;
    private float timeStart;

    // Use this for initialization
    void Start() {
        Application.targetFrameRate = 60;
        loaded = false;
        timeStart = Time.realtimeSinceStartup;
    }

    void OnEnable() {
        timeStart = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update() {
        Time.timeScale = 1;
        // realtimeSinceStartup ignores timeScale, so the 0.1 s delay holds whatever time scale the
        // previous scene left.
        float timeElapse = Time.realtimeSinceStartup - timeStart;
        if (timeElapse > 0.1f && loaded == false) {
            loaded = true;
            if (GameHelper.NEXTSCENE == 2 || GameHelper.NEXTSCENE == 1) {
                SceneManager.is_random_scene = true;
            }
            StartCoroutine(this.Loading(GameHelper.NEXTSCENE));
        }
    }

    private IEnumerator Loading(int sceneId) {
        yield return new WaitForEndOfFrame();
        Application.LoadLevelAsync(sceneId);
        yield return null;
    }
}
