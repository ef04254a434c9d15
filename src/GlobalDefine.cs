public static class GlobalDefine {
    private static bool inited;

    public static void init() {
        if (inited) {
            return;
        }
        inited = true;
    }

    // The stand-in device is a good phone.
    public static bool IsGoodPhone() {
        return true;
    }
}
