/*
 * Keeps mAdsState in step with one Google Mobile Ads rewarded video. InitAds subscribes the
 * handlers and starts the first load. SDK events then move the state from Loading to Ready or
 * LoadingFailed, and TryShow and the rewarded handler move it through Playing to Success. Callers
 * poll IsAvailable and IsLoading, and after a rewarded show the state stays Success until ReLoad
 * starts a new load.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;


public class AdmobWrapper : AdsWrapper
{
    /// <summary>
    /// Assigned only in InitAds, so LoadAD, ReLoad and TryShow need InitAds to have run first.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;
    private bool loadingFlag;
    private bool Init = false;
    private string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID_1";
  public AdmobWrapper() 
    {

    }

    public override void InitAds(string Version)
    {
        //광고 세팅과 콜백 메서드를 설정하는 부분
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
        loadingFlag = true;

        m_playCount = 0;
        mAdsType = HDDefine.AdsType.Admob;
        mAdsState = HDDefine.AdsResultType.Loading;
    }

    public override void ReLoad()
    {
        LoadAD();
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("TelviNo VideoLoaded");
        loadingFlag = false;
        mAdsState = HDDefine.AdsResultType.Ready;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("TelviNo VideoFailedToLoad");
        loadingFlag = false;

        // The first failure after construction only clears loadingFlag. mAdsState stays Loading,
        // so IsAvailable stays false and AdsManager is not told; later failures report Failed and
        // set LoadingFailed.
        if (Init == false) 
        {
            Init = true;
            return;
        }

        AdsManager.Instance.mAdsResultType = HDDefine.AdsResultType.Failed;
        mAdsState = HDDefine.AdsResultType.LoadingFailed;
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        

    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        DataManager.instance.TouchBlock(false, false);
        Debug.Log("TelviNo VideoRewardSuccess");
        mAdsState = HDDefine.AdsResultType.Success;
        m_playCount++;
    }

    /// <summary>
    /// A close without a reward leaves the state at Playing, so a new load starts at once; after
    /// Success no load starts here.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        DataManager.instance.TouchBlock(false, false);
        Debug.Log("TelviNo BasedVideoClosed");
        if (mAdsState != HDDefine.AdsResultType.Success)
        {
            LoadAD();
        }
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        

    }

    public override bool IsLoading()
    {
        return loadingFlag;
    }

    /// <summary>
    /// Sends the same request as InitAds but does not subscribe again, and sets loadingFlag and the
    /// state back to Loading until a handler answers.
    /// </summary>
    private void LoadAD()
    {
        AdRequest request = new AdRequest.Builder().Build();
        Debug.Log("TelviNo LoadAD : " + adUnitId);
        rewardBasedVideo.LoadAd(request, adUnitId);
        loadingFlag = true;
        mAdsState = HDDefine.AdsResultType.Loading;
    }

    public override bool IsAvailable()
    {
        bool bRet = (mAdsState == HDDefine.AdsResultType.Ready);
        return bRet; 
    }

    public override void onPause()
    {
        
    }

    public override void onResume()
    {
        
    }

    /// <summary>
    /// Resets AdsManager's last result, marks Playing and returns true; the outcome arrives later
    /// through the rewarded and closed handlers.
    /// </summary>
    public override bool TryShow()
    {
        Debug.Log("TelviNoTryShow");
        AdsManager.Instance.mAdsResultType = HDDefine.AdsResultType.None;
        mAdsState = HDDefine.AdsResultType.Playing;
        rewardBasedVideo.Show();
        m_playCount++;
        return true;
    }

    public override string getName()
    {
        return "Admob Wrapper";
    }
}
