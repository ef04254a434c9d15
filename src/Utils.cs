/*
 * Formats durations and decimals as text, and tests strings for being null or empty.
 */
using System;
using System.Globalization;

public static class Utils {
    // "hh:mm:ss", days folded into the hours
    public static string FormatTimeLong(long seconds) {
        // Hours are not wrapped at 24: 90061 seconds gives 25:01:01.
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    // "mm:ss"
    public static string FormatTimeInt(int seconds) {
        // Minutes are not capped either: 3725 seconds gives "62:05".
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    public static string GetFloatString(float value) {
        // The invariant culture keeps a dot as the decimal separator whatever the device's locale.
        return value.ToString("0.0", CultureInfo.InvariantCulture);
    }

    public static bool isNull(string text) {
        return string.IsNullOrEmpty(text);
    }
}
