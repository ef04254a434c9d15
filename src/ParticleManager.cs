using UnityEngine;

// The arrow's trail: its colour at the start, the middle and the end (the trail item equipped in the shop). Nothing
// is drawn, so the colours are not kept.
public class ParticleManager : MonoBehaviour {
    public void SetColor(Color start, Color middle, Color end) {
    }
}
