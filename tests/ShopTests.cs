/*
 * Drives the whole game through HostRun with scripted input and checks the text it prints,
 * covering screens, world dumps, audio cues, analytics lines and popups. Each test passes Play a
 * semicolon-separated command script and prefs built by HostRun.SavedPrefs, whose last argument
 * matches the crystal count shown at start. The output is then sliced with HostRun.After, whose
 * number picks which repeat of a marker such as "screen" or "world" to read from, in script order.
 * The tests follow the shop from buying and selecting skins to the Random sample and the skin
 * buttons on the main screen.
 */
using System.Text.RegularExpressions;
using Xunit;

public class ShopTests
{
    [Fact]
    public void TheShopSellsSelectsAndAppliesSkins()
    {
        // The script buys two platforms, selects an owned one, tries two balls, then dumps the
        // world twice 2.8 seconds apart before leaving the shop.
        string output = HostRun.Play("wait 4; click ShopButton; wait 0.5; screen; click Platform_019; click Platform_009; wait 0.6; screen; "
            + "click Platform_004; screen; click Ball_014; click Ball_001; wait 0.6; screen; click Platform_011; world; wait 2.8; world; "
            + "click ShopBack; wait 0.5; world", "", HostRun.SavedPrefs(5, 3, 60));

        string opened = HostRun.After(output, "screen");
        Assert.Contains("text Shop/Panel/Top/Title: Store", opened);
        Assert.Contains("text Shop/Panel/Top/Crystals/Text: 60", opened);
        // A locked skin shows its lock and price, while the selected skin carries the border.
        Assert.Contains("mark Ball_014/LockedBack/Lock", opened);
        Assert.Contains("text Ball_014/LockedBack/Price/Text: 10", opened);
        Assert.Contains("text Ball_010/Random/Text: Random", opened);
        Assert.Contains("mark Ball_010/Border", opened);
        Assert.DoesNotContain("Ball_000/LockedBack", opened);

        // bought with crystals, with the spend sound
        Assert.Contains("[audio] crystal_spend", HostRun.After(output, "click Platform_019"));
        string bought = HostRun.After(output, "screen", 2);
        // The two platform purchases take the 60 crystals down to 15.
        Assert.Contains("Crystals/Text: 15", bought);
        Assert.DoesNotContain("Platform_019/LockedBack", bought);
        Assert.DoesNotContain("Platform_009/LockedBack", bought);

        // an owned skin is selected
        Assert.Contains("mark Platform_004/Border", HostRun.After(output, "screen", 3));
        // Selecting "004" moves the border off "011", so only one platform is marked.
        Assert.DoesNotContain("mark Platform_011/Border", HostRun.After(output, "screen", 3));

        // too dear: nothing spent
        string short_ = HostRun.After(output, "screen", 4);
        Assert.Contains("Popup(Clone): Not enough crystals...", short_);
        // "Ball_014" costs 10, so 15 - 10 leaves 5, and the failed "Ball_001" leaves the count at
        // 5.
        Assert.Contains("Crystals/Text: 5", short_);
        Assert.Contains("[audio] crystal_not_enough", HostRun.After(output, "click Ball_001"));

        // Random turns the platform sample between the owned skins
        string before = Regex.Match(HostRun.After(output, "world"), "shop samples (\\S+) (\\S+)").Groups[2].Value;
        string after = Regex.Match(HostRun.After(output, "world", 2), "shop samples (\\S+) (\\S+)").Groups[2].Value;
        Assert.Contains(before, new[] { "platform_019", "platform_009" });
        Assert.Contains(after, new[] { "platform_019", "platform_009" });
        Assert.NotEqual(before, after);

        // After leaving the shop, the world uses one of the bought platforms and the bought ball.
        string applied = HostRun.After(output, "world", 3);
        Assert.Matches("platform 0 .* platform_0(19|09)", applied);
        Assert.Contains("ball_014", applied);
    }

    [Fact]
    public void SkinButtonsUnlockARandomSkinWhenAffordable()
    {
        // Starting with 40 crystals, one ball skin at 10 leaves 30 for the platform button.
        string output = HostRun.Play("wait 4; screen; click BallSkinButton; wait 1.5; screen; world; click NewBallOk; wait 0.5; "
            + "click PlatformSkinButton; wait 1.5; screen", "", HostRun.SavedPrefs(5, 3, 40));

        string ready = HostRun.After(output, "screen");
        // "Ready" and the exclamation mark appear only when the crystals cover the price.
        Assert.Contains("text BallSkinButton/Counter: Ready", ready);
        Assert.Contains("mark BallSkinButton/Exclamation", ready);
        Assert.Contains("text PlatformSkinButton/Counter: Ready", ready);

        // the tier-1 price comes first
        Assert.Contains("skin_unlocked, params: {type: ball; skin_id: 014", HostRun.After(output, "click BallSkinButton"));
        string ball = HostRun.After(output, "screen", 2);
        Assert.Contains("text NewBall/Panel/Title: New ball", ball);
        Assert.Contains("text NewBall/Panel/Opened: 1 of 27", ball);
        Assert.Contains("Crystals/Text: 30", ball);
        // Once the skin is bought, the ball button is no longer on screen.
        Assert.DoesNotContain("BallSkinButton", ball);
        Assert.Contains("ball_014", HostRun.After(output, "world"));

        string platform = HostRun.After(output, "screen", 3);
        Assert.Contains("text NewPlatform/Panel/Title: New platform", platform);
        // The platform button follows the same rule and unlocks "019" first.
        Assert.Contains("skin_id: 019", HostRun.After(output, "click PlatformSkinButton"));
    }

    [Fact]
    public void ASkinButtonShortOfCrystalsShowsTheWayThere()
    {
        // Five crystals against a price of 10 leaves both buttons short.
        string output = HostRun.Play("wait 4; screen; click BallSkinButton; wait 1.5; screen", "", HostRun.SavedPrefs(5, 1, 5));

        string shown = HostRun.After(output, "screen");
        // The counter shows crystals against the price instead of "Ready", with no exclamation
        // mark, and the platform button is not shown.
        Assert.Contains("text BallSkinButton/Counter: 5/10", shown);
        Assert.DoesNotContain("BallSkinButton/Exclamation", shown);
        Assert.DoesNotContain("PlatformSkinButton", shown);
        string clicked = HostRun.After(output, "screen", 2);
        // Clicking anyway brings up the popup and spends nothing.
        Assert.Contains("Popup(Clone): Not enough crystals...", clicked);
        Assert.Contains("Crystals/Text: 5", clicked);
    }
}
