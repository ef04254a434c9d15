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
    public void AfterAWonStageTheStagesShowTheNextOpenAndTheStars() {
        GameRun run = new GameRun().Do("wait 2", "click buttonPlay", "wait 1", "click stage0", "wait 1");
        // what the game over panel of a won stage keeps
        GameVar.SetLevelSmallUnlockCount(0, 0);
        GameVar.SetLevelSmallStarCount(0, 0, 3);
        Object.FindObjectOfType<GameController>().OnButtonClick((int)ButtonIds.BUTTON_GAMEOVER_MENU);
        run.Do("wait 1");
        string screen = run.Screen();
        Assert.Contains("panelLevel/stage0/stars: star3", screen);
        Assert.Contains("panelLevel/stage1/stars: star0", screen);
        Assert.Contains("panelLevel/stage2/lock: lock", screen);
    }

    [Fact]
    public void StagesOpenOnTheLastOpenMapAndARewardStageStartsRewardMode() {
        GameRun run = new GameRun();
        GameVar.SetLevelSmallUnlockCount(0, 29);
        GameVar.SetLevelSmallUnlockCount(1, 4);
        run.Do("wait 2", "click buttonPlay", "wait 1");
        Assert.Contains("map1: btmapon", run.Screen());
        run.Do("click map2");
        Assert.Contains("textInfo: Map 3 is locked", run.Screen());
        run.Do("click stage4", "wait 1");
        Assert.Equal(GameMode.Reward, GameVar.gameMode);
        Assert.Equal(1, GameVar.levelBig);
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void MenuShopBuysAndEquipsABowAndBackReturnsToTheMenu() {
        GameRun run = new GameRun().Do("wait 2", "click buttonShop", "wait 1");
        Assert.Contains("textInfo: Bow 1\\nRange: 30 m", run.Screen());
        run.Do("click buttonNext", "click buttonBuy");
        Assert.NotNull(GameObject.Find("PanelPurchase(Clone)"));
        Assert.False(GameVar.GetBowsBuyStatus(1));

        GameVar.SaveCoins(1000);
        run.Do("click buttonBuy");
        Assert.Equal(800, GameVar.GetUserCoins());
        Assert.True(GameVar.GetBowsBuyStatus(1));
        Assert.Contains("textStatus: Owned", run.Screen());
        run.Do("click buttonEquip");
        Assert.Equal(1, GameVar.GetBowEquipIndex());
        string screen = run.Screen();
        Assert.Contains("textStatus: Equipped", screen);
        Assert.Contains("buttonEquip: btshopequipx", screen);
        Assert.DoesNotContain("button UI Root/panelShop/buttonEquip", screen);

        run.Do("click buttonBack", "wait 1");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void GameShopSellsTheArrowAndPartsTheGameButtonsThenFindOwned() {
        GameRun run = new GameRun("set GameHelper.NEXTSCENE 3").Do("wait 2");
        Object.FindObjectOfType<GameController>().OnButtonClick((int)ButtonIds.BUTTON_GAMEOVER_SHOP);
        run.Do("wait 1");
        string screen = run.Screen();
        Assert.Contains("tabArrows: btshoptabx", screen);
        Assert.Contains("textItem: 2/10", screen);
        run.Do("click buttonBuy", "click tabParts", "click buttonNext", "click buttonBuy");
        Assert.Equal(1, GameVar.GetArrowStatus(1));
        Assert.Equal(1, GameVar.GetPartsStatus(1));
        Assert.Equal(300 - 20 - 60, GameVar.GetUserCoins());

        run.Do("click buttonBack", "wait 1", "click btArrow", "click btArrow1", "click buttonNavigator");
        Assert.Equal(3, Application.loadedLevel);
        Assert.Equal(1, GameVar.GetArrowIndex());
        Assert.Null(GameObject.Find("dialogWarning"));
        Assert.Equal(300 - 20 - 60, GameVar.GetUserCoins());
    }

    [Fact]
    public void ShopBackWithNoShopFromShowsTheStages() {
        GameRun run = new GameRun("set GameHelper.menuButtonClickId 2").Do("scene 2", "click buttonBack");
        Assert.Contains("button UI Root/LevelScene/panelLevel/stage0", run.Screen());
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void VsDifficultiesStepWithLocksAndAnOpenOnePlaysTheVsGame() {
        GameRun run = new GameRun("set GameHelper.menuButtonClickId 1");
        GameVar.SetVSStatus(0);
        run.Do("wait 2", "scene 2", "click buttonNext");
        string screen = run.Screen();
        Assert.Contains("textName: Easy", screen);
        Assert.Contains("star1: star\n", screen);
        Assert.Contains("textUnLock: Complete \"Very Easy\" to unlock it", screen);
        Assert.Contains("spriteLock: lock", screen);
        Assert.Contains("buttonPlay: btplayx", screen);
        Assert.DoesNotContain("button UI Root/panelVS/buttonPlay", screen);

        run.Do("click buttonPre");
        screen = run.Screen();
        Assert.Contains("textName: Very Easy", screen);
        Assert.DoesNotContain("spriteLock", screen);
        run.Do("click buttonPlay", "wait 1");
        Assert.Equal(GameMode.Vs, GameVar.gameMode);
        Assert.Equal(3, Application.loadedLevel);
        Assert.NotNull(Object.FindObjectOfType<GameConroller>());
    }
}
