public class NetManager {
    static NetManager instance;

    public static NetManager Instance() {
        if (instance == null) {
            instance = new NetManager();
        }
        return instance;
    }

    public void Connect(bool startGameOnline) { }
    public void Leave(int reason) { }
    public void Rematch() { }
    public void Accept(bool accept) { }
    public void ReportScore(int score) { }
}
