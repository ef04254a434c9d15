using UnityEngine;

public class EffectCloud : MonoBehaviour {
    public float speed;
}
