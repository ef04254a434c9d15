/*
 * Builds the level tables once, from a text asset of whitespace-separated rows. A row starting
 * with "vs" fills the challenge level for a difficulty, "vsmin" and "vsmax" rows fill the
 * computer's five-arrow score ranges, and any other row is stored by map and stage. getLevel and
 * GetChallengeLevel call LoadLevels themselves, so callers never have to load first.
 */
using System;
using System.Globalization;
using UnityEngine;

// Reads the level table Resources/levels (see the header of levels.txt).
public static class LevelLoader {
    private const int MAP_COUNT = 5;
    private const int STAGE_COUNT = 30;
    private const int DIFFICULTY_COUNT = 5;

    // ring score range of the computer's i-th arrow, [difficulty, arrow]
    public static float[,] VsMin;
    public static float[,] VsMax;

    private static DataLevel[,] levels;
    private static DataLevel[] challengeLevels;

    public static void LoadLevels() {
        // levels is the loaded flag; it is assigned before the file is read, so later calls return
        // at once.
        if (levels != null) {
            return;
        }
        levels = new DataLevel[MAP_COUNT, STAGE_COUNT];
        challengeLevels = new DataLevel[DIFFICULTY_COUNT];
        VsMin = new float[DIFFICULTY_COUNT, 5];
        VsMax = new float[DIFFICULTY_COUNT, 5];
        foreach (string line in ((TextAsset)Resources.Load("levels")).text.Split('\n')) {
            // Null separators with RemoveEmptyEntries split on any run of whitespace, so tabs or
            // several spaces between columns both work; Trim also drops a trailing '\r'.
            string[] t = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first token begins with '#' are skipped.
            if (t.Length == 0 || t[0].StartsWith("#")) {
                continue;
            }
            if (t[0] == "vs") {
                challengeLevels[ParseInt(t[1])] = ParseLevel(t);
            } else if (t[0] == "vsmin" || t[0] == "vsmax") {
                float[,] table = t[0] == "vsmin" ? VsMin : VsMax;
                for (int i = 0; i < 5; i++) {
                    // For example "vsmin 2 5 6 7 8 9" sets VsMin[2,0..4] to 5, 6, 7, 8, 9, reading
                    // columns t[2] to t[6].
                    table[ParseInt(t[1]), i] = ParseFloat(t[2 + i]);
                }
            } else {
                // A map above 4 or a stage above 29 throws IndexOutOfRangeException here.
                levels[ParseInt(t[0]), ParseInt(t[1])] = ParseLevel(t);
            }
        }
    }

    // big: map 0..4, small: stage 0..29
    public static DataLevel getLevel(int big, int small) {
        LoadLevels();
        return levels[big, small];
    }

    // difficulty 0..4: Very Easy, Easy, Medium, Hard, Very Hard
    public static DataLevel GetChallengeLevel(int difficulty) {
        LoadLevels();
        return challengeLevels[difficulty];
    }

    // t[0], t[1]: map and stage (or "vs" and difficulty), then DataLevel's columns
    private static DataLevel ParseLevel(string[] t) {
        // A row needs 17 tokens, t[0] to t[16]; a shorter row throws IndexOutOfRangeException.
        DataLevel level = new DataLevel();
        level.mapType = ParseInt(t[2]);
        level.distance = ParseFloat(t[3]);
        level.targetType = ParseInt(t[4]);
        level.arrowCount = ParseInt(t[5]);
        level.arrowCountMax = ParseInt(t[6]);
        level.scoreTarget = ParseInt(t[7]);
        level.scoreTargetMax = ParseInt(t[8]);
        level.target9Count = ParseInt(t[9]);
        level.target10Count = ParseInt(t[10]);
        level.missCount = ParseInt(t[11]);
        level.bullEyeCount = ParseInt(t[12]);
        level.coinReward = ParseInt(t[13]);
        level.airSpeedMin = ParseFloat(t[14]);
        level.airSpeedMax = ParseFloat(t[15]);
        level.balloonCount = ParseInt(t[16]);
        return level;
    }

    private static int ParseInt(string s) {
        // The invariant culture makes numbers parse the same whatever the device's locale.
        return int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    private static float ParseFloat(string s) {
        return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
