using UnityEngine;

// The matching's wheel of heads: it rolls through the head icons; once the result is set it rolls the given rounds
// more and stops on that head.
public class Wheel : MonoBehaviour {
    const int HEAD_COUNT = 8;
    const float STEP_TIME = 0.08f;      // a head each step
    const int STATE_ROLLING = 1;
    const int STATE_STOPPING = 2;
    public const int STATE_STOPPED = 4;

    int state, index, rounds, stepsLeft;
    float time;

    public void StartRolling(float speed, int startIndex, int rounds) {
        state = STATE_ROLLING;
        index = startIndex;
        this.rounds = rounds;
        time = 0;
        ShowHead();
    }

    public void SetResult(int index) {
        state = STATE_STOPPING;
        // Full turns, then forward to the result; + HEAD_COUNT keeps the remainder non-negative.
        // From head 6 to head 2 with 3 rounds: 24 + 4 = 28 steps.
        stepsLeft = rounds * HEAD_COUNT + (index - this.index + HEAD_COUNT) % HEAD_COUNT;
    }

    public int GetState() { return state; }

    void Update() {
        // Checked before stepping, so the head of the last step stays.
        if (state == STATE_STOPPING && stepsLeft <= 0) {
            state = STATE_STOPPED;
        }
        if (state != STATE_ROLLING && state != STATE_STOPPING) {
            return;
        }
        time += Time.deltaTime;
        if (time >= STEP_TIME) {
            // At most one step a frame; the remainder carries over.
            time -= STEP_TIME;
            index = (index + 1) % HEAD_COUNT;
            stepsLeft--;
            ShowHead();
        }
    }

    void ShowHead() {
        transform.Find("head").GetComponent<UISprite>().spriteName = "head" + index;
    }
}
