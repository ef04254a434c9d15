using UnityEngine;

public class CoinEffect : MonoBehaviour {
    public void Init(bool play, int coinCount, float time, bool loop, Transform from, Transform to, bool fromVisible, bool toVisible) { }
}
