/*
 * Plays the online versus mode end to end through GameRun scripts against a VsServer on a loopback
 * port. Each test gets its own server, because xUnit builds a new class instance per fact and
 * disposes it afterwards. Lobby sets the client port and opens the lobby from the menu. Game
 * clicks a contest and polls until scene 3 loads. Land fires or awaits one shot and reads its
 * score from the network log, and Play repeats rounds until GameVar.gameResult leaves -1. Asserts
 * read the run's log, the Screen dump, Application.loadedLevel and GameVar's static coin, turn and
 * round fields.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

// VS online against the stand-in server on a free loopback port.
public class VsOnlineTests : IDisposable {
    /// <summary>
    /// Port 0 lets the server take a free port, which is read back through server.Port and handed
    /// to NetConnect.port.
    /// </summary>
    readonly VsServer server = new VsServer(0, 7);

    public void Dispose() {
        server.Dispose();
    }

    // The lobby from the menu's VS button: in a new run, or back in the menu after what the run played before.
    GameRun Lobby(GameRun before = null) {
        GameRun run = before == null ? new GameRun() : before.Do("scene 1");
        // The port is set before the VS click, since the menu test shows that click starting the
        // connection; the 3 s wait lets the login answer reach the lobby.
        return run.Do("set NetConnect.port " + server.Port, "wait 2", "click buttonVS", "wait 3");
    }

    // Matched in the contest from the lobby; the game scene has just opened.
    GameRun Game(string contest = "contest1", GameRun lobby = null) {
        GameRun run = (lobby ?? Lobby()).Do("click " + contest);
        // Polls at most 20 times 0.5 s for scene 3; if the match never opens the loop gives up,
        // and the caller's asserts fail instead of the test hanging.
        for (int i = 0; i < 20 && Application.loadedLevel != 3; i++) {
            run.Do("wait 0.5");
        }
        return run;
    }

    static GameController Controller() {
        return GameHelper.getInstance().GetGameController();
    }

    // The round's shot: mine aimed (a tap beside the centre) to score myScore; the opponent's lands where the server
    // put it. Returns the score the game reported.
    static int Land(GameRun run, int myScore) {
        // Counts the score reports already logged, so only a report added after this point ends
        // the wait below.
        int reports = Regex.Matches(run.Text, "> score").Count;
        if (GameVar.isMyTurn) {
            // The press x grows 30 units per point below 10: a 10 presses at 655, a 9 at 685, a 0
            // at 955, all at y 360.
            run.Do("press " + (655 + 30 * (10 - myScore)) + " 360", "release");
        }
        MatchCollection reported = Regex.Matches(run.Text, @"> score (\d+)");
        // At most 20 half-second waits; if nothing new arrives, the newest older report is
        // returned, and with no report at all the index below is -1 and throws.
        for (int i = 0; i < 20 && reported.Count == reports; i++) {
            run.Do("wait 0.5");
            reported = Regex.Matches(run.Text, @"> score (\d+)");
        }
        return int.Parse(reported[reported.Count - 1].Groups[1].Value);
    }

    // The rest of a game: each round's turn panel and aim, then its shot; then the game over panel.
    static void Play(GameRun run, int myScore) {
        // gameResult stays -1 during a game; these tests see 1 after winning games and 2 after a
        // game of short shots.
        while (GameVar.gameResult == -1) {
            run.Do("wait 7");
            // Land only presses on my turn, so on the opponent's rounds it just waits for the
            // server's shot to be reported.
            Land(run, myScore);
        }
        run.Do("wait 5");
    }

    // For what comes without an awaited answer (a dropped connection): runs the game until the log shows it.
    static void WaitFor(GameRun run, string text) {
        for (int i = 0; i < 200 && !run.Text.Contains(text); i++) {
            // The real sleep gives the dropped socket and the reconnect time outside the game
            // clock; 200 rounds allow about 5 s of sleep plus 20 s of game waits before the assert
            // fails.
            Thread.Sleep(25);
            run.Do("wait 0.1");
        }
        Assert.Contains(text, run.Text);
    }

    [Fact]
    public void MenuVsShowsTheConnectingWarningThenTheLobbyAndLaterGoesStraightThere() {
        int port = server.Port;
        // With the server closed, the VS click finds nothing on the port, so the connecting
        // warning stays up.
        server.Dispose();
        GameRun run = new GameRun("set NetConnect.port " + port).Do("wait 2", "click buttonVS", "wait 1");
        Assert.Contains("dialogWarning/panel/bar/TextScore: connecting to the server, please wait...", run.Screen());
        // A new server on the same port lets the pending connection get through within the next 3
        // s.
        using (new VsServer(port)) {
            run.Do("wait 3");
            string lobby = run.Screen();
            Assert.Contains("panelVsOnline/contest1/fee: *100", lobby);
            Assert.Contains("panelVsOnline/contest5/prize: *10000", lobby);

            // Back then VS again stays in scene 2 with a single login in the log, so the open
            // session is reused.
            run.Do("click buttonBack", "wait 0.5", "click buttonVS", "wait 1");
            Assert.Equal(2, Application.loadedLevel);
            Assert.Single(Regex.Matches(run.Text, "> login"));
        }
    }

    [Fact]
    public void LobbyNeedsTheFeeThenMatchesAnOpponentAndOpensTheGameWithTheFeeTaken() {
        // contest3's fee is beyond the 300 starting coins, so the purchase panel opens instead of
        // matching.
        GameRun run = Lobby().Do("click contest3");
        Assert.Contains("PanelPurchase(Clone)/pack0", run.Screen());

        run.Do("click contest1", "wait 0.5");
        Assert.Contains("panelMatching/oppoWheel/head: head", run.Screen());
        run.Do("wait 2.5");
        string screen = run.Screen();
        // The matched opponent is ItemManager item 1, so name, level and head icon are read from
        // there.
        string name = ItemManager.Instance().GetName(1);
        Assert.Contains("playerOppo/playerName: " + name, screen);
        Assert.Contains("playerOppo/playerLevel: Lv." + ItemManager.Instance().GetLevel(1), screen);
        Assert.Contains("playerOppo/playerHead/head: head" + ItemManager.Instance().GetIconIndex(1), screen);
        Assert.Contains("rewardObject/count: *200", screen);
        Assert.Contains("rewardObject/coin0: coin", screen);

        run.Do("wait 3");
        Assert.Equal(3, Application.loadedLevel);
        Assert.Equal(GameMode.VsOnline, GameVar.gameMode);
        // 300 starting coins less contest1's fee of 100 leaves 200.
        Assert.Equal(200, GameVar.GetUserCoins());
    }

    [Fact]
    public void MatchingWithoutAnOpponentTimesOutBackToTheLobby() {
        // With the computer not playing no match comes; at 57 s matching is still up, and by 59 s
        // toast 104 and a cancel request have returned to the lobby.
        GameRun run = Lobby().Do("set VsServer.computerPlays false", "click contest1", "wait 57");
        Assert.Contains("panelMatching", run.Screen());
        run.Do("wait 2");
        Assert.Contains("[toast] 104", run.Text);
        Assert.Contains("[net] > cancel", run.Text);
        Assert.Contains("button UI Root/panelVsOnline/contest1", run.Screen());
        // Coins stay 300, so the fee is taken only once a match is made.
        Assert.Equal(300, GameVar.GetUserCoins());
    }

    [Fact]
    public void OnlineGamePlaysTurnsScoresBothShotsAndShowsTheCountdownProfilesAndChat() {
        GameRun run = Game();
        Assert.Contains("panelVSTurnOnline/Label: 1", run.Screen());
        Assert.True(GameVar.isMyTurn);
        // Sixteen seconds without shooting brings the hurry tip.
        run.Do("wait 16");
        Assert.Contains("textTips: Hurry Up!!!", run.Screen());

        // Land(run, 9) presses at x 685, and the reported 9 confirms that aim maps to that score.
        Assert.Equal(9, Land(run, 9));
        run.Do("wait 3");
        Assert.False(GameVar.isMyTurn);
        Assert.Equal(1, GameVar.roundIndex);
        Assert.Contains("suggestArrowText: Try better arrows.", run.Screen());
        // The opponent's score is chosen by the server, so it is read from the log and then
        // matched against the board's total.
        int oppoScore = Land(run, 0);
        run.Do("wait 2", "click buttonScoreBoard");
        string screen = run.Screen();
        Assert.Contains("panelScoreBoard/player0/arrow0: 9", screen);
        // The trailing newline anchors the whole number, so a total of 1 can't match a line
        // showing 10.
        Assert.Contains("panelScoreBoard/player1/total: " + oppoScore + "\n", screen);

        run.Do("click buttonPlayerOppo", "wait 0.5");
        Assert.Contains("dialogProfile/name: " + ItemManager.Instance().GetName(1), run.Screen());
        run.Do("click dialogProfile/btClose", "wait 0.5");
        Assert.DoesNotContain("dialogProfile", run.Screen());

        run.Do("click buttonChat", "wait 0.5");
        screen = run.Screen();
        Assert.Contains("player/chat0: hello~", screen);
        Assert.Contains("player/chat1: hello~", screen);
    }

    [Fact]
    public void ContestPlaysAtItsDistanceWhateverStageWasPlayedBefore() {
        // Stage 1-1 is played first, yet the contest must show its own 15.00 and a full aim must
        // still score 10.
        GameRun run = Game("contest1", Lobby(GameTests.Stage(1, 1).Do(GameTests.Shots(1))));     // 30.5 m
        Assert.Contains("textMagnifyDistance: 15.00", run.Screen());
        Assert.Equal(10, Land(run.Do("wait 7"), 10));
    }

    [Fact]
    public void AWonGameShowsResultRewardAndCardAndTheComputersRematchStartsTheNext() {
        GameRun run = Game();
        Play(run, 10);
        Assert.Equal(1, GameVar.gameResult);
        Assert.Contains("[sound] SOUND_WIN", run.Text);
        string screen = run.Screen();
        // A win adds the 200 prize to the 200 left after the fee, giving 400, plus 30 XP.
        Assert.Contains("effectCoin: +200*", screen);
        Assert.Contains("effectExpr: +30XP", screen);
        Assert.Contains("panelVSOnlineGameOver/oppo/name: " + ItemManager.Instance().GetName(1), screen);
        Assert.Contains("rewardBg/count: *200", screen);
        Assert.Contains("button UI Root/GameController/panelVSOnlineGameOver/btRematch", screen);
        Assert.Equal(400, GameVar.GetUserCoins());

        // The computer asks for a rematch a second after game over; accepting reopens scene 3,
        // resets gameResult to -1, takes the 100 fee again and gives the opponent the first turn.
        run.Do("wait 1");
        Assert.Contains("asks for a rematch. Will you accept it?", run.Screen());
        run.Do("click panelVSOnlineRematch/panel/BtOK", "wait 1");
        Assert.Equal(3, Application.loadedLevel);
        Assert.Equal(-1, GameVar.gameResult);
        Assert.Equal(300, GameVar.GetUserCoins());
        Assert.False(GameVar.isMyTurn);

        // the second won game's request refused: the computer leaves, no rematch
        Play(run, 10);
        run.Do("wait 1", "click panelVSOnlineRematch/panel/BtClose", "wait 1");
        // After the refusal the computer leaves, btRematch shows btrematch1 and is no longer
        // listed as clickable.
        Assert.Contains("[net] < left", run.Text);
        Assert.Contains("btRematch: btrematch1", run.Screen());
        Assert.DoesNotContain("button UI Root/GameController/panelVSOnlineGameOver/btRematch", run.Screen());
        run.Do("click panelVSOnlineGameOver/btBack", "wait 1");
        // Backing out after the opponent left sends leave 2, while quitting mid-game sends leave
        // 1.
        Assert.Contains("[net] > leave 2", run.Text);
        Assert.Contains("button UI Root/panelVsOnline/contest1", run.Screen());
    }

    [Fact]
    public void ALostGameShowsTheDisabledFreeVideoAndTheRematchAskedForNeedsTheFee() {
        GameRun run = Game("contest2");
        // contest2's fee takes all 300 starting coins.
        Assert.Equal(0, GameVar.GetUserCoins());
        Play(run, 0);
        Assert.Contains("[sound] SOUND_LOSE", run.Text);
        string screen = run.Screen();
        // The free video button exists but isn't listed among clickable buttons, and a loss shows
        // no coin effect.
        Assert.NotNull(GameObject.Find("panelVSOnlineGameOver/btFreeVideo"));
        Assert.DoesNotContain("button UI Root/GameController/panelVSOnlineGameOver/btFreeVideo", screen);
        Assert.DoesNotContain("effectCoin", screen);

        // With no coins, btRematch opens the purchase panel and sends nothing to the server.
        run.Do("click btRematch");
        Assert.Contains("panelPurchase/pack0", run.Screen());
        Assert.DoesNotContain("> rematch", run.Text);
        Controller().panelPurchase.GetComponent<PurchaseManager>().OnPurchaseSuccess(0);    // the store's answer
        // After the purchase, 0 + 1000 − 300 leaves 700 once the rematch reopens the game.
        run.Do("click panelPurchase/buttonClose", "wait 0.5", "click btRematch", "wait 1");
        Assert.Contains("[net] > rematch", run.Text);
        Assert.Equal(3, Application.loadedLevel);
        Assert.Equal(-1, GameVar.gameResult);
        Assert.Equal(1000 - 300, GameVar.GetUserCoins());
    }

    [Fact]
    public void AShortShotCountsZeroAndAnOpponentWhoRefusesTheRematchTurnsItsButtonOff() {
        GameRun run = Lobby().Do("set VsServer.computerRematches false");
        // Set before the contest is clicked, so the game opens at 40 and every shot falls short.
        LevelLoader.GetChallengeLevel(0).distance = 40;     // a contest out of the first bow's reach
        run = Game("contest1", run);
        Land(run.Do("wait 7"), 10);
        run.Do("wait 2");
        // A short shot is logged as -1 but is sent and shown as 0; the newline anchors the board's
        // 0.
        Assert.Contains("falls short, score -1", run.Text);
        Assert.Contains("[net] > score 0", run.Text);
        Assert.Contains("panelScoreBoard/player0/arrow0: 0\n", run.Screen());

        // A warning dialog is up at this point and must be closed before the remaining rounds are
        // played.
        Play(run.Do("click dialogWarning/panel/BtClose"), 10);
        Assert.Equal(2, GameVar.gameResult);
        run.Do("click btRematch", "wait 1");
        // With computerRematches false the request is answered with reject; the button turns to
        // btrematch1 while the game scene stays open.
        Assert.Contains("[net] < reject", run.Text);
        Assert.Contains("btRematch: btrematch1", run.Screen());
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void BackKeyMidGameAsksToLeaveAndOkLosesAndReturnsToTheLobby() {
        GameRun run = Game();
        run.Do("key Escape");
        string screen = run.Screen();
        Assert.Contains("dialogWarning/panel/bar/TextScore: Do you want to leave this game?", screen);
        Assert.Contains("Opponent will Win", screen);
        run.Do("click dialogWarning/panel/BtOK", "wait 1");
        // OK sends leave 1, which the dialog says hands the win to the opponent, and returns to
        // the lobby in scene 2.
        Assert.Contains("[net] > leave 1", run.Text);
        Assert.Equal(2, Application.loadedLevel);
        Assert.Contains("button UI Root/panelVsOnline/contest1", run.Screen());
    }

    [Fact]
    public void ALostConnectionShowsTheWarningThenLogsInAgainAndTheGameGoesOn() {
        GameRun run = Game();
        // The login answer's id is kept, to check that the reconnect logs in again as the same
        // player.
        string id = Regex.Match(run.Text, @"< login (\S+)").Groups[1].Value;
        // A dropped socket brings no awaited answer, hence WaitFor instead of fixed waits.
        server.DropClients();
        WaitFor(run, "[net] connection lost");
        Assert.Contains("dialogWarning/panel/bar/TextScore: Connection lost, reconnecting...", run.Screen());
        WaitFor(run, "[net] < login " + id);
        run.Do("wait 1");
        Assert.DoesNotContain("dialogWarning", run.Screen());

        run.Do("wait 3");
        // The game resumes where it stopped: after this shot roundIndex is 1, as after the first
        // shot of a fresh game.
        Land(run, 8);
        run.Do("wait 2");
        Assert.Equal(1, GameVar.roundIndex);
    }
}
