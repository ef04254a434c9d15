/*
 * Builds scene 2 under one UI Root. LevelScene is shown and holds the VS, shop and VS online
 * panels, which all start hidden. The VS panel gets its difficulty display, the shared
 * SoundManager and a lock sprite. Matching and shop both point back at LevelScene, and matching
 * and the online panel point at each other. The level panel's info text gets SelfDismiss.
 */
using UnityEngine;

public static partial class SceneTable {
    // Scene 2: the stage choice, the vs-computer difficulty choice, the shop and the VS online lobby.
    static void BuildStages() {
        Transform ui = new GameObject("UI Root").transform;
        LevelScene levelScene = Child(ui, "LevelScene").AddComponent<LevelScene>();
        Child(levelScene.transform, "panelLevel/textInfo").AddComponent<SelfDismiss>();

        VSScene vs = Hidden(ui, "panelVS").AddComponent<VSScene>();
        vs.difficultyManager = Child(vs.transform, "difficulty").AddComponent<DifficultyManager>();
        vs.soundManager = SingletonDontDestroy<SoundManager>.Instance;
        vs.spriteLock = Child(vs.transform, "spriteLock");
        // Named "lock" so that Show lists it while the lock is on.
        vs.spriteLock.AddComponent<UISprite>().spriteName = "lock";

        VsOnlineStageManager online = Hidden(ui, "panelVsOnline").AddComponent<VsOnlineStageManager>();
        MatchingScene matching = Hidden(ui, "panelMatching").AddComponent<MatchingScene>();
        matching.levelScene = levelScene;
        matching.vsOnlineScene = online;
        online.matchingScene = matching;
        matching.oppoWheel = Child(matching.transform, "oppoWheel").AddComponent<Wheel>();

        ShopScene shop = Hidden(ui, "panelShop").AddComponent<ShopScene>();
        shop.levelScene = levelScene;
        levelScene.panelVS = vs.gameObject;
        levelScene.panelShop = shop.gameObject;
        levelScene.panelVsOnline = online.gameObject;
    }
}
