public class NetConnect {
    static NetConnect instance;

    public static NetConnect Instance() {
        if (instance == null) {
            instance = new NetConnect();
        }
        return instance;
    }

    public bool GetStatus() { return false; }
}
