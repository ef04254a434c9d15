/*
 * Keeps two kinds of state: static fields for the game being played, and PlayerPrefs values that
 * outlive the run. Each getter passes a default, so an empty store means a new player: 300 coins,
 * bow 0 and arrow 0 owned, one stage of map 0 open, and sound and music on. The setters for
 * scores, stars and unlocks only ever raise a value. The sale timers, the daily bonus and the
 * reward days read the local clock.
 */
using System;
using UnityEngine;

// The game's state: static fields for the current game, PlayerPrefs for what is kept.
public static class GameVar {
    public static GameMode gameMode = GameMode.Single;
    public static int levelBig;             // map 0..4
    public static int levelSmall;           // stage 0..29
    public static DataLevel dataLevel;
    public static float airSpeed;           // wind, negative blows the other way
    public static bool isFirstOpen;
    // vs online, set by the matching
    public static bool isMyTurn = true;
    public static int roundIndex;
    public static int gameResult = -1;      // -1 no result yet
    public static int contestType = 1;
    public static bool bulleye_enabled = true;
    public static int EntryFee = 100;
    public static int RewardCoin = 200;

    private const int START_COINS = 300;
    private const int ON_SALE_BOW = 3;
    /// <summary>
    /// Sale windows in seconds: 3 × 24 × 3600 = 259200 for three days, and 172800 for the gift.
    /// </summary>
    private const long ON_SALE_SECONDS = 3 * 24 * 3600;
    private const long GIFT_ON_SALE_SECONDS = 2 * 24 * 3600;
    private static bool inited;

    public static void init() {
        // Only the first call per run reads the store; later calls leave isFirstOpen as it was.
        if (inited) {
            return;
        }
        inited = true;
        // True only when no earlier run has written "opened"; the key is written right away, so
        // the next run sees false.
        isFirstOpen = !PlayerPrefs.HasKey("opened");
        PlayerPrefs.SetInt("opened", 1);
    }

    // days since the epoch, for the daily bonus and the free video
    private static int Today() {
        // Whole days from the Unix epoch to today's local date, so the value changes at local
        // midnight.
        return (int)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalDays;
    }

    private static bool GetBool(string key, bool defaultValue) {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    private static void SetBool(string key, bool value) {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static int GetUserCoins() {
        return PlayerPrefs.GetInt("coins", START_COINS);
    }

    public static void SaveCoins(int delta) {
        // Adds delta, which may be negative; a purchase passes minus its price.
        PlayerPrefs.SetInt("coins", GetUserCoins() + delta);
    }

    // settings
    public static bool GetSoundOn() { return GetBool("sound_on", true); }
    public static void SetSoundOn(bool on) { SetBool("sound_on", on); }
    public static bool GetMusicOn() { return GetBool("music_on", true); }
    public static void SetMusicOn(bool on) { SetBool("music_on", on); }
    public static bool IsSnowOn() { return GetBool("snow_on", true); }
    public static void SetIsSnowOn(bool on) { SetBool("snow_on", on); }
    public static void SetIsSnowButtonClicked() { SetBool("snow_clicked", true); }

    // items: type 0 bow, 1 arrow, 2 part; status 0 none, 1 owned, 2 in use this game
    private static string ItemKey(int type, int index) {
        return "item_" + type + "_" + index;
    }

    private static int GetItemStatus(int type, int index) {
        int status = PlayerPrefs.GetInt(ItemKey(type, index), 0);
        // A bow or arrow at index 0 that is stored at 2 stays 2; only lower values are raised to
        // 1. Parts get no such default.
        if (index == 0 && type != 2 && status < 1) {
            status = 1;     // bow 0 and arrow 0 are always owned
        }
        return status;
    }

    public static void SetEquipStatus(int type, int index, int status) {
        // Putting an arrow in use drops every other arrow stored at 2 back to owned, so on this
        // path at most one arrow is in use.
        if (type == 1 && status == 2) {
            for (int i = 0; i < Var.arrowPrices.Length; i++) {
                if (i != index && PlayerPrefs.GetInt(ItemKey(1, i), 0) == 2) {
                    PlayerPrefs.SetInt(ItemKey(1, i), 1);
                }
            }
        }
        PlayerPrefs.SetInt(ItemKey(type, index), status);
    }

    public static int GetArrowStatus(int index) { return GetItemStatus(1, index); }
    public static int GetPartsStatus(int index) { return GetItemStatus(2, index); }
    public static bool GetBowsBuyStatus(int index) { return GetItemStatus(0, index) >= 1; }

    public static int GetArrowIndex() {
        // The first arrow stored at status 2; if there is none, 0, the arrow that always reads as
        // owned.
        for (int i = 0; i < Var.arrowPrices.Length; i++) {
            if (PlayerPrefs.GetInt(ItemKey(1, i), 0) == 2) {
                return i;
            }
        }
        return 0;
    }

    public static void SetArrowUsed(int index) {
        // Stores status 0, so the arrow is no longer owned, though arrow 0 still reads as owned
        // through GetItemStatus.
        PlayerPrefs.SetInt(ItemKey(1, index), 0);
    }

    public static bool ShoppingBuy(int type, int index, int coins) {
        // When coins fall short, nothing is written: with 250 coins, a price of 300 returns false.
        if (GetUserCoins() < coins) {
            return false;
        }
        SaveCoins(-coins);
        // The item becomes owned (status 1), written over whatever status it had.
        PlayerPrefs.SetInt(ItemKey(type, index), 1);
        return true;
    }

    public static void SetShopEquip(int type, int index) {
        if (type == 0) {
            // A bow's choice is kept in one key, and an arrow is marked as in use; other types
            // change nothing.
            PlayerPrefs.SetInt("bow_equip", index);
        } else if (type == 1) {
            SetEquipStatus(1, index, 2);
        }
    }

    public static int GetBowEquipIndex() { return PlayerPrefs.GetInt("bow_equip", 0); }
    public static int GetMagnifyIndex() { return PlayerPrefs.GetInt("magnify_index", -1); }
    public static int GetCharacterIndex() { return PlayerPrefs.GetInt("character_index", 0); }
    public static int GetParticleEquip() { return PlayerPrefs.GetInt("particle_equip", -1); }

    // levels
    public static int GetLevelHighestScore(int big, int small) {
        return PlayerPrefs.GetInt("level_score_" + big + "_" + small, 0);
    }

    public static void SetLevelHighestScore(int big, int small, int score) {
        // Only a higher score replaces the stored one; the same holds for stars below.
        if (score > GetLevelHighestScore(big, small)) {
            PlayerPrefs.SetInt("level_score_" + big + "_" + small, score);
        }
    }

    public static int GetLevelSmallStarCount(int big, int small) {
        return PlayerPrefs.GetInt("level_star_" + big + "_" + small, 0);
    }

    public static void SetLevelSmallStarCount(int big, int small, int stars) {
        if (stars > GetLevelSmallStarCount(big, small)) {
            PlayerPrefs.SetInt("level_star_" + big + "_" + small, stars);
        }
    }

    // how many stages of map big are open
    public static int GetLevelSmallUnlockCount(int big) {
        // Map 0 starts with one stage open, every other map with none.
        return PlayerPrefs.GetInt("level_unlock_" + big, big == 0 ? 1 : 0);
    }

    // stage small of map big was won: open the next stage, or the next map's first
    public static void SetLevelSmallUnlockCount(int big, int small) {
        // Winning stage small opens stage small+1, so small+2 stages are open: winning stage 4
        // gives 6. Stage 29 stops at 30.
        int count = Math.Min(small + 2, 30);
        if (count > GetLevelSmallUnlockCount(big)) {
            PlayerPrefs.SetInt("level_unlock_" + big, count);
        }
        // Winning the last stage, 29, of maps 0 to 3 opens the first stage of the next map if that
        // map had none.
        if (small >= 29 && big < 4 && GetLevelSmallUnlockCount(big + 1) < 1) {
            PlayerPrefs.SetInt("level_unlock_" + (big + 1), 1);
        }
    }

    // vs computer
    public static bool GetVSStatus(int difficulty) {
        return GetBool("vs_status_" + difficulty, false);
    }

    public static void SetVSStatus(int difficulty) {
        SetBool("vs_status_" + difficulty, true);
    }

    public static int DifficultyGet() {
        return PlayerPrefs.GetInt("difficulty", 0);
    }

    public static int DifficultyLevelChange(int delta) {
        // Stays within 0..4: at 4, a change of +1 still gives 4.
        int difficulty = Mathf.Clamp(DifficultyGet() + delta, 0, 4);
        PlayerPrefs.SetInt("difficulty", difficulty);
        return difficulty;
    }

    // on sale
    private static long SecondsLeft(string key, long duration) {
        long now = DateTime.Now.Ticks;
        long start;
        // On first use, or when the stored text is not a number, the clock starts now, so the
        // first call returns the full duration.
        if (!long.TryParse(PlayerPrefs.GetString(key, ""), out start)) {
            start = now;
            PlayerPrefs.SetString(key, "" + start);
        }
        // Ticks are 100 ns, so elapsed seconds are ticks / TicksPerSecond: 5400 s into a 259200 s
        // sale gives 253800. The result turns negative once the window has passed.
        return (long)Math.Floor(duration - (now - start) / (double)TimeSpan.TicksPerSecond);
    }

    public static int GetOnSaleBowIndex() { return ON_SALE_BOW; }
    public static long GetTimeOnSaleLeft() { return SecondsLeft("onsale_start", ON_SALE_SECONDS); }
    public static int GetOnSaleBuyCount() { return PlayerPrefs.GetInt("onsale_buy_count", 0); }
    public static void SetOnSaleBuyCount(int count) { PlayerPrefs.SetInt("onsale_buy_count", count); }
    public static long GetGiftOnSaleTimeLeft() { return SecondsLeft("gift_onsale_start", GIFT_ON_SALE_SECONDS); }
    public static int GetGiftToShow() { return PlayerPrefs.GetInt("gift_to_show", 1); }
    public static void SetGiftToShow(int count) { PlayerPrefs.SetInt("gift_to_show", count); }

    // daily bonus: -1 when collected today, else today's index 0..6 in the run of days
    public static int GetBonusCount() {
        int today = Today();
        int lastDay = PlayerPrefs.GetInt("bonus_last_day", -1);
        if (lastDay == today) {
            return -1;
        }
        // A collection yesterday continues the run: after 7 days in a row bonus_run is 7, and 7 %
        // 7 brings the index back to 0.
        if (lastDay == today - 1) {
            return PlayerPrefs.GetInt("bonus_run", 0) % 7;
        }
        // Never collected, or a day missed: the run restarts at 0.
        return 0;
    }

    public static void SetBonusCollected() {
        int index = GetBonusCount();
        if (index < 0) {
            return;
        }
        // Stores the next run length and today's day; when today is already collected, nothing
        // changes.
        PlayerPrefs.SetInt("bonus_run", index + 1);
        PlayerPrefs.SetInt("bonus_last_day", Today());
    }

    // notices and flags
    public static bool IsNoticeWindShow() { return GetBool("notice_wind", false); }
    public static void SetNoticeWindShow() { SetBool("notice_wind", true); }
    public static bool IsNoticeTargetMoveShow() { return GetBool("notice_target_move", false); }
    public static void SetNoticeTargetMoveShow() { SetBool("notice_target_move", true); }
    public static bool IsRateShow() { return GetBool("rate_show", false); }
    public static void SetRateShow() { SetBool("rate_show", true); }
    public static bool IsMoreGameNotification() { return GetBool("more_game_notification", false); }
    public static void SetMoreGameNotification() { SetBool("more_game_notification", true); }
    public static bool IsTutorialBuyShowed(int index) { return GetBool("tutorial_buy_" + index, false); }
    public static void SetTutorialBuyShowed(int index) { SetBool("tutorial_buy_" + index, true); }
    public static bool IsTutorialShowed() { return GetBool("tutorial_showed", false); }
    public static void SetTutorialShowed() {
        SetBool("tutorial_showed", true);
        // Keeps GameHelper's copy of the flag, which its init loads, in step with the store.
        GameHelper.isTutorialShowed = true;
    }
    /// <summary>
    /// -1, the default, means a free video was never collected.
    /// </summary>
    public static bool IsTodayFreeVideoCollected() { return PlayerPrefs.GetInt("free_video_day", -1) == Today(); }

    // reward levels: the day (as GameController counts days) the level was last rewarded
    public static int GetRewardLevelTime(int levelIndex) {
        return PlayerPrefs.GetInt("reward_time_" + levelIndex, 0);
    }

    public static void SetRewardLevelTime(int levelIndex) {
        // Ticks divided by 10^7 give seconds, then by 3600 and by 24 whole days, counted from
        // DateTime's year 1 and not from the epoch that Today uses.
        PlayerPrefs.SetInt("reward_time_" + levelIndex, (int)(DateTime.Now.Ticks / (1000 * 10000L) / 3600 / 24));
    }

    public static void SetScenePlayCount(int sceneIndex) {
        string key = "scene_play_count_" + sceneIndex;
        // Adds one play to the count for the scene index, starting from 0.
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 1);
    }
}
