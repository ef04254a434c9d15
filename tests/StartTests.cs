using UnityEngine;
using Xunit;

public class StartTests {
    [Fact]
    public void LoadingSceneLoadsTheSceneThatNextSceneNames() {
        GameRun run = new GameRun("set GameHelper.NEXTSCENE 2").Do("wait 1");
        Assert.Contains("[scene] load 0", run.Text);
        Assert.Equal(2, Application.loadedLevel);
        Assert.DoesNotContain("[scene] load 1", run.Text);
    }

    [Fact]
    public void MenuSoundAndMusicButtonsSwitchTheSettingAndTheirSprite() {
        GameRun run = new GameRun().Do("wait 2");
        Assert.Contains("buttonSound: btsound\n", run.Screen());
        run.Do("click buttonSound", "click buttonMusic");
        Assert.False(GameVar.GetMusicOn());
        Assert.False(GameVar.GetSoundOn());
        string screen = run.Screen();
        Assert.Contains("buttonSound: btsoundx", screen);
        Assert.Contains("buttonMusic: btmusicx", screen);
        Assert.Contains("[music] off", run.Text);
    }
}
