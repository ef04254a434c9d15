public class ItemManager {
    public static bool is_oppo_left;
    static ItemManager instance;

    public static ItemManager Instance() {
        if (instance == null) {
            instance = new ItemManager();
        }
        return instance;
    }

    public string GetUniqueId() { return null; }
    public int GetIconIndex(int player) { return 0; }
    public int GetLevel(int player) { return 0; }
    public string GetName(int player) { return ""; }
    public int GetBowIndex(int player) { return 0; }
    public int GetRewardCoin() { return 0; }
    public int GetRewardExpr() { return 0; }
}
