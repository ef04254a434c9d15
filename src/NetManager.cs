using System.Globalization;
using UnityEngine;

// The VS online game's client: login, matching, the rounds, the result, rematch, leaving and chat, as text lines to and
// from the game server through NetConnect (the messages are listed in stubs/Server/VsServer.cs).
public class NetManager {
    const float ROUND_DELAY = 2.2f;     // the landed arrow shows this long before the next round
    const float AIM_TIME = 1f;          // the opponent shoots this long after the turn panel
    const float ASK_DELAY = 3f;         // the opponent's rematch request comes this long after the game over panel
    const float RETRY_TIME = 2f;        // between two tries to connect

    static NetManager instance;
    bool startGameOnline, connecting, roundPending, shotPending, askPending;
    float retryAt, roundDue, waited;
    string[] round;
    Vector3 shot;
    readonly int[] totals = new int[2];

    public static NetManager Instance() {
        if (instance == null) {
            instance = new NetManager();
        }
        return instance;
    }

    static GameController Game() { return GameHelper.getInstance().GetGameController(); }
    static int Int(string text) { return int.Parse(text); }
    /// <summary>
    /// Invariant culture, so "0.5" parses the same where the locale's decimal mark is a comma.
    /// </summary>
    static float Float(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    // Connects and logs in; startGameOnline: the menu's "connecting" warning shows meanwhile, then the lobby opens.
    public void Connect(bool startGameOnline) {
        this.startGameOnline = startGameOnline;
        MenuScene menu = GameHelper.getInstance().GetMenuScene();
        if (startGameOnline && menu != null) {
            menu.is_showing_connecting = true;
            menu.ShowDialog(1);
        }
        // Set again on each Connect, so a reconnect doesn't send a typed line twice; my line shows
        // in my bubble at once.
        Platform.onTextMessage = text => {
            ItemManager.Instance().SetChat(0, text);
            Send("chat " + text, true);
        };
        // Stays true until the login reply; meanwhile Update retries every RETRY_TIME while
        // unconnected.
        connecting = true;
        TryConnect();
    }

    void TryConnect() {
        // Set before Open, so a failed open waits RETRY_TIME before the next try.
        retryAt = Time.realtimeSinceStartup + RETRY_TIME;
        if (NetConnect.Instance().Open()) {
            // Without a stored id, "-" goes; the login reply's id is kept for next time.
            Send("login " + PlayerPrefs.GetString("vs_uid", "-"), true);
        }
    }

    public void OnConnectionLost() {
        Debug.Log("[net] connection lost");
        GameController game = Game();
        if (game != null) {
            game.warnText.text = "Connection lost, reconnecting...";
            game.ShowDialog(1);
            // false: a reconnect's login doesn't load the lobby again.
            Connect(false);
        }
    }

    void Send(string text, bool awaitReply) {
        Debug.Log("[net] > " + text);
        NetConnect.Instance().Send(text, awaitReply);
    }

    public void Match() { Send("match " + GameVar.contestType + " " + GameVar.EntryFee + " " + GameVar.RewardCoin, true); }
    public void CancelMatching() { Send("cancel", false); }
    public void Rematch() { Send("rematch", true); }
    public void Accept(bool accept) { Send("accept " + (accept ? 1 : 0), true); }

    // 1: left a game on (the leaver loses), 2: left after its end.
    public void Leave(int reason) {
        // A round, shot or rematch still waiting must not play after leaving.
        roundPending = shotPending = askPending = false;
        Send("leave " + reason, false);
    }

    // A shot landed in the round being played (mine, or the opponent's that SetVsTarget played): the scoreboard and the server take it.
    public void ReportScore(int score) {
        // Falling short (-1) counts and is sent as 0.
        score = Mathf.Max(score, 0);
        // Both players' arrows come through here, each credited to whoever's turn it is.
        int player = GameVar.isMyTurn ? 0 : 1;
        totals[player] += score;
        GameController game = Game();
        if (game != null) {
            Transform board = game.panelScoreBoard.transform.Find("player" + player);
            board.Find("name").GetComponent<UILabel>().text = ItemManager.Instance().GetName(player);
            // Two rounds per arrow slot: rounds 4 and 5 both fill arrow2, one on each board.
            board.Find("arrow" + GameVar.roundIndex / 2).GetComponent<UILabel>().text = "" + score;
            board.Find("total").GetComponent<UILabel>().text = "" + totals[player];
        }
        Send("score " + score, true);
    }

    public void Handle(string line) {
        Debug.Log("[net] < " + line);
        // Fields are split on single spaces; chat keeps its spaces by taking the rest of the line.
        string[] w = line.Split(' ');
        ItemManager items = ItemManager.Instance();
        GameController game = Game();
        switch (w[0]) {
            case "login":
                PlayerPrefs.SetString("vs_uid", w[1]);
                items.SetUniqueId(w[1]);
                items.SetPlayer(0, w[2], Int(w[3]), Int(w[4]), 0);
                connecting = false;
                MenuScene menu = GameHelper.getInstance().GetMenuScene();
                if (menu != null) {
                    menu.is_showing_connecting = false;
                }
                if (game != null) {
                    game.DismissDialog(1);
                }
                // Only the first login after Connect(true) opens the lobby; the flag is cleared so
                // a reconnect stays put.
                if (startGameOnline) {
                    startGameOnline = false;
                    GameHelper.menuButtonClickId = LevelScene.PART_VS_ONLINE;
                    Application.LoadLevel(2);
                }
                break;
            case "matched":
                items.SetPlayer(1, w[1], Int(w[2]), Int(w[3]), Int(w[4]));
                items.SetReward(0, 0);
                ItemManager.is_oppo_left = false;
                GameVar.gameResult = -1;
                // The fee is paid only once matched, so a cancelled search costs nothing; the
                // prize comes with "result".
                GameVar.SaveCoins(-GameVar.EntryFee);
                // Totals start over for every game, a rematch too.
                totals[0] = totals[1] = 0;
                roundPending = shotPending = askPending = false;
                MatchingScene matching = Object.FindObjectOfType<MatchingScene>();
                if (matching != null) {
                    matching.ShowResult();
                } else if (game != null) {
                    GameHelper.GotoGameScene(GameMode.VsOnline);    // a rematch
                }
                break;
            case "round":
                // round 0 starts with the game scene; a later one once the last arrow has been seen
                round = w;
                // Scaled game time, unlike the reconnect timer on real time: a zero timescale
                // holds the next round.
                roundDue = Time.time + ROUND_DELAY;
                // Only round 0 applies at once; a later round waits ROUND_DELAY.
                roundPending = Int(w[1]) > 0;
                if (!roundPending) {
                    ApplyRound();
                }
                break;
            case "shot":
                // Target units from the centre, kept until Update plays it.
                shot = new Vector3(Float(w[1]), Float(w[2]), 0);
                shotPending = true;
                // waited is shared by the shot and the rematch request; each resets it.
                waited = 0;
                break;
            case "result":
                GameVar.gameResult = Int(w[1]);
                items.SetReward(Int(w[2]), Int(w[3]));
                items.SetLevel(0, Int(w[4]));
                GameVar.SaveCoins(Int(w[2]));
                if (game != null) {
                    game.Invoke("CheckGameEnd", 1.5f);  // in case the answer came after the controller's own check
                }
                break;
            case "rematch":
                askPending = true;
                waited = 0;
                break;
            case "reject":
                if (game != null) {
                    game.RejectRematch();
                }
                break;
            case "left":
                ItemManager.is_oppo_left = true;
                break;
            case "chat":
                items.SetChat(1, line.Substring(5));
                break;
        }
    }

    void ApplyRound() {
        GameVar.roundIndex = Int(round[1]);
        GameVar.isMyTurn = round[2] == "1";
        GameVar.bulleye_enabled = round[3] == "1";
        GameVar.airSpeed = Float(round[4]);
    }

    // Each frame, on the game's thread.
    public void Update() {
        GameController game = Game();
        MenuScene menu = GameHelper.getInstance().GetMenuScene();
        // Retries only while the game scene or the menu's warning dialog is up.
        if (connecting && !NetConnect.Instance().IsConnected() && Time.realtimeSinceStartup >= retryAt
            && (game != null || (menu != null && menu.dialogWarning.active))) {
            TryConnect();
        }
        // Without a game scene, a pending round, shot or request keeps waiting.
        if (game == null) {
            return;
        }
        if (roundPending && Time.time >= roundDue) {
            roundPending = false;
            ApplyRound();
            game.StartVsOnlineRound();
        }
        // The opponent's shot waits for its round to be applied, for their turn and for the turn
        // panel to close, then AIM_TIME more.
        if (shotPending && !roundPending && !GameVar.isMyTurn && !game.panelVSTurnOnline.gameObject.active) {
            waited += Time.deltaTime;
            if (waited >= AIM_TIME) {
                shotPending = false;
                // the archer stands ready since the round began: the opponent's arrow goes at once
                game.playerTransform.GetComponent<PlayerAiming>().SetVsTarget(true, shot);
            }
        }
        // The request shows ASK_DELAY after the game over panel is up.
        if (askPending && game.panelVSOnlineGameOver.gameObject.active) {
            waited += Time.deltaTime;
            if (waited >= ASK_DELAY) {
                askPending = false;
                game.ShowPanel(Panels.PANEL_VS_ONLINE_REMATCH, true);
            }
        }
    }
}
