// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Unity 5 engine, absent here): a local player, achievements kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    public static class Social
    {
        public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public static readonly List<string> overlays = new List<string>();
        static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        /// <summary>
        /// Progress is only stored, and success is always reported; Unity sends it to the platform.
        /// </summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements[achievementID] = progress;
            if (callback != null)
            {
                callback(true);
            }
        }

        public static void ShowAchievementsUI()
        {
            overlays.Add("Achievements");
            Console.WriteLine("Social: achievements overlay");
        }

        public static void ShowLeaderboardUI()
        {
            overlays.Add("Leaderboard");
            Console.WriteLine("Social: leaderboard overlay");
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName { get; private set; } = "";
        public string id { get; private set; } = "";

        /// <summary>
        /// This always succeeds at once with a fixed name and id; Unity signs in through the
        /// platform and reports its result.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            userName = "Player";
            id = "local";
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
