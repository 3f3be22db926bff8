// Stand-in for the Unity engine: UnityEngine.Social and UnityEngine.SocialPlatforms (sign-in fails unless a test
// allows it with StandIn.SocialPlatform.SignInSucceeds).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// The device's games platform: off by default; a restart of the player signs out.
    /// </summary>
    public static class SocialPlatform
    {
        public static bool SignInSucceeds;

        /// <summary>The progress reported for each achievement id while signed in.</summary>
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }

        bool completed { get; }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private static readonly ILocalUser user = new LocalUser();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                StandIn.SocialPlatform.Achievements[achievementID] = progress;
            }
            callback?.Invoke(user.authenticated);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] achievements = user.authenticated
                ? StandIn.SocialPlatform.Achievements.Select(a => (IAchievement)new Achievement(a.Key, a.Value >= 100.0)).ToArray()
                : new IAchievement[0];
            callback?.Invoke(achievements);
        }

        public static void ShowAchievementsUI()
        {
            // Only logs; Unity opens the platform's achievements screen.
            Debug.Log("Social.ShowAchievementsUI: no social platform");
        }

        private sealed class LocalUser : ILocalUser
        {
            private bool signedIn;

            public LocalUser()
            {
                StandIn.Player.OnReset += () => this.signedIn = false;
            }

            public bool authenticated
            {
                get { return this.signedIn; }
            }

            public void Authenticate(Action<bool> callback)
            {
                // The sign-in result comes from the test switch alone.
                this.signedIn = StandIn.SocialPlatform.SignInSucceeds;
                callback?.Invoke(this.signedIn);
            }
        }

        private sealed class Achievement : IAchievement
        {
            public Achievement(string id, bool completed)
            {
                this.id = id;
                this.completed = completed;
            }

            public string id { get; set; }

            public bool completed { get; private set; }
        }
    }
}
