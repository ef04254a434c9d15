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
        if (levels != null) {
            return;
        }
        TextAsset asset = Resources.Load("levels") as TextAsset;
        if (asset == null) {
            throw new Exception("LevelLoader: Resources/levels not found");
        }
        DataLevel[,] stages = new DataLevel[MAP_COUNT, STAGE_COUNT];
        DataLevel[] challenges = new DataLevel[DIFFICULTY_COUNT];
        float[,] vsMin = new float[DIFFICULTY_COUNT, 5];
        float[,] vsMax = new float[DIFFICULTY_COUNT, 5];
        bool[,] vsSeen = new bool[2, DIFFICULTY_COUNT];

        string[] lines = asset.text.Split('\n');
        for (int n = 0; n < lines.Length; n++) {
            string line = lines[n].Trim();
            if (line.Length == 0 || line.StartsWith("#")) {
                continue;
            }
            string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            try {
                if (t[0] == "vs") {
                    challenges[ParseIndex(t[1], DIFFICULTY_COUNT)] = ParseLevel(t);
                } else if (t[0] == "vsmin" || t[0] == "vsmax") {
                    int d = ParseIndex(t[1], DIFFICULTY_COUNT);
                    if (t.Length != 7) {
                        throw new FormatException("expected 5 scores");
                    }
                    float[,] table = t[0] == "vsmin" ? vsMin : vsMax;
                    for (int i = 0; i < 5; i++) {
                        table[d, i] = ParseFloat(t[2 + i]);
                    }
                    vsSeen[t[0] == "vsmin" ? 0 : 1, d] = true;
                } else {
                    stages[ParseIndex(t[0], MAP_COUNT), ParseIndex(t[1], STAGE_COUNT)] = ParseLevel(t);
                }
            } catch (Exception e) {
                throw new Exception("LevelLoader: levels line " + (n + 1) + ": " + e.Message, e);
            }
        }

        for (int b = 0; b < MAP_COUNT; b++) {
            for (int s = 0; s < STAGE_COUNT; s++) {
                if (stages[b, s] == null) {
                    throw new Exception("LevelLoader: missing stage " + b + " " + s);
                }
            }
        }
        for (int d = 0; d < DIFFICULTY_COUNT; d++) {
            if (challenges[d] == null || !vsSeen[0, d] || !vsSeen[1, d]) {
                throw new Exception("LevelLoader: missing vs data for difficulty " + d);
            }
        }
        challengeLevels = challenges;
        VsMin = vsMin;
        VsMax = vsMax;
        levels = stages;
    }

    // big: map 0..4, small: stage 0..29 (clamped)
    public static DataLevel getLevel(int big, int small) {
        LoadLevels();
        return levels[Mathf.Clamp(big, 0, MAP_COUNT - 1), Mathf.Clamp(small, 0, STAGE_COUNT - 1)];
    }

    // difficulty 0..4: Very Easy, Easy, Medium, Hard, Very Hard (clamped)
    public static DataLevel GetChallengeLevel(int difficulty) {
        LoadLevels();
        return challengeLevels[Mathf.Clamp(difficulty, 0, DIFFICULTY_COUNT - 1)];
    }

    // t[0], t[1]: map and stage (or "vs" and difficulty), then DataLevel's columns
    private static DataLevel ParseLevel(string[] t) {
        if (t.Length != 17) {
            throw new FormatException("expected 17 columns, found " + t.Length);
        }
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

    private static int ParseIndex(string s, int count) {
        int i = ParseInt(s);
        if (i < 0 || i >= count) {
            throw new FormatException("index " + s + " out of range 0.." + (count - 1));
        }
        return i;
    }

    private static int ParseInt(string s) {
        return int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    private static float ParseFloat(string s) {
        return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
