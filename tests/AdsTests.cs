/*
 * Runs the host as a separate process on a command script and checks its printed output, for the
 * revive offer, the crystal video and the interstitial. Each check takes the text printed after a
 * given command with HostRun.After, and InOrder confirms that log lines appear in a set order in
 * that text. Saved progress from HostRun.SavedPrefs picks the best score and games played that
 * each rule depends on.
 */
using Xunit;

public class AdsTests
{
    /// <summary>
    /// Each part is searched for from the end of the previous match. In "x a y b" with parts "a"
    /// and "b", "a" is found at 2, the search goes on from 3, and "b" is found at 6.
    /// </summary>
    static void InOrder(string text, params string[] parts)
    {
        int at = 0;
        foreach (string part in parts)
        {
            int found = text.IndexOf(part, at, System.StringComparison.Ordinal);
            Assert.True(found >= 0, "missing in order: " + part);
            at = found + part.Length;
        }
    }

    [Fact]
    public void ReviveGoesOnAfterTheVideoAndEndsOnTimeoutOrTap()
    {
        // a cut then a full miss, with a score of at least half the best
        string output = HostRun.Play("wait 4; tap; tap; wait 0.5; screen; click RevivePanel; screen; wait 0.55; tap; screen; tap; wait 3; "
            + "tap; wait 0.55; tap; tap; wait 6; screen; wait 3; "
            + "tap; wait 0.55; tap; tap; wait 0.5; screen; tap", "", HostRun.SavedPrefs(2, 2));

        // With a saved best of 2, a score of 1 is half the best, so the cut then the miss brings
        // up the revive offer, and its timer starts at 5.
        Assert.Contains("RevivePanel/Timer: 5", HostRun.After(output, "screen"));
        // Audio is muted before the revive pays and unmuted before the click on the offer is
        // logged.
        InOrder(HostRun.After(output, "click RevivePanel"), "[audio] muted", "rv_complete, params: {type: Revive", "[audio] unmuted", "rv_click, params: {type: Revive");
        Assert.Contains("Score: 2", HostRun.After(output, "screen", 2));
        // The eleventh tap is the last line of the script, after the fifth screen, while the
        // revive offer is showing again.
        Assert.Contains("Score: 3", HostRun.After(output, "screen", 3));

        // the countdown runs out
        string timedOut = HostRun.After(output, "screen", 4);
        Assert.DoesNotContain("RevivePanel", timedOut);
        Assert.Contains("StartText: Tap to restart", timedOut);

        // a tap on the game ends the round at once
        Assert.Contains("RevivePanel/Timer", HostRun.After(output, "screen", 5));
        Assert.Contains("CustomLog: round_completed", HostRun.After(output, "tap", 11));
    }

    [Fact]
    public void ARewardedVideoAfterTheRoundGivesCrystals()
    {
        // The saved player has played 1 game and has 0 crystals, so after the video the balance
        // reads 15.
        string output = HostRun.Play("wait 4; tap; tap; wait 3; screen; click RewardedVideoPanel; wait 0.5; screen; click RewardOk; wait 1; screen",
            "", HostRun.SavedPrefs(50, 1));

        Assert.Contains("RewardedVideoPanel/Reward/Text: +15", HostRun.After(output, "screen"));
        InOrder(HostRun.After(output, "click RewardedVideoPanel"), "[audio] muted", "rv_complete, params: {type: Coins", "[audio] unmuted", "rv_click, params: {type: Coins");
        string reward = HostRun.After(output, "screen", 2);
        Assert.Contains("Reward/Panel/Text: You have earned:", reward);
        Assert.Contains("Panel/Reward/Text: +15", reward);
        Assert.Contains("Crystals/Text: 15", HostRun.After(output, "screen", 3));
    }

    [Fact]
    public void AnInterstitialPlaysMutedEveryThirdRound()
    {
        // Two games are saved and three are played here; the interstitial comes after the third,
        // and it logs rounds_played 5, which is 2 plus 3.
        string output = HostRun.Play("wait 4; tap; tap; wait 3; tap; tap; wait 3; tap; tap; wait 4", "", HostRun.SavedPrefs(50, 2));

        // No ad appears after the second round.
        Assert.DoesNotContain("Interstitial", HostRun.After(output, "wait 3", 2));
        InOrder(HostRun.After(output, "wait 4", 2), "[audio] round_over", "Ads::show(Interstitial)", "[audio] muted",
            "interstitial_show, params: {rounds_played: 5", "InterstitialAd: hide", "[audio] unmuted");
    }
}
