using UnityEngine;

public static partial class SceneTable {
    // Scene 2: the stage choice, the vs-computer difficulty choice, the shop and the VS online lobby.
    static void BuildStages() {
        Transform ui = new GameObject("UI Root").transform;
        LevelScene levelScene = Child(ui, "LevelScene").AddComponent<LevelScene>();

        VSScene vs = Hidden(ui, "panelVS").AddComponent<VSScene>();
        vs.difficultyManager = Child(vs.transform, "difficulty").AddComponent<DifficultyManager>();
        vs.soundManager = SingletonDontDestroy<SoundManager>.Instance;

        VsOnlineStageManager online = Hidden(ui, "panelVsOnline").AddComponent<VsOnlineStageManager>();
        MatchingScene matching = Hidden(ui, "panelMatching").AddComponent<MatchingScene>();
        matching.levelScene = levelScene;
        matching.vsOnlineScene = online;
        online.matchingScene = matching;
        online.gameObject.SetActive(GameHelper.menuButtonClickId == 7);    // as LevelScene shows it for 7
        matching.oppoWheel = Child(matching.transform, "oppoWheel").AddComponent<Wheel>();
    }
}
