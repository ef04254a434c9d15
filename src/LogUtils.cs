/*
 * Sends text to the Unity console as an ordinary Debug.Log message.
 */
using UnityEngine;

public static class LogUtils {
    public static void w(string text) {
        Debug.Log(text);
    }
}
