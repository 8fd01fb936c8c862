// Stand-in for Unity Ads (UnityEngine.Advertisements): no network; the result reaches the callback on the next frame.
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
        // HOST ONLY (not Unity Ads API; set by tests / the example): whether IsReady answers true (default true)
        // and the result the next Show delivers (default Finished). Both return to their defaults on Engine.Reset.
        public static bool HostReady = true;
        public static ShowResult HostResult = ShowResult.Finished;

        static Advertisement()
        {
            Engine.Resetting += () =>
            {
                HostReady = true;
                HostResult = ShowResult.Finished;
            };
        }

        public static bool IsReady(string placementId)
        {
            return HostReady;
        }

        // An ad shown while not ready fails, as the SDK reports it.
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = HostReady ? HostResult : ShowResult.Failed;
            if (options != null && options.resultCallback != null)
                Engine.NextFrame(() => options.resultCallback(result));
        }
    }
}
