public static class Var {
    public const int BUY_ARROW_COUNT = 3;      // arrows bought when a stage runs out
    public const int BUY_COIN_COST = 100;      // their price
    public const int DISABLE_ANDROID_SDK_LEVEL = 10;

    public static int[] bowPrices = { 0, 500, 1200, 2500, 4000, 6000, 9000 };
    // how far each bow reaches, in metres (compared with the target's z)
    public static float[] bowDistance = { 30, 40, 50, 60, 70, 85, 100 };

    public static int[] arrowPrices = { 0, 20, 30, 40, 50, 60, 80, 100, 120, 150 };
    // how much each arrow resists the wind, 0..1
    public static float[] arrowStability = { 0f, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f };
    public static string[] arrowDesp = {
        "Wooden Arrow\\nThe standard arrow.",
        "Bamboo Arrow\\nResists the wind by 10%.",
        "Feather Arrow\\nResists the wind by 20%.",
        "Iron Arrow\\nResists the wind by 30%.",
        "Steel Arrow\\nResists the wind by 40%.",
        "Silver Arrow\\nResists the wind by 50%.",
        "Carbon Arrow\\nResists the wind by 60%.",
        "Golden Arrow\\nResists the wind by 70%.",
        "Crystal Arrow\\nResists the wind by 80%.",
        "Dragon Arrow\\nResists the wind by 90%. The best arrow for a windy stage."
    };
    public static string[] arrowWarnTips = {
        "[ffffff]Standard arrow[-]",
        "[00ff00]Wind resistance +10%[-]",
        "[00ff00]Wind resistance +20%[-]",
        "[00ff00]Wind resistance +30%[-]",
        "[00ff00]Wind resistance +40%[-]",
        "[00ff00]Wind resistance +50%[-]",
        "[00ff00]Wind resistance +60%[-]",
        "[00ff00]Wind resistance +70%[-]",
        "[00ff00]Wind resistance +80%[-]",
        "[00ff00]Wind resistance +90%[-]"
    };

    // parts: 0 extra arrow, 1 bow sight, 2 stabiliser
    public static int[] partsPrices = { 100, 60, 40 };
    public static string[] partDesp = {
        "Extra Arrow\\nOne more arrow in every stage.",
        "Bow Sight\\nPuts your shot right on the centre.",
        "Stabiliser\\nCalms the sway of your aim."
    };

    public static string[] tutorialText = {
        "Press the screen to draw the bow",
        "Drag to aim at the target",
        "Release to shoot"
    };

    // computer opponents, one per difficulty (Very Easy .. Very Hard)
    public static string[] vsOppoNames = { "TOM", "ANNA", "ROBIN", "KATE", "WILLIAM" };
    public static string[] vsOppoNamesX = { "Tom", "Anna", "Robin", "Kate", "William" };

    // seagulls per map background
    public static bool[] is_seagul_show = { true, true, false, false, true };

    // Magnifier zoom distance: magnifyIndex -1..4 means 1x, 1x, 2x, 4x, 8x, 16x.
    public static float GetMagnifyScale(float targetZ, int magnifyIndex) {
        int factor = magnifyIndex <= 0 ? 1 : 1 << magnifyIndex;
        return targetZ / factor;
    }
}
