// Stand-in for CloudOnce's Google Play Games provider (Trollpants CloudOnce plug-in, absent here): signs a local player in, no account, no network; overlays recorded.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Trollpants.CloudOnce.Internal
{
    public abstract class CloudServiceSingletonBase<T> : MonoBehaviour where T : CloudServiceSingletonBase<T>
    {
        static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<T>();
                }
                return s_Instance;
            }
        }
    }
}

namespace Trollpants.CloudOnce.Internal.Providers
{
    public interface ICloudProvider
    {
        string PlayerDisplayName { get; }
        bool IsSignedIn { get; }
        GenericAchievementsWrapper Achievements { get; }
        GenericLeaderboardsWrapper Leaderboards { get; }
        event UnityAction OnInitializeComplete;
        event UnityAction OnSignedIn;
        event UnityAction OnSignInFailed;
        void Initialize(bool activateCloudSave = true);
        void ShutDown();
    }

    public sealed class GooglePlayGamesCloudProvider : CloudServiceSingletonBase<GooglePlayGamesCloudProvider>, ICloudProvider
    {
        readonly GenericAchievementsWrapper achievements = new GenericAchievementsWrapper();
        readonly GenericLeaderboardsWrapper leaderboards = new GenericLeaderboardsWrapper();

        public static bool IsGuestUserDefault { get; set; }

        public event UnityAction OnInitializeComplete;
        public event UnityAction OnSignedIn;
        public event UnityAction OnSignInFailed;

        public bool IsSignedIn { get; private set; }

        public string PlayerDisplayName
        {
            // Returns a fixed name, where the real provider gives the signed-in account's display
            // name.
            get { return IsSignedIn ? "Player" : string.Empty; }
        }

        public GenericAchievementsWrapper Achievements
        {
            get { return achievements; }
        }

        public GenericLeaderboardsWrapper Leaderboards
        {
            get { return leaderboards; }
        }

        /// <summary>
        /// Signs in at once and raises OnSignedIn and then OnInitializeComplete inside the call, so
        /// handlers added afterwards never receive them, and activateCloudSave is ignored. The real
        /// provider signs in to Google Play Games asynchronously and can raise OnSignInFailed,
        /// which this stub never does.
        /// </summary>
        public void Initialize(bool activateCloudSave = true)
        {
            IsSignedIn = true;
            Debug.Log("CloudOnce: local player signed in");
            if (OnSignedIn != null)
            {
                OnSignedIn();
            }
            if (OnInitializeComplete != null)
            {
                OnInitializeComplete();
            }
        }

        public void SignOut()
        {
            IsSignedIn = false;
        }

        public void ShutDown()
        {
            IsSignedIn = false;
            OnInitializeComplete = null;
            OnSignedIn = null;
            OnSignInFailed = null;
        }

        internal static bool CanReport(string what)
        {
            if (Instance.IsSignedIn)
            {
                return true;
            }
            Debug.LogWarning("CloudOnce: can't " + what + ", no player is signed in.");
            return false;
        }

        internal static void Answer(bool ok, Action<CloudRequestResult<bool>> onComplete)
        {
            if (onComplete != null)
            {
                onComplete(new CloudRequestResult<bool>(ok, ok ? null : "Not signed in."));
            }
        }
    }

    public class GenericAchievementsWrapper
    {
        public static int overlaysShown;

        public void ShowOverlay()
        {
            if (GooglePlayGamesCloudProvider.CanReport("show achievements"))
            {
                overlaysShown++;
                Debug.Log("CloudOnce: achievements overlay");
            }
        }
    }

    public class GenericLeaderboardsWrapper
    {
        public static readonly List<string> overlaysShown = new List<string>();

        public void ShowOverlay(string leaderboardID = "")
        {
            if (GooglePlayGamesCloudProvider.CanReport("show leaderboards"))
            {
                overlaysShown.Add(leaderboardID);
                Debug.Log("CloudOnce: leaderboard overlay " + leaderboardID);
            }
        }
    }
}
