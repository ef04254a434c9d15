// What the archer asks of the game scene's controller (GameController, or GameConroller for GameMode.Vs).
public interface GameSceneDelegate {
    bool ChangeState(GameState state);
    void AddArrow(int count);
    /// <summary>
    /// -1 when the arrow fell short; otherwise rings or balloon coins.
    /// </summary>
    void AddScore(int score);
    int GetRewardCoinScale();
}
