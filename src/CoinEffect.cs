using UnityEngine;

// Coins flying from one place to another (null: this object) over the given time, again and again when looping; they
// show on the first half of their way when fromVisible, on the second half when toVisible. A label gives their count.
// Without play they start when the object is shown.
public class CoinEffect : MonoBehaviour {
    const int COIN_SPRITES = 5;

    readonly Transform[] coins = new Transform[COIN_SPRITES];
    Transform from, to;
    float time, elapsed;
    bool playing, loop, fromVisible, toVisible;

    void Awake() {
        for (int i = 0; i < COIN_SPRITES; i++) {
            coins[i] = transform.Find("coin" + i);
            coins[i].GetComponent<UISprite>().spriteName = "coin";
        }
    }

    void OnEnable() {
        playing = true;
        elapsed = 0;
    }

    public void Init(bool play, int coinCount, float time, bool loop, Transform from, Transform to, bool fromVisible, bool toVisible) {
        playing = play;
        elapsed = 0;
        this.time = time;
        this.loop = loop;
        this.from = from ?? transform;
        this.to = to ?? transform;
        this.fromVisible = fromVisible;
        this.toVisible = toVisible;
        transform.Find("count").GetComponent<UILabel>().text = "*" + coinCount;
    }

    void Update() {
        if (!playing || from == null) {
            return;
        }
        elapsed += Time.unscaledDeltaTime;
        if (elapsed > time) {
            if (loop) {
                elapsed -= time;
            } else {
                playing = false;
            }
        }
        float flight = time / 2;
        for (int i = 0; i < COIN_SPRITES; i++) {
            float t = Mathf.Clamp01((elapsed - i * flight / COIN_SPRITES) / flight);
            coins[i].position = Vector3.Lerp(from.position, to.position, t);
            coins[i].gameObject.SetActiveRecursively(t > 0 && (t < 0.5f ? fromVisible : toVisible));
        }
    }
}
