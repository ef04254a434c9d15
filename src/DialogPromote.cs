/*
 * Offers a paid coin pack and closes itself when the offer ends. Update polls the sale's time left
 * every frame and shows it formatted; once that drops below zero, it closes the dialog as the
 * close button would. Buy only starts Platform.Purchase. The reward comes in OnPurchaseSuccess,
 * which grants coins and two equipment items, clears the gift to show, and hides the menu's gift
 * button when a menu exists, then closes.
 */
using UnityEngine;

// The gift pack for real money, offered until its countdown runs out. The store calls OnPurchaseSuccess when it is paid.
public class DialogPromote : MonoBehaviour, OnButtonClickListener {
    public const string dialogName = "dialogPromote";
    const int BUTTON_BUY = 10000;
    public const int BUTTON_CLOSE = 10001;
    const int GIFT_COINS = 5000;

    public GameController gameScene;
    public GameObject buttonBuy, buttonClose;
    public UILabel textGift, textPrice, textTimeLeft;

    void Awake() {
        GameHelper.InitButtonClickListener(buttonBuy, BUTTON_BUY, this);
        GameHelper.InitButtonClickListener(buttonClose, BUTTON_CLOSE, this);
        textGift.text = GIFT_COINS + " coins + Bow Sight + Stabiliser";
        textPrice.text = "$1.99";
    }

    void Update() {
        long time_left = GameVar.GetGiftOnSaleTimeLeft();
        if (time_left < 0) {
            OnButtonClick(BUTTON_CLOSE);
        } else {
            textTimeLeft.text = Utils.FormatTimeLong(time_left);
        }
    }

    public void OnButtonClick(int buttonId) {
        if (buttonId == BUTTON_BUY) {
            Platform.Purchase("gift");
        } else if (buttonId == BUTTON_CLOSE) {
            GameHelper.DismissMenuDialog(gameObject, true, dialogName);
        }
    }

    public void OnPurchaseSuccess() {
        GameVar.SaveCoins(GIFT_COINS);
        GameVar.SetEquipStatus(2, 1, 1);
        GameVar.SetEquipStatus(2, 2, 1);
        GameVar.SetGiftToShow(0);
        MenuScene menu = Singleton<MenuScene>.Instance;
        if (menu != null) {
            menu.ShowButtonGift(false);
        }
        // Closing comes last, so the rewards are already saved before the dialog is dismissed.
        OnButtonClick(BUTTON_CLOSE);
    }
}
