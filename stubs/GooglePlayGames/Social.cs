// Stand-in for UnityEngine.Social (the social platform API backed by Google Play Games).
// Authentication always succeeds (answered at the next frame); reported achievements are remembered in Social.ReportedAchievements.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        // Test hook: achievement id -> progress reported while signed in.
        public static readonly Dictionary<string, double> ReportedAchievements = new Dictionary<string, double>();

        // Test hook: whether the local user is signed in (sign-out clears it).
        public static bool Authenticated;

        private static readonly ILocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool success = Authenticated;
            if (success) ReportedAchievements[achievementID] = progress;
            Debug.Log("Social: ReportProgress " + achievementID + " " + progress + " success=" + success);
            if (callback != null) callback(success);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements (" + ReportedAchievements.Count + ")");
            foreach (KeyValuePair<string, double> a in ReportedAchievements)
                Debug.Log("Social: achievement " + a.Key + " " + a.Value);
        }

        internal static void Reset()
        {
            Authenticated = false;
            ReportedAchievements.Clear();
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get { return Authenticated; } }

            // The service answers later, as the real sign-in does: at the next frame.
            public void Authenticate(Action<bool> callback)
            {
                EngineDriver.NextFrame(() =>
                {
                    Authenticated = true;
                    Debug.Log("Social: local user authenticated");
                    if (callback != null) callback(true);
                });
            }
        }
    }
}
