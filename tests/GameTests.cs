/*
 * Plays the game scene through GameRun and checks the printed screen, the whole log and the saved
 * values that GameVar reads back. Each test starts a fresh run and drives it with command strings.
 * Shots turns a count and a screen point into the commands for that many shots. Stage opens a
 * level directly: its `set` commands run in the GameRun constructor before Commands.Start, so the
 * run begins in scene 3 on that level. Several tests change saved values through GameVar or
 * PlayerPrefs after constructing the run but before its first wait, so those values are in place
 * when the scenes load.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The game scene's jobs, played through the player.
public class GameTests {
    // n shots at the screen point x,y, each waited out until the archer is ready again
    internal static string[] Shots(int n, int x = 640, int y = 360) {
        // Each shot is three commands, so n shots give 3n entries. For example, Shots(2, 1100)
        // gives "press 1100 360", "release", "wait 5", repeated twice.
        List<string> commands = new List<string>();
        for (int i = 0; i < n; i++) {
            commands.AddRange(new[] { "press " + x + " " + y, "release", "wait 5" });
        }
        return commands.ToArray();
    }

    // a stage opened directly, its begin panel closed (the first stage shows the tutorial instead)
    internal static GameRun Stage(int big, int small) {
        // The three sets run before Commands.Start, so no menu is passed through. The first wait
        // lets the stage come up before its begin panel is clicked.
        GameRun run = new GameRun("set GameHelper.NEXTSCENE 3", "set GameVar.levelBig " + big, "set GameVar.levelSmall " + small).Do("wait 1");
        // Stage 0,0 is not sent "click BtOK", because that stage has no begin panel. A tap with
        // nothing to take it would fail the run inside Do.
        return (big == 0 && small == 0 ? run : run.Do("click BtOK")).Do("wait 1.5");
    }

    [Fact]
    public void StageBeginsWithItsTasksAndAShotSpendsAnArrowScoresAndPopsAStar() {
        // The stage list needs stage 1 open and a best score of 17 on it. Both are written before
        // the first wait.
        GameRun run = new GameRun();
        GameVar.SetLevelSmallUnlockCount(0, 0);
        GameVar.SetLevelHighestScore(0, 1, 17);
        run.Do("wait 2", "click buttonPlay", "wait 1", "click stage1", "wait 1");
        string screen = run.Screen();
        Assert.Contains("panel/TextLevel: 2\n", screen);
        Assert.Contains("tasks/task0: Require Score", screen);
        Assert.Contains("tasks/count0: 25", screen);
        Assert.Contains("tasks/task1: More Than 10 Rings", screen);
        Assert.Contains("SpriteRight/Score: 17", screen);

        // The press is 15 pixels right of the point Shots uses by default. Below, it is expected
        // to score 10 and leave 5 arrows.
        run.Do("click BtOK", "wait 1.5", "press 655 360", "release", "wait 2");
        screen = run.Screen();
        // The trailing newline pins the whole value, so a score of 100 would not match "10".
        Assert.Contains("textScoreCurrent: 10\n", screen);
        Assert.Contains("textArrowCount: 5\n", screen);     // one spent, one added for a 10 off the bull's eye
        Assert.Contains("panelShowStarEffect/xx: More Than 10 Rings", screen);
    }

    [Fact]
    public void LastShotWinsTheStageWithTenForEachArrowLeftStarsCoinsAndTheNextStage() {
        // Stage index 1 is shown as stage 2, and eight centre shots win it.
        GameRun run = Stage(0, 1).Do(Shots(8)).Do("wait 3");
        string screen = run.Screen();
        // The score is 8 × 10 for the rings plus 13 × 10 for the arrows left, which gives 80 + 130
        // = 210.
        Assert.Contains("win/spriteLeft/score: 210", screen);       // 8 bull's eyes, 13 arrows left
        Assert.Contains("win/bar/star3: stara", screen);
        Assert.Contains("win/spriteLeft/newRecord: newRecord", screen);
        Assert.Contains("win/spriteRight/TextScore: 31", screen);
        // 331 = 300 coins at the start (as every test here counts from) + the 31 shown on the win
        // panel.
        Assert.Equal(331, GameVar.GetUserCoins());
        Assert.Equal(210, GameVar.GetLevelHighestScore(0, 1));
        Assert.Equal(3, GameVar.GetLevelSmallStarCount(0, 1));
        Assert.Equal(3, GameVar.GetLevelSmallUnlockCount(0));

        // BtNext moves to stage index 2, which is shown as 3. That stage opens on its begin panel,
        // so BtOK has to be clicked.
        run.Do("click win/BtNext", "wait 2");
        Assert.Contains("panel/TextLevel: 3\n", run.Screen());
        run.Do("click BtOK", "wait 1.5");
        Assert.DoesNotContain("tutorialText", run.Screen());   // shown once, on the first stage played
    }

    [Fact]
    public void OutOfArrowsTheBuyPanelSellsThreeArrowsThenTheGameIsLostAndRetried() {
        // Shots at x 1100 score 0. This run counts 8 "score 0" lines after 5 shots plus 3 bought
        // ones, so 5 shots use up the stage's arrows.
        GameRun run = Stage(0, 0).Do(Shots(5, 1100));
        Assert.Contains("panelBuyCoins/panel/bar/Label: Do you want to buy 3 more arrows with 100*", run.Screen());
        run.Do("click panelBuyCoins/panel/BtOK", "wait 2.5").Do(Shots(3, 1100)).Do("wait 1");
        // Buying the 3 arrows costs 100, so the balance goes from 300 to 200.
        Assert.Equal(200, GameVar.GetUserCoins());
        Assert.Equal(8, Regex.Matches(run.Text, "score 0").Count);
        Assert.Contains("button UI Root/GameController/panelGameOver/panel/lose/BtRetry", run.Screen());

        // After the retry the count is back at 5, and a centre shot again scores 10.
        run.Do("click lose/BtRetry", "wait 2.5");
        Assert.Contains("textArrowCount: 5\n", run.Screen());
        run.Do(Shots(1));
        Assert.Contains("textScoreCurrent: 10\n", run.Screen());
    }

    [Fact]
    public void BuyWithTooFewCoinsOpensThePurchasePanelAndCancelLosesWithThePromoteDialog() {
        GameRun run = Stage(0, 0).Do(Shots(5, 1100));
        // SaveCoins is passed a change here, so the balance becomes 300 + (50 − 300) = 50. That is
        // short of the 100 the arrows cost, so OK opens the purchase panel instead.
        GameVar.SaveCoins(50 - 300);
        run.Do("click panelBuyCoins/panel/BtOK");
        Assert.Contains("panelPurchase/pack0/coins", run.Screen());
        // Closing both panels ends the game as a loss with the promote dialog shown. No coins are
        // taken, so the balance stays at 50.
        run.Do("click panelPurchase/buttonClose", "wait 0.5", "click panelBuyCoins/panel/BtClose", "wait 0.5");
        string screen = run.Screen();
        Assert.Contains("button UI Root/GameController/panelGameOver/panel/lose/BtMenu", screen);
        Assert.Contains("DialogPromote(Clone)", screen);
        Assert.Equal(50, GameVar.GetUserCoins());
    }

    [Fact]
    public void PauseOpensWithTheTasksButNotInFlightAndItsButtonsAndTheBackKeyWork() {
        // The pause click comes 0.2 s after the release, while the arrow is still in flight, so no
        // pause panel may appear.
        GameRun run = Stage(0, 1).Do("press 640 360", "release", "wait 0.2", "click buttonPause");
        Assert.DoesNotContain("panelGamePaused", run.Screen());
        // After the shot has settled, the same click opens the pause panel. Task 1 is ticked there
        // and task 0 is not.
        run.Do("wait 5", "click buttonPause");
        string screen = run.Screen();
        Assert.Contains("panelNormal/tasks/task1: More Than 10 Rings", screen);
        Assert.Contains("tasks/task1/check: check", screen);
        Assert.DoesNotContain("tasks/task0/check", screen);
        // Each button turns its own GameVar flag off, and the sound button switches to its
        // crossed-out sprite.
        run.Do("click panelNormal/btMusic", "click panelNormal/btSound");
        Assert.False(GameVar.GetSoundOn());
        Assert.False(GameVar.GetMusicOn());
        Assert.Contains("panelNormal/btSound: btsoundx", run.Screen());

        run.Do("click panelNormal/BtResume", "wait 0.5");
        Assert.DoesNotContain("panelGamePaused", run.Screen());
        // Resume has to restore timeScale to 1. The first Escape opens the pause panel and the
        // second closes it.
        Assert.Equal(1f, Time.timeScale);
        run.Do("key Escape", "wait 0.5");
        Assert.Contains("button UI Root/GameController/panelGamePaused/panelNormal/BtResume", run.Screen());
        run.Do("key Escape", "wait 0.5");
        Assert.DoesNotContain("panelGamePaused", run.Screen());
        // A third Escape reopens the panel so that BtMenu can be clicked. The menu button loads
        // scene 2, the stages.
        run.Do("key Escape", "click panelNormal/BtMenu", "wait 1");
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void BowSightBoughtPutsTheShotOnTheCentreWithNoExtraArrows() {
        GameRun run = Stage(0, 1).Do("click buttonNavigator");
        // The bow sight costs 60, so buying it leaves 300 − 60 = 240.
        Assert.Contains("TextScore: Do you want to buy 1 Bow sight with 60*?", run.Screen());
        run.Do("click dialogWarning/panel/BtOK", "wait 0.5");
        Assert.DoesNotContain("dialogWarning", run.Screen());
        Assert.Equal(240, GameVar.GetUserCoins());

        // The press is far from the centre, yet with the sight the log must show 0 mm and a 10.
        // Unlike the first test, the arrow count only drops, from 5 to 4.
        run.Do("press 1000 500", "release", "wait 2");
        Assert.Contains("lands 0 mm from the centre, score 10", run.Text);
        Assert.Contains("textArrowCount: 4\n", run.Screen());
    }

    [Fact]
    public void SpecialArrowBoughtForTheGameResistsTheWindAndIsUsedUpAtTheEnd() {
        // The wind is set to 2 before any shot. The first shot uses the wooden arrow, and then
        // arrow 9 is chosen, which starts the purchase.
        GameRun run = Stage(0, 0).Do("set GameVar.airSpeed 2").Do(Shots(1)).Do("click panelRight/btArrow", "click btArrow9");
        Assert.Contains("TextScore: Do you want to buy arrows with 150* for this round?", run.Screen());
        run.Do("click dialogWarning/panel/BtOK", "wait 0.5");
        Assert.Contains("btArrow: youxineij9", run.Screen());
        run.Do(Shots(1));
        // The two matches are the wooden-arrow shot and the arrow-9 shot, in log order. They score
        // 9 and 10.
        MatchCollection shots = Regex.Matches(run.Text, @"lands (\d+) mm from the centre, score (\d+)");
        Assert.Equal("9", shots[0].Groups[2].Value);
        Assert.Equal("10", shots[1].Groups[2].Value);
        // 100 mm of wind on the wooden arrow, 10 mm on this one
        Assert.InRange(int.Parse(shots[0].Groups[1].Value) - int.Parse(shots[1].Groups[1].Value), 88, 92);
        // 300 − 150 for arrow 9, which is then the arrow in use.
        Assert.Equal(150, GameVar.GetUserCoins());
        Assert.Equal(9, GameVar.GetArrowIndex());

        // Six misses run the game out into a loss. The arrow-9 status drops back to 0 because it
        // was bought for this round only.
        run.Do(Shots(6, 1100));
        Assert.Contains("panelGameOver/panel/lose", run.Screen());
        Assert.Equal(0, GameVar.GetArrowStatus(9));
    }

    [Fact]
    public void BalloonsGiveTenTimesTheCoinsOnTheDaysFirstPlayAndTheLastOneEndsTheStage() {
        // Reward mode on small level 4 puts five balloons in a row at y 460. The five shots below
        // are 200 pixels apart, one per balloon.
        GameRun run = new GameRun("set GameHelper.NEXTSCENE 3", "set GameVar.gameMode Reward", "set GameVar.levelSmall 4").Do("wait 2.5");
        Assert.Contains("World/target/balloon4: balloon", run.Screen());
        run.Do(Shots(1, 240, 460)).Do(Shots(1, 440, 460)).Do(Shots(1, 640, 460)).Do(Shots(1, 840, 460)).Do(Shots(1, 1040, 460));
        string screen = run.Screen();
        Assert.Contains("reward/TextScore: 301", screen);      // 31, 5 balloons of 50, 2 arrows left
        Assert.DoesNotContain("balloon", screen);
        // 601 = 300 + the 301 shown on the reward panel.
        Assert.Equal(601, GameVar.GetUserCoins());

        // On the retry the same balloon adds only 5, a tenth of the first play's 50.
        run.Do("click reward/BtRetry", "wait 2.5").Do(Shots(1, 240, 460));
        Assert.Contains("textScoreVSContainer: 5*", run.Screen());
    }

    [Fact]
    public void HelpPlaysStageOneWithTheTutorialToItsEndAndLeftEarlyTheNextStageOpensOnItsBeginPanel() {
        // The help button needs stage 1 locked, so its unlock count is reset before the first
        // wait.
        GameRun run = new GameRun();
        GameVar.SetLevelSmallUnlockCount(0, 0);
        run.Do("wait 2", "click buttonHelp", "wait 1");
        Assert.Contains("tutorialText: Press the screen to draw the bow", run.Screen());
        // One shot ends the tutorial with a warning, and the help button can replay it afterwards.
        run.Do("wait 2").Do(Shots(1));
        Assert.Contains("dialogWarning/panel/bar/TextScore: Tutorial is Over!", run.Screen());
        run.Do("click dialogWarning/panel/BtOK", "wait 1", "click buttonHelp", "wait 1");
        Assert.Contains("tutorialText: Press the screen to draw the bow", run.Screen());
        // Leaving through the pause menu and picking stage 1 opens its begin panel. A shot there
        // scores normally and never brings up the tutorial's end.
        run.Do("key Escape", "wait 0.5", "click panelNormal/BtMenu", "wait 1", "click stage1", "wait 1.5");
        Assert.Contains("panel/TextLevel: 2\n", run.Screen());
        run.Do("click BtOK", "wait 1.5").Do(Shots(1));
        Assert.Contains("textScoreCurrent: 10\n", run.Screen());
        Assert.DoesNotContain("Tutorial is Over!", run.Screen());
    }

    [Fact]
    public void ABowShortOfTheDistanceDropsTheShotAndTheWarningOpensTheShopAtABowThatReaches() {
        // Stage 1,5 is out of the first bow's range. The log records −1, while the on-screen score
        // stays 0.
        GameRun run = Stage(1, 5).Do("press 640 360", "release", "wait 3");
        Assert.Contains("falls short, score -1", run.Text);
        string screen = run.Screen();
        Assert.Contains("TextScore: The range of the bow is not enough", screen);
        Assert.Contains("textScoreCurrent: 0\n", screen);
        run.Do("click dialogWarning/panel/BtOK", "wait 2");
        // The double backslash puts a literal backslash-n into the expected label text, not a line
        // break. OK leads to the shop showing Bow 2 with its 40 m range.
        Assert.Contains("textInfo: Bow 2\\nRange: 40 m", run.Screen());
    }

    [Fact]
    public void FirstWinOfStageThreeAsksForARating() {
        // Stage index 2 is won with five shots at x 715. The first win asks for a rating.
        GameRun run = Stage(0, 2).Do(Shots(5, 715)).Do("wait 1");
        Assert.Contains("DialogRate(Clone)/bg/Label: Do you enjoy the game?", run.Screen());
        run.Do("click btRate", "wait 0.5");
        Assert.Contains("[platform] rating", run.Text);
        Assert.DoesNotContain("DialogRate", run.Screen());
        // After the rate button the dialog's static reference has to be null again. A second win
        // of the same stage must not ask again.
        Assert.Null(GameController.dialogRate);
        run.Do("click win/BtRetry", "wait 1", "click BtOK", "wait 1.5").Do(Shots(5, 715)).Do("wait 1");
        Assert.DoesNotContain("DialogRate", run.Screen());
        run.Do("click win/BtMenu", "wait 1");
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void MagnifierShowsWhileAimingAndItsButtonsAdjustItsDistanceAndXShowsTheText() {
        GameRun run = new GameRun("set GameHelper.NEXTSCENE 3");
        PlayerPrefs.SetInt("magnify_index", 2);
        run.Do("wait 2.5");
        string screen = run.Screen();
        Assert.Contains("textMagnifyDesp: target: 10.00  magnify:4x", screen);
        Assert.Contains("World/magnifyGlass/magnifier: magnifier", screen);
        run.Do("click buttonAdjustNext", "click buttonAdjustNext", "click buttonAdjustPre");
        Assert.Contains("textMagnifyDistance: 2.60", run.Screen());
        run.Do("press 640 360", "release", "wait 0.1");
        Assert.DoesNotContain("magnifyGlass/magnifier", run.Screen());
        run.Do("key X", "wait 0.3");
        Assert.Contains("textInfo: Stabiliser is equiped.", run.Screen());
    }

    [Fact]
    public void VsComputerPlaysYourArrowsThenTheComputersAndTheWinPaysForTheLeadAndOpensTheNextDifficulty() {
        GameRun run = new GameRun("set GameHelper.menuButtonClickId 1");
        GameVar.SetVSStatus(0);
        run.Do("wait 2", "scene 2", "click buttonPlay", "wait 2.5").Do(Shots(5)).Do("wait 1");
        Assert.Contains("panelBuyCoins/panel/bar/Label", run.Screen());
        // Five player shots empty the quiver and 3 arrows are bought for 100. Two more Shots and
        // one bare press spend the rest, which makes 8 player arrows.
        run.Do("click panelBuyCoins/panel/BtOK", "wait 2.5").Do(Shots(2)).Do("press 640 360", "release", "wait 3");
        Assert.Contains("panelVSTurn/Label: TOM'S TURN!", run.Screen());
        run.Do("wait 30");
        // 8 player arrows plus the computer's 5 give 13 landings in all.
        Assert.Equal(8 + 5, Regex.Matches(run.Text, @"\[arrow\] lands").Count);
        string screen = run.Screen();
        Assert.Contains("panelGameOverVS/panel/bar/Score0Text: 80\n", screen);
        Assert.Contains("bar/Label1: Tom's Score", screen);
        Assert.NotNull(GameObject.Find("panelGameOverVS/panel/TitleWin"));
        // the reward of 100, and a tenth of it for each 10 points ahead, up to a half
        int ahead = (80 - int.Parse(Regex.Match(screen, @"bar/Score1Text: (\d+)").Groups[1].Value)) / 10;
        int coins = 100 + 10 * System.Math.Min(ahead, 5);
        Assert.Contains("panelGameOverVS/panel/TextScore: " + coins + "\n", screen);
        Assert.Equal(300 - 100 + coins, GameVar.GetUserCoins());
        Assert.True(GameVar.GetVSStatus(1));

        run.Do("click panelGameOverVS/panel/BtNext", "wait 1");
        Assert.Contains("panelVS/buttonPlay", run.Screen());
    }

    [Fact]
    public void VsComputerLostShowsTheLostPanelAndPaysATenthWithNoNextDifficulty() {
        // Five misses, then the buy panel is closed without buying. The computer plays out its
        // arrows during the long wait.
        GameRun run = new GameRun("set GameHelper.NEXTSCENE 3", "set GameVar.gameMode Vs").Do("wait 2.5")
            .Do(Shots(5, 1100)).Do("wait 1", "click panelBuyCoins/panel/BtClose", "wait 30");
        string screen = run.Screen();
        Assert.Contains("panelGameOverVS/panel/bar/Score0Text: 0\n", screen);
        Assert.NotNull(GameObject.Find("panelGameOverVS/panel/TitleLose"));
        Assert.Null(GameObject.Find("panelGameOverVS/panel/TitleWin"));
        Assert.Contains("panelGameOverVS/panel/TextScore: 10\n", screen);
        // A loss pays 10, a tenth of the 100 reward, so the balance goes from 300 to 310. The next
        // difficulty stays locked.
        Assert.Equal(310, GameVar.GetUserCoins());
        Assert.False(GameVar.GetVSStatus(1));
    }
}
