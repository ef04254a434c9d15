/*
 * Checks the stage list and the shops: which stages and maps are open or locked, the stars and
 * unlocks a win leaves, buying and equipping bows, arrows and parts, and picking a VS difficulty.
 * Each test builds a fresh run. Some then set saved progress with GameVar before the first wait,
 * or start straight in scene 2 by setting which menu button was clicked. The tests read the
 * screen, GameVar, and Application.loadedLevel, which is 1 for the menu, 2 for the stages and 3
 * for the game.
 */
using UnityEngine;
using Xunit;

public class StagesTests {
    [Fact]
    public void PlayShowsTheStagesAndAnOpenStageStartsTheGame() {
        GameRun run = new GameRun().Do("wait 2", "click buttonPlay", "wait 1");
        string screen = run.Screen();
        Assert.Contains("panelLevel/stage0/stars: star0", screen);
        Assert.DoesNotContain("stage0/lock", screen);
        Assert.Contains("panelLevel/stage1/lock: lock", screen);
        Assert.Contains("panelLevel/map1/lock: lock", screen);

        run.Do("click stage1");
        Assert.Contains("textInfo: Stage 2 is locked", run.Screen());
        Assert.Equal(2, Application.loadedLevel);

        run.Do("click stage0", "wait 1");
        Assert.Equal(3, Application.loadedLevel);
        Assert.Equal(0, GameVar.levelBig);
        Assert.Equal(0, GameVar.levelSmall);
        Assert.Equal(GameMode.Single, GameVar.gameMode);
    }

    [Fact]
    public void AWinShowsItsStarsOnTheStagesAndAWorseWinKeepsTheBest() {
        // 6 nines, 2 missed: the score and the missed-arrows tasks, and a fifth of the reward for the second star
        GameRun run = GameTests.Stage(0, 1).Do(GameTests.Shots(6, 685)).Do(GameTests.Shots(2, 1100)).Do("wait 3");
        // 325 = 300 + 25. The win also opens stage index 2, while index 3 stays locked.
        string screen = run.Screen();
        Assert.Contains("win/tasks/task2/check: check", screen);
        Assert.Contains("win/bar/star2: stara", screen);
        Assert.Contains("win/bar/star3: starb", screen);
        Assert.Contains("win/spriteRight/TextScore: 25", screen);
        Assert.Equal(325, GameVar.GetUserCoins());
        run.Do("click win/BtMenu", "wait 1");
        screen = run.Screen();
        Assert.Contains("panelLevel/stage1/stars: star2", screen);
        Assert.Contains("panelLevel/stage2/stars: star0", screen);
        Assert.Contains("panelLevel/stage3/lock: lock", screen);

        // 3 nines, 5 missed: one star
        run.Do("click stage1", "wait 1", "click BtOK", "wait 1.5").Do(GameTests.Shots(3, 685)).Do(GameTests.Shots(5, 1100)).Do("wait 3");
        screen = run.Screen();
        Assert.DoesNotContain("win/tasks/task2/check", screen);
        // The worse win shows one star and pays 21. The stage list still shows its best of two
        // stars.
        Assert.Contains("win/bar/star2: starb", screen);
        Assert.Contains("win/spriteRight/TextScore: 21", screen);
        run.Do("click win/BtMenu", "wait 1");
        Assert.Contains("panelLevel/stage1/stars: star2", run.Screen());
    }

    [Fact]
    public void WinningTheLastStageOfAMapOpensTheNextMap() {
        // Stage index 29 is the map's last. The bow sight puts all seven shots in the centre, for
        // 7 × 10 = 70.
        GameRun run = GameTests.Stage(0, 29).Do("click buttonNavigator", "click dialogWarning/panel/BtOK", "wait 0.5")
            .Do(GameTests.Shots(7)).Do("wait 3");
        string screen = run.Screen();
        Assert.Contains("win/spriteLeft/score: 70", screen);
        // There is no next stage on this map. Instead the win unlocks map 1, whose first stage
        // starts with no stars.
        Assert.DoesNotContain("win/BtNext", screen);
        run.Do("click win/BtMenu", "wait 1");
        Assert.DoesNotContain("map1/lock", run.Screen());
        run.Do("click map1");
        screen = run.Screen();
        Assert.Contains("map1: btmapon", screen);
        Assert.Contains("panelLevel/stage0/stars: star0", screen);
    }

    [Fact]
    public void StagesOpenOnTheLastOpenMapAndARewardStageStartsRewardMode() {
        GameRun run = new GameRun();
        // With map 0 fully open and map 1 open to stage 4, the list opens on map 1. Map 2 stays
        // locked.
        GameVar.SetLevelSmallUnlockCount(0, 29);
        GameVar.SetLevelSmallUnlockCount(1, 4);
        run.Do("wait 2", "click buttonPlay", "wait 1");
        Assert.Contains("map1: btmapon", run.Screen());
        run.Do("click map2");
        Assert.Contains("textInfo: Map 3 is locked", run.Screen());
        // Stage 4 of map 1 starts in reward mode.
        run.Do("click stage4", "wait 1");
        Assert.Equal(GameMode.Reward, GameVar.gameMode);
        Assert.Equal(1, GameVar.levelBig);
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void MenuShopBuysAndEquipsABowAndBackReturnsToTheMenu() {
        GameRun run = new GameRun().Do("wait 2", "click buttonShop", "wait 1");
        Assert.Contains("textInfo: Bow 1\\nRange: 30 m", run.Screen());
        // The second bow cannot be bought with 300 coins, so the purchase panel opens. pack0 is
        // logged as not paid.
        run.Do("click buttonNext", "click buttonBuy", "click pack0");
        Assert.Contains("PanelPurchase(Clone)/pack0/price: $0.99", run.Screen());
        Assert.Contains("[platform] purchase coins0: not paid", run.Text);
        run.Do("click PanelPurchase(Clone)/buttonClose", "wait 0.5");
        string screen = run.Screen();
        Assert.DoesNotContain("PanelPurchase", screen);
        Assert.DoesNotContain("textStatus: Owned", screen);

        // 300 + 200 = 500, exactly the price, so the buy leaves 0. After equipping, the button
        // shows its crossed-out sprite and is no longer offered.
        GameVar.SaveCoins(200);     // exactly the bow's 500
        run.Do("click buttonBuy");
        Assert.Equal(0, GameVar.GetUserCoins());
        Assert.Contains("textStatus: Owned", run.Screen());
        run.Do("click buttonEquip");
        screen = run.Screen();
        Assert.Contains("textStatus: Equipped", screen);
        Assert.Contains("buttonEquip: btshopequipx", screen);
        Assert.DoesNotContain("button UI Root/panelShop/buttonEquip", screen);

        run.Do("click buttonBack", "wait 1");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void GameShopSellsTheArrowAndPartsTheGameButtonsThenFindOwned() {
        // Reached from the lose panel's shop button, the shop opens on the arrows tab. Arrow 1
        // costs 20 and the second part 60.
        GameRun run = GameTests.Stage(0, 0).Do(GameTests.Shots(5, 1100))
            .Do("click panelBuyCoins/panel/BtClose", "wait 0.5", "click lose/panelBuy/btshop", "wait 1");
        string screen = run.Screen();
        Assert.Contains("tabArrows: btshoptabx", screen);
        Assert.Contains("textItem: 2/10", screen);
        run.Do("click buttonBuy", "click tabParts", "click buttonNext", "click buttonBuy");
        Assert.Equal(1, GameVar.GetArrowStatus(1));
        Assert.Equal(1, GameVar.GetPartsStatus(1));
        Assert.Equal(300 - 20 - 60, GameVar.GetUserCoins());

        // Back in the game, arrow 1 is picked. The navigator part is already owned, so it opens no
        // purchase dialog and takes no coins.
        run.Do("click buttonBack", "wait 1", "click btArrow", "click btArrow1", "click buttonNavigator");
        Assert.Equal(3, Application.loadedLevel);
        Assert.Equal(1, GameVar.GetArrowIndex());
        Assert.Null(GameObject.Find("dialogWarning"));
        Assert.Equal(300 - 20 - 60, GameVar.GetUserCoins());
    }

    [Fact]
    public void ShopBackWithNoShopFromShowsTheStages() {
        // With button 2 recorded as clicked and scene 2 loaded directly, Back from the shop shows
        // the stage list.
        GameRun run = new GameRun("set GameHelper.menuButtonClickId 2").Do("scene 2", "click buttonBack");
        Assert.Contains("button UI Root/LevelScene/panelLevel/stage0", run.Screen());
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void VsDifficultiesStepWithLocksAndAnOpenOnePlaysTheVsGame() {
        GameRun run = new GameRun("set GameHelper.menuButtonClickId 1");
        // Status 0 leaves only the first difficulty open.
        GameVar.SetVSStatus(0);
        run.Do("wait 2", "scene 2", "click buttonNext");
        string screen = run.Screen();
        Assert.Contains("textName: Easy", screen);
        Assert.Contains("star1: star\n", screen);
        Assert.Contains("textUnLock: Complete \"Very Easy\" to unlock it", screen);
        Assert.Contains("spriteLock: lock", screen);
        // A locked difficulty shows the crossed-out play sprite and no play button to tap.
        Assert.Contains("buttonPlay: btplayx", screen);
        Assert.DoesNotContain("button UI Root/panelVS/buttonPlay", screen);

        run.Do("click buttonPre");
        screen = run.Screen();
        Assert.Contains("textName: Very Easy", screen);
        Assert.DoesNotContain("spriteLock", screen);
        // Very Easy is open, so play starts the VS game in scene 3.
        run.Do("click buttonPlay", "wait 1");
        Assert.Equal(GameMode.Vs, GameVar.gameMode);
        Assert.Equal(3, Application.loadedLevel);
        Assert.NotNull(Object.FindObjectOfType<GameConroller>());
    }
}
