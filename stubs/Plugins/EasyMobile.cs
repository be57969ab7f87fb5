/* Stand-in for the EasyMobile game services (EasyMobile.GameServiceManager, used by
 * src/GameServices.cs): signs a local player in when the device is online and raises the login
 * events, keeps reported scores (best per leaderboard) and achievement progress in memory, and
 * its leaderboard and achievement views print what it holds. */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace EasyMobile
{
    public static class GameServiceManager
    {
        public static event Action UserLoginSucceeded;
        public static event Action UserLoginFailed;

        const string LocalPlayer = "Local Player";

        static bool initialized;
        static bool signedIn;
        static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        static readonly Dictionary<string, double> achievementProgress = new Dictionary<string, double>();
        static readonly HashSet<string> unlockedAchievements = new HashSet<string>();

        // Sign-in answers at the next update, not at once, as a real login does.
        public static void Init()
        {
            Later.Call(0f, CompleteLogin);
        }

        static void CompleteLogin()
        {
            // The stub decides sign-in only by network reachability; EasyMobile's real Init signs
            // in through Game Center or Google Play Games.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("GameServiceManager: sign-in failed, no internet connection");
                if (UserLoginFailed != null)
                {
                    UserLoginFailed();
                }
                return;
            }

            signedIn = true;
            initialized = true;
            Debug.Log("GameServiceManager: initialized, " + LocalPlayer + " signed in");
            if (UserLoginSucceeded != null)
            {
                UserLoginSucceeded();
            }
        }

        // Initialized while a player is signed in; sign out ends it.
        public static bool IsInitialized()
        {
            return initialized && signedIn;
        }

        /// <summary>
        /// Only prints the best scores held in memory; the real call opens the platform's native
        /// leaderboard view.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
            if (!IsInitialized())
            {
                Debug.Log("GameServiceManager: cannot show leaderboards, not signed in");
                return;
            }
            Debug.Log("GameServiceManager: leaderboards of " + LocalPlayer
                + (bestScores.Count == 0 ? ": no scores" : ":"));
            foreach (KeyValuePair<string, long> board in bestScores)
            {
                Debug.Log("  " + board.Key + ": " + board.Value);
            }
        }

        /// <summary>
        /// Prints progress held in memory instead of opening the platform's native achievements
        /// view.
        /// </summary>
        public static void ShowAchievementsUI()
        {
            if (!IsInitialized())
            {
                Debug.Log("GameServiceManager: cannot show achievements, not signed in");
                return;
            }

            // Every achievement seen so far, in the order it was first reported.
            List<string> names = new List<string>(achievementProgress.Keys);
            foreach (string name in unlockedAchievements)
            {
                if (!names.Contains(name))
                {
                    names.Add(name);
                }
            }

            Debug.Log("GameServiceManager: achievements of " + LocalPlayer
                + (names.Count == 0 ? ": none yet" : ":"));
            foreach (string name in names)
            {
                if (unlockedAchievements.Contains(name))
                {
                    Debug.Log("  " + name + ": unlocked");
                }
                else
                {
                    Debug.Log("  " + name + ": " + FormatPercent(achievementProgress[name]));
                }
            }
        }

        /// <summary>
        /// Scores stay in this process's memory and the callback runs at once; the real call
        /// submits the score to the platform's leaderboard service.
        /// </summary>
        public static void ReportScore(long score, string leaderboardName, Action<bool> callback)
        {
            bool ok = IsInitialized();
            if (ok)
            {
                long best;
                if (!bestScores.TryGetValue(leaderboardName, out best) || score > best)
                {
                    bestScores[leaderboardName] = score;
                }
                Debug.Log("GameServiceManager: score " + score + " reported to " + leaderboardName
                    + " (best " + bestScores[leaderboardName] + ")");
            }
            else
            {
                Debug.Log("GameServiceManager: score " + score + " not reported to " + leaderboardName
                    + ", not signed in");
            }
            Answer(callback, ok);
        }

        public static void ReportAchievementProgress(string achievementName, double progress, Action<bool> callback)
        {
            bool ok = IsInitialized();
            if (ok)
            {
                double known;
                if (!achievementProgress.TryGetValue(achievementName, out known) || progress > known)
                {
                    achievementProgress[achievementName] = progress;
                }
                Debug.Log("GameServiceManager: achievement " + achievementName + " progress "
                    + FormatPercent(progress));
            }
            else
            {
                Debug.Log("GameServiceManager: achievement " + achievementName
                    + " progress not reported, not signed in");
            }
            Answer(callback, ok);
        }

        public static void UnlockAchievement(string achievementName, Action<bool> callback)
        {
            bool ok = IsInitialized();
            if (ok)
            {
                unlockedAchievements.Add(achievementName);
                Debug.Log("GameServiceManager: achievement " + achievementName + " unlocked");
            }
            else
            {
                Debug.Log("GameServiceManager: achievement " + achievementName
                    + " not unlocked, not signed in");
            }
            Answer(callback, ok);
        }

        public static void SignOut()
        {
            Debug.Log(signedIn ? "GameServiceManager: " + LocalPlayer + " signed out"
                : "GameServiceManager: sign out, nobody was signed in");
            signedIn = false;
            initialized = false;
        }

        static void Answer(Action<bool> callback, bool ok)
        {
            if (callback != null)
            {
                callback(ok);
            }
        }

        static string FormatPercent(double progress)
        {
            return progress.ToString("0.##", CultureInfo.InvariantCulture) + "%";
        }
    }

    // Type-only: named by src/EasyMobile/IClipPlayer.cs, no job calls it.
    public class AnimatedClip
    {
    }
}
