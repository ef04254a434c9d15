public static class GlobalDefine {
    public static void init() {
    }

    // The stand-in device is a good phone.
    public static bool IsGoodPhone() {
        return true;
    }
}
