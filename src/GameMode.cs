/// <summary>
/// The five game kinds; GameVar.gameMode holds the current one.
/// </summary>
public enum GameMode {
    Single,
    Vs,
    VsOnline,
    Reward,
    Gift
}
