using System;
using UnityEngine;
using Xunit;

public class MenuTests {
    static MenuScene Menu { get { return Singleton<MenuScene>.Instance; } }

    static void StartOld(string key, int days) {
        PlayerPrefs.SetString(key, "" + DateTime.Now.AddDays(-days).Ticks);
    }

    [Fact]
    public void PlayLoadsTheLevelChoice() {
        GameRun run = new GameRun().Do("wait 2", "click buttonPlay", "wait 1");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(0, GameHelper.menuButtonClickId);
        Assert.Equal(-1, GameVar.levelBig);
    }

    [Fact]
    public void VsWithoutNetworkWarnsAndItsButtonsHideTheWarning() {
        GameRun run = new GameRun("set Platform.networkAccess false").Do("wait 2", "click buttonVS", "wait 0.5");
        Assert.Contains("TextScore: No network access, please check it.", run.Screen());
        run.Do("click BtOK", "wait 0.5");
        Assert.DoesNotContain("No network access", run.Screen());
        run.Do("click buttonVS", "wait 0.5", "click BtClose", "wait 0.5");
        Assert.DoesNotContain("No network access", run.Screen());
    }

    [Fact]
    public void MoreGamesHidesTheNotificationForGood() {
        GameRun run = new GameRun();
        PlayerPrefs.SetInt("opened", 1);
        GameVar.SetBonusCollected();
        run.Do("wait 2");
        Assert.True(Menu.moreGameNotifaction.activeSelf);
        run.Do("click buttonMoreGames");
        Assert.False(Menu.moreGameNotifaction.activeSelf);
        Assert.Contains("[platform] event 52\n[platform] more games", run.Text);
        run.Do("scene 1", "wait 1");
        Assert.False(Menu.moreGameNotifaction.activeSelf);
    }

    [Fact]
    public void SoundAndMusicSettingsSurviveAReturnToTheMenu() {
        GameRun run = new GameRun().Do("wait 2", "click buttonSound", "click buttonMusic", "click buttonPlay", "wait 1", "scene 1", "wait 1");
        string screen = run.Screen();
        Assert.Contains("buttonSound: btsoundx", screen);
        Assert.Contains("buttonMusic: btmusicx", screen);
        Assert.DoesNotContain("[music] on", run.Text.Substring(run.Text.IndexOf("[music] off")));
    }

    [Fact]
    public void SnowButtonSwitchesTheSnowAndItsColour() {
        GameRun run = new GameRun().Do("wait 2", "click buttonRate");
        Assert.False(GameVar.IsSnowOn());
        Assert.False(Menu.snowEffect.activeSelf);
        Assert.Equal(0.5f, Menu.buttonRate.defaultColor.r);
        run.Do("click buttonRate");
        Assert.True(GameVar.IsSnowOn());
        Assert.True(Menu.snowEffect.activeSelf);
        Assert.Equal(1f, Menu.buttonRate.defaultColor.r);
    }

    [Fact]
    public void DailyBonusShowsOnTheSecondEntryAndPaysOnceADay() {
        GameRun run = new GameRun().Do("wait 2");
        Assert.DoesNotContain("PanelDailyBonus", run.Screen());
        run.Do("click buttonPlay", "wait 1", "scene 1", "wait 1.5");
        Assert.Contains("textBonus: +50 coins", run.Screen());
        run.Do("click buttonCollect", "click buttonCollect", "wait 0.5");
        Assert.Equal(350, GameVar.GetUserCoins());
        Assert.Null(Menu.panelDailyBonus);
        run.Do("click buttonDailyBonus", "wait 0.5");
        string screen = run.Screen();
        Assert.Contains("textBonus: Come back tomorrow!", screen);
        Assert.DoesNotContain("buttonCollect", screen);
        run.Do("click buttonClose", "wait 0.5", "click buttonPlay", "wait 1");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(350, GameVar.GetUserCoins());
    }

    [Fact]
    public void DailyBonusOfALaterRunShowsOnTheFirstEntryWithTheDayOfTheRun() {
        GameRun run = new GameRun();
        PlayerPrefs.SetInt("opened", 1);
        PlayerPrefs.SetInt("bonus_last_day", (int)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalDays - 1);
        PlayerPrefs.SetInt("bonus_run", 3);
        run.Do("wait 2");
        Assert.Contains("textDay: Day 4", run.Screen());
        run.Do("click buttonCollect");
        Assert.Equal(500, GameVar.GetUserCoins());
    }

    [Fact]
    public void OnSaleSellsTheBowAtHalfPriceOrOpensThePurchasePanel() {
        GameRun run = new GameRun().Do("wait 2", "click buttonOnSale", "wait 0.5");
        string screen = run.Screen();
        Assert.Contains("textCoinCost: 1250", screen);
        Assert.Contains("textTimeLeft: 71:59:5", screen);
        Assert.True(Menu.onSaleManager.bow3d.activeInHierarchy);
        run.Do("click panelOnSale/buttonBuy", "wait 0.5");
        Assert.Contains("PanelPurchase(Clone)/pack0/price: $0.99", run.Screen());
        run.Do("click pack1");
        Assert.Contains("[platform] purchase coins1: not paid", run.Text);
        Assert.Equal(300, GameVar.GetUserCoins());
        Menu.panelPurchase.OnPurchaseSuccess(1);
        run.Do("click buttonClose", "wait 0.5", "click buttonOnSale", "wait 0.5", "click panelOnSale/buttonBuy");
        Assert.Equal(2050, GameVar.GetUserCoins());
        Assert.True(GameVar.GetBowsBuyStatus(3));
        Assert.Equal(1, GameVar.GetPartsStatus(1));
        Assert.Equal(3, GameVar.GetBowEquipIndex());
        Assert.False(Menu.buttonOnSale.activeSelf);
        Assert.Contains("buttonEquip: btshopequipx", run.Screen());
        GameVar.SetShopEquip(0, 0);
        Menu.onSaleManager.Show(true);
        run.Do("click panelOnSale/buttonEquip");
        Assert.Equal(3, GameVar.GetBowEquipIndex());
    }

    [Fact]
    public void PurchasePanelClosesWithoutTheMenu() {
        GameRun run = new GameRun().Do("wait 2", "click buttonPlay", "wait 1");
        PurchaseManager shop = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("ui/PanelPurchase"))).GetComponent<PurchaseManager>();
        PurchaseManager inScene = new GameObject("UI Root").transform.Find("panelPurchase").gameObject.AddComponent<PurchaseManager>();
        run.Do("click pack0", "click PanelPurchase(Clone)/buttonClose", "click panelPurchase/buttonClose", "wait 0.5");
        Assert.True(shop == null);
        Assert.False(inScene == null);
        Assert.False(inScene.gameObject.activeSelf);
        Assert.Equal(300, GameVar.GetUserCoins());
    }

    [Fact]
    public void GiftOfferIsUnpaidAndItsCountdownHidesTheButton() {
        GameRun run = new GameRun().Do("wait 2", "click buttonOnSaleNew", "wait 0.5");
        Assert.Contains("DialogPromote(Clone)/textTimeLeft: 47:59:5", run.Screen());
        run.Do("click DialogPromote(Clone)/buttonBuy", "click DialogPromote(Clone)/buttonClose", "wait 0.5");
        Assert.Contains("[platform] purchase gift: not paid", run.Text);
        Assert.Equal(300, GameVar.GetUserCoins());
        Assert.Null(Menu.dialogPromote);
        run.Do("click buttonOnSaleNew", "wait 0.5");
        Menu.dialogPromote.OnPurchaseSuccess();
        Assert.Equal(5300, GameVar.GetUserCoins());
        Assert.Equal(1, GameVar.GetPartsStatus(2));
        Assert.False(Menu.buttonOnSaleNew.activeSelf);
        run.Do("scene 1", "wait 0.5");
        Assert.False(Menu.buttonOnSaleNew.activeSelf);
    }

    [Fact]
    public void CountdownsRunningOutCloseTheOffersAndHideTheirButtons() {
        GameRun run = new GameRun().Do("wait 2", "click buttonOnSale", "click buttonOnSaleNew", "wait 0.5");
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
    public void ShopLoadsTheStagesThroughTheLoadingScene() {
        GameRun run = new GameRun().Do("wait 2", "click buttonShop", "wait 1");
        Assert.Contains("[scene] load 0\n> wait 1\n[scene] load 2", run.Text);
        Assert.Equal(2, GameHelper.menuButtonClickId);
        Assert.Equal(1, GameHelper.shopFrom);
        Assert.Equal(0, GameHelper.shopButtonId);
    }

    [Fact]
    public void HelpStartsTheTutorialGame() {
        GameRun run = new GameRun().Do("wait 2", "click buttonHelp", "wait 1");
        Assert.Equal(3, Application.loadedLevel);
        Assert.Contains("tutorialText: Press the screen to draw the bow", run.Screen());
    }

    [Fact]
    public void BackKeyClosesThePanelsInOrderThenRunsTheExitDialog() {
        GameRun run = new GameRun("set Platform.networkAccess false").Do("wait 2", "click buttonVS",
            "click buttonOnSale", "click panelOnSale/buttonBuy", "wait 0.5", "click buttonOnSale", "click buttonOnSaleNew", "click buttonDailyBonus", "wait 0.5");
        foreach (string panel in new[] { "PanelPurchase", "DialogPromote", "panelOnSale", "PanelDailyBonus", "dialogWarning" }) {
            Assert.Contains(panel, run.Screen());
            run.Do("key Escape", "wait 0.5");
            Assert.DoesNotContain(panel, run.Screen());
        }
        run.Do("key Escape", "wait 0.5", "click buttonNo", "wait 0.5");
        Assert.DoesNotContain("PanelExitGame", run.Screen());
        run.Do("key Escape", "wait 0.5", "key Escape", "wait 0.5");
        Assert.DoesNotContain("PanelExitGame", run.Screen());
        run.Do("key Escape", "wait 0.5", "click PanelExitGame(Clone)/buttonMoreGames");
        Assert.Contains("buttonYes", run.Screen());
        Assert.Contains("[platform] more games", run.Text);
        run.Do("click buttonYes");
        Assert.True(Engine.quitRequested);
    }
}
