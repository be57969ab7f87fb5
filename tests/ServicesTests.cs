/*
 * Plays scripted sessions through HostRun and checks the printed log for the game services,
 * sharing, rating, the back key and saved progress. Host options switch a run to offline, another
 * platform or dev mode. NewPrefs makes a prefs file that two runs can share, so the second run
 * starts from what the first saved. Each check reads the output that follows a chosen occurrence
 * of a command.
 */
using System.IO;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void TheTrophyUnwrapsLeaderboardsAndAchievementsThatSignInWhenNeeded()
    {
        string output = HostRun.Play("wait 4; click TrophyButton; wait 0.4; screen; tap; wait 0.55; tap; tap; wait 3; tap; wait 0.5; "
            + "click SettingsButton; wait 0.5; click GameServices; click SettingsBack; wait 0.5; click TrophyButton; wait 0.4; "
            + "click LeaderboardsButton; wait 0.2; click AchievementsButton; click TrophyButton; wait 0.5; screen");

        string unwrapped = HostRun.After(output, "screen");
        // The first trophy click unwraps both service buttons, and the last one wraps them again.
        Assert.Contains("button AchievementsButton", unwrapped);
        Assert.Contains("button LeaderboardsButton", unwrapped);

        // a round over reports the best score and the achievements
        Assert.Contains("GameServiceManager: score 2 reported to High Scores", HostRun.After(output, "tap", 3));
        // 4% is one game played out of the 25 needed for the first step.
        Assert.Contains("GameServiceManager: achievement Games Played 25 progress 4%", HostRun.After(output, "tap", 3));

        // signed out in the settings, the leaderboards sign in first and then open
        string signedIn = HostRun.After(output, "click LeaderboardsButton");
        // The settings click signed out, so opening the leaderboards signs in first and then lists
        // the reported score of 2.
        Assert.Contains("GameServiceManager: initialized, Local Player signed in", signedIn);
        Assert.Contains("GameServiceManager: leaderboards of Local Player:", signedIn);
        Assert.Contains("High Scores: 2", signedIn);
        Assert.Contains("Games Played 25: 4%", HostRun.After(output, "click AchievementsButton"));

        string wrapped = HostRun.After(output, "screen", 2);
        Assert.DoesNotContain("AchievementsButton", wrapped);
        Assert.DoesNotContain("LeaderboardsButton", wrapped);
    }

    [Fact]
    public void OfflineARoundPlaysThroughAndTheServicesTellThereIsNoConnection()
    {
        string output = HostRun.Play("wait 3.5; tap; tap; wait 3; tap; wait 0.5; tap; wait 1; "
            + "click TrophyButton; wait 0.4; click LeaderboardsButton; wait 1; screen", "--offline");

        // Offline the player never signs in, so the score is not reported, but the round still
        // restarts with a pattern.
        Assert.Contains("GameServiceManager: score 1 not reported to High Scores, not signed in", HostRun.After(output, "tap", 2));
        Assert.Contains("pattern:", HostRun.After(output, "tap", 4));
        Assert.Contains("Popup(Clone): No internet connection", HostRun.After(output, "screen"));
        Assert.DoesNotContain("leaderboards of", output);
    }

    [Theory]
    [InlineData("Android", "https://example.com/get/android", "market://details?id=com.example.stackzigzag")]
    [InlineData("IPhonePlayer", "https://example.com/get/ios", "itms-apps://itunes.apple.com/app/id000000000")]
    public void ShareSendsTheScreenshotWithHashtagAndLinkAndRateOpensTheStore(string platform, string shortUrl, string storeUrl)
    {
        // Each platform gets its own link in the share text and its own store address from rate.
        // The shared image is logged at 1080x1920.
        string output = HostRun.Play("wait 4; click ShareButton; screen; click RateButton", "--platform " + platform);

        Assert.Contains("MobileNativeShare: sharing image 1080x1920 \"screenshot\" with text \"#stackzigzag I bet you can't beat my score! " + shortUrl + "\"",
            HostRun.After(output, "click ShareButton"));
        // The screen after sharing still shows the shop button.
        Assert.Contains("button ShopButton", HostRun.After(output, "screen"));
        Assert.Contains("[app] open url: " + storeUrl, HostRun.After(output, "click RateButton"));
    }

    [Fact]
    public void TheBackKeyClosesTheTopDialogAsItAllowsThenLeaves()
    {
        // The first Escape is ignored because settings is still coming in. The second comes while
        // the DisableAds message holds OK back. After a second, two more close the message and
        // then settings, and the fifth, with nothing open, quits.
        string output = HostRun.Play("wait 4; click SettingsButton; key Escape; screen; wait 0.5; click DisableAds; wait 0.3; key Escape; screen; "
            + "wait 1; key Escape; wait 0.5; key Escape; wait 0.5; screen; key Escape; screen");

        // not while the dialog comes in, nor while the message holds its OK back
        Assert.Contains("dialog Settings", HostRun.After(output, "screen"));
        Assert.Contains("dialog Message", HostRun.After(output, "screen", 2));
        string closed = HostRun.After(output, "screen", 3);
        Assert.DoesNotContain("dialog", closed);
        Assert.Contains("[app] quit", HostRun.After(output, "key Escape", 5));
        // After the quit, the last screen dump prints nothing.
        Assert.Equal("", HostRun.After(output, "screen", 4));
    }

    [Fact]
    public void TheBlockingMessageLeavesOnBack()
    {
        // In dev mode RestartGame shows a blocking message, and back quits the app instead of
        // closing it.
        string output = HostRun.Play("wait 4; click SettingsButton; wait 0.5; click RestartGame; wait 0.5; key Escape", "--dev");

        Assert.Contains("[app] quit", HostRun.After(output, "key Escape"));
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        // The same prefs file goes to both runs, so the second one loads what the first saved
        // before quitting.
        string prefs = HostRun.NewPrefs();
        HostRun.Play("wait 4; tap; wait 0.55; tap; tap; wait 3; tap; wait 0.5; click ShopButton; wait 0.5; click Ball_014; click ShopBack; "
            + "wait 0.5; click SettingsButton; wait 0.5; click Music; click German; quit", "", prefs);

        string output = HostRun.Play("wait 4; screen; world; click SettingsButton; wait 0.5; screen", "", prefs);

        string start = HostRun.After(output, "screen");
        // The second run shows the best score of 2 in German, 0 crystals, a running gift timer,
        // ball_014 in the world and music still off. No theme plays.
        Assert.Contains("BestScore: Höchste Punktzahl: 2", start);
        Assert.Contains("StartText: Zum Starten tippen", start);
        Assert.Contains("Crystals/Text: 0", start);
        Assert.Contains("GiftButton/Timer: 00:", start);
        Assert.Contains("ball_014", HostRun.After(output, "world"));
        string settings = HostRun.After(output, "screen", 2);
        Assert.Contains("mark Music/Off", settings);
        Assert.Contains("mark German/On", settings);
        Assert.DoesNotContain("[audio] play theme", output);
    }
}
