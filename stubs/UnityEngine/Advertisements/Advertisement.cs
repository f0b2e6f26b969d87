// Stand-in for Unity Ads (UnityEngine.Advertisements): every ad is ready and reports a finished view next frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static void Initialize(string appId, bool testMode) => Debug.Log("[UnityAds] Initialize " + appId);

        public static bool IsReady() => true;

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("[UnityAds] Show " + placementId + ": finished next frame");
            NextFrame.Call(() => options?.resultCallback?.Invoke(ShowResult.Finished));
        }
    }
}
