using UnityEngine;

public class ParticleManager : MonoBehaviour {
    public void SetColor(Color start, Color middle, Color end) { }
}
