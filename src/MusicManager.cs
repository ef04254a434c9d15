/*
 * A persistent singleton that only records whether music is on and logs each real change.
 */
using UnityEngine;

public class MusicManager : SingletonDontDestroy<MusicManager> {
    bool playing;

    public static MusicManager GetInstance() {
        return Instance;
    }

    public void SetMusicOn(bool on) {
        if (playing != on) {
            playing = on;
            Debug.Log("[music] " + (on ? "on" : "off"));
        }
    }
}
