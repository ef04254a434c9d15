using UnityEngine;

// The archer's clips. A clip plays for clipLength seconds; the end of the prepare clip makes the archer ready (Idle).
public class PlayerAnimation : MonoBehaviour {
    public const string animation_prepare = "prepare";

    public float clipLength = 1f;

    string playing;
    float timePlayed;

    public void PlayAnimation(string animationName) {
        playing = animationName;
        timePlayed = 0;
        Debug.Log("[animation] " + name + " plays " + animationName);
    }

    void Update() {
        if (playing == null) {
            return;
        }
        timePlayed += Time.deltaTime;
        if (timePlayed < clipLength) {
            return;
        }
        GameSceneDelegate scene = (GameSceneDelegate)FindObjectOfType(typeof(GameSceneDelegate));
        if (playing == animation_prepare && !scene.ChangeState(GameState.Idle)) {
            GetComponent<PlayerAiming>().Reset();   // the controller started the turn Idle
        }
        playing = null;
    }
}
