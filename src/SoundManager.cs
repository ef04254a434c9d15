/*
 * Logs the requested sound id, and only while GameVar reports sound as on.
 */
using UnityEngine;

public class SoundManager : SingletonDontDestroy<SoundManager> {
    public void PlaySound(SoundIds soundId) {
        if (GameVar.GetSoundOn()) {
            Debug.Log("[sound] " + soundId);
        }
    }
}
