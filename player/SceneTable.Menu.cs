/*
 * Builds scene 1. Kept adds the SceneManager, SoundManager and MusicManager that last across
 * scenes. MenuScene gets its hidden warning dialog, two sale timer labels and a switcher over
 * player0 and player1. The hidden sale panel and the menu point at each other; the panel holds one
 * bow model per Var.bowPrices entry and a show tween that ends in OnFinished.
 */
using UnityEngine;

public static partial class SceneTable {
    // Scene 1: the menu, its sale panel and the 3D characters and bows.
    static void BuildMenu() {
        Kept<SceneManager>();
        Kept<SoundManager>();
        Kept<MusicManager>();
        Transform world = new GameObject("World").transform;
        Transform ui = new GameObject("UI Root").transform;
        MenuScene menu = Child(ui, "MenuScene").AddComponent<MenuScene>();
        menu.dialogWarning = Hidden(menu.transform, "dialogWarning");
        menu.textOnSaleTime = Child(menu.transform, "buttonOnSale/textOnSaleTime").AddComponent<UILabel>();
        menu.textGiftOnSaleTime = Child(menu.transform, "buttonOnSaleNew/textGiftOnSaleTime").AddComponent<UILabel>();
        menu.arrowTypeChanger = Models(Child(world, "characters"), "player", 2);

        OnSaleManager sale = Hidden(ui, "panelOnSale").AddComponent<OnSaleManager>();
        sale.menuScene = menu;
        sale.bow3d = Hidden(world, "bow3d");
        sale.arrowTypeChanger = Models(Hidden(world, "bows"), "bow", Var.bowPrices.Length);
        ShowTween(sale.gameObject, sale, "OnFinished");
        menu.onSaleManager = sale;
    }
}
