/*
 * Wraps sign-in, profile lookups, achievements and leaderboards behind one MonoBehaviour reached
 * through the lazily created instance property. Only the GooglePlay branch of each switch does any
 * work; the other social types fall through and do nothing or return null. Login clears both
 * flags, configures and activates Play Games, and starts authentication, and AuthenticateHandler
 * later sets m_bLoginFlag from the result. Achievement, leaderboard and UI calls check
 * m_bLoginFlag, so they quietly do nothing until a successful authentication callback has run,
 * while the profile getters ask Social.localUser.authenticated instead.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

namespace HDSocial
{
    public class SocialManager : MonoBehaviour
    {
        private static SocialManager _instance = null;                  // 싱글톤 패턴

        /// <summary>
        /// Looks for an existing component in the loaded scenes first, and only if none is found
        /// creates a new GameObject kept across scene loads with DontDestroyOnLoad; a component
        /// found in a scene is not marked that way here.
        /// </summary>
        public static SocialManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = GameObject.FindObjectOfType<SocialManager>();
                    if(_instance == null)
                    {
                        GameObject setManager = new GameObject("SocialManager");
                        GameObject.DontDestroyOnLoad(setManager);
                        _instance = setManager.AddComponent<SocialManager>();
                    }                
                }
                return _instance;
            }
        }

        /// <summary>
        /// Set true only by AuthenticateHandler on success, and it gates SetAchievement,
        /// ShowAchievement, ShowLeaderboard and SetLeaderBoardScore; Logout clears it only when the
        /// platform still reports the user as authenticated.
        /// </summary>
        public bool m_bLoginFlag;
        public bool m_bConnectCompleteFlag;

        public bool ShadowSaveFlag;

        /// <summary>
        /// While true, SetLeaderBoardScore sends nothing; this class reads the flag but never sets
        /// it itself, so it stays false unless another class changes it.
        /// </summary>
        public bool mLeaderBoardSendFailedFlag;

        #region 초기화

        /// <summary>
        /// Only resets m_bLoginFlag; every case of the switch is empty, so the social type argument
        /// makes no difference to the result.
        /// </summary>
        public void Initialize(HDDefine.SocialType eSocialType = HDDefine.SocialType.GooglePlay)
        {
            m_bLoginFlag = false;
            switch(eSocialType)
            {
                case HDDefine.SocialType.GooglePlay:
                    {
                        
                    }
                    break;
                case HDDefine.SocialType.GameCenter:
                    {
                        
                    }
                    break;
                case HDDefine.SocialType.Facebook:
                    {
                        
                    }
                    break;
                case HDDefine.SocialType.Kakao:
                    {
                        
                    }
                    break;
            }
        }

        public void InitializeCallback()
        {
        }

        #endregion

        #region 로그인 / 로그아웃 / 프로필

        /// <summary>
        /// The sign-in result arrives asynchronously in AuthenticateHandler, so m_bLoginFlag is
        /// still false when this method returns and callers must wait for the callback before using
        /// achievements or leaderboards.
        /// </summary>
        public void Login(HDDefine.SocialType eSocialType = HDDefine.SocialType.GooglePlay)
        {
            switch (eSocialType)
            {
                case HDDefine.SocialType.GooglePlay:
                    {
                        // Signing out first means each call starts a fresh sign-in with the
                        // platform re-initialised and re-activated, rather than reusing an earlier
                        // session; the flags of an earlier attempt are cleared with it.
                        PlayGamesPlatform.Instance.SignOut();
                        m_bLoginFlag = false;
                        m_bConnectCompleteFlag = false;
                        // InitializeInstance has to run before Activate so that the activated
                        // platform is built with this configuration.
                        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().RequestServerAuthCode(false).Build();
                        PlayGamesPlatform.InitializeInstance(config);


                        // Activate the Google Play Games platform
                        PlayGamesPlatform.Activate();


                        Debug.Log("TelviNo Login Start");
                        // After Activate, Unity's Social API is routed to Play Games, so this call
                        // authenticates there and reports back through AuthenticateHandler.
                        Social.localUser.Authenticate(AuthenticateHandler);                                                                                                       // 구글 로그인
                    }
                    break;
                case HDDefine.SocialType.GameCenter:
                    {
                    }
                    break;
                case HDDefine.SocialType.Facebook:
                    {
                    }
                    break;
                case HDDefine.SocialType.Kakao:
                    {
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Signs out only if the user is authenticated; otherwise m_bLoginFlag is left unchanged,
        /// which after a failed login is already false.
        /// </summary>
        public void Logout(HDDefine.SocialType eSocialType = HDDefine.SocialType.GooglePlay)
        {
            switch (eSocialType)
            {
                case HDDefine.SocialType.GooglePlay:
                    {
                        if(Social.localUser.authenticated)
                        {
                            PlayGamesPlatform.Instance.SignOut();
                            m_bLoginFlag = false;
                        }
                    }
                    break;
                case HDDefine.SocialType.GameCenter:
                    {
                    }
                    break;
                case HDDefine.SocialType.Facebook:
                    {
                    }
                    break;
                case HDDefine.SocialType.Kakao:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the local user's image only while authenticated; signed-out users and every
        /// non-GooglePlay type get null, the latter by breaking out to the final return.
        /// </summary>
        public Texture2D GetProfileImage(HDDefine.SocialType eSocialType = HDDefine.SocialType.GooglePlay)
        {
            switch (eSocialType)
            {
                case HDDefine.SocialType.GooglePlay:
                    {
                        if (Social.localUser.authenticated)
                        {
                            return Social.localUser.image;
                        }
                        else
                        {
                            return null;
                        }
                    }
                case HDDefine.SocialType.GameCenter:
                    {
                    }
                    break;
                case HDDefine.SocialType.Facebook:
                    {
                    }
                    break;
                case HDDefine.SocialType.Kakao:
                    {
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Same pattern as GetProfileImage: the user name while authenticated, otherwise null, and
        /// null for every non-GooglePlay type.
        /// </summary>
        public string GetProfileName(HDDefine.SocialType eSocialType = HDDefine.SocialType.GooglePlay)
        {
            switch (eSocialType)
            {
                case HDDefine.SocialType.GooglePlay:
                    {
                        if (Social.localUser.authenticated)
                        {
                            return Social.localUser.userName;
                        }
                        else
                        {
                            return null;
                        }
                    }
                case HDDefine.SocialType.GameCenter:
                    {
                    }
                    break;
                case HDDefine.SocialType.Facebook:
                    {
                    }
                    break;
                case HDDefine.SocialType.Kakao:
                    {
                    }
                    break;
            }
            return null;
        }

        #endregion

        #region 업적 / 리더보드

        /// <summary>
        /// Reports progress 100.0, which unlocks the achievement outright; the social type argument
        /// is ignored, and a call made before login completes is dropped, not queued.
        /// </summary>
        public void SetAchievement(string Key, HDDefine.SocialType eSocialType = HDDefine.SocialType.GooglePlay)
        {
            if(m_bLoginFlag)
            {
                Social.ReportProgress(Key, 100.0, callbackAchievement);
            }
        }

        /// <summary>
        /// The result is only logged; a failed report is not retried.
        /// </summary>
        void callbackAchievement(bool result)
        {
            Debug.Log("TelviNo Achievement Report : " + result);
        }

        /// <summary>
        /// Opens the platform achievements screen only after a successful login; otherwise the call
        /// has no visible effect.
        /// </summary>
        public void ShowAchievement(HDDefine.SocialType eSocialType = HDDefine.SocialType.GooglePlay)
        {
            switch (eSocialType)
            {
                case HDDefine.SocialType.GooglePlay:
                    {
                        if (m_bLoginFlag)
                            Social.ShowAchievementsUI();
                    }
                    break;
                case HDDefine.SocialType.GameCenter:
                    {
                    }
                    break;
                case HDDefine.SocialType.Facebook:
                    {
                    }
                    break;
                case HDDefine.SocialType.Kakao:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Same gate as ShowAchievement, for the leaderboard screen.
        /// </summary>
        public void ShowLeaderboard(HDDefine.SocialType eSocialType = HDDefine.SocialType.GooglePlay)
        {
            switch (eSocialType)
            {
                case HDDefine.SocialType.GooglePlay:
                    {
                        if (m_bLoginFlag)
                            Social.ShowLeaderboardUI();
                    }
                    break;
                case HDDefine.SocialType.GameCenter:
                    {
                    }
                    break;
                case HDDefine.SocialType.Facebook:
                    {
                    }
                    break;
                case HDDefine.SocialType.Kakao:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Takes no social type and always reports through the Social API; it needs a successful
        /// login and mLeaderBoardSendFailedFlag at false.
        /// </summary>
        public void SetLeaderBoardScore(string key, int score)
        {
            if (m_bLoginFlag && mLeaderBoardSendFailedFlag == false)
            {
                Social.ReportScore(score, key, callbackLeaderBoard);
            }
        }

        /// <summary>
        /// Only logs the outcome and does not set mLeaderBoardSendFailedFlag, so a failed report
        /// does not block later ones.
        /// </summary>
        void callbackLeaderBoard(bool result)
        {
            Debug.Log("TelviNo Leaderboard Report : " + result);
        }
    
        #endregion

        #region Handler

        /// <summary>
        /// Receives the outcome of the Authenticate call started in Login; the error message is
        /// logged on success as well as on failure.
        /// </summary>
        void AuthenticateHandler(bool result, string errorMessage)
        {

            Debug.Log("TelviNo Login " + errorMessage);

            if (result)
            {

                //로그인 성공
                Debug.Log("TelviNo Login Success");
                m_bLoginFlag = true;




            }
            else
            {
                //로그인 실패
                Debug.Log("TelviNo Login Failed");
                m_bLoginFlag = false;
            }

            // Set on both success and failure, so it means "the attempt finished", not "signed
            // in"; Login clears it when a new attempt starts.
            m_bConnectCompleteFlag = true;
        }

        #endregion

    }
}
