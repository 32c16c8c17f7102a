// A stand-in for the Prime31 Play Game Services and Chartboost plug-ins for Android, and for the
// engine's AndroidJavaObject bridge, written for this project. Each call prints one line and is
// answered by a plain local service: a local player signs in, scores and achievements are kept
// in memory, ads are "shown" at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public enum GPGToastPlacement { Top }

    public static class GPGManager
    {
#pragma warning disable CS0414 // failures this local service never meets are still declared
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;
        public static event Action<string, string> submitScoreFailedEvent;
        public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
        public static event Action<string, string> unlockAchievementFailedEvent;
        public static event Action<string, bool> unlockAchievementSucceededEvent;
        public static event Action<string, string> incrementAchievementFailedEvent;
        public static event Action<string, bool> incrementAchievementSucceededEvent;
#pragma warning restore CS0414

        internal static void RaiseAuthenticationSucceeded(string player) { authenticationSucceededEvent?.Invoke(player); }
        internal static void RaiseSubmitScoreFailed(string id, string error) { submitScoreFailedEvent?.Invoke(id, error); }
        internal static void RaiseSubmitScoreSucceeded(string id, Dictionary<string, object> info) { submitScoreSucceededEvent?.Invoke(id, info); }
        internal static void RaiseUnlockFailed(string id, string error) { unlockAchievementFailedEvent?.Invoke(id, error); }
        internal static void RaiseUnlockSucceeded(string id, bool newlyUnlocked) { unlockAchievementSucceededEvent?.Invoke(id, newlyUnlocked); }
        internal static void RaiseIncrementFailed(string id, string error) { incrementAchievementFailedEvent?.Invoke(id, error); }
        internal static void RaiseIncrementSucceeded(string id, bool newlyUnlocked) { incrementAchievementSucceededEvent?.Invoke(id, newlyUnlocked); }

        internal static void ClearEvents()
        {
            authenticationSucceededEvent = null; authenticationFailedEvent = null;
            submitScoreFailedEvent = null; submitScoreSucceededEvent = null;
            unlockAchievementFailedEvent = null; unlockAchievementSucceededEvent = null;
            incrementAchievementFailedEvent = null; incrementAchievementSucceededEvent = null;
        }
    }

    public static class PlayGameServices
    {
        public const string kLocalPlayer = "Player";
        private const string kNotSignedIn = "not signed in";

        private static string sPlayer;
        private static readonly Dictionary<string, Dictionary<string, long>> sScores = new Dictionary<string, Dictionary<string, long>>();
        private static readonly HashSet<string> sUnlocked = new HashSet<string>();
        private static readonly Dictionary<string, int> sSteps = new Dictionary<string, int>();

        // The host's reset between runs for every Prime31 stand-in: clears sign-in, kept scores and
        // achievements, and all event subscribers, Chartboost's too (a fresh process has none).
        internal static void Reset()
        {
            sPlayer = null;
            sScores.Clear();
            sUnlocked.Clear();
            sSteps.Clear();
            GPGManager.ClearEvents();
            ChartboostAndroid.Reset();
        }

        private static void Print(string line) { Host.Print("[play games] " + line); }

        public static void setAchievementToastSettings(GPGToastPlacement placement, int offset)
        {
            Print("setAchievementToastSettings " + placement + " " + offset);
        }

        public static void authenticate()
        {
            sPlayer = kLocalPlayer;
            Print("authenticate: signed in as " + sPlayer);
            GPGManager.RaiseAuthenticationSucceeded(sPlayer);
        }

        public static bool isSignedIn()
        {
            Print("isSignedIn: " + (sPlayer != null ? "yes" : "no"));
            return sPlayer != null;
        }

        public static void signOut()
        {
            sPlayer = null;
            Print("signOut");
        }

        public static void submitScore(string leaderboardId, long score, string scoreTag)
        {
            if (sPlayer == null)
            {
                Print("submitScore " + leaderboardId + " " + score + ": " + kNotSignedIn);
                GPGManager.RaiseSubmitScoreFailed(leaderboardId, kNotSignedIn);
                return;
            }
            if (!sScores.TryGetValue(leaderboardId, out Dictionary<string, long> board))
                sScores[leaderboardId] = board = new Dictionary<string, long>();
            bool newBest = !board.TryGetValue(sPlayer, out long best) || score > best;
            if (newBest) board[sPlayer] = score;
            Print("submitScore " + leaderboardId + " " + score + (newBest ? ": new best" : ": best stays " + best));
            GPGManager.RaiseSubmitScoreSucceeded(leaderboardId, new Dictionary<string, object>
            {
                { "leaderboardId", leaderboardId }, { "score", score }, { "scoreTag", scoreTag ?? string.Empty }, { "newBest", newBest }
            });
        }

        public static void showLeaderboard(string leaderboardId)
        {
            Print("showLeaderboard " + Board(leaderboardId));
        }

        public static void showLeaderboards()
        {
            Print("showLeaderboards " + (sScores.Count == 0 ? "(none)" : string.Join("; ", sScores.Keys.OrderBy(k => k, StringComparer.Ordinal).Select(Board))));
        }

        private static string Board(string id)
        {
            if (!sScores.TryGetValue(id, out Dictionary<string, long> board) || board.Count == 0) return id + ": no scores";
            return id + ": " + string.Join(", ", board.OrderByDescending(p => p.Value).Select(p => p.Key + " " + p.Value));
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
            if (sPlayer == null)
            {
                Print("unlockAchievement " + achievementId + ": " + kNotSignedIn);
                GPGManager.RaiseUnlockFailed(achievementId, kNotSignedIn);
                return;
            }
            bool newlyUnlocked = sUnlocked.Add(achievementId);
            Print("unlockAchievement " + achievementId + (newlyUnlocked ? ": unlocked" : ": already unlocked"));
            GPGManager.RaiseUnlockSucceeded(achievementId, newlyUnlocked);
        }

        public static void incrementAchievement(string achievementId, int numSteps)
        {
            if (sPlayer == null)
            {
                Print("incrementAchievement " + achievementId + " " + numSteps + ": " + kNotSignedIn);
                GPGManager.RaiseIncrementFailed(achievementId, kNotSignedIn);
                return;
            }
            sSteps.TryGetValue(achievementId, out int steps);
            sSteps[achievementId] = steps += numSteps;
            Print("incrementAchievement " + achievementId + " " + numSteps + ": " + steps + " steps");
            GPGManager.RaiseIncrementSucceeded(achievementId, false);
        }

        public static void showAchievements()
        {
            List<string> items = new List<string>();
            foreach (string id in sUnlocked.Union(sSteps.Keys).OrderBy(k => k, StringComparer.Ordinal))
                items.Add(id + (sUnlocked.Contains(id) ? " unlocked" : " " + sSteps[id] + " steps"));
            Print("showAchievements " + (items.Count == 0 ? "(none)" : string.Join(", ", items)));
        }
    }

    public static class ChartboostAndroidManager
    {
        public static event Action<string> didCacheInterstitialEvent;
#pragma warning disable CS0414 // the local service always caches
        public static event Action<string, string> didFailToCacheInterstitialEvent;
#pragma warning restore CS0414
        public static event Action<string, string> didFinishInterstitialEvent;
        public static event Action<int> didCompleteRewardedVideoEvent;

        internal static void RaiseCached(string location) { didCacheInterstitialEvent?.Invoke(location); }
        internal static void RaiseFinished(string location, string reason) { didFinishInterstitialEvent?.Invoke(location, reason); }
        internal static void RaiseRewarded(int amount) { didCompleteRewardedVideoEvent?.Invoke(amount); }

        internal static void ClearEvents()
        {
            didCacheInterstitialEvent = null; didFailToCacheInterstitialEvent = null;
            didFinishInterstitialEvent = null; didCompleteRewardedVideoEvent = null;
        }
    }

    public static class ChartboostAndroid
    {
        public const int kRewardAmount = 10;

        // Clears every event subscriber; called from PlayGameServices.Reset. Nothing else is kept.
        internal static void Reset() { ChartboostAndroidManager.ClearEvents(); }

        private static void Print(string line) { Host.Print("[chartboost] " + line); }

        public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
        {
            Print("init");
        }

        public static void cacheInterstitial(string location)
        {
            Print("cacheInterstitial " + location);
            ChartboostAndroidManager.RaiseCached(location);
        }

        public static void cacheMoreApps(string location)
        {
            Print("cacheMoreApps " + location);
        }

        public static void showInterstitial(string location)
        {
            Print("showInterstitial " + location);
            ChartboostAndroidManager.RaiseFinished(location, "closed");
        }

        public static void showMoreApps(string location)
        {
            Print("showMoreApps " + location);
        }

        public static void showRewardedVideo(string location)
        {
            Print("showRewardedVideo " + location + ": reward " + kRewardAmount);
            ChartboostAndroidManager.RaiseRewarded(kRewardAmount);
        }
    }
}

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string mClassName;

        /// <summary>
        /// The arguments are ignored and no Java object is made, unlike Unity, which constructs the
        /// named Java class with them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { mClassName = className; }

        /// <summary>
        /// Only prints the call, with each argument as invariant-culture text and line breaks
        /// removed or escaped, unlike Unity, which calls the Java method.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            string list = args == null ? string.Empty : string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)));
            Host.Print(("[android] " + mClassName + "." + methodName + "(" + list + ")").Replace("\r", "").Replace("\n", "\\n"));
        }

        /// <summary>
        /// Empty, unlike Unity, which releases the Java object reference here.
        /// </summary>
        public void Dispose() { }
    }
}
