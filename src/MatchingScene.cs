/*
 * Drives the online match-up screen through three states. While rolling, the opponent wheel spins
 * and an elapsed-time counter runs. Once the wheel stops, the opponent card fades in as the wheel
 * fades out. 0.4 s later the reward effect shows, and after timeCoinLast seconds the game scene
 * opens in VsOnline mode. ShowResult gives the wheel its stop index from ItemManager, and OnEnable
 * restarts the sequence each time the object is enabled.
 */
using UnityEngine;

public class MatchingScene : MonoBehaviour {

    public LevelScene levelScene;
    public VsOnlineStageManager vsOnlineScene;

    public Wheel oppoWheel;
    public GameObject playerMine;
    UISprite playerHeadA;
    UILabel playerLevelA;
    UILabel playerNameA;
    UILabel playerCoinA;
    public GameObject playerOppo;
    UILabel playerLevelB;
    UILabel playerNameB;
    UILabel playerCoinB;
    public GameObject rewardObject;
    GameObject rewardLight;

    CoinEffect coinEffect;

    public UISprite spriteCountingDown;
    public UILabel textCountingDown;

    const int STATE_ROLLING = 1;
    const int STATE_SHOW_OPPO = 2;
    const int STATE_SHOW_MONEY = 3;
    int state;
    float time, totalTime;
    /// <summary>
    /// This is -1 until ShowResult runs. ShowPlayerOppo builds the opponent head sprite name from
    /// it, so if the wheel stops first the name becomes "head-1".
    /// </summary>
    int oppo_icon_index = -1;
    /// <summary>
    /// Seconds spent in the money state before the scene switch. With 2.1, the ratio totalTime /
    /// 1.6 reaches 1 at 1.6 s and the reward light comes on; the game starts after 2.1 s.
    /// </summary>
    float timeCoinLast = 2.1f;

    public void ShowResult() {
        oppo_icon_index = ItemManager.Instance().GetIconIndex(1);
        oppoWheel.SetResult(oppo_icon_index);
    }

    /// <summary>
    /// Caches child widgets by path, so the prefabs must keep these child names. The opponent head
    /// is looked up later, in ShowPlayerOppo.
    /// </summary>
    void Awake() {
        playerHeadA = playerMine.transform.Find("playerHead/head").GetComponent<UISprite>();
        playerLevelA = playerMine.transform.Find("playerLevel").GetComponent<UILabel>();
        playerLevelB = playerOppo.transform.Find("playerLevel").GetComponent<UILabel>();
        playerNameA = playerMine.transform.Find("playerName").GetComponent<UILabel>();
        playerNameB = playerOppo.transform.Find("playerName").GetComponent<UILabel>();
        playerCoinA = playerMine.transform.Find("playerCoin").GetComponent<UILabel>();
        playerCoinB = playerOppo.transform.Find("playerCoin").GetComponent<UILabel>();

        rewardLight = rewardObject.transform.Find("light").gameObject;
        coinEffect = rewardObject.transform.GetComponent<CoinEffect>();
    }

    /// <summary>
    /// Fills the local player card from ItemManager slot 0 and the entry fee, then restarts the
    /// rolling state. The opponent card stays hidden until the wheel stops.
    /// </summary>
    void OnEnable() {
        playerHeadA.spriteName = "head" + ItemManager.Instance().GetIconIndex(0);
        playerHeadA.MakePixelPerfect();
        playerLevelA.text = "Lv." + ItemManager.Instance().GetLevel(0);
        playerNameA.text = "" + ItemManager.Instance().GetName(0);
        playerCoinA.text = "*" + GameVar.EntryFee;
        coinEffect.Init(false, GameVar.RewardCoin, 2.5f, true, playerMine.transform, playerOppo.transform, true, true);

        ChangeState(STATE_ROLLING);
    }

    void Update() {
        if (state == STATE_ROLLING) {
            if (oppoWheel.GetState() == Wheel.STATE_STOPPED) {
                ChangeState(STATE_SHOW_OPPO);
            }
            else {
                time += Time.deltaTime;
                // After 58 s without the wheel stopping, a toast is shown and matching is
                // cancelled through the VS online stage manager.
                if (time > 58f) {
                    Platform.ShowToast(104);
                    vsOnlineScene.OnButtonClick(VsOnlineStageManager.BUTTON_CANCEL_MATCHING);
                }
            }
            ShowTimeCountingDown();
        }
        else if (state == STATE_SHOW_MONEY) {
            totalTime += Time.deltaTime;
            if (totalTime > timeCoinLast) {
                GameHelper.GotoGameScene(GameMode.VsOnline);
            }
            else {
                float ratio = totalTime / (timeCoinLast - 0.5f);
                if (ratio >= 1 && !rewardLight.active) {
                    rewardLight.SetActiveRecursively(true);
                }
            }
        }
    }

    /// <summary>
    /// Every state change zeroes time, which is the rolling-state timer behind both the 58 s
    /// timeout and the counter display.
    /// </summary>
    void ChangeState(int state) {
        this.state = state;
        time = 0;

        switch (state) {
            case STATE_ROLLING:
                oppoWheel.StartRolling(1.8e+07f, 0, 2);
                // Disables the fade tween from the previous showing and resets alpha to 1, so the
                // wheel is visible again on re-entry.
                oppoWheel.GetComponent<TweenAlpha>().enabled = false;
                oppoWheel.GetComponent<UITexture>().alpha = 1;
                playerOppo.SetActiveRecursively(false);
                rewardObject.SetActiveRecursively(false);
                spriteCountingDown.gameObject.SetActiveRecursively(true);
                break;
            case STATE_SHOW_OPPO:
                spriteCountingDown.gameObject.SetActiveRecursively(false);
                ShowPlayerOppo();
                break;
        }
    }

    /// <summary>
    /// Shows whole elapsed seconds: 12.7 s is truncated to 12 before formatting.
    /// </summary>
    void ShowTimeCountingDown() { 
        textCountingDown.text = Utils.FormatTimeInt((int)time);
    }

    /// <summary>
    /// Cross-fades the wheel from 1 to 0 and the opponent card from 0 to 1, both over 0.4 s. The
    /// money effect is scheduled for when the fades end.
    /// </summary>
    void ShowPlayerOppo() {
        TweenAlpha ta = oppoWheel.GetComponent<TweenAlpha>();
        ta.from = 1; ta.to = 0; ta.duration = 0.4f;
        ta.ResetToBeginning();
        ta.PlayForward();

        playerOppo.gameObject.SetActiveRecursively(true);
        playerOppo.GetComponent<UIWidget>().alpha = 0; // should add this sentement apply both in play and stop, since it's faded in 0.4s

        UISprite playerHeadB = playerOppo.transform.Find("playerHead/head").GetComponent<UISprite>();
        playerHeadB.spriteName = "head" + oppo_icon_index;
        playerHeadB.MakePixelPerfect();
        playerLevelB.text = "Lv." + ItemManager.Instance().GetLevel(1);
        playerNameB.text = ItemManager.Instance().GetName(1);
        playerCoinB.text = "*" + GameVar.EntryFee;
        TweenAlpha ta2 = playerOppo.GetComponent<TweenAlpha>();
        ta2.from = 0; ta2.to = 1; ta2.duration = 0.4f;
        ta2.ResetToBeginning();
        ta2.PlayForward();

        Invoke("ShowMoneyEffect", 0.4f);
    }

    /// <summary>
    /// Sets the state directly rather than through ChangeState, so time keeps its value. The reward
    /// light starts off here and Update turns it on later.
    /// </summary>
    public void ShowMoneyEffect() {
        rewardObject.SetActiveRecursively(true);
        rewardLight.SetActiveRecursively(false);
        state = STATE_SHOW_MONEY;
    }
}
