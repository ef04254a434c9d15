using UnityEngine;

// The arrow's trail: its colour at the start, the middle and the end (the trail item equipped in the shop).
public class ParticleManager : MonoBehaviour {
    public Color startColor = Color.white, middleColor = Color.white, endColor = Color.white;

    public void SetColor(Color start, Color middle, Color end) {
        startColor = start;
        middleColor = middle;
        endColor = end;
    }
}
