using System;
using System.Collections.Generic;
using System.Reflection;
using GameServer;
using GoogleMobileAds.Api;
using HDDefine;
using HDPopup;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>Rewarded, interstitial and banner ads through AdsManager as the scene starts it.</summary>
public class AdsTests
{
	/// <summary>
	/// These are the two rewarded ad unit ids that tests compare with Video.LastAdUnitId to tell
	/// which source loaded last; the rotation test expects Unit1 for plays one to five and Unit2
	/// from the sixth.
	/// </summary>
	const string Unit1 = "YOUR_ADMOB_REWARDED_AD_UNIT_ID_1", Unit2 = "YOUR_ADMOB_REWARDED_AD_UNIT_ID_2";

	static AdsManager Ads { get { return AdsManager.Instance; } }
	static RewardBasedVideoAd Video { get { return RewardBasedVideoAd.Instance; } }
	static DataManager DM { get { return DataManager.instance; } }
	/// <summary>
	/// This is the failure text the give-up paths are checked against, looked up through the text
	/// manager under the key GetFailedMagicPowderText.
	/// </summary>
	static string Failed { get { return HDTextLanguage.TextManager.instance.GetText("GetFailedMagicPowderText"); } }

	public AdsTests()
	{
		// xUnit builds a new AdsTests instance for every test, so PlayerPrefs is reset against the
		// temp-folder file before each one.
		PlayerPrefs.Reset(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ads-tests-prefs.json"));
	}

	// Loads the scene as the example does; setUp sets the stand-ins' switches before the first frame (Start).
	static void StartScene(Action setUp = null)
	{
		Scene.Build();
		if (setUp != null)
			setUp();
		// Start runs in this single frame; after it, AdsManager.Instance must exist.
		Engine.RunFrames(1);
		Assert.NotNull(Ads);
	}

	static void SetCurrent(AdsWrapper source)
	{
		// The field is looked up by name; if it were renamed, GetField would return null and
		// SetValue would throw NullReferenceException.
		typeof(AdsManager).GetField("m_currentPlayingAds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Ads, source);
	}

	internal static string PopupText()
	{
		TextPopup popup = PopupManager.instance.GetPopup<TextPopup>(PopupType.TextPopup);
		// Null means PopupManager returned no TextPopup; tests treat it as "no popup shown".
		return popup == null ? null : popup.TextLabel.text;
	}

	// Shows through ShowAd and runs the video to its end; returns the callback's answer (null = none).
	static bool? Play()
	{
		bool? result = null;
		Assert.True(Ads.ShowAd(r => result = r));
		// The bound leaves 20 frames of slack beyond one video's length; if the callback never
		// fires, result stays null and is returned as such.
		Engine.RunUntil(() => result != null, RewardBasedVideoAd.VideoFrames + 20);
		return result;
	}

	[Fact]
	public void ShowAd_Ready_PlaysCallsBackTrueAndReloads()
	{
		StartScene();
		Assert.True(Engine.RunUntil(() => Ads.IsLoaded(), 10));
		// The count is taken before the show, so the reload after the video ends can be checked as
		// exactly one more load.
		int loads = Video.LoadCount;

		bool? result = null;
		Assert.True(Ads.ShowAd(r => result = r));
		Assert.True(DM.mTouchBlockFlag);
		Assert.False(Ads.IsLoaded());
		// With five frames of the video left, there is still no callback and the video is still
		// showing.
		Engine.RunFrames(RewardBasedVideoAd.VideoFrames - 5);
		Assert.Null(result);
		Assert.True(Video.IsShowing);

		Assert.True(Engine.RunUntil(() => result != null, 20));
		Assert.True(result.Value);
		Assert.False(DM.mTouchBlockFlag);
		Assert.Equal(loads + 1, Video.LoadCount);
		Assert.True(Engine.RunUntil(() => Ads.IsLoaded(), 5));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ShowAd_EveryFifthPlayRotatesToTheOtherSource()
	{
		// A 10-frame video keeps six full plays short, each well inside Play's 30-frame bound.
		StartScene(() => RewardBasedVideoAd.VideoFrames = 10);
		for (int play = 1; play <= 6; play++)
		{
			// Two frames between plays give the reloaded source time to answer before IsLoaded is
			// asserted.
			Engine.RunFrames(2);
			Assert.True(Ads.IsLoaded());
			Assert.True(Play());
			// the played source reloads: the first five plays are the first source's
			Assert.Equal(play <= 5 ? Unit1 : Unit2, Video.LastAdUnitId);
		}
	}

	[Fact]
	public void ShowAd_Loading_WaitsAndShowsOnceLoaded()
	{
		// With a 60-frame load, nothing is shown after 50 frames, but within 20 more (70 in all)
		// the waiting show has started.
		StartScene(() => RewardBasedVideoAd.LoadFrames = 60);
		Assert.False(Ads.IsLoaded());
		bool? result = null;
		Assert.True(Ads.ShowAd(r => result = r));
		Assert.True(DM.mTouchBlockFlag);
		Engine.RunFrames(50);
		Assert.Equal(0, Video.ShowCount);

		Assert.True(Engine.RunUntil(() => Video.IsShowing, 20));
		RewardBasedVideoAd.LoadFrames = 1;
		Assert.True(Engine.RunUntil(() => result != null, RewardBasedVideoAd.VideoFrames + 5));
		Assert.True(result.Value);
		Assert.Null(PopupText());
	}

	[Fact]
	public void ShowAd_Loading_GivesUpAfterFiveSecondsWithPopupAndTouchUnblocked()
	{
		// A 1000-frame load never finishes here. After 145 frames the wait must still hold, and
		// the give-up popup must come within 10 more, about five seconds of Time.time after the
		// show.
		StartScene(() => RewardBasedVideoAd.LoadFrames = 1000);
		bool? result = null;
		Assert.True(Ads.ShowAd(r => result = r));
		float start = Time.time;
		Engine.RunFrames(145);
		Assert.True(DM.mTouchBlockFlag);
		Assert.Null(PopupText());

		Assert.True(Engine.RunUntil(() => PopupText() != null, 10));
		Assert.InRange(Time.time - start, 4.9f, 5.2f);
		Assert.Equal(Failed, PopupText());
		Assert.False(DM.mTouchBlockFlag);
		// On give-up, the show callback is never called.
		Assert.Null(result);
		Assert.Equal(0, Video.ShowCount);
	}

	[Fact]
	public void ShowAd_Failed_ReloadsAndSwitchesToTheOtherSource()
	{
		// FailLoads is on during the first frames, so both sources' initial loads fail.
		StartScene(() => RewardBasedVideoAd.FailLoads = true);
		Engine.RunFrames(3);
		Assert.False(Ads.IsLoaded());
		int loads = Video.LoadCount;
		RewardBasedVideoAd.FailLoads = false;
		RewardBasedVideoAd.VideoFrames = 10;

		// both sources failed: the current one reloads, the other one (failed too) cannot show
		Assert.False(Ads.ShowAd(r => { }));
		Assert.False(DM.mTouchBlockFlag);
		// Exactly one reload is asked for, and it is of the first unit.
		Assert.Equal(loads + 1, Video.LoadCount);
		Assert.Equal(Unit1, Video.LastAdUnitId);

		// once the reload has answered, the next show goes through the second source
		Engine.RunFrames(2);
		Assert.True(Play());
		Assert.Equal(Unit2, Video.LastAdUnitId);
	}

	[Fact]
	public void ShowAd_Failed_OtherSourceLoading_WaitsWithTouchBlocked()
	{
		StartScene(() => RewardBasedVideoAd.FailLoads = true);
		Engine.RunFrames(3);
		RewardBasedVideoAd.FailLoads = false;
		// The 30-frame load keeps the first source's reload running when the second ShowAd comes.
		// The 60-frame bound covers 30 frames of loading plus a 10-frame video.
		RewardBasedVideoAd.LoadFrames = 30;
		RewardBasedVideoAd.VideoFrames = 10;
		Assert.False(Ads.ShowAd(r => { }));   // the first source reloads, the second (failed) cannot show

		// the second source reloads, the first is still loading: the show waits for it
		bool? result = null;
		Assert.True(Ads.ShowAd(r => result = r));
		Assert.True(DM.mTouchBlockFlag);
		Assert.True(Engine.RunUntil(() => result != null, 60));
		Assert.True(result.Value);
	}

	[Fact]
	public void ShowAd_WaitedLoadThenFails_GivesUpWithPopupAndTouchUnblocked()
	{
		StartScene(() => RewardBasedVideoAd.FailLoads = true);
		Engine.RunFrames(3);
		// FailLoads is left on here, so the reload the second show waits for also fails.
		Assert.False(Ads.ShowAd(r => { }));
		// the second source reloads, the first is still loading: the show waits, and that load fails
		Assert.True(Ads.ShowAd(r => { }));
		Assert.True(DM.mTouchBlockFlag);
		// 180 frames cover the wait, after which the touch block is lifted and the failure popup
		// shown.
		Engine.RunFrames(180);
		Assert.False(DM.mTouchBlockFlag);
		Assert.Equal(Failed, PopupText());
	}

	// Unity Ads' source is Ready at once after InitAds, while its placement still loads.
	[Fact]
	public void ShowAd_ReadySourceThatCannotShow_GivesTouchBack()
	{
		StartScene();
		UnityAdsWrapper unity = new UnityAdsWrapper();
		unity.InitAds("0.1");
		SetCurrent(unity);
		// ShowAd is called with no callback; it must still return false and leave touch unblocked.
		Assert.False(Ads.ShowAd());
		Assert.False(DM.mTouchBlockFlag);
	}

	[Fact]
	public void ShowAd_UnityAdsPlayWithoutCallback_LeavesTheSourceReadyForTheNext()
	{
		StartScene(() => { Advertisement.LoadFrames = 0; Advertisement.VideoFrames = 10; });
		UnityAdsWrapper unity = new UnityAdsWrapper();
		unity.InitAds("0.1");
		Engine.RunFrames(1);
		SetCurrent(unity);
		Assert.True(Ads.ShowAd());
		// The first play had no callback; the source must still return to Ready so the second show
		// can go through.
		Assert.True(Engine.RunUntil(() => unity.mAdsState == AdsResultType.Ready, 20));

		bool? result = null;
		Assert.True(Ads.ShowAd(r => result = r));
		Assert.True(Engine.RunUntil(() => result != null, 20));
	}

	[Theory]
	[InlineData(300, true)]   // a 10-second video earns the powder
	[InlineData(60, false)]   // ended within 5 seconds: refused
	public void ClickAdView_GrantsOnePowderOnlyForAFullAd(int videoFrames, bool granted)
	{
		StartScene(() => RewardBasedVideoAd.VideoFrames = videoFrames);
		Assert.True(Engine.RunUntil(() => Ads.IsLoaded(), 5));
		MagicStoneCell cell = Engine.Spawn<MagicStoneCell>();
		int before = DM.sMagicPowderPoint.Value;

		cell.clickAdView();
		// The wait covers the whole video plus 10 frames, for either the reward popup or the
		// failure popup.
		Assert.True(Engine.RunUntil(() => PopupText() != null, videoFrames + 10));

		Assert.Equal(before + (granted ? 1 : 0), DM.sMagicPowderPoint.Value);
		if (granted)
		{
			Assert.Equal(string.Format(HDTextLanguage.TextManager.instance.GetText("GetMagicPowderText"), 1), PopupText());
			// The cell's counter label must show the new powder count.
			Assert.Equal((before + 1).ToString(), cell.mKeepCountLabel.text);
		}
		else
			Assert.Equal(Failed, PopupText());
	}

	/// <summary>
	/// Columns are tutorial complete, purchased, show requested, expected visibility, and whether
	/// one extra banner load happens; the unlabelled row is a finished tutorial, no purchase and a
	/// show request, which leaves the banner visible without reloading.
	/// </summary>
	[Theory]
	[InlineData(false, false, true, false, false)]  // tutorial not complete
	[InlineData(true, true, true, false, false)]    // purchased
	[InlineData(true, false, true, true, false)]
	[InlineData(true, false, false, false, true)]   // hidden, and a fresh banner requested
	public void ChangeBottomBannerState_FollowsTutorialAndPurchase(bool tutorial, bool purchased, bool show, bool visible, bool reloads)
	{
		StartScene();
		Engine.RunFrames(2);
		// The first banner created must already be visible after start, before the flags change.
		BannerView banner = BannerView.All[0];
		Assert.True(banner.Visible);
		int loads = banner.LoadCount;
		DM.mTutorialCompleteFlag = tutorial;
		DM.mPurchaseFlag = purchased;

		Ads.ChangeBottomBannerState(show);
		Engine.RunFrames(1);
		Assert.Equal(visible, banner.Visible);
		Assert.Equal(loads + (reloads ? 1 : 0), banner.LoadCount);
	}

	[Fact]
	public void InterstitialShow_ShowsALoadedOneOrLoadsIt()
	{
		StartScene(() => InterstitialAd.ShowFrames = 10);
		InterstitialAd first = InterstitialAd.All[0];
		int loads = first.LoadCount;
		// not loaded yet: only a load is asked for
		Ads.InterstitialShow();
		Assert.Equal(loads + 1, first.LoadCount);
		Assert.Equal(0, first.ShowCount);

		Engine.RunFrames(2);
		Ads.InterstitialShow();
		Assert.Equal(1, first.ShowCount);
		// closing reloads that slot and moves on to the next key
		Assert.True(Engine.RunUntil(() => !first.IsShowing, 20));
		Engine.RunFrames(2);
		Ads.InterstitialShow();
		Assert.Equal(1, first.ShowCount);
		// After the first slot closes, the next show goes to the second interstitial, not the
		// first.
		Assert.Equal(1, InterstitialAd.All[1].ShowCount);
	}

	/// <summary>
	/// This source is available only in Ready state, never loading, and never shows; it only
	/// records pause and resume calls, in order.
	/// </summary>
	class RecordingWrapper : AdsWrapper
	{
		public List<string> Calls = new List<string>();
		public override void InitAds(string Version) { }
		public override void ReLoad() { }
		public override bool IsAvailable() { return mAdsState == AdsResultType.Ready; }
		public override bool IsLoading() { return false; }
		public override bool TryShow() { return false; }
		public override void onPause() { Calls.Add("pause"); }
		public override void onResume() { Calls.Add("resume"); }
		public override string getName() { return "recording"; }
	}

	[Fact]
	public void OnApplicationPause_ReachesTheCurrentSource()
	{
		StartScene();
		// In Loading state IsAvailable is false, which the IsLoaded assertion below relies on.
		RecordingWrapper current = new RecordingWrapper { mAdsState = AdsResultType.Loading };
		SetCurrent(current);
		Assert.False(Ads.IsLoaded());

		Engine.ApplicationPause(true);
		Engine.ApplicationPause(false);
		// Pause must reach the current source before resume, each once.
		Assert.Equal(new[] { "pause", "resume" }, current.Calls);
	}

	[Fact]
	public void AdmobWrapper_FirstLoadFailureSwallowedLaterOnesReported()
	{
		StartScene();
		Engine.RunFrames(2);
		// FailLoads is switched on only after the scene settles, so only this new wrapper's loads
		// fail.
		RewardBasedVideoAd.FailLoads = true;
		AdmobWrapper wrapper = new AdmobWrapper();
		wrapper.InitAds("0.1");
		Engine.RunFrames(2);
		Assert.Equal(AdsResultType.Loading, wrapper.mAdsState);
		// The first load failure leaves the wrapper Loading and does not set the manager's result
		// to Failed.
		Assert.NotEqual(AdsResultType.Failed, Ads.mAdsResultType);

		wrapper.ReLoad();
		Engine.RunFrames(2);
		// The failure after ReLoad is reported: the wrapper becomes LoadingFailed and the manager
		// Failed.
		Assert.Equal(AdsResultType.LoadingFailed, wrapper.mAdsState);
		Assert.Equal(AdsResultType.Failed, Ads.mAdsResultType);
		Assert.False(wrapper.IsAvailable());
	}

	[Theory]
	[InlineData(null, true)]
	[InlineData(PlacementState.Waiting, false)]
	[InlineData(PlacementState.NoFill, false)]
	[InlineData(PlacementState.NotAvailable, false)]
	public void UnityAdsWrapper_IsAvailableByPlacementState(PlacementState? state, bool available)
	{
		StartScene();
		UnityAdsWrapper wrapper = new UnityAdsWrapper();
		wrapper.InitAds("0.1");
		Assert.True(Advertisement.isInitialized);
		Assert.Equal(AdsType.UnityAds, wrapper.mAdsType);
		Assert.False(wrapper.IsAvailable());   // the placement is still loading
		// LoadFrames + 1 frames let the placement finish loading before its state is overridden.
		Engine.RunFrames(Advertisement.LoadFrames + 1);

		Advertisement.TestPlacementState = state;
		Assert.Equal(available, wrapper.IsAvailable());
		if (!available)
		{
			// An unavailable placement moves the wrapper to Failed, and TryShow then refuses.
			Assert.Equal(AdsResultType.Failed, wrapper.mAdsState);
			Assert.False(wrapper.TryShow());
		}
	}

	[Theory]
	[InlineData(ShowResult.Finished, AdsResultType.Success, 1)]
	[InlineData(ShowResult.Skipped, AdsResultType.Failed, 0)]
	[InlineData(ShowResult.Failed, AdsResultType.Failed, 0)]
	public void UnityAdsWrapper_TryShowReportsTheResult(ShowResult shown, AdsResultType state, int plays)
	{
		StartScene(() => { Advertisement.TestNextResult = shown; Advertisement.VideoFrames = 20; });
		UnityAdsWrapper wrapper = new UnityAdsWrapper();
		wrapper.InitAds("0.1");
		Engine.RunFrames(Advertisement.LoadFrames + 1);
		// Touch is blocked beforehand, so the final assertion shows that reporting the result
		// unblocks it.
		DM.TouchBlock(true, true);

		Assert.True(wrapper.TryShow());
		Assert.Equal(AdsResultType.Playing, wrapper.mAdsState);
		Assert.True(Engine.RunUntil(() => wrapper.mAdsState != AdsResultType.Playing, 30));
		Assert.Equal(state, wrapper.mAdsState);
		Assert.Equal(plays, wrapper.m_playCount);
		Assert.False(DM.mTouchBlockFlag);
	}

	[Fact]
	public void Log_GoesToTheGameServerAddress()
	{
		using (GameServerHost server = new GameServerHost())
		{
			server.Start();
			string saved = WWW.ServerAddress;
			WWW.ServerAddress = server.Address;
			try
			{
				StartScene();
				// The message holds <, &, double quotes and spaces, all of which must be escaped
				// in transit; the server must log it unchanged.
				Ads.log("init failed at <AdmobWrapper> & \"retry\"");
				Assert.True(Engine.RunUntil(() => server.Logs.Count > 0, 30));
				Assert.Equal("init failed at <AdmobWrapper> & \"retry\"", server.Logs[0]);
			}
			finally
			{
				// ServerAddress is static and shared by every test, so it is put back even when an
				// assertion fails.
				WWW.ServerAddress = saved;
			}
		}
	}
}
