// Stand-in for CloudOnce's UnifiedAchievement and UnifiedLeaderboard (Trollpants CloudOnce plug-in, absent here): what is reported is kept in memory.
using System;
using System.Collections.Generic;
using Trollpants.CloudOnce.Internal.Providers;

namespace Trollpants.CloudOnce.Internal
{
    public class UnifiedAchievement
    {
        public static readonly List<string> unlocked = new List<string>();
        public static readonly List<KeyValuePair<string, double>> increments = new List<KeyValuePair<string, double>>();

        readonly string id;

        public UnifiedAchievement(string internalID, string platformID)
        {
            id = platformID;
        }

        public bool IsUnlocked
        {
            // Reads only the unlocks made in this run from a static list, while CloudOnce reports
            // the achievement's state from the platform.
            get { return unlocked.Contains(id); }
        }

        public void Unlock(Action<CloudRequestResult<bool>> onComplete = null)
        {
            bool ok = GooglePlayGamesCloudProvider.CanReport("unlock " + id);
            if (ok && !IsUnlocked)
            {
                unlocked.Add(id);
            }
            GooglePlayGamesCloudProvider.Answer(ok, onComplete);
        }

        public void Increment(double progress, Action<CloudRequestResult<bool>> onComplete = null)
        {
            bool ok = GooglePlayGamesCloudProvider.CanReport("increment " + id);
            if (ok)
            {
                increments.Add(new KeyValuePair<string, double>(id, progress));
                if (progress >= 100.0 && !IsUnlocked)
                {
                    unlocked.Add(id);
                }
            }
            GooglePlayGamesCloudProvider.Answer(ok, onComplete);
        }
    }

    public class UnifiedLeaderboard
    {
        public static readonly List<KeyValuePair<string, long>> submitted = new List<KeyValuePair<string, long>>();

        readonly string id;

        public UnifiedLeaderboard(string internalID, string platformID)
        {
            id = platformID;
        }

        public void SubmitScore(long score, Action<CloudRequestResult<bool>> onComplete = null)
        {
            bool ok = GooglePlayGamesCloudProvider.CanReport("submit to " + id);
            if (ok)
            {
                submitted.Add(new KeyValuePair<string, long>(id, score));
            }
            GooglePlayGamesCloudProvider.Answer(ok, onComplete);
        }

        public void ShowOverlay()
        {
            Cloud.Provider.Leaderboards.ShowOverlay(id);
        }
    }
}
