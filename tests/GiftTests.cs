/*
 * Runs the host as a separate process to check the free gift from the player's side: the first
 * gift ready at once, the cool-down shown by the tutorial arrow, the timer and a popup, the second
 * gift's "one more" video, and the notifications tied to focus and quitting. Checks read the text
 * printed after each screen or focus command.
 */
using System;
using Xunit;

public class GiftTests
{
    [Fact]
    public void TheFirstGiftIsReadyAtOnceLaterOnesCoolDownAndOfferADoubleGift()
    {
        string output = HostRun.Play("wait 4; tap; tap; wait 3; screen; tap; wait 0.5; screen; wait 3.5; click GiftButton; wait 0.3; screen; "
            + "wait 7; screen; click RewardMore; wait 1; click RewardOk; wait 1; screen");

        string first = HostRun.After(output, "screen");
        Assert.Contains("Reward/Panel/Text: Free gift:", first);
        Assert.Contains("Panel/Reward/Text: +10", first);
        // The first gift offers no extra video.
        Assert.DoesNotContain("One more?", first);

        // the tutorial arrow shows the cool-down once; a click while it runs only tells the time
        Assert.Matches(@"GiftButton/ArrowText: New gift in: 00:0\d", HostRun.After(output, "screen", 2));
        Assert.Contains("Crystals/Text: 10", HostRun.After(output, "screen", 2));
        string early = HostRun.After(output, "screen", 3);
        // A click during the cool-down only opens a popup with the time left.
        Assert.Matches(@"Popup\(Clone\): New gift in: 00:0\d", early);
        Assert.Matches(@"GiftButton/Timer: 00:0\d", early);
        Assert.DoesNotContain("GiftButton/Arrow", early);

        // the second gift offers one more through a video
        string second = HostRun.After(output, "screen", 4);
        Assert.Contains("Reward/Panel/OneMore: One more?", second);
        Assert.Contains("text RewardMore/Text: +10", second);
        Assert.Contains("rv_complete, params: {type: DoubleGift", HostRun.After(output, "click RewardMore"));
        string last = HostRun.After(output, "screen", 5);
        // 10 from the first gift, 10 from the second, and 10 more from its video make 30.
        Assert.Contains("Crystals/Text: 30", last);
        // After the double gift, a longer cool-down is running, so the timer shows a value in the
        // tens or twenties of seconds.
        Assert.Matches(@"GiftButton/Timer: 00:[12]\d", last);
    }

    [Fact]
    public void LosingFocusOrQuittingSchedulesGiftNotificationsAndFocusCancelsThem()
    {
        long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        // A player with 3 games and gift_1 done, whose next gift is due one minute from the start
        // of the run.
        string prefs = HostRun.SavedPrefs(10, 3, 0, now + 60000, "gift_1");
        string output = HostRun.Play("wait 1; focus off; focus on; quit", "", prefs);

        // the gift is ready in about a minute, unless that falls in the night hours (0 to 8 here)
        bool night = DateTime.Now.AddSeconds(60).Hour <= 8;
        string scheduled = HostRun.After(output, "focus off");
        // Outside the night hours, the first notice comes about 60 s out, less the one second
        // already waited.
        Assert.Matches(night ? @"scheduled #1 in 28\d\d\d" : @"scheduled #1 in 5\d\.", scheduled);
        Assert.Contains("scheduled #2 in 86400 s", scheduled);
        // With 10 crystals, no skin notices are added, so only two are scheduled.
        Assert.DoesNotContain("scheduled #3", scheduled);
        Assert.Contains("cancelled #1", HostRun.After(output, "focus on"));
        Assert.Contains("cancelled #2", HostRun.After(output, "focus on"));
        // Quitting schedules the notices again after focus cancelled them.
        Assert.Contains("scheduled #1", HostRun.After(output, "quit"));
    }
}
