/*
 * Drives the shared in-process game through its ad rules: when a missed platform offers a revive,
 * what each rewarded-video outcome pays or undoes, and how each ad type shows. Most tests reach a
 * fresh miss through MissNextTap, which restarts a round and then lands the next tap off the
 * tower. Every test reads and writes the same static Model, Ads and UIManager singletons, so any
 * flag a test changes (adsEnabled, Application.platform) is put back before it ends.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class AdsRulesTests
{
    /// <summary>
    /// The scene singleton lives as long as the collection fixture, so whatever one test leaves
    /// behind is what the next test starts from.
    /// </summary>
    GameManager game = GameManager.inst;

    // Restarts a round as a tap on a finished one does, then puts the moving platform out of reach.
    void MissNextTap(int score, int bestScore, int gamesPlayed)
    {
        game.enableUI(true);
        // A revive offer left open by an earlier test would otherwise still be active when this
        // test checks revivePanel.
        UIManager.inst.gameScreen.revivePanel.hide(false);
        Tutorial.inst.setStep("start", true);
        // With the round marked over, the first press below restarts the round rather than
        // freezing a platform.
        Model.inst.roundIsOver = true;
        Engine.PressKey(KeyCode.Mouse0);
        Engine.Frame();
        // These values are written only after the restart frame has run, so the miss that follows
        // is judged against them.
        Model.inst.score = score;
        Model.inst.bestScore = bestScore;
        Model.inst.gamesPlayed = gamesPlayed;
        GameObject moving = game.platformsManager.getLastSpawnedPlatform();
        // Stopping its tween keeps the platform where it is moved to, rather than letting the
        // tween carry it back.
        LeanTween.cancel(moving);
        // Moving it 3 units on x and on z from where it stood means the tap that freezes it lands
        // nowhere on the tower below.
        moving.transform.localPosition += new Vector3(3f, 0, 3f);
        Engine.PressKey(KeyCode.Mouse0);
        Engine.Frame();
    }

    /// <summary>
    /// The first row gives an offer; each other row changes one input: a score of 4 instead of 5
    /// against a best of 10, 1 game played instead of 2, or ads off. Each of those changes alone
    /// means no offer.
    /// </summary>
    [Theory]
    [InlineData(5, 10, 2, true, true)]
    [InlineData(4, 10, 2, true, false)]
    [InlineData(5, 10, 1, true, false)]
    [InlineData(5, 10, 2, false, false)]
    public void AFullMissOffersAReviveOnlyWhenAllowed(int score, int bestScore, int gamesPlayed, bool adsEnabled, bool offered)
    {
        Model.inst.adsEnabled = adsEnabled;
        MissNextTap(score, bestScore, gamesPlayed);
        // Put back at once, because later tests expect ads to be on.
        Model.inst.adsEnabled = true;

        Assert.Equal(offered, UIManager.inst.gameScreen.revivePanel.gameObject.activeSelf);
        Assert.Equal(offered, Model.inst.reviveShown);
        // An offered revive keeps the round open, so roundIsOver is the opposite of the offer.
        Assert.Equal(!offered, Model.inst.roundIsOver);
    }

    [Fact]
    public void AWatchedVideoRewardsByItsType()
    {
        int money = Model.inst.money;
        // Starting the counter at 2 shows that a watched video resets it to 0.
        Model.inst.adsWasNotShownCounter = 2;
        Ads.inst.lastInvokedRewardType = RewardType.Coins;
        game.onRewardedVideoWatched();
        Assert.Equal(money + Config.inst.VIDEO_AD_REWARD, Model.inst.money);
        Assert.Equal(0, Model.inst.adsWasNotShownCounter);
        Assert.Equal("+" + Config.inst.VIDEO_AD_REWARD, UIManager.inst.rewardMessage.currencyTab.countText.text);

        Ads.inst.lastInvokedRewardType = RewardType.DoubleGift;
        game.onRewardedVideoWatched();
        // A double gift adds GIFT_REWARD on top of the money the coins video already paid.
        Assert.Equal(money + Config.inst.VIDEO_AD_REWARD + Config.inst.GIFT_REWARD, Model.inst.money);

        // a revive goes on with the round from the missed platform
        MissNextTap(4, 8, 2);
        Ads.inst.lastInvokedRewardType = RewardType.Revive;
        game.onRewardedVideoWatched();
        Assert.True(Model.inst.reviveUsed);
        Assert.False(Model.inst.reviveShown);
        Assert.False(Model.inst.roundIsOver);
        // The miss left the score at 4; the revive counts the missed platform, so it becomes 5.
        Assert.Equal(5, Model.inst.score);
        // A revive pays nothing; money still equals the two earlier rewards.
        Assert.Equal(money + Config.inst.VIDEO_AD_REWARD + Config.inst.GIFT_REWARD, Model.inst.money);
    }

    [Theory]
    [InlineData(true, "Finish the video to get your reward")]
    [InlineData(false, "Can't show the video. Please try again later")]
    public void ACanceledOrFailedReviveVideoEndsTheRound(bool canceled, string message)
    {
        MissNextTap(5, 10, 2);
        Ads.inst.lastInvokedRewardType = RewardType.Revive;

        if (canceled) game.onRewardedVideoCanceled();
        else game.onRewardedVideoFailed();

        Assert.True(Model.inst.roundIsOver);
        Assert.Equal(message, UIManager.inst.simpleMessage.messageText.text);
        // Both outcomes clear the pending reward type to None, so a later callback pays nothing.
        Assert.Equal(RewardType.None, Ads.inst.lastInvokedRewardType);
    }

    [Fact]
    public void ACanceledCoinsVideoOnlyResetsTheAdCounter()
    {
        game.enableUI(true);
        Model.inst.roundIsOver = false;
        Model.inst.adsWasNotShownCounter = 2;
        int money = Model.inst.money;
        Ads.inst.lastInvokedRewardType = RewardType.Coins;

        // Unlike a revive, a canceled coins video leaves the running round open and the money as
        // it was.
        game.onRewardedVideoCanceled();

        Assert.Equal(0, Model.inst.adsWasNotShownCounter);
        Assert.False(Model.inst.roundIsOver);
        Assert.Equal(money, Model.inst.money);
    }

    [Fact]
    public void AdsShowByTypeMutingFullScreenOnes()
    {
        Ads.inst.show(AdType.Interstitial);
        // Audio is paused only while a full-screen ad plays, so it is back on by the time show
        // returns.
        Assert.False(AudioListener.pause);

        int money = Model.inst.money;
        Ads.inst.show(AdType.Rewarded, RewardType.Coins);
        Assert.Equal(RewardType.Coins, Ads.inst.lastInvokedRewardType);
        // On the Android platform these tests run under, the rewarded video pays during the call
        // to show.
        Assert.Equal(money + Config.inst.VIDEO_AD_REWARD, Model.inst.money);
        Assert.False(AudioListener.pause);

        Ads.inst.show(AdType.Banner);
        Assert.True(Ads.inst.bannerAdShown);
        Ads.inst.hide(AdType.Banner);
        Assert.False(Ads.inst.bannerAdShown);

        // off-device a rewarded video counts as watched at once
        Application.platform = RuntimePlatform.LinuxEditor;
        Ads.inst.show(AdType.Rewarded, RewardType.DoubleGift);
        Application.platform = RuntimePlatform.Android;
        Assert.Equal(money + Config.inst.VIDEO_AD_REWARD + Config.inst.GIFT_REWARD, Model.inst.money);

        // Showing AdType.All does not touch the reward type the last rewarded video left.
        Ads.inst.show(AdType.All);
        Assert.Equal(RewardType.DoubleGift, Ads.inst.lastInvokedRewardType);
    }
}
