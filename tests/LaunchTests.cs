/*
 * Drives the whole game through HostRun.Play with a script of commands and checks the text it
 * prints: the preloader bar at launch, then the start screen and the looping theme after four
 * seconds of waiting.
 */
using Xunit;

public class LaunchTests
{
    [Fact]
    public void PreloaderFillsThenMusicAndTapToStart()
    {
        string output = HostRun.Play("screen; wait 4; screen");

        string first = HostRun.After(output, "screen");
        Assert.Contains("bar PreloaderCanvas/Preloader/ProgressBar: 0%", first);
        string last = HostRun.After(output, "screen", 2);
        Assert.DoesNotContain("ProgressBar", last);
        Assert.Contains("text GameCanvas/GameScreen/StartText: Tap to start", last);
        Assert.Contains("[audio] play theme_1 (loop)", HostRun.After(output, "wait 4"));
        Assert.DoesNotContain("Error", output);
    }

    [Fact]
    public void StartsInTheSystemLanguageAndFallsBackToEnglish()
    {
        Assert.Contains("StartText: Коснись экрана, чтобы начать", HostRun.Play("wait 4; screen", "--language Russian"));
        // The host language is set to Japanese and the English start text is expected, so a
        // language the game has no texts for falls back to English.
        Assert.Contains("StartText: Tap to start", HostRun.Play("wait 4; screen", "--language Japanese"));
    }
}
