/// <summary>
/// Wraps UnityEngine.Random.Range; for floats, both min and max can be returned.
/// </summary>
public static class MathUtil {
    public static float RandomRange(float min, float max) {
        return UnityEngine.Random.Range(min, max);
    }
}
