/// <summary>
/// Identifies which sound PlaySound is asked for: four values, from button to lose.
/// </summary>
public enum SoundIds {
    SOUND_BUTTON,
    SOUND_CHANGE,
    SOUND_WIN,
    SOUND_LOSE
}
