/*
 * Plays scripted sessions through HostRun and checks the settings screen: the sound, music,
 * services and language switches, offline sign-in, a declined no-ads purchase, restore on iPhone
 * and the dev-mode tools. Each check reads the output that follows a chosen occurrence of a
 * command. The dev test passes its own prefs file so it can look for the screenshot beside that
 * file and read the file's contents afterwards.
 */
using System.IO;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SettingsSwitchSoundMusicServicesAndLanguage()
    {
        string output = HostRun.Play("wait 4; click SettingsButton; wait 0.5; screen; click Sounds; click Music; wait 1.5; click Music; "
            + "click GameServices; screen; click GameServices; wait 0.2; click Russian; screen; click SettingsBack; wait 0.5; click ShopButton; wait 0.5; screen");

        // The first dump shows the defaults: sounds and music on, signed in, English and the
        // disable-ads button.
        string opened = HostRun.After(output, "screen");
        Assert.Contains("text Settings/Panel/Header/Title: Settings", opened);
        Assert.Contains("mark Sounds/On", opened);
        Assert.Contains("mark Music/On", opened);
        Assert.Contains("text GameServices/Text: Signed in", opened);
        Assert.Contains("mark English/On", opened);
        Assert.Contains("text DisableAds/Text: Disable ads", opened);

        // sounds off: no sound plays, music off stops the theme and on fades it back in
        Assert.DoesNotContain("[audio] click", HostRun.After(output, "click Music"));
        // Sounds go off before music, so the music clicks play no click. Music off stops theme_1,
        // and the next music click plays it again.
        Assert.Contains("[audio] stop theme_1", HostRun.After(output, "click Music"));
        Assert.Contains("[audio] play theme_1 (loop)", HostRun.After(output, "click Music", 2));

        // After the first GameServices click the services are signed out, and sounds stay off.
        string signedOut = HostRun.After(output, "screen", 2);
        Assert.Contains("text GameServices/Text: Signed out", signedOut);
        Assert.Contains("mark GameServices/Off", signedOut);
        Assert.Contains("mark Sounds/Off", signedOut);

        // the language changes every open screen at once, signed in again
        string russian = HostRun.After(output, "screen", 3);
        // The second GameServices click signs in again. Russian then retitles settings, the
        // services text, the start text behind it and the shop opened later.
        Assert.Contains("text Settings/Panel/Header/Title: Настройки", russian);
        Assert.Contains("text GameServices/Text: Сервис подключен", russian);
        Assert.Contains("mark Russian/On", russian);
        Assert.Contains("StartText: Коснись экрана, чтобы начать", russian);
        Assert.Contains("text Shop/Panel/Top/Title: Магазин", HostRun.After(output, "screen", 4));
    }

    [Fact]
    public void OfflineTheServicesStayOff()
    {
        // signed out from the start; the first click turns the setting off, the second tries to sign in
        string output = HostRun.Play("wait 4; click SettingsButton; wait 0.5; click GameServices; click GameServices; wait 1.5; screen", "--offline");

        // Offline the sign-in attempt fails with a no-connection popup, and the mark stays off.
        string shown = HostRun.After(output, "screen");
        Assert.Contains("Popup(Clone): No internet connection", shown);
        Assert.Contains("mark GameServices/Off", shown);
    }

    [Fact]
    public void TheStoreDeclinesTheNoAdsPurchaseWithItsReason()
    {
        // The dump 0.3 s after the click shows the progress message. A second later the store has
        // declined, and the message gives the reason.
        string output = HostRun.Play("wait 4; click SettingsButton; wait 0.5; click DisableAds; wait 0.3; screen; wait 1; screen");

        Assert.Contains("text Message/Panel/Text: Purchase in progress... | Please wait", HostRun.After(output, "screen"));
        string declined = HostRun.After(output, "screen", 2);
        Assert.Contains("text Message/Panel/Text: Purchase failed |  | Reason: Payment declined |  | Please try later", declined);
        // The DisableAds button stays, since nothing was bought.
        Assert.Contains("button DisableAds", declined);
    }

    [Fact]
    public void OnIosPurchasesAreRestoredThroughTheStore()
    {
        string output = HostRun.Play("wait 4; click SettingsButton; wait 0.5; screen; click RestorePurchase; wait 1.2", "--platform IPhonePlayer");

        string shown = HostRun.After(output, "screen");
        // On iPhone the settings show RestorePurchase and no GameServices switch.
        Assert.Contains("button RestorePurchase", shown);
        Assert.DoesNotContain("button GameServices", shown);
        Assert.Contains("Store: restore transactions finished", HostRun.After(output, "wait 1.2"));
    }

    [Fact]
    public void DevModeTogglesAdsTestsThemShowsLogsSavesScreensAndDeletesProgress()
    {
        string prefs = HostRun.NewPrefs();
        string output = HostRun.Play("wait 4; tap; wait 0.55; tap; wait 0.55; tap; wait 0.55; tap; wait 0.55; tap; wait 1; screen; "
            + "click SettingsButton; wait 0.5; screen; click InterstitialAds; click BannerAds; click TestAllAds; click ShowLogs; wait 0.1; screen; "
            + "click ShowLogs; key S; click RestartGame; wait 0.5; screen", "--dev", prefs);

        Assert.Contains("Crystals/Text: 1000", HostRun.After(output, "screen"));
        // Before toggling, the interstitial mark is shown and the banner mark is not. One click on
        // each flips both.
        Assert.Contains("mark InterstitialAds/Image", HostRun.After(output, "screen", 2));
        Assert.DoesNotContain("mark BannerAds/Image", HostRun.After(output, "screen", 2));
        Assert.Contains("Heyzap: mediation test suite opens", HostRun.After(output, "click TestAllAds"));
        string toggled = HostRun.After(output, "screen", 3);
        Assert.DoesNotContain("mark InterstitialAds/Image", toggled);
        Assert.Contains("mark BannerAds/Image", toggled);
        Assert.Contains("mark ShowLogs/Image", toggled);
        // The log screen, turned on by ShowLogs, shows the line written by the test-all-ads call.
        Assert.Matches("text ScreenLogger: .*Ads::test\\(\\)", toggled);

        Assert.Contains("[screen] saved ", HostRun.After(output, "key S"));
        // Key S saves exactly one screenshot beside the prefs file.
        Assert.Single(Directory.GetFiles(Path.GetDirectoryName(prefs), "Screenshot_*.png"));
        string restarted = HostRun.After(output, "screen", 4);
        Assert.DoesNotContain("ScreenLogger", restarted);
        Assert.Contains("text BlockingMessage/Panel/Title: Progress deleted", restarted);
        // RestartGame in dev mode hides the logs, shows a blocking "Progress deleted" message and
        // removes the save5model key from the prefs file.
        Assert.DoesNotContain("save5model", File.ReadAllText(prefs));
    }
}
