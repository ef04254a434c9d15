using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The rules a shot rests on: rings, where it lands, its states, balloons and the bow's range.
public class ShotRulesTests {
    [Fact]
    public void RingsScoreTenLessEachWholeRingWidthOutToTheEdge() {
        Assert.Equal(10, PlayerAiming.Rings(0));
        Assert.Equal(10, PlayerAiming.Rings(0.0599f));
        Assert.Equal(9, PlayerAiming.Rings(0.06f));
        Assert.Equal(5, PlayerAiming.Rings(0.33f));
        Assert.Equal(1, PlayerAiming.Rings(0.5999f));
        Assert.Equal(0, PlayerAiming.Rings(0.6f));
        Assert.Equal(8, PlayerAiming.Rings(0.06f * (10 - 7.5f)));     // the computer aiming for 7.5
    }

    [Fact]
    public void ShotLandsUnderTheSightMovedByTheSwayAndTheWindThatAnArrowResists() {
        Vector2 aimed = PlayerAiming.Landing(new Vector3(740, 310, 0), 0, false, 0, 0);
        Assert.Equal(0.2f, aimed.x, 4);
        Assert.Equal(-0.1f, aimed.y, 4);
        Vector3 centre = new Vector3(640, 360, 0);
        Assert.Equal(0.1f, PlayerAiming.Landing(centre, 0, false, 2, 0).x, 4);
        Assert.Equal(-0.05f, PlayerAiming.Landing(centre, 0, false, -2, 5).x, 4);
        float swayed = PlayerAiming.Landing(centre, 1, false, 0, 0).magnitude;
        float steadied = PlayerAiming.Landing(centre, 1, true, 0, 0).magnitude;
        Assert.Equal(8, PlayerAiming.Rings(swayed));
        Assert.Equal(10, PlayerAiming.Rings(steadied));
        Assert.True(steadied >= PlayerAiming.BULLS_EYE);
    }

    [Fact]
    public void AShotSpendsItsArrowWhenLoosedAndRunsTheStatesAndAPanelHoldsItsEnd() {
        GameRun run = GameTests.Stage(0, 1).Do("press 640 360", "move 700 360", "wait 0.1", "release", "wait 0.1");
        Assert.Contains("textArrowCount: 4\n", run.Screen());
        run.Do("wait 5");
        Assert.Matches("StartTouching\n(.*\n)*.*: Touching\n(.*\n)*.*Flying\n(.*\n)*.*Dead\n.*CameraMoveBack\n.*Prepare\n(.*\n)*.*Idle\n", run.Text);

        run = GameTests.Stage(1, 5).Do("press 640 360", "release", "wait 8");
        Assert.DoesNotContain("CameraMoveBack", run.Text);
        Assert.Contains("TextScore: The range of the bow is not enough", run.Screen());
        run.Do("click dialogWarning/panel/BtClose", "wait 0.5");
        Assert.DoesNotContain("Prepare", run.Text.Substring(run.Text.IndexOf("state: Dead")));
        run.Do("wait 2");
        Assert.Matches("Dead\n(.*\n)+.*CameraMoveBack\n.*Prepare\n", run.Text);
    }

    [Fact]
    public void BowReachesAMetreBeyondItsRangeAndABetterBowReachesFurther() {
        GameRun run = GameTests.Stage(1, 1).Do(GameTests.Shots(1));    // 30.5 m, the first bow's 30 m
        Assert.Contains("score 10", run.Text);
        run = new GameRun("set GameHelper.NEXTSCENE 3", "set GameVar.levelBig 1", "set GameVar.levelSmall 5");
        GameVar.SetShopEquip(0, 1);
        run.Do("wait 1", "click BtOK", "wait 1.5").Do(GameTests.Shots(1));
        Assert.DoesNotContain("falls short", run.Text);
        Assert.False(Object.FindObjectOfType<PlayerAiming>().IsDistanceNotEnough());
    }

    [Fact]
    public void APoppedBalloonIsGoneSoTheSameShotMissesAndTheCountDrops() {
        GameRun run = new GameRun("set GameHelper.NEXTSCENE 3", "set GameVar.gameMode Gift", "set GameVar.levelSmall 9")
            .Do("wait 2.5").Do(GameTests.Shots(2, 640, 460));
        Assert.Equal(new[] { "50", "0" }, Regex.Matches(run.Text, @"score (\d+)").Select(m => m.Groups[1].Value));
        Assert.Equal(5, Object.FindObjectOfType<PlayerAiming>().GetBalloonCount());
        Assert.Contains("textScoreVSContainer: 50*", run.Screen());
        Assert.DoesNotContain("balloon2:", run.Screen());
    }

    [Fact]
    public void ComputersArrowLandsWhereItsControllerAimedWithNoWindOrSway() {
        GameRun run = new GameRun("set GameHelper.NEXTSCENE 3", "set GameVar.gameMode Vs").Do("wait 2.5")
            .Do(GameTests.Shots(5)).Do("wait 1", "click panelBuyCoins/panel/BtClose", "wait 10");
        MatchCollection aims = Regex.Matches(run.Text, @"oppoinex: 0 arrowX:\d  [\d.]+  ([\d.]+)\n(?:.*\n)*?\[arrow\] lands (\d+) mm from the centre, score (\d+)");
        Assert.True(aims.Count >= 2);
        foreach (Match aim in aims) {
            float r = float.Parse(aim.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            Assert.Equal(Mathf.RoundToInt(r * 1000), int.Parse(aim.Groups[2].Value));
            Assert.Equal(PlayerAiming.Rings(r), int.Parse(aim.Groups[3].Value));
        }
    }
}
