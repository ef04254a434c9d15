// Stand-in for the game's Android side (the Java plug-in behind `Platform`): ads, analytics, more games, rating, toasts,
// feature and full-screen views, fake loading, the SDK level, network access and chat. It logs what it is asked; no ad is
// ever ready, the app is never ads-free and nothing is ever paid for.
using UnityEngine;

public class Platform {
    static readonly Platform instance = new Platform();
    // Whether the device has network access (the player's `set Platform.networkAccess false` cuts it).
    public static bool networkAccess = true;
    public static int UnityAdsType;
    // Where the text of the chat dialog goes back to the game (the device's dialog answers with the text to send).
    public static System.Action<string> onTextMessage;

    public static Platform Instance() { return instance; }
    static void Log(string what) { Debug.Log("[platform] " + what); }

    public static int GetSDKLevel() { return 19; }
    public static bool IsNetworkAccess() { return networkAccess; }
    public static bool IsAdsFree() { return false; }
    public static bool IsUnityAdsReady() { return false; }
    public static bool IsFullScreenSmallReady() { return false; }
    // Seconds left of the fake loading screen: there is none here.
    public static float GetTimeLeft() { return 0; }
    public static void HideFakeLoading() { Log("hide fake loading"); }
    public static void ShowFeatureView() { Log("show feature view"); }
    public static void HideFeatureView() { Log("hide feature view"); }
    public static void ShowFullScreenSmall() { Log("full screen ad not ready"); }
    public static void ShowFullScreenExitSmall() { Log("full screen exit ad not ready"); }
    public static void HideFullScreenSmall() { Log("hide full screen ad"); }
    public static void ShowUnityAds() { Log("video ad " + UnityAdsType + " not ready"); }
    public static void ShowMoreGames() { Log("more games"); }
    // Asks the store for an item; the store never answers that it was paid.
    public static void Purchase(string item) { Log("purchase " + item + ": not paid"); }
    public static void Rating() { Log("rating"); }
    public static void FlurryLogEvent(int id) { Log("event " + id); }
    public static void ShowToast(int id) { Debug.Log("[toast] " + id); }
    public static void ShowOriginalDialog(int id) { Log("dialog " + id); }
    public void TextMessage(string text) {
        Log("text message " + text);
        if (onTextMessage != null) onTextMessage(text);
    }
}
