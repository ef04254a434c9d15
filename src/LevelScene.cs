/*
 * On wake, wires the map and stage buttons to this listener with ids offset by BUTTON_MAP and
 * BUTTON_STAGE, picks the map to show, then shows the part that was asked for. The level part
 * marks a map as locked when none of its stages is unlocked, and shows the current map's stages
 * with either a lock or their stars. A click on a locked button only shows a text. A click on an
 * open stage stores the map and stage in GameVar and starts the game mode that the level's mapType
 * picks.
 */
using UnityEngine;

// Scene 2: shows the part GameHelper.menuButtonClickId asks for; its own part is the choice of map and stage.
public class LevelScene : MonoBehaviour, OnButtonClickListener {
    public const int PART_LEVEL = 0;
    public const int PART_VS = 1;
    public const int PART_SHOP = 2;
    public const int PART_VS_ONLINE = 7;

    const int MAP_COUNT = 5;
    const int STAGE_COUNT = 30;
    const int BUTTON_BACK = 0;
    const int BUTTON_MAP = 100;     // 100..104
    const int BUTTON_STAGE = 200;   // 200..229

    public GameObject panelLevel, panelVS, panelShop, panelVsOnline;

    GameObject[] buttonMaps = new GameObject[MAP_COUNT];
    GameObject[] buttonStages = new GameObject[STAGE_COUNT];
    UILabel textInfo;
    int mapIndex;

    void Awake() {
        Transform level = panelLevel.transform;
        for (int i = 0; i < MAP_COUNT; i++) {
            buttonMaps[i] = NewButton(level, "map" + i, BUTTON_MAP + i);
        }
        for (int i = 0; i < STAGE_COUNT; i++) {
            buttonStages[i] = NewButton(level, "stage" + i, BUTTON_STAGE + i);
        }
        GameHelper.InitButtonClickListener(level.Find("buttonBack").gameObject, BUTTON_BACK, this);
        textInfo = level.Find("textInfo").GetComponent<UILabel>();
        textInfo.gameObject.SetActiveRecursively(false);

        // back from a stage: its map; from the menu: the last map opened
        mapIndex = GameVar.levelBig;
        // A negative levelBig means no map was chosen. Counting down from map 4, the first map
        // with an unlocked stage is shown; with stages open only in maps 0 and 1 that is map 1.
        // Map 0 is the fallback even when it is locked.
        if (mapIndex < 0) {
            mapIndex = MAP_COUNT - 1;
            while (mapIndex > 0 && GameVar.GetLevelSmallUnlockCount(mapIndex) < 1) {
                mapIndex--;
            }
        }
        ShowPart(GameHelper.menuButtonClickId);
    }

    GameObject NewButton(Transform parent, string name, int buttonId) {
        GameObject button = parent.Find(name).gameObject;
        // Each lock sprite is named "lock" once here; SetButton only shows or hides it.
        button.transform.Find("lock").GetComponent<UISprite>().spriteName = "lock";
        GameHelper.InitButtonClickListener(button, buttonId, this);
        return button;
    }

    // Shows one part of the scene (an id of GameHelper.menuButtonClickId) and hides the others.
    public void ShowPart(int menuButtonClickId) {
        panelLevel.active = menuButtonClickId == PART_LEVEL;
        panelVS.active = menuButtonClickId == PART_VS;
        panelShop.active = menuButtonClickId == PART_SHOP;
        panelVsOnline.active = menuButtonClickId == PART_VS_ONLINE;
        if (menuButtonClickId == PART_LEVEL) {
            ShowLevels();
        }
    }

    void ShowLevels() {
        for (int i = 0; i < MAP_COUNT; i++) {
            // A stars value of -1 keeps the map buttons without stars.
            SetButton(buttonMaps[i], i, GameVar.GetLevelSmallUnlockCount(i) < 1, -1);
            buttonMaps[i].GetComponent<UISprite>().spriteName = i == mapIndex ? "btmapon" : "btmap";
        }
        int unlocked = GameVar.GetLevelSmallUnlockCount(mapIndex);
        for (int i = 0; i < STAGE_COUNT; i++) {
            // A stage is locked at or beyond the map's unlock count; with 3 unlocked, stages 0 to
            // 2 are open and 3 to 29 show the lock.
            SetButton(buttonStages[i], i, i >= unlocked, GameVar.GetLevelSmallStarCount(mapIndex, i));
        }
    }

    // A map or stage button: its number, its lock, or its stars (stars < 0: none).
    void SetButton(GameObject button, int index, bool locked, int stars) {
        // Buttons show 1-based numbers.
        button.transform.Find("text").GetComponent<UILabel>().text = "" + (index + 1);
        button.transform.Find("lock").gameObject.SetActiveRecursively(locked);
        GameObject spriteStars = button.transform.Find("stars").gameObject;
        spriteStars.SetActiveRecursively(!locked && stars >= 0);
        spriteStars.GetComponent<UISprite>().spriteName = "star" + stars;
    }

    void ShowInfo(string text) {
        textInfo.text = text;
        textInfo.gameObject.SetActiveRecursively(true);
    }

    public void OnButtonClick(int buttonId) {
        if (buttonId == BUTTON_BACK) {
            // Back sets NEXTSCENE to 1 and loads scene 0, the same way ShopScene's Back uses
            // shopFrom.
            GameHelper.NEXTSCENE = 1;
            Application.LoadLevel(0);
        } else if (buttonId < BUTTON_STAGE) {
            int map = buttonId - BUTTON_MAP;
            if (GameVar.GetLevelSmallUnlockCount(map) < 1) {
                // The text uses 1-based numbers, so map index 2 reads "Map 3 is locked: complete
                // map 2".
                ShowInfo("Map " + (map + 1) + " is locked: complete map " + map + " to unlock it");
                return;
            }
            mapIndex = map;
            ShowLevels();
        } else {
            int stage = buttonId - BUTTON_STAGE;
            if (stage >= GameVar.GetLevelSmallUnlockCount(mapIndex)) {
                ShowInfo("Stage " + (stage + 1) + " is locked: complete stage " + stage + " to unlock it");
                return;
            }
            int mapType = LevelLoader.getLevel(mapIndex, stage).mapType;
            // Map and stage are stored before the scene changes, so the game scene, and a later
            // return here, can find them.
            GameVar.levelBig = mapIndex;
            GameVar.levelSmall = stage;
            // mapType 1 gives Reward, 2 gives Gift and any other value gives Single.
            GameHelper.GotoGameScene(mapType == 1 ? GameMode.Reward : mapType == 2 ? GameMode.Gift : GameMode.Single);
        }
    }
}
