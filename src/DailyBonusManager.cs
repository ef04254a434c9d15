/*
 * Shows the day's bonus and pays it when Collect is pressed. Awake and each click read
 * GameVar.GetBonusCount. A value below zero means nothing is due: the collect button is hidden and
 * a click pays nothing. Any other value indexes BONUS_COINS. Either button then asks the menu to
 * hide this panel.
 */
using UnityEngine;

// The daily bonus: today's coins in a run of seven days, collected once a day.
public class DailyBonusManager : MonoBehaviour, OnButtonClickListener {
    const int BUTTON_COLLECT = 0;
    const int BUTTON_CLOSE = 1;
    public const int BUTTON_HIDE = 100;
    /// <summary>
    /// Indexed by the day count, 0 to 6: a count of 2 shows Day 3 and +150 coins.
    /// </summary>
    static readonly int[] BONUS_COINS = { 50, 100, 150, 200, 300, 400, 500 };

    public GameObject buttonCollect, buttonClose;
    public UILabel textDay, textBonus;

    void Awake() {
        GameHelper.InitButtonClickListener(buttonCollect, BUTTON_COLLECT, this);
        GameHelper.InitButtonClickListener(buttonClose, BUTTON_CLOSE, this);
        int day = GameVar.GetBonusCount();
        if (day < 0) {
            textDay.text = "Collected today";
            textBonus.text = "Come back tomorrow!";
            buttonCollect.SetActiveRecursively(false);
        } else {
            textDay.text = "Day " + (day + 1);
            textBonus.text = "+" + BONUS_COINS[day] + " coins";
        }
    }

    public void OnButtonClick(int buttonId) {
        if (buttonId == BUTTON_HIDE) {
            GameHelper.DismissDialog(gameObject, true);
            return;
        }
        int day = GameVar.GetBonusCount();
        // The count is read again here rather than kept from Awake.
        if (buttonId == BUTTON_COLLECT && day >= 0) {
            GameVar.SaveCoins(BONUS_COINS[day]);
            GameVar.SetBonusCollected();
        }
        Singleton<MenuScene>.Instance.ShowPanel(MenuScene.PANEL_DAILY_BONUS, false);   // closes through BUTTON_HIDE
    }
}
