// Stand-in for Google Play Games (sign-in service): signs in a local player through Social on a later frame and keeps reports.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool RequestsServerAuthCode { get; private set; }

        public class Builder
        {
            readonly PlayGamesClientConfiguration m_config = new PlayGamesClientConfiguration();
            public Builder RequestServerAuthCode(bool request) { m_config.RequestsServerAuthCode = request; return this; }
            public PlayGamesClientConfiguration Build() => m_config;
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        readonly PlayGamesPlatform m_platform;
        internal PlayGamesLocalUser(PlayGamesPlatform platform) { m_platform = platform; }
        public void Authenticate(Action<bool, string> callback) => m_platform.Authenticate(callback);
        public bool authenticated { get; internal set; }
        public string userName { get; internal set; } = "";
        public string id { get; internal set; } = "";
        public Texture2D image { get; internal set; }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        // Test switches: sign-in fails when FailSignIn is set; the signed-in player's name and id.
        public static bool FailSignIn { get; set; }
        public static string PlayerName { get; set; } = "Player";
        public static string PlayerId { get; set; } = "g0000000001";

        static PlayGamesPlatform s_instance;
        public static PlayGamesPlatform Instance => s_instance ??= new PlayGamesPlatform();
        public static PlayGamesClientConfiguration Configuration { get; private set; }

        readonly PlayGamesLocalUser m_user;
        PlayGamesPlatform() { m_user = new PlayGamesLocalUser(this); SavedGame = new BasicApi.SavedGame.SavedGameClient(m_user); }

        // Cloud save of the signed-in player.
        public BasicApi.SavedGame.SavedGameClient SavedGame { get; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Configuration = configuration; }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => m_user;
        public Dictionary<string, double> Achievements { get; } = new Dictionary<string, double>();
        public Dictionary<string, long> Leaderboards { get; } = new Dictionary<string, long>();
        public int SignInCount { get; private set; }
        public int AchievementsUICount { get; private set; }
        public int LeaderboardUICount { get; private set; }

        /// <summary>
        /// No sign-in prompt appears here: the answer comes one frame later, and its outcome
        /// depends only on FailSignIn.
        /// </summary>
        public void Authenticate(Action<bool, string> callback)
        {
            Engine.After(1, () =>
            {
                if (FailSignIn)
                {
                    m_user.authenticated = false;
                    callback?.Invoke(false, "Sign-in failed");
                    return;
                }
                SignInCount++;
                m_user.authenticated = true;
                m_user.userName = PlayerName;
                m_user.id = PlayerId;
                // The avatar is a blank 96 by 96 texture named after the player, not the player's
                // picture that the real service loads.
                m_user.image = new Texture2D(96, 96) { name = PlayerName };
                callback?.Invoke(true, "");
            });
        }

        public void SignOut()
        {
            m_user.authenticated = false;
            m_user.userName = m_user.id = "";
            m_user.image = null;
        }

        // Progress only goes up; answers false when nobody is signed in.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!m_user.authenticated) { callback?.Invoke(false); return; }
            Achievements[achievementID] = Math.Max(progress, Achievements.TryGetValue(achievementID, out double old) ? old : 0);
            callback?.Invoke(true);
        }

        // Keeps the best score per board.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!m_user.authenticated) { callback?.Invoke(false); return; }
            if (!Leaderboards.TryGetValue(board, out long best) || score > best) Leaderboards[board] = score;
            callback?.Invoke(true);
        }

        /// <summary>
        /// No screen opens here, unlike the real service; the call is only counted, and only while
        /// a player is signed in.
        /// </summary>
        public void ShowAchievementsUI() { if (m_user.authenticated) AchievementsUICount++; }
        public void ShowLeaderboardUI() { if (m_user.authenticated) LeaderboardUICount++; }

        internal static void ResetState()
        {
            s_instance = null;
            Configuration = null;
            FailSignIn = false;
            PlayerName = "Player";
            PlayerId = "g0000000001";
        }
    }
}
