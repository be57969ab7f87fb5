using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

public class RoundTests
{
    [Fact]
    public void TapsCutPlacePerfectlyGainAndCollectACrystal()
    {
        string output = HostRun.Play("wait 4; tap; world; screen; wait 0.55; tap; screen; wait 0.55; tap; wait 0.55; tap; "
            + "wait 0.55; tap; wait 0.55; tap; wait 0.5; world; wait 0.5; screen");

        // the first tap was off-centre: the platform is cut and the piece falls
        string afterCut = HostRun.After(output, "world");
        Assert.Contains("platform 1 (1.00, 0.40, -0.22) scale (2.00, 0.40, 1.56)", afterCut);
        Assert.Contains("falling piece", afterCut);
        Assert.Contains("Score: 1", HostRun.After(output, "screen"));

        // a tap at the centre keeps the size: "Perfect!" and the first perfect sound
        Assert.Contains("Popup(Clone): Perfect!", HostRun.After(output, "screen", 2));
        Assert.Contains("[audio] perfect_1", output);
        Assert.Contains("platform 2 (1.00, 0.78, -1.00) scale (2.00, 0.35, 1.56)", HostRun.After(output, "world", 2));

        // the third perfect in a row grows the platform back
        Assert.Contains("platform 4 (1.00, 1.48, -2.76) scale (2.00, 0.35, 1.96)", HostRun.After(output, "world", 2));

        // the crystals on the third and sixth platforms were collected, the theme changed on the fifth
        Assert.Contains("[audio] crystal_consumption", output);
        Assert.Contains("Crystals/Text: 10", HostRun.After(output, "screen", 3));
        Assert.Contains("[audio] play theme_3 (loop)", output);
        Assert.Contains("Score: 6", HostRun.After(output, "screen", 3));

        // the camera rose with the tower, from 10.50 at the start
        Match camera = Regex.Match(HostRun.After(output, "world", 2), @"camera \([-0-9.]+, ([0-9.]+),");
        Assert.True(float.Parse(camera.Groups[1].Value, CultureInfo.InvariantCulture) > 12f);
    }

    [Fact]
    public void AMissEndsTheRoundAndATapRestartsWithTheNextPattern()
    {
        // a tap right after a platform appears misses it entirely
        string output = HostRun.Play("wait 4; tap; wait 0.55; tap; tap; wait 0.3; world; wait 3; screen; world; "
            + "tap; wait 0.5; tap; world; wait 0.45; tap; wait 0.45; tap; wait 0.45; tap; screen; tap; wait 3; screen");

        Assert.Contains("pattern: random", output);
        Assert.Contains("falling platform", HostRun.After(output, "world"));
        Assert.Contains("[audio] round_over_positive", output);

        string over = HostRun.After(output, "screen");
        Assert.Contains("BestScore: Best: 2", over);
        Assert.Contains("StartText: Can you reach 100 stairs? | Tap to restart", over);
        string zoomed = HostRun.After(output, "world", 2);
        Assert.DoesNotContain("  ball ", zoomed);
        Assert.DoesNotContain("moving", zoomed);

        // the first tap closes the free gift, the next restarts with the next pattern
        string restarted = HostRun.After(output, "world", 3);
        Assert.Contains("pattern: spiral_free", output);
        Assert.Contains("camera (-12.25, 10.50, -12.25) size 5.00", restarted);
        Assert.Contains("platform 1", restarted);
        Assert.Contains("  ball ", restarted);

        // the second round beats the best score, then shows the gain tip
        Assert.Contains("Popup(Clone): New best score!", HostRun.After(output, "screen", 2));
        string second = HostRun.After(output, "screen", 3);
        Assert.Contains("BestScore: Best: 3", second);
        Assert.Contains("StartText: Get a bonus for | 3 perfect matches in a row", second);
    }
}
