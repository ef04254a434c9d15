/*
 * Runs the on-sale bow panel. OnEnable prices the sale bow at half its list price. Update counts
 * down and closes the panel when the sale expires. OnButtonClick closes the panel or buys or
 * equips the bow, and ButtonEquipStatus keeps the buy and equip buttons in step. MenuScene opens
 * and closes the panel through Show.
 */
using UnityEngine;

public class OnSaleManager : MonoBehaviour, OnButtonClickListener {

    public ArrowTypeChanger arrowTypeChanger;
    public GameObject bow3d;
    public GameObject buttonClose, buttonBuy, buttonEquip;
    public UILabel textTimeLeft;
    public UILabel textCoinCost, textCoinBefore;
    public MenuScene menuScene;
    
    int coinCount;
    DialogDismissListener dialogDismissListener;
    int bowIndex;

    // Use this for initialization
    void Awake() {
        dialogDismissListener = GetComponent<DialogDismissListener>();
        GameHelper.InitButtonClickListener(buttonClose, 0, this);
        GameHelper.InitButtonClickListener(buttonBuy, 1, this);
        GameHelper.InitButtonClickListener(buttonEquip, 2, this);
    }

    void OnEnable() {
        bowIndex = GameVar.GetOnSaleBowIndex();
        // Integer half of the list price: a price of 999 gives 499.
        coinCount = Var.bowPrices[bowIndex] / 2;
        textCoinCost.text = "" + coinCount;
        textCoinBefore.text = "" + Var.bowPrices[bowIndex];
    }

    void Update() {
        long time_left = GameVar.GetTimeOnSaleLeft();
        // A negative time left closes the panel, and Show(false) also hides the 3D bow.
        if (time_left < 0) {
            Show(false);
        } else {
            textTimeLeft.text = Utils.FormatTimeLong(time_left);
        }
    }

    /// <summary>
    /// Shows the 3D bow only while the panel is still open and not being dismissed, so a call after
    /// closing leaves it hidden.
    /// </summary>
    public void OnFinished() {
        if (gameObject.active && !dialogDismissListener.IsDismissing()) {
            bow3d.SetActiveRecursively(true);
            arrowTypeChanger.gameObject.SetActiveRecursively(true);
            arrowTypeChanger.ChangeArrow(bowIndex, true);
        }
    }

    public void OnButtonClick(int buttonId) {
        if (buttonId == 0) {
            Show(false);
        } else if (buttonId == 1) {
            // With too few coins, the panel closes and the purchase panel opens instead; nothing
            // is bought.
            if (GameVar.GetUserCoins() < coinCount) {
                Show(false);
                menuScene.ShowPanel(MenuScene.PANEL_PURCHASE, true);
                return;
            }

            // Buys the bow at the sale price and equips it. The raised sale buy count makes
            // MenuScene's Start hide the on-sale button on later visits, and this handler also
            // hides it at once.
            GameVar.ShoppingBuy(0, bowIndex, coinCount);
            GameVar.SetShopEquip(0, bowIndex);
            GameVar.SetEquipStatus(1, 4, 1);

            if (GameVar.GetPartsStatus(0) < 1) {
                GameVar.SetEquipStatus(2, 0, 1);
            }
            GameVar.SetEquipStatus(2, 1, 1);
            GameVar.SetEquipStatus(2, 2, 1);
            GameVar.SetOnSaleBuyCount(GameVar.GetOnSaleBuyCount() + 1);
            ButtonEquipStatus();

            menuScene.ShowButtonOnSale(false);
        } else if (buttonId == 2) {
            GameVar.SetShopEquip(0, bowIndex);
            ButtonEquipStatus();
        }
    }

    /// <summary>
    /// For an owned bow, the equip button replaces buy; it is disabled with the "x" sprite when
    /// that bow is already equipped. For a bow not owned, only the buy button shows.
    /// </summary>
    void ButtonEquipStatus() {
        if (GameVar.GetBowsBuyStatus(bowIndex)) {
            buttonEquip.SetActiveRecursively(true);
            buttonBuy.SetActiveRecursively(false);
            if (GameVar.GetBowEquipIndex() == bowIndex) {
                buttonEquip.GetComponent<UISprite>().spriteName = "btshopequipx";
                buttonEquip.GetComponent<UIButton>().normalSprite = "btshopequipx";
                buttonEquip.GetComponent<UIButton>().isEnabled = false;
            } else {
                buttonEquip.GetComponent<UISprite>().spriteName = "btshopequip";
                buttonEquip.GetComponent<UIButton>().normalSprite = "btshopequip";
                buttonEquip.GetComponent<UIButton>().isEnabled = true;
            }
        } else {
            buttonEquip.SetActiveRecursively(false);
            buttonBuy.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Showing refreshes the buttons for current ownership. Hiding dismisses the dialog and hides
    /// the 3D bow and arrow changer, which OnFinished shows again.
    /// </summary>
    public void Show(bool visible) {
        if (visible) {
            gameObject.SetActiveRecursively(true);
            ButtonEquipStatus();
        } else {
            GameHelper.DismissDialog(gameObject);
            bow3d.SetActiveRecursively(false);
            arrowTypeChanger.gameObject.SetActiveRecursively(false);
        }
    }
}
