/*
 * Wraps Unity Ads video behind the AdsWrapper interface by asking the SDK for readiness instead of
 * tracking loads. InitAds initializes the SDK once and reports Ready at once. IsAvailable queries
 * the SDK on each call and marks Failed when nothing can play. TryShow shows the video, and
 * OnResultCallBack turns the outcome into Success or Failed and re-initializes when the SDK is not
 * ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class UnityAdsWrapper : AdsWrapper {
    public UnityAdsWrapper()
    {
        
    }

    private ShowOptions _ShowOpt = new ShowOptions();


    public override void InitAds(string Version)
    {
        if (false == Advertisement.isInitialized)
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        }
        mAdsType = HDDefine.AdsType.UnityAds;
        mAdsState = HDDefine.AdsResultType.Ready;
    }

    public override void ReLoad()
    {
        // Unlike InitAds, this calls Initialize even when the SDK is already initialized.
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
    }

    public override bool IsAvailable()
    {
        // Every false result also sets mAdsState to Failed, while a true result leaves the state
        // as it was; placement states not listed fall to default and count as available.
        bool bRet = false;
        if(Advertisement.IsReady())
        {
            switch(Advertisement.GetPlacementState())
            {
                case PlacementState.NoFill:
                case PlacementState.Waiting:
                case PlacementState.NotAvailable:
                    bRet = false;
                    mAdsState = HDDefine.AdsResultType.Failed;
                    break;

                default:
                    bRet = true;
                    break;
            }
        }
        else
        {
            mAdsState = HDDefine.AdsResultType.Failed;
            return false;
        }

        return bRet;
    }

    public override void onPause()
    {
    }

    public override void onResume()
    {
    }

    public override bool IsLoading()
    {
        // Loading is not tracked here; readiness comes only from IsAvailable.
        return false;
    }

    /// <summary>
    /// Only Finished counts as Success and raises m_playCount; every other result becomes Failed.
    /// </summary>
    void OnResultCallBack(ShowResult result)
    {
        if(result == ShowResult.Finished)
        {
            mAdsState = HDDefine.AdsResultType.Success;
            m_playCount++;
        }
        else
        {
            mAdsState = HDDefine.AdsResultType.Failed;
        }

        DataManager.instance.TouchBlock(false, false);

        if (Advertisement.IsReady()) // 광고가 준비되었는지 확인한다. (사용 가능 여부 함수인 isAvailable과는 다르다!
        {
            switch (Advertisement.GetPlacementState()) // 현재 광고의 상태를 불러온다.
            {
                case PlacementState.NoFill:
                    break;

                case PlacementState.Waiting: // 광고가 로딩되지 않았을 때.
                    Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
                    break;

                case PlacementState.NotAvailable:
                    break;
            }
        }
        else
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        }
    }

    public override bool TryShow()
    {
        if (IsAvailable())
        {
            // The callback is attached before Show so that this show's result reaches
            // OnResultCallBack.
            _ShowOpt.resultCallback = OnResultCallBack;
            Advertisement.Show(null, _ShowOpt);

            mAdsState = HDDefine.AdsResultType.Playing;
            return true;
        }

        return false;
    }

    public override string getName()
    {
        return "UnityAds Wrapper";
    }
}
