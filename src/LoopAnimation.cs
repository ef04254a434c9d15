/*
 * Keeps only the name of the clip in playing. After clipLength seconds of game time the first clip
 * gives way to the loop clip, and the switch is logged.
 */
using UnityEngine;

// Plays one clip, then loops another.
public class LoopAnimation : MonoBehaviour {
    public float clipLength = 1f;
    public string playing;

    string loopName;
    float timePlayed;

    public void SetAnimationNames(string firstName, string loopName) {
        this.loopName = loopName;
        playing = firstName;
        timePlayed = 0;
        Debug.Log("[animation] " + name + " plays " + firstName);
    }

    void Update() {
        // Does nothing before SetAnimationNames is called, or once the loop clip is current.
        if (loopName == null || playing == loopName) {
            return;
        }
        timePlayed += Time.deltaTime;
        if (timePlayed >= clipLength) {
            playing = loopName;
            Debug.Log("[animation] " + name + " loops " + loopName);
        }
    }
}
