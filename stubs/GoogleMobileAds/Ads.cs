// Stand-in for Google Mobile Ads (ad service): loads and shows answer through the events, over engine frames.
using System;
using System.Collections.Generic;
using UnityEngine;

// Events raised only by a user's tap on an ad (opening a banner, leaving the app) never fire here.
#pragma warning disable CS0067

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string AppId { get; private set; }
        public static void Initialize(string appId) { AppId = appId; }

        internal static void ResetState()
        {
            AppId = null;
            RewardBasedVideoAd.ResetState();
            InterstitialAd.ResetState();
            BannerView.ResetState();
        }
    }

    public class AdRequest
    {
        AdRequest() { }
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public AdSize(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
    }

    public enum AdPosition { Top, Bottom }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    // One shared rewarded video. A load answers on the next frame; Show opens on the next frame,
    // then after VideoFrames frames rewards and closes.
    public class RewardBasedVideoAd
    {
        public static bool FailLoads { get; set; }
        public static int VideoFrames { get; set; } = 300;
        // Frames a load takes to answer (a slow network when raised).
        public static int LoadFrames { get; set; } = 1;

        static RewardBasedVideoAd s_instance;
        public static RewardBasedVideoAd Instance => s_instance ??= new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        bool m_loaded;
        public bool IsShowing { get; private set; }
        public string LastAdUnitId { get; private set; }
        public int LoadCount { get; private set; }
        public int ShowCount { get; private set; }

        /// <summary>
        /// The request argument is ignored here, while the real service uses it for the ad
        /// request's targeting and extras; loads fail only through FailLoads, always with the
        /// message "No fill".
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            LastAdUnitId = adUnitId;
            LoadCount++;
            Engine.After(LoadFrames, () =>
            {
                if (FailLoads) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                else { m_loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
            });
        }

        public bool IsLoaded() => m_loaded;

        public void Show()
        {
            if (!m_loaded || IsShowing) return;
            m_loaded = false;
            IsShowing = true;
            ShowCount++;
            Engine.After(1, () => { OnAdOpening?.Invoke(this, EventArgs.Empty); OnAdStarted?.Invoke(this, EventArgs.Empty); });
            Engine.After(Math.Max(1, VideoFrames), () =>
            {
                IsShowing = false;
                // Every finished video pays a fixed reward of type "Reward" and amount 1, while
                // the real service takes the reward's type and amount from the ad unit's settings;
                // here the reward also always comes before the close event.
                OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        internal static void ResetState()
        {
            s_instance = null;
            FailLoads = false;
            VideoFrames = 300;
            LoadFrames = 1;
        }
    }

    // A load answers on the next frame; Show opens on the next frame and closes after ShowFrames frames.
    public class InterstitialAd
    {
        public static bool FailLoads { get; set; }
        public static int ShowFrames { get; set; } = 150;
        public static readonly List<InterstitialAd> All = new List<InterstitialAd>();

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        bool m_loaded;
        public string AdUnitId { get; }
        public bool IsShowing { get; private set; }
        public int ShowCount { get; private set; }
        public int LoadCount { get; private set; }

        public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; All.Add(this); }

        public void LoadAd(AdRequest request)
        {
            LoadCount++;
            Engine.After(1, () =>
            {
                if (FailLoads) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                else { m_loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
            });
        }

        public bool IsLoaded() => m_loaded;

        public void Show()
        {
            if (!m_loaded || IsShowing) return;
            m_loaded = false;
            IsShowing = true;
            ShowCount++;
            Engine.After(1, () => OnAdOpening?.Invoke(this, EventArgs.Empty));
            Engine.After(Math.Max(1, ShowFrames), () => { IsShowing = false; OnAdClosed?.Invoke(this, EventArgs.Empty); });
        }

        internal static void ResetState() { FailLoads = false; ShowFrames = 150; All.Clear(); }
    }

    // Shown once loaded unless hidden; the state is readable.
    public class BannerView
    {
        public static bool FailLoads { get; set; }
        public static readonly List<BannerView> All = new List<BannerView>();

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public string AdUnitId { get; }
        public AdSize Size { get; }
        public AdPosition Position { get; }
        public bool Loaded { get; private set; }
        public bool Hidden { get; private set; }
        public bool Destroyed { get; private set; }
        public bool Visible => Loaded && !Hidden && !Destroyed;
        public int LoadCount { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId; Size = adSize; Position = position;
            All.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            if (Destroyed) return;
            LoadCount++;
            Engine.After(1, () =>
            {
                if (Destroyed) return;
                if (FailLoads) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                else { Loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
            });
        }

        /// <summary>
        /// Show and Hide only set a flag that Visible reads, and nothing is drawn, unlike the real
        /// banner, which appears on screen.
        /// </summary>
        public void Show() { Hidden = false; }
        public void Hide() { Hidden = true; }
        public void Destroy() { Destroyed = true; Loaded = false; }

        internal static void ResetState() { FailLoads = false; All.Clear(); }
    }
}
