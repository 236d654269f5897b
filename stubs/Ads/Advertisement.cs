// Stand-in for Unity Ads: not supported on this device, never ready.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

    public static class Advertisement
    {
        public static bool isSupported => false;
        public static bool isInitialized => false;
        /// <summary>
        /// Initialize does nothing here, so isInitialized and IsReady stay false, unlike Unity Ads,
        /// where a successful initialization sets isInitialized to true.
        /// </summary>
        public static void Initialize(string gameId) { }
        public static bool IsReady() => false;
        public static void Show(string placementId) { }
        public static void Show(string placementId, ShowOptions showOptions) => showOptions?.resultCallback?.Invoke(ShowResult.Failed);
    }
}
