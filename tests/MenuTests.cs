/*
 * Drives the menu scene and checks its panels, buttons, daily bonus, offers and back-key handling.
 * Besides the printed screen, the Menu property reads the MenuScene singleton, so tests can check
 * objects that only show as active or inactive or as a colour. StartOld and Today write saved
 * dates in the forms the tests store in PlayerPrefs: a start time as a string of DateTime ticks,
 * and a day as a count of days since 1970-01-01. Saved values are written after the run is built
 * and before its first wait, so the menu sees them on entry.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests {
    static MenuScene Menu { get { return Singleton<MenuScene>.Instance; } }

    /// <summary>
    /// The key gets the current time minus the given days, as a tick count in a string. For
    /// example, 4 days is past the 71:59 countdown of the sale and 3 days is past the gift's 47:59.
    /// </summary>
    static void StartOld(string key, int days) {
        PlayerPrefs.SetString(key, "" + DateTime.Now.AddDays(-days).Ticks);
    }

    /// <summary>
    /// This is the local date at midnight, counted in whole days from 1970-01-01. Today() − 1 is
    /// yesterday in the same scale.
    /// </summary>
    static int Today() {
        return (int)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalDays;
    }

    [Fact]
    public void SoundAndMusicButtonsSwitchTheirSpriteAndTheMusicAndKeepItBackInTheMenu() {
        GameRun run = new GameRun().Do("wait 2");
        Assert.Contains("buttonSound: btsound\n", run.Screen());
        run.Do("click buttonSound", "click buttonMusic");
        string screen = run.Screen();
        Assert.Contains("buttonSound: btsoundx", screen);
        Assert.Contains("buttonMusic: btmusicx", screen);
        Assert.Contains("[music] off", run.Text);

        // Going to the stages and back to scene 1 must keep both buttons crossed out. Checking the
        // log after the first "[music] off" shows the music never comes back on.
        run.Do("click buttonPlay", "wait 1", "scene 1", "wait 1");
        screen = run.Screen();
        Assert.Contains("buttonSound: btsoundx", screen);
        Assert.Contains("buttonMusic: btmusicx", screen);
        Assert.DoesNotContain("[music] on", run.Text.Substring(run.Text.IndexOf("[music] off")));
    }

    [Fact]
    public void VsWithoutNetworkWarnsAndOkHidesTheWarning() {
        // The flag is set before Commands.Start, so the menu sees no network from its first frame.
        GameRun run = new GameRun("set Platform.networkAccess false").Do("wait 2", "click buttonVS", "wait 0.5");
        Assert.Contains("TextScore: No network access, please check it.", run.Screen());
        run.Do("click BtOK", "wait 0.5");
        Assert.DoesNotContain("No network access", run.Screen());
    }

    [Fact]
    public void MoreGamesHidesTheNotificationForGood() {
        GameRun run = new GameRun();
        // The menu is marked as opened before and today's bonus as collected, so the first entry
        // has nothing to collect.
        PlayerPrefs.SetInt("opened", 1);
        GameVar.SetBonusCollected();
        run.Do("wait 2");
        Assert.True(Menu.moreGameNotifaction.active);
        run.Do("click buttonMoreGames");
        Assert.False(Menu.moreGameNotifaction.active);
        // The event is logged directly before the more-games call. Going back to scene 1 must keep
        // the notification hidden.
        Assert.Contains("[platform] event 52\n[platform] more games", run.Text);
        run.Do("scene 1", "wait 1");
        Assert.False(Menu.moreGameNotifaction.active);
    }

    [Fact]
    public void SnowButtonSwitchesTheSnowAndItsColour() {
        // The first click already turns the snow off and drops the button's red channel to 0.5. A
        // second click restores both.
        GameRun run = new GameRun().Do("wait 2", "click buttonRate");
        Assert.False(Menu.snowEffect.active);
        Assert.Equal(0.5f, Menu.buttonRate.defaultColor.r);
        run.Do("click buttonRate");
        Assert.True(Menu.snowEffect.active);
        Assert.Equal(1f, Menu.buttonRate.defaultColor.r);
    }

    [Fact]
    public void DailyBonusShowsOnTheSecondEntryAndPaysOnceADay() {
        GameRun run = new GameRun().Do("wait 2");
        Assert.DoesNotContain("PanelDailyBonus", run.Screen());
        // The first menu entry shows no bonus. It appears on entry from the stages, via scene 1.
        run.Do("click buttonPlay", "wait 1", "scene 1", "wait 1.5");
        Assert.Contains("textBonus: +50 coins", run.Screen());
        // The second collect click pays nothing more, so the balance is 300 + 50 = 350. Reopening
        // the panel offers no collect button.
        run.Do("click buttonCollect", "click buttonCollect", "wait 0.5");
        Assert.Equal(350, GameVar.GetUserCoins());
        Assert.DoesNotContain("PanelDailyBonus", run.Screen());
        run.Do("click buttonDailyBonus", "wait 0.5");
        string screen = run.Screen();
        Assert.Contains("textBonus: Come back tomorrow!", screen);
        Assert.DoesNotContain("buttonCollect", screen);
        run.Do("click buttonClose", "wait 0.5", "click buttonPlay", "wait 1");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(350, GameVar.GetUserCoins());
    }

    /// <summary>
    /// Each row gives the days already collected, how many days ago the last one was, the day label
    /// expected and the coins paid. For example, the first row collects on Day 4 for 200, giving
    /// 500.
    /// </summary>
    [Theory]
    [InlineData(3, 1, "Day 4", 200)]   // the run goes on from yesterday
    [InlineData(7, 1, "Day 1", 50)]    // after day 7 the run starts again
    [InlineData(3, 2, "Day 1", 50)]    // a missed day starts it again
    public void DailyBonusOfALaterRunShowsTheDayOfTheRunOnTheFirstEntry(int daysCollected, int daysAgo, string day, int coins) {
        GameRun run = new GameRun();
        PlayerPrefs.SetInt("opened", 1);
        // The last day is stored in the same day count that Today returns.
        PlayerPrefs.SetInt("bonus_last_day", Today() - daysAgo);
        PlayerPrefs.SetInt("bonus_run", daysCollected);
        run.Do("wait 2");
        Assert.Contains("textDay: " + day + "\n", run.Screen());
        run.Do("click buttonCollect");
        Assert.Equal(300 + coins, GameVar.GetUserCoins());
    }

    [Fact]
    public void OnSaleSellsTheBowAtHalfPriceWithItsArrowAndPartsOrOpensThePurchasePanel() {
        GameRun run = new GameRun().Do("wait 2", "click buttonOnSale", "wait 0.5");
        string screen = run.Screen();
        // The sale shows 1250 coins. The time is matched only to the tens of seconds, because the
        // seconds keep running.
        Assert.Contains("textCoinCost: 1250", screen);
        Assert.Contains("textTimeLeft: 71:59:5", screen);
        Assert.True(Menu.onSaleManager.bow3d.activeInHierarchy);
        // With 300 coins the buy button opens the purchase panel instead. pack1 is logged as not
        // paid and no coins change.
        run.Do("click panelOnSale/buttonBuy", "wait 0.5");
        Assert.Contains("PanelPurchase(Clone)/pack0/price: $0.99", run.Screen());
        run.Do("click pack1");
        Assert.Contains("[platform] purchase coins1: not paid", run.Text);
        Assert.Equal(300, GameVar.GetUserCoins());
        // Calling the success handler directly stands for a completed payment. The balance ends at
        // 2050 = 300 + 3000 − 1250, which means the pack added 3000.
        Menu.panelPurchase.OnPurchaseSuccess(1);
        run.Do("click buttonClose", "wait 0.5", "click buttonOnSale", "wait 0.5", "click panelOnSale/buttonBuy");
        Assert.Equal(2050, GameVar.GetUserCoins());
        Assert.True(GameVar.GetBowsBuyStatus(3));
        Assert.Equal(3, GameVar.GetBowEquipIndex());
        // The sale also gives arrow 4 and all three parts, equips bow 3 and takes its button off
        // the menu.
        Assert.Equal(1, GameVar.GetArrowStatus(4));
        Assert.Equal(1, GameVar.GetPartsStatus(0));
        Assert.Equal(1, GameVar.GetPartsStatus(1));
        Assert.Equal(1, GameVar.GetPartsStatus(2));
        screen = run.Screen();
        Assert.Contains("buttonEquip: btshopequipx", screen);
        Assert.DoesNotContain("button UI Root/MenuScene/buttonOnSale\n", screen);
    }

    [Fact]
    public void GiftOfferIsUnpaidAndItsCountdownHidesTheButton() {
        GameRun run = new GameRun().Do("wait 2", "click buttonOnSaleNew", "wait 0.5");
        // The gift countdown starts from 47:59. It is matched only to the tens of seconds.
        Assert.Contains("DialogPromote(Clone)/textTimeLeft: 47:59:5", run.Screen());
        run.Do("click DialogPromote(Clone)/buttonBuy", "click DialogPromote(Clone)/buttonClose", "wait 0.5");
        Assert.Contains("[platform] purchase gift: not paid", run.Text);
        Assert.Equal(300, GameVar.GetUserCoins());
        // Closing the dialog clears the menu's reference to it, so it has to be reopened before
        // the success call below.
        Assert.Null(Menu.dialogPromote);
        run.Do("click buttonOnSaleNew", "wait 0.5");
        Menu.dialogPromote.OnPurchaseSuccess();
        // 300 + 5000 coins and part 2. After that the button stays hidden, even when the menu
        // scene reloads.
        Assert.Equal(5300, GameVar.GetUserCoins());
        Assert.Equal(1, GameVar.GetPartsStatus(2));
        Assert.DoesNotContain("buttonOnSaleNew", run.Screen());
        run.Do("scene 1", "wait 0.5");
        Assert.DoesNotContain("buttonOnSaleNew", run.Screen());
    }

    [Fact]
    public void CountdownsRunningOutCloseTheOffersAndHideTheirButtons() {
        GameRun run = new GameRun().Do("wait 2", "click buttonOnSale", "click buttonOnSaleNew", "wait 0.5");
        // Both start times are backdated after the offers are open. Half a second later the open
        // sale panel, the gift dialog and both buttons must all be gone.
        StartOld("onsale_start", 4);
        StartOld("gift_onsale_start", 3);
        run.Do("wait 0.5");
        string screen = run.Screen();
        Assert.DoesNotContain("buttonOnSale", screen);
        Assert.DoesNotContain("panelOnSale", screen);
        Assert.DoesNotContain("DialogPromote", screen);
        Assert.Null(Menu.dialogPromote);
    }

    [Fact]
    public void BackKeyClosesThePanelsInOrderThenRunsTheExitDialog() {
        // Without network the VS button leaves a warning. Then the sale, its purchase panel, the
        // gift and the daily bonus are stacked on top of it.
        GameRun run = new GameRun("set Platform.networkAccess false").Do("wait 2", "click buttonVS",
            "click buttonOnSale", "click panelOnSale/buttonBuy", "wait 0.5", "click buttonOnSale", "click buttonOnSaleNew", "click buttonDailyBonus", "wait 0.5");
        // Escape has to close these one at a time, newest first, in the order listed.
        foreach (string panel in new[] { "PanelPurchase", "DialogPromote", "panelOnSale", "PanelDailyBonus", "dialogWarning" }) {
            Assert.Contains(panel, run.Screen());
            run.Do("key Escape", "wait 0.5");
            Assert.DoesNotContain(panel, run.Screen());
        }
        // With nothing left open, Escape brings the exit dialog. No closes it, and two more
        // Escapes open and close it again.
        run.Do("key Escape", "wait 0.5", "click buttonNo", "wait 0.5");
        Assert.DoesNotContain("PanelExitGame", run.Screen());
        run.Do("key Escape", "wait 0.5", "key Escape", "wait 0.5");
        Assert.DoesNotContain("PanelExitGame", run.Screen());
        // More games from the exit dialog leaves it open. Yes then sets the engine's quit flag.
        run.Do("key Escape", "wait 0.5", "click PanelExitGame(Clone)/buttonMoreGames");
        Assert.Contains("buttonYes", run.Screen());
        Assert.Contains("[platform] more games", run.Text);
        run.Do("click buttonYes");
        Assert.True(Engine.quitRequested);
    }
}
