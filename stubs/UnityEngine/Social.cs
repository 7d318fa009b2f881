// Stand-in for the Unity engine (not rebuilt): the Social API front (Social, ISocialPlatform, ILocalUser).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    // Active until a platform is activated: nobody can sign in and every report fails.
    internal sealed class NoSocialPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "No social platform is active");
        public bool authenticated => false;
        public string userName => "";
        public string id => "";
        public Texture2D image => null;
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
        public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform s_active;
        /// <summary>
        /// Unity falls back to its built-in local platform, where a user can authenticate; this
        /// stub falls back to NoSocialPlatform instead.
        /// </summary>
        public static ISocialPlatform Active { get => s_active ??= new NoSocialPlatform(); set => s_active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
        internal static void ResetState() { s_active = null; }
    }
}
