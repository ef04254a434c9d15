/*
 * Checks that scene 0 loads, then hands over to the level set in GameHelper.NEXTSCENE (2 here),
 * never loading scene 1.
 */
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
}
