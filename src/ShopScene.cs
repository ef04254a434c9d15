/*
 * Awake wires the tab buttons with ids 0 to 2, equal to the item types, plus the Back, previous,
 * next, buy and equip buttons. Each time the shop is enabled it takes the type and first index
 * from GameHelper. ShowItem redraws the tab highlight, the item counter, the price, the
 * description and the status buttons. Coins refresh every frame. Each click changes the type, the
 * index or GameVar's purchases, then redraws.
 */
using UnityEngine;

// The shop, a part of scene 2: bows, arrows and parts, one item at a time. GameHelper.shopButtonId picks the tab,
// shopBowIndex and shopArrowIndex the item shown first, shopFrom where Back returns (1 the menu, 3 the game).
public class ShopScene : MonoBehaviour, OnButtonClickListener {
    const int TYPE_BOW = 0;         // the tabs' button ids are the item types
    const int TYPE_ARROW = 1;
    const int TYPE_PART = 2;
    const int BUTTON_BACK = 3;
    const int BUTTON_PRE = 4;
    const int BUTTON_NEXT = 5;
    const int BUTTON_BUY = 6;
    const int BUTTON_EQUIP = 7;

    public LevelScene levelScene;
    public GameObject tabBows, tabArrows, tabParts;
    public GameObject buttonBack, buttonPre, buttonNext, buttonBuy, buttonEquip;
    public UILabel textCoins, textItem, textPrice, textInfo, textStatus;

    GameObject[] tabs;
    int type, index;
    PurchaseManager panelPurchase;

    void Awake() {
        tabs = new GameObject[] { tabBows, tabArrows, tabParts };
        for (int i = 0; i < tabs.Length; i++) {
            GameHelper.InitButtonClickListener(tabs[i], i, this);
        }
        GameHelper.InitButtonClickListener(buttonBack, BUTTON_BACK, this);
        GameHelper.InitButtonClickListener(buttonPre, BUTTON_PRE, this);
        GameHelper.InitButtonClickListener(buttonNext, BUTTON_NEXT, this);
        GameHelper.InitButtonClickListener(buttonBuy, BUTTON_BUY, this);
        GameHelper.InitButtonClickListener(buttonEquip, BUTTON_EQUIP, this);
    }

    void OnEnable() {
        type = GameHelper.shopButtonId;
        // Parts always start at their first item.
        index = type == TYPE_BOW ? GameHelper.shopBowIndex : type == TYPE_ARROW ? GameHelper.shopArrowIndex : 0;
        ShowItem();
    }

    void Update() {
        textCoins.text = "" + GameVar.GetUserCoins();
    }

    int[] Prices() {
        // The count of items of a type is the length of its price array; ShowItem and the previous
        // and next buttons rely on this.
        return type == TYPE_BOW ? Var.bowPrices : type == TYPE_ARROW ? Var.arrowPrices : Var.partsPrices;
    }

    // 0 not owned, 1 owned, 2 equipped (a part is only owned)
    int Status() {
        if (type == TYPE_PART) {
            return GameVar.GetPartsStatus(index) >= 1 ? 1 : 0;
        }
        // A bow's ownership is a bool; an arrow counts as owned at status 1 or more.
        bool owned = type == TYPE_BOW ? GameVar.GetBowsBuyStatus(index) : GameVar.GetArrowStatus(index) >= 1;
        int equipped = type == TYPE_BOW ? GameVar.GetBowEquipIndex() : GameVar.GetArrowIndex();
        // An owned bow 2 with bow 2 equipped gives 2; with bow 0 equipped it gives 1.
        return !owned ? 0 : equipped == index ? 2 : 1;
    }

    void ShowItem() {
        for (int i = 0; i < tabs.Length; i++) {
            tabs[i].GetComponent<UISprite>().spriteName = i == type ? "btshoptabx" : "btshoptab";
        }
        int[] prices = Prices();
        // Item 0 of six bows reads "1/6".
        textItem.text = (index + 1) + "/" + prices.Length;
        textPrice.text = "" + prices[index];
        if (type == TYPE_BOW) {
            textInfo.text = "Bow " + (index + 1) + "\\nRange: " + Var.bowDistance[index] + " m";
        } else {
            textInfo.text = (type == TYPE_ARROW ? Var.arrowDesp : Var.partDesp)[index];
        }
        int status = Status();
        textStatus.text = status == 2 ? "Equipped" : status == 1 ? "Owned" : "";
        buttonBuy.SetActiveRecursively(status == 0);
        // Parts never show Equip, since Status returns at most 1 for them.
        buttonEquip.SetActiveRecursively(status > 0 && type != TYPE_PART);
        string sprite = status == 2 ? "btshopequipx" : "btshopequip";
        buttonEquip.GetComponent<UISprite>().spriteName = sprite;
        buttonEquip.GetComponent<UIButton>().normalSprite = sprite;
        // The equipped item keeps a visible but disabled Equip button with the "x" sprite.
        buttonEquip.GetComponent<UIButton>().isEnabled = status == 1;
    }

    public void OnButtonClick(int buttonId) {
        switch (buttonId) {
            case BUTTON_BACK:
                // shopFrom 1 or 3 leave through scene 0 with NEXTSCENE; any other value returns to
                // the level part of this scene.
                if (GameHelper.shopFrom == 1 || GameHelper.shopFrom == 3) {
                    GameHelper.NEXTSCENE = GameHelper.shopFrom;
                    Application.LoadLevel(0);
                } else {
                    levelScene.ShowPart(LevelScene.PART_LEVEL);
                }
                return;
            case BUTTON_PRE:
            case BUTTON_NEXT:
                // The index is clamped and does not wrap, so previous on the first item stays
                // there.
                index = Mathf.Clamp(index + (buttonId == BUTTON_PRE ? -1 : 1), 0, Prices().Length - 1);
                break;
            case BUTTON_BUY:
                // When ShoppingBuy returns false, the purchase panel is loaded from
                // Resources/ui/PanelPurchase. Keeping its component stops a second copy while the
                // first one exists.
                if (!GameVar.ShoppingBuy(type, index, Prices()[index]) && panelPurchase == null) {
                    GameObject panel = (GameObject)Instantiate(Resources.Load("ui/PanelPurchase"));
                    panelPurchase = panel.GetComponent<PurchaseManager>();
                }
                break;
            case BUTTON_EQUIP:
                GameVar.SetShopEquip(type, index);
                break;
            default:
                // Only the tab ids 0 to 2 reach here; a new tab starts at its first item.
                type = buttonId;
                index = 0;
                break;
        }
        // Every click except Back redraws the item.
        ShowItem();
    }
}
