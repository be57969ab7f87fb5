/*
 * Checks achievement reporting, the back-button order of dialogs, the model's save and load, and
 * merging an older tutorial save, all against shared singletons. Reported sets the three counters
 * on Model and listens on Application.logMessageReceived while updateAchievements runs. It returns
 * each log line with the "GameServiceManager: achievement " prefix cut off, so the tests read
 * names, progress and unlocks as plain text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class ServicesRulesTests
{
    static List<string> Reported(int gamesPlayed, int platformGains, int bestScore)
    {
        Model.inst.gamesPlayed = gamesPlayed;
        Model.inst.platformGains = platformGains;
        Model.inst.bestScore = bestScore;
        List<string> log = new List<string>();
        Application.LogCallback collect = (message, stack, type) => log.Add(message.Replace("GameServiceManager: achievement ", ""));
        // The handler is removed right after the call, so log lines from later tests do not land
        // in this list.
        Application.logMessageReceived += collect;
        GameServices.inst.updateAchievements();
        Application.logMessageReceived -= collect;
        return log;
    }

    [Theory]
    [InlineData(24, "Games Played 25 progress 96%", "")]
    [InlineData(25, "Games Played 25 progress 100%", "")]
    [InlineData(26, "Games Played 50 progress 52%", "Games Played 25")]
    [InlineData(1001, "", "Games Played 25,Games Played 50,Games Played 100,Games Played 500,Games Played 1000")]
    public void GamesPlayedUnlockPassedStepsAndReportTheNext(int games, string progress, string unlocked)
    {
        // Worked case: at 26 games, step 25 is unlocked and step 50 reports 26 / 50 = 52%. At 24
        // the report is 24 / 25 = 96%. At 1001 every step up to 1000 is unlocked and no progress
        // line is written.
        List<string> log = Reported(games, 0, 0).Where(l => l.StartsWith("Games Played")).ToList();

        // Unlocked names are joined in log order, so the order of the steps is checked too.
        Assert.Equal(unlocked, string.Join(",", log.Where(l => l.EndsWith("unlocked")).Select(l => l.Replace(" unlocked", ""))));
        // A run with no progress line compares as an empty string.
        Assert.Equal(progress, log.FirstOrDefault(l => l.Contains("progress")) ?? "");
    }

    [Theory]
    [InlineData(49, "Stairs Enlarged 50 progress 98%", 0)]
    [InlineData(50, "Stairs Enlarged 50 progress 100%", 0)]
    [InlineData(300, "Stairs Enlarged 750 progress 40%", 3)]
    public void StairsEnlargedFollowTheSameSteps(int gains, string progress, int unlocked)
    {
        // Same scheme: 49 / 50 = 98%. 300 gains pass three steps and report 300 / 750 = 40% toward
        // the next one.
        List<string> log = Reported(0, gains, 0).Where(l => l.StartsWith("Stairs Enlarged")).ToList();

        Assert.Equal(unlocked, log.Count(l => l.EndsWith("unlocked")));
        Assert.Contains(progress, log);
    }

    [Theory]
    [InlineData(69, 0)]
    [InlineData(70, 1)]
    [InlineData(150, 3)]
    [InlineData(300, 5)]
    public void RanksUnlockAtTheirScoreWithoutProgress(int bestScore, int unlocked)
    {
        // Ranks write only unlock lines: 69 unlocks none, 70 the first, 150 three and 300 five.
        List<string> log = Reported(0, 0, bestScore).Where(l => l.StartsWith("Rank")).ToList();

        Assert.Equal(unlocked, log.Count);
        Assert.All(log, l => Assert.EndsWith("unlocked", l));
    }

    [Fact]
    public void BackClosesDialogsInItsOrder()
    {
        UIManager ui = UIManager.inst;
        ui.shopScreen.show();
        ui.rewardMessage.show(5);
        ui.settingsScreen.show();
        // Half a second of game time lets each dialog finish coming in, since back is ignored
        // while a dialog is still arriving.
        GameFixture.Play(0.5f);

        // Back closes the most recently opened dialog first: settings, then the reward message,
        // leaving the shop.
        ui.onBackButtonPressed();
        GameFixture.Play(0.5f);
        Assert.False(ui.settingsScreen.gameObject.activeSelf);
        Assert.True(ui.rewardMessage.gameObject.activeSelf);

        ui.onBackButtonPressed();
        GameFixture.Play(0.5f);
        Assert.False(ui.rewardMessage.gameObject.activeSelf);
        Assert.True(ui.shopScreen.gameObject.activeSelf);

        // a message whose OK is held back stays, and keeps the shop below it too
        ui.simpleMessage.show("title", "text", null, 5);
        GameFixture.Play(0.5f);
        ui.onBackButtonPressed();
        GameFixture.Play(0.5f);
        Assert.True(ui.simpleMessage.gameObject.activeSelf);
        Assert.True(ui.shopScreen.gameObject.activeSelf);

        // Once the five seconds pass, two presses close the message and then the shop. Closing
        // dialogs never requests quit.
        GameFixture.Play(5f);
        ui.onBackButtonPressed();
        GameFixture.Play(0.5f);
        ui.onBackButtonPressed();
        GameFixture.Play(0.5f);
        Assert.False(ui.simpleMessage.gameObject.activeSelf);
        Assert.False(ui.shopScreen.gameObject.activeSelf);
        Assert.False(Engine.quitRequested);
    }

    [Fact]
    public void ProgressIsSavedAndLoadedBack()
    {
        Model.inst.bestScore = 42;
        Model.inst.money = 17;
        Model.inst.soundOn = false;
        Model.inst.selectedLanguage = SystemLanguage.Italian;
        Model.inst.freeGiftTimeForWait = 20;
        // saveData writes to the prefs, and a fresh Model's init reads them back, so every field
        // set above has to survive the round trip.
        Model.inst.saveData();

        Model loaded = new Model();
        loaded.init();

        Assert.Equal(42, loaded.bestScore);
        Assert.Equal(17, loaded.money);
        Assert.False(loaded.soundOn);
        Assert.Equal(SystemLanguage.Italian, loaded.selectedLanguage);
        Assert.Equal(20, loaded.freeGiftTimeForWait);
        // Sound and language are set back so later tests run with sound on and
        // SystemLanguage.Unknown.
        Model.inst.soundOn = true;
        Model.inst.selectedLanguage = SystemLanguage.Unknown;
    }

    [Fact]
    public void AnOlderTutorialSaveMergesIntoTheCurrentSteps()
    {
        // Before the merge, gift_0 is done and farewell is not.
        Tutorial.inst.setStep("gift_0", true);
        Tutorial.inst.setStep("farewell", false);

        // an older build: fewer steps, one since renamed
        Tutorial.inst.setDataFromSave("{\"stepsKeys\":[\"start\",\"farewell\",\"old_step\"],\"stepsStatus\":[true,true,true]}");

        // A step ends up done if either side has it done. Steps only the save knows are added and
        // kept for the next save, and current steps missing from the save stay.
        Assert.True(Tutorial.inst.stepCompleted("start"));
        Assert.True(Tutorial.inst.stepCompleted("farewell"));
        Assert.True(Tutorial.inst.stepCompleted("gift_0"));
        Assert.True(Tutorial.inst.stepCompleted("old_step"));
        Assert.Contains("\"old_step\"", Tutorial.inst.getDataForSave());
    }
}
