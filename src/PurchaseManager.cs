using UnityEngine;

// The coin packs for real money. A tap asks the store; the store calls OnPurchaseSuccess when a pack is paid.
public class PurchaseManager : MonoBehaviour, OnButtonClickListener {
    public const string dialogName = "dialogPurchase";
    public const int BUTTON_CLOSE = 100;
    /// <summary>
    /// Parallel to PACK_PRICES: pack i's button id is i and its product "coins" + i.
    /// </summary>
    static readonly int[] PACK_COINS = { 1000, 3000, 7000, 16000 };
    static readonly string[] PACK_PRICES = { "$0.99", "$1.99", "$3.99", "$7.99" };

    public GameObject buttonClose;

    void Awake() {
        GameHelper.InitButtonClickListener(buttonClose, BUTTON_CLOSE, this);
        for (int i = 0; i < PACK_COINS.Length; i++) {
            Transform pack = transform.Find("pack" + i);
            // Ids 0-3 stay clear of BUTTON_CLOSE (100).
            GameHelper.InitButtonClickListener(pack, i, this);
            pack.Find("coins").GetComponent<UILabel>().text = PACK_COINS[i] + " coins";
            pack.Find("price").GetComponent<UILabel>().text = PACK_PRICES[i];
        }
    }

    public void OnButtonClick(int buttonId) {
        if (buttonId == BUTTON_CLOSE) {
            // a panel made from the prefab stands alone and goes; a scene's own panel is only hidden
            GameHelper.DismissMenuDialog(gameObject, transform.parent == null, dialogName);
        } else {
            Platform.Purchase("coins" + buttonId);
        }
    }

    public void OnPurchaseSuccess(int pack) {
        // pack indexes PACK_COINS, 0-3; anything else throws.
        GameVar.SaveCoins(PACK_COINS[pack]);
        Debug.Log("purchased " + PACK_COINS[pack] + " coins");
    }
}
