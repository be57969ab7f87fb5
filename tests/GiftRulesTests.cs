/*
 * Checks the free-gift rules on the shared Model in process: the cool-down length, the claim, the
 * countdown, the timer text, and which notifications get scheduled. Gift progress is held in the
 * tutorial steps gift_0 to gift_2, which GiftSteps sets before each check. Scheduled fills in
 * money and gift timing, then captures the log lines that NotificationsManager.scheduleAll writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class GiftRulesTests
{
    /// <summary>
    /// Steps up to `done` are completed and the rest cleared; done 2 gives gift_0 and gift_1 done
    /// and gift_2 not.
    /// </summary>
    static void GiftSteps(int done)
    {
        for (int i = 0; i < 3; i++) Tutorial.inst.setStep("gift_" + i, i < done);
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 10)]
    [InlineData(2, 20)]
    [InlineData(3, 60)]
    public void TheCoolDownFollowsTheGiftsAlreadyTaken(int giftsTaken, long seconds)
    {
        GiftSteps(giftsTaken);

        Model.inst.resetFreeGiftTimer();

        Assert.Equal(seconds, Model.inst.freeGiftTimeForWait);
        // The time left is in milliseconds, so a 10 s cool-down must read between 9900 and 10000
        // just after the reset.
        Assert.InRange(Model.inst.getFreeGiftTimeLeft(), seconds * 1000 - 100, seconds * 1000);
    }

    [Fact]
    public void ClaimingAGiftPaysAndStartsTheNextCoolDown()
    {
        GiftSteps(1);
        int money = Model.inst.money;

        Model.inst.claimFreeGift();

        Assert.Equal(money + Config.inst.GIFT_REWARD, Model.inst.money);
        // With gift_0 already taken, the claim completes gift_1, and the next wait is the full
        // GIFT_COOLDOWN_SECOND.
        Assert.True(Tutorial.inst.stepCompleted("gift_1"));
        Assert.False(Tutorial.inst.stepCompleted("gift_2"));
        Assert.Equal(Config.inst.GIFT_COOLDOWN_SECOND, Model.inst.freeGiftTimeForWait);
    }

    [Fact]
    public void TheTimeLeftCountsDownAndStopsAtZero()
    {
        Model.inst.freeGiftTimeForWait = 10;
        Model.inst.freeGiftStartTimestamp = Model.inst.getCurrentTimestamp() - 3000;
        // A 10 s wait started 3000 ms ago leaves about 7000 ms.
        Assert.InRange(Model.inst.getFreeGiftTimeLeft(), 6900, 7000);

        Model.inst.freeGiftStartTimestamp -= 60000;
        // Past the end, the time left is clamped at 0 and does not go negative.
        Assert.Equal(0, Model.inst.getFreeGiftTimeLeft());
    }

    [Theory]
    [InlineData(0, "00:00")]
    [InlineData(65999, "01:05")]
    [InlineData(3725000, "01:02:05")]
    [InlineData(36000000, "10:00:00")]
    public void TimersShowMinutesAndSecondsWithHoursOnlyWhenThereAreAny(long milliseconds, string shown)
    {
        Assert.Equal(shown, Model.inst.formatStringForTimer(milliseconds));
    }

    static List<string> Scheduled(int money, long giftLeftSeconds)
    {
        Model.inst.money = money;
        Model.inst.freeGiftTimeForWait = giftLeftSeconds;
        Model.inst.freeGiftStartTimestamp = Model.inst.getCurrentTimestamp();
        List<string> log = new List<string>();
        Application.LogCallback collect = (message, stack, type) => log.Add(message);
        Application.logMessageReceived += collect;
        NotificationsManager.inst.scheduleAll();
        // The handler is removed straight away, so log lines from later tests are not collected.
        Application.logMessageReceived -= collect;
        return log.Where(line => line.Contains("scheduled #")).ToList();
    }

    [Fact]
    public void NotificationsCarryTheGiftTextsAndSkinTextsWhenASkinIsWithinReach()
    {
        Model.inst.gamesPlayed = 5;
        List<string> poor = Scheduled(0, 600);
        Assert.Equal(2, poor.Count);
        // When the gift would be ready at or before the morning hour, the first notice is held
        // back by a delay in the tens of thousands of seconds; otherwise it fires at about 600 s
        // minus the moments already passed.
        bool night = DateTime.Now.AddSeconds(600).Hour <= Config.inst.NOTIFICATION_MORNING_HOUR;
        Assert.Matches(night ? @"#1 in 2\d\d\d\d\." : @"#1 in 59\d\.", poor[0]);
        Assert.Contains("#2 in 86400 s", poor[1]);
        string[] giftTexts = { "Your gift is ready, take it!", "+10 Free Crystals! Is that enough for a new skin?" };
        Assert.All(poor, line => Assert.Contains(giftTexts, t => line.Contains(t)));

        // 95 crystals puts a skin within reach, which adds two skin notices, at 2 days and 3 days.
        List<string> rich = Scheduled(95, 600);
        Assert.Equal(4, rich.Count);
        Assert.Contains("#3 in 172800 s", rich[2]);
        Assert.Contains("#4 in 259200 s", rich[3]);
        Assert.Contains(rich, line => line.Contains("The new ball is ready for its spacewalk!"));
        Assert.Contains(rich, line => line.Contains("The new platform is waiting for its high point!"));

        // no gift feature yet, nothing to tell
        Model.inst.gamesPlayed = 0;
        // With 0 games played, scheduleAll schedules nothing, even for a rich player.
        Assert.Empty(Scheduled(95, 600));
    }
}
