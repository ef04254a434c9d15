/*
 * Holds state shared across scenes: static flags and counters, plus an instance made on first use
 * that carries the current MenuScene and GameController. A button is wired by putting a delegate
 * on its UIEventListener that passes a fixed id to an OnButtonClickListener. Dialogs close through
 * their DialogDismissListener. GotoGameScene stores the mode, sets NEXTSCENE to 3 and loads scene
 * 0.
 */
using UnityEngine;

public class GameHelper {
    public static int NEXTSCENE = 1;
    public static int menuButtonClickId;
    public static int shopFrom, shopButtonId, shopBowIndex, shopArrowIndex;
    public static bool isDailyBonusShow, isFeatureViewShowed, isNGUIWidthGet;
    public static bool isTutorialFromHelpButton, isTutorialShowed;
    public static int EnterMainSceneCount, gameTimes, vsloseTimes;

    static GameHelper instance;
    MenuScene menuScene;
    GameController gameController;

    public static GameHelper getInstance() {
        // Made on the first call and kept for the rest of the run.
        if (instance == null) {
            instance = new GameHelper();
        }
        return instance;
    }

    public void SetMenuScene(MenuScene scene) { menuScene = scene; }
    public MenuScene GetMenuScene() { return menuScene; }
    public void SetGameController(GameController controller) { gameController = controller; }
    public GameController GetGameController() { return gameController; }

    public static void init() {
        isTutorialShowed = GameVar.IsTutorialShowed();
    }

    // NGUI's click on the button calls listener.OnButtonClick(buttonId).
    public static void InitButtonClickListener(GameObject button, int buttonId, OnButtonClickListener listener) {
        // Assigning replaces any earlier onClick on that object, so a button reports to one
        // listener only; the lambda keeps buttonId.
        UIEventListener.Get(button).onClick = go => listener.OnButtonClick(buttonId);
    }
    public static void InitButtonClickListener(Component button, int buttonId, OnButtonClickListener listener) {
        InitButtonClickListener(button.gameObject, buttonId, listener);
    }
    public static void InitButtonClickListener(GameObject button, ButtonIds buttonId, OnButtonClickListener listener) {
        InitButtonClickListener(button, (int)buttonId, listener);
    }
    public static void InitButtonClickListener(Component button, ButtonIds buttonId, OnButtonClickListener listener) {
        InitButtonClickListener(button.gameObject, (int)buttonId, listener);
    }

    // Closes a dialog (a GameObject or any of its components) through its DialogDismissListener.
    public static void DismissDialog(object dialog) {
        DismissDialog(dialog, false);
    }
    public static void DismissDialog(object dialog, bool destroy) {
        // Takes a GameObject or a Component; anything else fails the cast. The object must carry a
        // DialogDismissListener.
        GameObject go = dialog as GameObject ?? ((Component)dialog).gameObject;
        go.GetComponent<DialogDismissListener>().Dismiss(destroy);
    }

    // Closes a menu dialog and tells the menu, when the menu is there.
    public static void DismissMenuDialog(GameObject dialog, bool destroy, string dialogName) {
        DismissDialog(dialog, destroy);
        MenuScene menu = Singleton<MenuScene>.Instance;
        // When it is null, the notice is skipped and only the dialog closes.
        if (menu != null) {
            menu.PanelCallBack(dialogName, "hide");
        }
    }

    public static void GotoGameScene(GameMode mode) {
        GameVar.gameMode = mode;
        // Scene 3 is the game; scene 0, the loading scene, is the one opened here.
        NEXTSCENE = 3;
        Application.LoadLevel(0);
    }

    public static void setNguiWidth(int width, int height) {
        isNGUIWidthGet = true;
    }
}
