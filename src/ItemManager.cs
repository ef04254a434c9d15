// The VS online players as the server gives them (0 me, 1 the opponent), the last game's reward and the chat to show.
public class ItemManager {
    public static bool is_oppo_left;
    static ItemManager instance;

    string uniqueId;
    readonly string[] names = { "", "" };
    readonly int[] levels = new int[2], icons = new int[2];
    readonly string[] chats = new string[2];
    int oppoBow, rewardCoin, rewardExpr;

    public static ItemManager Instance() {
        if (instance == null) {
            instance = new ItemManager();
        }
        return instance;
    }

    public string GetUniqueId() { return uniqueId; }
    public int GetIconIndex(int player) { return icons[player]; }
    public int GetLevel(int player) { return levels[player]; }
    public string GetName(int player) { return names[player]; }
    public int GetBowIndex(int player) { return player == 0 ? GameVar.GetBowEquipIndex() : oppoBow; }
    public int GetRewardCoin() { return rewardCoin; }
    public int GetRewardExpr() { return rewardExpr; }

    public void SetUniqueId(string id) { uniqueId = id; }

    public void SetPlayer(int player, string name, int level, int icon, int bow) {
        names[player] = name;
        levels[player] = level;
        icons[player] = icon;
        if (player == 1) {
            oppoBow = bow;
        }
    }

    public void SetLevel(int player, int level) { levels[player] = level; }

    public void SetReward(int coin, int expr) {
        rewardCoin = coin;
        rewardExpr = expr;
    }

    public void SetChat(int player, string text) { chats[player] = text; }

    // The chat message player 0/1 has to show, once; null when there is none.
    public string TakeChat(int player) {
        string text = chats[player];
        chats[player] = null;
        return text;
    }
}
