/*
 * Runs the game's ads. At Start a singleton component sets up the mobile ads SDK, one interstitial
 * per configured key, a bottom banner, and two AdsWrapper sources. ShowAd blocks touch input and
 * then shows the current source, marks a wait, or switches to the other source. LateUpdate polls
 * the current source's state every frame: it finishes or times out waits, reports success to the
 * stored callback, and switches sources when the play count is a multiple of five. Interstitials
 * rotate on their own through the key array, driven by their loaded, failed and closed events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour {

	/// <summary>
	/// Stays null until this component's Start runs, so callers must not use it before then.
	/// </summary>
	public static AdsManager Instance
	{
		get{
			return m_instance;
		}
	}
	
	private static AdsManager m_instance = null;
	
	
	//광고 리스트
	private List<AdsWrapper> m_adsSources;
	/// <summary>
	/// Set to the first source at the end of initSources. ShowAd and LateUpdate later switch it
	/// between the entries of m_adsSources by AdsTypeInt.
	/// </summary>
	private AdsWrapper m_currentPlayingAds; //현재 보여줄 광고
	private string Version = "0.1";
	
	public delegate void AdsResultCallback(bool succeed);  // 광고가 끝나고 결과를 알려주는 callback
	
	/// <summary>
	/// Each ShowAd call replaces it. LateUpdate calls it with true once the current source reports
	/// Success; this class never calls it with false.
	/// </summary>
	private AdsResultCallback m_currentCallback;

    /// <summary>
    /// One ad per entry of Common.InterstitialAdKey, indexed by interstitialType.
    /// </summary>
    private InterstitialAd[] interstitial;
	private BannerView bannerView;
    public bool InterstitialFlag = false;

    /// <summary>
    /// Index into m_adsSources, moved between 0 and 1 by NextAdsTypeInt.
    /// </summary>
    private int AdsTypeInt = 0;
    private int interstitialType = 0;

    public HDDefine.AdsResultType mAdsResultType;

    /// <summary>
    /// Until this runs, Instance, the sources and the ad objects are all null.
    /// </summary>
    void Start()
    {
        m_instance = this;
        initSources();
    }
	
	//광고 소스 초기화
	void initSources()
	{
        // The SDK is initialized before any ad object is created or loaded.
        GoogleMobileAds.Api.MobileAds.Initialize(Common.MobileAdsInitKey);

        // All slots share the same handlers. HandleOnAdLoaded and HandleOnAdFailedToLoad compare
        // sender against the current slot; HandleOnAdClosed does not.
        interstitial = new InterstitialAd[Common.InterstitialAdKey.Length];
        for (int i = 0; i < Common.InterstitialAdKey.Length; i++)
        {
            interstitial[i] = new InterstitialAd(Common.InterstitialAdKey[i]);

            interstitial[i].OnAdLoaded += HandleOnAdLoaded;
            interstitial[i].OnAdFailedToLoad += HandleOnAdFailedToLoad;
            interstitial[i].OnAdOpening += HandleOnAdOpened;
            interstitial[i].OnAdClosed += HandleOnAdClosed;
            interstitial[i].OnAdLeavingApplication += HandleOnAdLeavingApplication;

            AdRequest request = new AdRequest.Builder().Build();
            interstitial[i].LoadAd(request);

            InterstitialFlag = false;
        }

		// A 320x50 banner at the bottom of the screen starts loading at once. Whether it is shown
		// is decided later by ChangeBottomBannerState.
		AdSize adSize = new AdSize (320, 50);
        bannerView = new BannerView(Common.BannerAdKey, adSize, GoogleMobileAds.Api.AdPosition.Bottom);
		AdRequest bannerRequest = new AdRequest.Builder().Build();
		// Load the banner with the request.
		bannerView.LoadAd(bannerRequest);

		bannerView.OnAdLoaded += HandleBannerOnAdLoaded;
		bannerView.OnAdFailedToLoad += HandleBannerOnAdFailedToLoad;
		bannerView.OnAdOpening += HandleBannerOnAdOpened;
		bannerView.OnAdClosed += HandleBannerOnAdClosed;
		bannerView.OnAdLeavingApplication += HandleBannerOnAdLeavingApplication;

		// Exactly two sources are added, which matches the wrap at 2 in NextAdsTypeInt.
		m_adsSources = new List<AdsWrapper>();
		m_adsSources.Add(new AdmobWrapper ());
        m_adsSources.Add(new AdmobWrapper2());
		
		for (int i=0 ; i<m_adsSources.Count ; i++) {
			// A source whose InitAds throws stays in the list; its stack trace goes out through
			// log.
			try {
				m_adsSources [i].InitAds (Version);
			} catch (System.Exception e) {
				log(e.StackTrace);
			}
		}
		
		
		// Playback starts with the first source, and AdsTypeInt is kept in step with it.
		m_currentPlayingAds = m_adsSources [0];
        AdsTypeInt = 0;
	}
    /// <summary>
    /// ShowAd sets WaitLoading when the source is still loading. LateUpdate then shows the ad once
    /// it is Ready, or gives up after WaitCooltime reaches 5 seconds.
    /// </summary>
    bool WaitLoading = false;
    float WaitCooltime = 0;
	//팝업형 광고를 보여주는 함수
	public bool ShowAd(AdsResultCallback callback=null)
	{
        // Touch is blocked up front. Paths that return false unblock it. Paths that return true
        // leave it blocked for the ad or the wait, and LateUpdate unblocks it on a timeout.
        DataManager.instance.TouchBlock(true, true);

		m_currentCallback = callback;
		// With no current source, it falls through to unblock touch and return false.
		if (m_currentPlayingAds != null)
		{
            Debug.Log("TelviNo State : " + m_currentPlayingAds.mAdsState);
			// For Ready, a TryShow that returns false breaks out to the unblock and return false.
			// For Loading, it returns true and lets LateUpdate finish the wait.
			switch(m_currentPlayingAds.mAdsState)
			{
				case HDDefine.AdsResultType.Ready:
					WaitLoading = false;
					if(m_currentPlayingAds.TryShow())
						return true;
					break;
				case HDDefine.AdsResultType.Loading:
					WaitCooltime = 0;
					WaitLoading = true;
					return true;
				// Example: source 0 failed, so it is reloaded and AdsTypeInt goes from 0 to 1.
				// Source 1 is shown if available, awaited if loading, and otherwise marked
				// LoadingFailed so the next call switches back.
				case HDDefine.AdsResultType.Failed:
				case HDDefine.AdsResultType.LoadingFailed:
					WaitLoading = false;
					m_currentPlayingAds.ReLoad();
					NextAdsTypeInt();
					m_currentPlayingAds = m_adsSources[AdsTypeInt];
					if(m_currentPlayingAds.IsAvailable())
					{
						if(m_currentPlayingAds.TryShow())
							return true;
					}
					else
					{
						if(m_currentPlayingAds.mAdsState == HDDefine.AdsResultType.Loading)
						{
							WaitLoading = true;
							WaitCooltime = 0;
							return true;
						}
						else
						{
							WaitLoading = false;
							DataManager.instance.TouchBlock(false, false);
							m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.LoadingFailed;
							WaitCooltime = 0;
						}
					}
					break;
			}
		}

        DataManager.instance.TouchBlock(false, false);
		return false;
	}

    /// <summary>
    /// The banner stays hidden whatever isShow is while the tutorial is incomplete or the purchase
    /// flag is set. Hiding also requests a new banner, so a fresh one is loaded for the next Show.
    /// </summary>
    public void ChangeBottomBannerState(bool isShow)
    {
        Debug.Log("TelviNo Banner : " + DataManager.instance.mPurchaseFlag);
        if (!DataManager.instance.mTutorialCompleteFlag)
        {
            bannerView.Hide();
            return;
        }

        if (DataManager.instance.mPurchaseFlag)
        {
            bannerView.Hide();
            return;
        }

        if (isShow)
        {
            bannerView.Show();
        }
        else
        {
            bannerView.Hide();
            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);
        }
    }

    /// <summary>
    /// Shows nothing when the current slot is not loaded; it only requests a load. Moving to the
    /// next slot happens in the closed and failed handlers, not here.
    /// </summary>
    public void InterstitialShow()
    {
        if (interstitial[interstitialType].IsLoaded())
        {
            interstitial[interstitialType].Show();
        }
        else
        {
            AdRequest request = new AdRequest.Builder().Build();
            interstitial[interstitialType].LoadAd(request);
        }
    }

    /// <summary>
    /// The limit of 2 ties this to the two sources added in initSources, so the index goes 0, 1, 0.
    /// </summary>
    void NextAdsTypeInt()
    {
        AdsTypeInt++;
        if(AdsTypeInt >= 2)
        {
            AdsTypeInt = 0;
        }
    }

	/// <summary>
	/// Polls the state that each wrapper sets and reacts once per frame. The Admob and UnityAds
	/// branches differ in how they treat Success and Failed.
	/// </summary>
	void LateUpdate()
	{
		
		if (m_currentPlayingAds != null)
		{
            switch (m_currentPlayingAds.mAdsType)
            {
                case HDDefine.AdsType.Admob:
                    switch (m_currentPlayingAds.mAdsState)
                    {
                        case HDDefine.AdsResultType.Ready:
                            if (WaitLoading)
                            {
                                m_currentPlayingAds.TryShow();
                                WaitLoading = false;
                            }
                            break;
                        // A waited load that fails gives up the same way as one that times out.
                        case HDDefine.AdsResultType.LoadingFailed:
                        case HDDefine.AdsResultType.Loading:
                            if (WaitLoading)
                            {
                                // Example: at 60 frames per second, deltaTime is about 0.0167, so
                                // about 300 waiting frames reach the 5-second limit.
                                WaitCooltime += Time.deltaTime;
                                if (WaitCooltime >= 5)
                                {
                                    WaitLoading = false;
                                    DataManager.instance.TouchBlock(false, false);
                                    m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.LoadingFailed;
                                    HDPopup.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
                                    WaitCooltime = 0;
                                }
                            }
                            break;
                        case HDDefine.AdsResultType.Play:
                            break;
                        case HDDefine.AdsResultType.Playing:
                            break;
                        case HDDefine.AdsResultType.Success:
                            {
                                if (m_currentCallback != null)
                                {
                                    m_currentCallback(true);
                                }
                                WaitLoading = false;
                                m_currentPlayingAds.ReLoad();

                                // A count of 0 also passes this test. The count is raised by one
                                // before switching, so the same count does not trigger the switch
                                // again. Example: with a count of 5, it becomes 6 and play moves
                                // to the other source.
                                if (m_currentPlayingAds.m_playCount % 5 == 0)
                                {
                                    m_currentPlayingAds.m_playCount++;
                                    NextAdsTypeInt();
                                    m_currentPlayingAds = m_adsSources[AdsTypeInt];
                                    // The new source is forced to Ready. If it is not available,
                                    // it is reloaded and the index moves again, which with two
                                    // sources returns to the source that just played.
                                    m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.Ready;
                                    if (!m_currentPlayingAds.IsAvailable())
                                    {
                                        m_currentPlayingAds.ReLoad();
                                        NextAdsTypeInt();
                                        m_currentPlayingAds = m_adsSources[AdsTypeInt];
                                    }
                                }
                                break;
                            }
                    }
                    break;
                case HDDefine.AdsType.UnityAds:
                    switch (m_currentPlayingAds.mAdsState)
                    {
                        case HDDefine.AdsResultType.Ready:
                            if (WaitLoading)
                            {
                                m_currentPlayingAds.TryShow();
                                WaitLoading = false;
                            }
                            break;
                        case HDDefine.AdsResultType.Loading:
                            if (WaitLoading)
                            {
                                WaitCooltime += Time.deltaTime;
                                if (WaitCooltime >= 5)
                                {
                                    WaitLoading = false;
                                    DataManager.instance.TouchBlock(false, false);
                                    m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.LoadingFailed;
                                    Debug.Log("TelviNo Loading Error");
                                    HDPopup.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
                                    WaitCooltime = 0;
                                }
                            }
                            break;
                        // After success the state is set from IsAvailable, so Success is not
                        // handled again on the next frame.
                        case HDDefine.AdsResultType.Success:
                            if (m_currentPlayingAds != null)
                            {
                                if (m_currentCallback != null)
                                    m_currentCallback(true);
                                if (m_currentPlayingAds.IsAvailable())
                                    m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.Ready;
                                else
                                    m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.Failed;

                                WaitLoading = false;

                                if (m_currentPlayingAds.m_playCount % 5 == 0)
                                {
                                    m_currentPlayingAds.m_playCount++;
                                    NextAdsTypeInt();
                                    m_currentPlayingAds = m_adsSources[AdsTypeInt];
                                }
                            }
                            break;
                        // A failure shows the same popup as a timeout, reloads the source and
                        // switches to the other one. The new source is marked Ready or
                        // LoadingFailed according to its availability.
                        case HDDefine.AdsResultType.Failed:
                            Debug.Log("TelviNo Failed Error");
                            HDPopup.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
                            WaitLoading = false;
                            m_currentPlayingAds.ReLoad();
                            NextAdsTypeInt();
                            m_currentPlayingAds = m_adsSources[AdsTypeInt];
                            if (m_currentPlayingAds.IsAvailable())
                                m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.Ready;
                            else
                                m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.LoadingFailed;
                            break;
                    }
                    break;
            }
		}
	}
	/// <summary>
	/// Reports only the current wrapper source, not the interstitials or the banner.
	/// </summary>
	public bool IsLoaded()
	{
		if (m_currentPlayingAds != null) {
			return m_currentPlayingAds.IsAvailable ();
		}
		return false;
	}

    #region Event
    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
        // InterstitialFlag defers a show until the current interstitial finishes loading; it is
        // cleared first so the same load shows only once.
        if(InterstitialFlag && sender == interstitial[interstitialType])
        {
            InterstitialFlag = false;
            interstitial[interstitialType].Show();
        }
    }

    /// <summary>
    /// On a failed load the failing slot is requested again; when it is the current slot, rotation
    /// moves to the next key, so the next show tries another slot.
    /// </summary>
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
        AdRequest request = new AdRequest.Builder().Build();
        ((InterstitialAd)sender).LoadAd(request);
        if (sender == interstitial[interstitialType])
        {
            InterstitialFlag = false;
            NextinterstitialType();
        }
    }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    /// <summary>
    /// Reloads the current slot rather than the sender, then moves on. Example: with 3 keys, when
    /// slot 2 closes, slot 2 is reloaded and the index goes from 2 to 3 and wraps to 0.
    /// </summary>
    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
        AdRequest request = new AdRequest.Builder().Build();
        InterstitialFlag = false;
        interstitial[interstitialType].LoadAd(request);
        NextinterstitialType();
    }

    public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeavingApplication event received");
    }
    public void HandleBannerOnAdLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleBannerOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleBannerOnAdOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void HandleBannerOnAdClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleBannerOnAdLeavingApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeavingApplication event received");
    }
    #endregion

    /// <summary>
    /// Wraps on the key count, so the index always stays within the interstitial array.
    /// </summary>
    void NextinterstitialType()
    {
        interstitialType++;
        if (interstitialType >= Common.InterstitialAdKey.Length)
        {
            interstitialType = 0;
        }
    }
	//광고 소스를 열어두고, 실패하면 주기적으로 광고 소스를 초기화 시도
	IEnumerator InitAds()
	{
		// Runs forever. Every 30 seconds it initializes again any source that reports not
		// available. An exception from one source is logged, and the loop goes on to the next
		// source.
		while(true)
		{
			for(int i=0 ; i<m_adsSources.Count ; ++i)
			{
				AdsWrapper source = m_adsSources[i];
				try
				{
					if(!source.IsAvailable())
					{
						source.InitAds(Version);
					}
				}
				catch(System.Exception e)
				{
					Debug.Log(e);
				}
			}
			yield return new WaitForSeconds(30f);   // 30초 마다 한번씩.
			
		}
	}
	
	//uuid
	string getUUID()
	{
		return Util.instance.GetUniqueID();
	}
	
	/// <summary>
	/// Only waits for the request to finish; its response is not read.
	/// </summary>
	IEnumerator WaitForLogRequest(WWW www)
	{
		while (!www.isDone)
		{
			yield return www;
		}
	}

	public void log(string message)
	{
		// The message is URL-escaped so it can travel as a query parameter of a GET request. The
		// coroutine keeps the request object alive until it is done.
		string escaped_message = WWW.EscapeURL (message);
		string url = "http://192.168.0.120:8000/log?message=" + escaped_message;
		
		WWW www = new WWW (url);
		StartCoroutine (WaitForLogRequest (www));
	}
	public void ShowButton(){
		
	}
	/// <summary>
	/// Only the current source is told about pause and resume; the other source gets neither call.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) {
		if (m_currentPlayingAds != null) {
			if(pauseStatus)
				m_currentPlayingAds.onPause();
			else
				m_currentPlayingAds.onResume();
		}
	}

}
