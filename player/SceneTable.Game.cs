/*
 * Builds scene 3, the game, from named children of a "World" and a "UI Root" object. The value of
 * GameVar.gameMode at build time picks which controller is made, so the mode must be set before
 * the scene opens. Each build adds the controller under UI Root, and its transform is the parent
 * of every panel. It then fills the fields a scene file would set: player and target pieces in the
 * world, panels hidden at start through Hidden, labels, sprites and textures. The helpers share
 * one naming rule, a prefix followed by 0, 1, 2 and so on, and Sprites names each sprite after its
 * child so Show reports it.
 */
using UnityEngine;

public static partial class SceneTable {
    // Scene 3: the game; GameConroller (the older controller) plays GameMode.Vs, GameController every other mode.
    static void BuildGame() {
        Transform world = new GameObject("World").transform;
        world.gameObject.AddComponent<LightingMappingAdd>();
        Transform ui = new GameObject("UI Root").transform;
        // Only GameMode.Vs gets the older GameConroller; Single, VsOnline, Reward and Gift all go
        // to GameController.
        if (GameVar.gameMode == GameMode.Vs) {
            BuildVsComputerGame(world, ui);
        } else {
            BuildCurrentGame(world, ui);
        }
    }

    /// <summary>
    /// Adds PlayerAiming to the player child; both builds later fetch it with GetComponent to hand
    /// it the target.
    /// </summary>
    static Transform Player(Transform world) {
        Transform player = Child(world, "player").transform;
        player.gameObject.AddComponent<PlayerAiming>();
        return player;
    }

    /// <summary>
    /// One per character model, found as player/male or player/female under the world.
    /// </summary>
    static PlayerChangeEquiptment Equipment(Transform world, string name) {
        return Child(world, "player/" + name).AddComponent<PlayerChangeEquiptment>();
    }

    /// <summary>
    /// Finds prefix0 up to prefix(count-1) and adds a label to each: "panel/tasks/task" with 3
    /// gives task0, task1 and task2.
    /// </summary>
    static UILabel[] Labels(Transform parent, string prefix, int count) {
        UILabel[] labels = new UILabel[count];
        for (int i = 0; i < count; i++) {
            labels[i] = Child(parent, prefix + i).AddComponent<UILabel>();
        }
        return labels;
    }

    static GameObject[] Objects(Transform parent, string prefix, int count) {
        GameObject[] objects = new GameObject[count];
        for (int i = 0; i < count; i++) {
            objects[i] = Child(parent, prefix + i);
        }
        return objects;
    }

    /// <summary>
    /// Loads prefix0, prefix1 and so on from Resources; a name that is not found leaves a null
    /// entry.
    /// </summary>
    static Texture2D[] Textures(string prefix, int count) {
        Texture2D[] textures = new Texture2D[count];
        for (int i = 0; i < count; i++) {
            textures[i] = (Texture2D)Resources.Load(prefix + i, typeof(Texture2D));
        }
        return textures;
    }

    // Sprites of the panels' prefabs, named after their objects, so the screen shows them while they are on.
    static void Sprites(Transform parent, params string[] paths) {
        foreach (string path in paths) {
            // The sprite's name is the last path segment: "buttonNavigator/add" gives "add". A
            // path with no '/' gives the whole path, since LastIndexOf returns -1.
            Child(parent, path).AddComponent<UISprite>().spriteName = path.Substring(path.LastIndexOf('/') + 1);
        }
    }

    static void BuildCurrentGame(Transform world, Transform ui) {
        GameController game = Child(ui, "GameController").AddComponent<GameController>();
        Transform panels = game.transform;
        game.playerTransform = Player(world);
        game.targetTransform = Child(world, "target").transform;
        game.targetSetPositionTarget = game.targetTransform.gameObject.AddComponent<TargetSetPosition>();
        // Needs the TargetSetPosition added just above and the PlayerAiming added by Player.
        game.playerTransform.GetComponent<PlayerAiming>().target = game.targetSetPositionTarget;
        game.playerAnimation = game.playerTransform.gameObject.AddComponent<PlayerAnimation>();
        game.playerChangeEquipmentMale = Equipment(world, "male");
        game.playerChangeEquipmentFemale = Equipment(world, "female");
        // One bow object for each entry of Var.bowPrices, from bow0 onward.
        game.bowMaterials = Objects(Child(world, "bows").transform, "bow", Var.bowPrices.Length);
        // Five magnify objects, magnify0 to magnify4.
        game.magnifyPrefabs = Objects(Child(world, "magnifies").transform, "magnify", 5);
        game.magnifyGlass = Child(world, "magnifyGlass").AddComponent<MagnifyGlass>();
        Sprites(world, "magnifyGlass/magnifier");
        game.particleManager = Child(world, "particle").AddComponent<ParticleManager>();
        game.inputManager = Child(world, "inputManager").AddComponent<InputManager>();
        game.dialogProfile = Hidden(panels, "dialogProfile").AddComponent<DialogProfile>();

        // Every panel starts hidden; the two label sets are the three task texts and their counts.
        game.panelGameBegin = Hidden(panels, "panelGameBegin").AddComponent<UIWidget>();
        game.textGameBeginTip = Labels(game.panelGameBegin.transform, "panel/tasks/task", 3);
        game.textGameBeginCount = Labels(game.panelGameBegin.transform, "panel/tasks/count", 3);
        game.panelGameOver = Hidden(panels, "panelGameOver").AddComponent<UIWidget>();
        game.panelGamePaused = Hidden(panels, "panelGamePaused").AddComponent<UIWidget>();
        game.panelBuyCoins = Hidden(panels, "panelBuyCoins").AddComponent<UIWidget>();
        game.panelPurchase = Hidden(panels, "panelPurchase").AddComponent<UIWidget>();
        game.panelPurchase.gameObject.AddComponent<PurchaseManager>();
        game.dialogWarning = Hidden(panels, "dialogWarning").AddComponent<UIWidget>();
        game.warnText = Child(game.dialogWarning.transform, "panel/bar/TextScore").AddComponent<UILabel>();
        game.warnTextTips = Child(game.dialogWarning.transform, "panel/bar/Label").AddComponent<UILabel>();
        game.panelVSTurnOnline = Hidden(panels, "panelVSTurnOnline").transform;
        game.panelVSOnlineGameOver = Hidden(panels, "panelVSOnlineGameOver").transform;
        game.panelVSOnlineRematch = Hidden(panels, "panelVSOnlineRematch").transform;
        game.panelBuyArrow = Hidden(panels, "panelBuyArrow");
        game.textEffectArrowCountTwo = Hidden(panels, "textEffectArrowCountTwo").AddComponent<UILabel>();
        game.textInfo = Hidden(panels, "textInfo").AddComponent<UILabel>();
        // Ten arrow-buy buttons: slot 0 sits on the right panel, and slots 1 to 9 are btArrow1 to
        // btArrow9 inside panelBuyArrow, each with its own add and light sprites.
        game.buttonBuyArrows = new GameObject[10];
        game.buttonBuyArrows[0] = Child(panels, "panelRight/btArrow");
        for (int i = 1; i < 10; i++) {
            game.buttonBuyArrows[i] = Child(game.panelBuyArrow.transform, "btArrow" + i);
            Sprites(game.buttonBuyArrows[i].transform, "add", "light");
        }
        Sprites(panels, "buttonNavigator/add", "buttonNavigator/light", "buttonStabiliser/add", "buttonStabiliser/light",
            "panelRight/btArrow/add", "panelGameOver/panel/win/spriteLeft/newRecord");
        // Check marks for the three tasks, on both the pause panel and the game over panel.
        for (int i = 0; i < 3; i++) {
            Sprites(panels, "panelGamePaused/panelNormal/tasks/task" + i + "/check", "panelGameOver/panel/win/tasks/task" + i + "/check");
        }
        // the VS online heads and chat sit on the VS online bar, the opponent's head on its game over panel
        Transform barVs = Child(panels, "uiUpperVSOnline").transform;
        game.buttonPlayerMine = Child(barVs, "buttonPlayerMine");
        game.buttonPlayerOppo = Child(barVs, "buttonPlayerOppo");
        game.buttonChat = Child(barVs, "buttonChat");
        game.buttonPlayerOppoGameOver = Child(game.panelVSOnlineGameOver, "oppo/player");
        // Three images each: turn0 to turn2 and result0 to result2.
        game.turnTexture = Textures("turn", 3);
        game.resultTexture = Textures("result", 3);
    }

    /// <summary>
    /// Sets up the world as BuildCurrentGame does, but here the bows go to the equipment
    /// components, and the sound manager and scene prefabs are set. The panels differ too: a VS
    /// game over panel, a turn panel, a VS unlock dialog and a rating panel, and no arrow-buy, VS
    /// online, magnifier or profile pieces.
    /// </summary>
    static void BuildVsComputerGame(Transform world, Transform ui) {
        GameConroller game = Child(ui, "GameConroller").AddComponent<GameConroller>();
        Transform panels = game.transform;
        game.playerTransform = Player(world);
        game.targetTransform = Child(world, "target").transform;
        game.targetSetPositionTarget = game.targetTransform.gameObject.AddComponent<TargetSetPosition>();
        game.playerTransform.GetComponent<PlayerAiming>().target = game.targetSetPositionTarget;
        game.playerAnimation = game.playerTransform.gameObject.AddComponent<PlayerAnimation>();
        game.playerChangeEquipmentMale = Equipment(world, "male");
        game.playerChangeEquipmentFemale = Equipment(world, "female");
        // Both the male and the female equipment hold this one array, so each switches the same
        // bow objects.
        game.playerChangeEquipmentMale.bows = game.playerChangeEquipmentFemale.bows = Objects(Child(world, "bows").transform, "bow", Var.bowPrices.Length);
        game.particleManager = Child(world, "particle").AddComponent<ParticleManager>();
        game.inputManager = Child(world, "inputManager").AddComponent<InputManager>();
        // Takes the shared SoundManager instance; the menu scene creates one that is kept across
        // scenes.
        game.soundManager = SingletonDontDestroy<SoundManager>.Instance;
        // One prefab for each of SceneManager.SCENE_COUNT, loaded as scenes/scene0 onward; any
        // that are not found stay null.
        game.scenePrefab = new GameObject[SceneManager.SCENE_COUNT];
        for (int i = 0; i < game.scenePrefab.Length; i++) {
            game.scenePrefab[i] = (GameObject)Resources.Load("scenes/scene" + i, typeof(GameObject));
        }

        game.panelGameBegin = Hidden(panels, "panelGameBegin").AddComponent<UIWidget>();
        game.textGameBeginTip = Labels(game.panelGameBegin.transform, "panel/tasks/task", 3);
        game.textGameBeginCount = Labels(game.panelGameBegin.transform, "panel/tasks/count", 3);
        game.panelGameOver = Hidden(panels, "panelGameOver").AddComponent<UIWidget>();
        game.panelGameOverVS = Hidden(panels, "panelGameOverVS").AddComponent<UIWidget>();
        game.panelGamePaused = Hidden(panels, "panelGamePaused").AddComponent<UIWidget>();
        game.panelBuyCoins = Hidden(panels, "panelBuyCoins").AddComponent<UIWidget>();
        game.panelVSTurn = Hidden(panels, "panelVSTurn").AddComponent<UIWidget>();
        game.panelPurchase = Hidden(panels, "panelPurchase").AddComponent<UIWidget>();
        game.panelPurchase.gameObject.AddComponent<PurchaseManager>();
        game.dialogUnlockVS = Hidden(panels, "dialogUnlockVS").AddComponent<UIWidget>();
        game.panelRate = Hidden(panels, "panelRate");
        // The same text DialogRate sets on its own label.
        Child(game.panelRate.transform, "bg/Label").AddComponent<UILabel>().text = DialogRate.TEXT;
        Child(game.dialogUnlockVS.transform, "panel/bar/TextScore").AddComponent<UILabel>().text = "VS is open: play against the computer now?";
        game.dialogWarning = Hidden(panels, "dialogWarning").AddComponent<UIWidget>();
        game.warnText = Child(game.dialogWarning.transform, "panel/bar/TextScore").AddComponent<UILabel>();
        game.textEffectArrowCountTwo = Hidden(panels, "textEffectArrowCountTwo").AddComponent<UILabel>();
    }
}
