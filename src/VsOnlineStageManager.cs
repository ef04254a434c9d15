using UnityEngine;

// Scene 2's VS online lobby: the contests (1-5) with their entry fee and prize; the map of contest c is c - 1.
// Contest c plays at the distance of challenge level c - 1.
// A contest the coins cover starts matching and shows MatchingScene; else the purchase panel opens.
public class VsOnlineStageManager : MonoBehaviour, OnButtonClickListener {
    const int BUTTON_BACK = 0;
    public const int BUTTON_CANCEL_MATCHING = -100;
    /// <summary>
    /// Contest c costs ENTRY_FEES[c - 1] and pays twice that: contest 2 costs 300 and pays 600.
    /// </summary>
    static readonly int[] ENTRY_FEES = { 100, 300, 800, 2000, 5000 };

    public MatchingScene matchingScene;
    public GameObject buttonBack;
    public UILabel textCoins;
    PurchaseManager panelPurchase;

    void Awake() {
        GameHelper.InitButtonClickListener(buttonBack, BUTTON_BACK, this);
        for (int contest = 1; contest <= ENTRY_FEES.Length; contest++) {
            Transform button = transform.Find("contest" + contest);
            // The contest number is the button id; back (0) and cancel (-100) stay clear of 1-5.
            GameHelper.InitButtonClickListener(button, contest, this);
            button.Find("fee").GetComponent<UILabel>().text = "*" + ENTRY_FEES[contest - 1];
            button.Find("prize").GetComponent<UILabel>().text = "*" + 2 * ENTRY_FEES[contest - 1];
        }
    }

    void Update() {
        textCoins.text = "" + GameVar.GetUserCoins();
    }

    public void OnButtonClick(int buttonId) {
        if (buttonId == BUTTON_BACK) {
            GameHelper.NEXTSCENE = 1;
            Application.LoadLevel(0);
        } else if (buttonId == BUTTON_CANCEL_MATCHING) {
            NetManager.Instance().CancelMatching();
            ShowMatching(false);
        } else if (GameVar.GetUserCoins() < ENTRY_FEES[buttonId - 1]) {
            // One panel at a time; closing destroys it (it has no parent), and the next shortfall
            // makes another.
            if (panelPurchase == null) {
                GameObject panel = (GameObject)Instantiate(Resources.Load("ui/PanelPurchase"));
                panelPurchase = panel.GetComponent<PurchaseManager>();
            }
        } else {
            GameVar.contestType = buttonId;
            GameVar.dataLevel = LevelLoader.GetChallengeLevel(buttonId - 1);
            GameVar.EntryFee = ENTRY_FEES[buttonId - 1];
            GameVar.RewardCoin = 2 * GameVar.EntryFee;
            // No coins leave here: the fee is taken when NetManager hears "matched".
            ShowMatching(true);
            NetManager.Instance().Match();
        }
    }

    void ShowMatching(bool show) {
        // The lobby and the matching screen never show together.
        matchingScene.gameObject.active = show;
        gameObject.active = !show;
    }
}
