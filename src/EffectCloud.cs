using UnityEngine;

// The sky's clouds, drifting with the wind: speed is the wind's (GameVar.airSpeed), in metres a second.
public class EffectCloud : MonoBehaviour {
    public float speed;

    void Update() {
        transform.Translate(new Vector3(speed * Time.deltaTime, 0, 0));
    }
}
