// Stand-in for Unity Ads (not Unity's code): no ad network is here, so every video reports Failed,
// unless a test's own call has set another result for the next one.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>For tests only: the result the next Show reports.</summary>
        public static ShowResult nextResult = ShowResult.Failed;

        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options)
        {
            var result = nextResult;
            nextResult = ShowResult.Failed;
            Debug.Log("Unity Ads: " + placementId + " " + result);
            options.resultCallback(result);
        }
    }
}
