using UnityEngine;

public class PlayerAnimation : MonoBehaviour {
    public const string animation_prepare = "prepare";

    public void PlayAnimation(string animationName) { }
}
