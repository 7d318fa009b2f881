/*
 * Runs a second Google Mobile Ads rewarded video with its own ad unit id and tracks it through
 * mAdsState the same way. InitAds subscribes the handlers and loads, SDK events move the state to
 * Ready or LoadingFailed, and TryShow plus the rewarded handler move it through Playing to
 * Success. RewardBasedVideoAd.Instance is the SDK's single shared object, so if AdmobWrapper is
 * also initialized, both wrappers' handlers run on each event.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.Advertisements;


public class AdmobWrapper2 : AdsWrapper
{
    private RewardBasedVideoAd rewardBasedVideo;
    private bool loadingFlag;
    private bool Init = false;
    private string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID_2";

  

    public AdmobWrapper2()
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

    /// <summary>
    /// Starts a new load whatever the current state, including after Success, which the close
    /// handler never reloads from.
    /// </summary>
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

        // The first failure after construction returns early with mAdsState still Loading and
        // AdsManager untouched; from the second failure on, it is reported.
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

    /// <summary>
    /// Lifts the touch block and marks Success, which stops the close handler from reloading.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        DataManager.instance.TouchBlock(false, false);
        Debug.Log("TelviNo VideoRewardSuccess");
        mAdsState = HDDefine.AdsResultType.Success;
        m_playCount++;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        DataManager.instance.TouchBlock(false, false);
        Debug.Log("TelviNo BasedVideoClosed");
        // Only Success skips the reload, so a video closed before the reward goes straight back to
        // Loading.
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
        // Only Ready returns true; Loading, Playing, Success and both failure states give false.
        bool bRet = (mAdsState == HDDefine.AdsResultType.Ready);
        return bRet;
    }

    public override void onPause()
    {

    }

    public override void onResume()
    {

    }

    public override bool TryShow()
    {
        Debug.Log("TelviNoTryShow");
        // Returns true at once; the show's outcome reaches mAdsState only through the rewarded and
        // closed handlers.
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
