// Stand-in for the legacy ads SDK API (namespace UnityEngine.Advertisements) that AdsManager calls.
// A plain stand-in, not the real SDK: no ads are shown; Show reports a result through the callback at once.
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
        [Flags]
        public enum DebugLevel { None = 0, Error = 1, Warning = 2, Info = 4, Debug = 8 }

        // host-only: the result Show reports once initialized (Failed is always reported before Initialize).
        public static ShowResult hostResult = ShowResult.Finished;

        public static DebugLevel debugLevel { get; set; }

        // host-only: back to a fresh process, not initialized.
        public static void HostReset() { isInitialized = false; debugLevel = DebugLevel.None; hostResult = ShowResult.Finished; }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = isInitialized ? hostResult : ShowResult.Failed;
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(result);
        }
    }
}
