using System;
using System.Diagnostics;
using System.IO;

// Starts the host as a player would, feeds it a command script and returns what it printed.
public static class HostRun
{
    public static string Play(string script, string options = "", string prefs = null)
    {
        prefs = prefs ?? NewPrefs();
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" --prefs \"" + prefs + "\" --seed 7 " + options)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = Path.GetDirectoryName(prefs)
        };
        using (Process host = Process.Start(start))
        {
            host.StandardInput.Write(script.Replace("; ", "\n") + "\n");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output + host.StandardError.ReadToEnd();
        }
    }

    // Saved progress of a player past the first rounds' tutorial, whose next gift is far away
    // unless a time for it is given, with more tutorial steps done when named.
    public static string SavedPrefs(int bestScore, int gamesPlayed, int money = 0, long giftAt = 4102444800000, string steps = "")
    {
        string prefs = NewPrefs();
        string model = "{\"bestScore\":" + bestScore + ",\"gamesPlayed\":" + gamesPlayed + ",\"money\":" + money
            + ",\"soundOn\":true,\"musicOn\":true,\"adsEnabled\":true,\"forcedAdsEnabled\":true,\"interstitialAdsEnabled\":true"
            + ",\"gameServicesOn\":true,\"selectedLanguage\":42,\"freeGiftStartTimestamp\":" + giftAt + ",\"shopItems\":[]}";
        string keys = "start split perfect farewell gain gain2 gift_0 " + steps;
        string tutorial = "{\"stepsKeys\":[\"" + string.Join("\",\"", keys.Trim().Split(' ')) + "\"],"
            + "\"stepsStatus\":[" + string.Join(",", System.Linq.Enumerable.Repeat("true", keys.Trim().Split(' ').Length)) + "]}";
        File.WriteAllText(prefs, Newtonsoft.Json.JsonConvert.SerializeObject(new System.Collections.Generic.Dictionary<string, string> {
            { "save5model", model }, { "save5tutorial", tutorial } }));
        return prefs;
    }

    public static string NewPrefs()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return Path.Combine(folder, "prefs.json");
    }

    // What the n-th run of a command printed, up to the next command.
    public static string After(string output, string command, int n = 1)
    {
        int at = -1;
        for (int i = 0; i < n; i++) at = output.IndexOf("> " + command + "\n", at + 1, StringComparison.Ordinal);
        if (at < 0) return "";
        int end = output.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
        return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
    }
}
