/*
 * Checks the rules a shot follows, one run at a time, by reading the numbers the player logs for
 * each arrow: its distance from the centre in millimetres, its score, its state changes and the
 * controller's aim. Regular expressions pull these values out of run.Text, and the tests compare
 * them across runs or against a formula. Stages are opened through GameTests.Stage and
 * GameTests.Shots.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The rules a shot rests on: rings, where it lands, its states, balloons and the bow's range.
public class ShotRulesTests {
    [Fact]
    public void AHeldAimSwaysOffTheCentreAndABoughtStabiliserKeepsItCloser() {
        // Run 0 aims without help. Run 1 first buys the stabiliser for 40, leaving 260. Both hold
        // the aim for a second before releasing.
        int[] landed = new int[2];
        for (int i = 0; i < 2; i++) {
            GameRun run = GameTests.Stage(0, 1);
            if (i == 1) {
                run.Do("click buttonStabiliser", "click dialogWarning/panel/BtOK", "wait 0.5");
                Assert.Equal(260, GameVar.GetUserCoins());
            }
            run.Do("press 640 360", "wait 1", "release", "wait 2");
            landed[i] = int.Parse(Regex.Match(run.Text, @"lands (\d+) mm").Groups[1].Value);
        }
        Assert.True(landed[0] >= 60, "the sway takes a held aim out of the 10 ring");
        Assert.True(landed[1] < landed[0]);
    }

    [Fact]
    public void AShotSpendsItsArrowWhenLoosedAndRunsTheStatesAndAPanelHoldsItsEnd() {
        // The arrow count drops to 4 by the time of release, before the arrow lands.
        GameRun run = GameTests.Stage(0, 1).Do("press 640 360", "move 700 360", "wait 0.1", "release", "wait 0.1");
        Assert.Contains("textArrowCount: 4\n", run.Screen());
        run.Do("wait 5");
        Assert.Matches("StartTouching\n(.*\n)*.*: Touching\n(.*\n)*.*Flying\n(.*\n)*.*Dead\n.*CameraMoveBack\n.*Prepare\n(.*\n)*.*Idle\n", run.Text);

        // On a shot that falls short, the camera does not move back while the range warning is
        // open.
        run = GameTests.Stage(1, 5).Do("press 640 360", "release", "wait 8");
        Assert.DoesNotContain("CameraMoveBack", run.Text);
        Assert.Contains("TextScore: The range of the bow is not enough", run.Screen());
        run.Do("click dialogWarning/panel/BtClose", "wait 0.5");
        // Only text after the Dead state is searched. Until the warning is closed and 2 s pass, no
        // Prepare may follow Dead.
        Assert.DoesNotContain("Prepare", run.Text.Substring(run.Text.IndexOf("state: Dead")));
        run.Do("wait 2");
        Assert.Matches("Dead\n(.*\n)+.*CameraMoveBack\n.*Prepare\n", run.Text);
    }

    [Fact]
    public void BowReachesAMetreBeyondItsRangeAndABetterBowReachesFurther() {
        GameRun run = GameTests.Stage(1, 1).Do(GameTests.Shots(1));    // 30.5 m, the first bow's 30 m
        Assert.Contains("[arrow] lands", run.Text);
        Assert.DoesNotContain("falls short", run.Text);
        run = new GameRun("set GameHelper.NEXTSCENE 3", "set GameVar.levelBig 1", "set GameVar.levelSmall 5");
        // Equipping bow index 1 before the first wait lets stage 1,5 be reached without a
        // shortfall.
        GameVar.SetShopEquip(0, 1);
        run.Do("wait 1", "click BtOK", "wait 1.5").Do(GameTests.Shots(1));
        Assert.Contains("[arrow] lands", run.Text);
        Assert.DoesNotContain("falls short", run.Text);
        Assert.DoesNotContain("The range of the bow is not enough", run.Screen());
    }

    [Fact]
    public void APoppedBalloonIsGoneSoTheSameShotMissesAndTheCountDrops() {
        // Gift mode on small level 9. Two shots at the same point hit a balloon for 50, then pass
        // through the gap for 0.
        GameRun run = new GameRun("set GameHelper.NEXTSCENE 3", "set GameVar.gameMode Gift", "set GameVar.levelSmall 9")
            .Do("wait 2.5").Do(GameTests.Shots(2, 640, 460));
        Assert.Equal(new[] { "50", "0" }, Regex.Matches(run.Text, @"score (\d+)").Select(m => m.Groups[1].Value));
        string screen = run.Screen();
        Assert.Contains("textScoreVSContainer: 50*", screen);
        Assert.DoesNotContain("balloon2:", screen);
        // Five balloons are still shown, and balloon 2 is not among them.
        Assert.Equal(5, Regex.Matches(screen, @"target/balloon\d: balloon").Count);
    }

    [Fact]
    public void ComputersArrowLandsWhereItsControllerAimedWithNoWindOrSway() {
        GameRun run = new GameRun("set GameHelper.NEXTSCENE 3", "set GameVar.gameMode Vs").Do("wait 2.5")
            .Do(GameTests.Shots(5)).Do("wait 1", "click panelBuyCoins/panel/BtClose", "wait 10");
        // Each match pairs a logged computer aim radius with the next landing. The lazy skip keeps
        // it from running past that landing.
        MatchCollection aims = Regex.Matches(run.Text, @"oppoinex: 0 arrowX:\d  [\d.]+  ([\d.]+)\n(?:.*\n)*?\[arrow\] lands (\d+) mm from the centre, score (\d+)");
        Assert.True(aims.Count >= 2);
        foreach (Match aim in aims) {
            // The radius is parsed with the invariant culture, so a dot is always read as the
            // decimal point.
            float r = float.Parse(aim.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            Assert.Equal(Mathf.RoundToInt(r * 1000), int.Parse(aim.Groups[2].Value));
            // For example, r = 0.13 gives 130 mm and 10 − floor(2.17) = 8. Any r of 0.6 or more
            // scores 0.
            Assert.Equal(r < 0.6f ? 10 - Mathf.FloorToInt(r / 0.06f) : 0, int.Parse(aim.Groups[3].Value));
        }
    }
}
