// Stand-in for Unity Ads (ad service): the placement gets ready a few frames after Initialize; Show answers after a video's length of frames.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum PlacementState { Ready, NotAvailable, Disabled, Waiting, NoFill }

    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Test hooks: force the placement state (null = natural), the result of the next shows, and the timings.
        public static PlacementState? TestPlacementState { get; set; }
        public static ShowResult TestNextResult { get; set; } = ShowResult.Finished;
        public static int LoadFrames { get; set; } = 30;
        public static int VideoFrames { get; set; } = 300;

        static int s_readyFrame;
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get; private set; }
        public static string GameId { get; private set; }
        public static int ShowCount { get; private set; }

        /// <summary>
        /// testMode is ignored here, and the placement becomes ready LoadFrames frames later
        /// without any download.
        /// </summary>
        public static void Initialize(string gameId, bool testMode)
        {
            if (isInitialized) return;
            isInitialized = true;
            GameId = gameId;
            s_readyFrame = Time.frameCount + LoadFrames;
        }

        /// <summary>
        /// The placement id is ignored, so every placement shares one state, while the real service
        /// tracks each placement separately.
        /// </summary>
        public static PlacementState GetPlacementState(string placementId = null)
        {
            if (TestPlacementState.HasValue) return TestPlacementState.Value;
            if (!isInitialized) return PlacementState.NotAvailable;
            return isShowing || Time.frameCount < s_readyFrame ? PlacementState.Waiting : PlacementState.Ready;
        }

        public static bool IsReady(string placementId = null) => GetPlacementState(placementId) == PlacementState.Ready;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Action<ShowResult> callback = showOptions?.resultCallback;
            if (!IsReady(placementId))
            {
                Engine.After(1, () => callback?.Invoke(ShowResult.Failed));
                return;
            }
            isShowing = true;
            ShowCount++;
            ShowResult result = TestNextResult;
            Engine.After(Math.Max(1, VideoFrames), () =>
            {
                isShowing = false;
                s_readyFrame = Time.frameCount + LoadFrames;
                callback?.Invoke(result);
            });
        }

        internal static void ResetState()
        {
            TestPlacementState = null;
            TestNextResult = ShowResult.Finished;
            LoadFrames = 30;
            VideoFrames = 300;
            isInitialized = isShowing = false;
            GameId = null;
            ShowCount = 0;
            s_readyFrame = 0;
        }
    }
}
