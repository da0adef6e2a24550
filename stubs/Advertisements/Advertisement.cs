// Stand-in for Unity Ads (UnityEngine.Advertisements): Advertisement, ShowOptions, ShowResult.
// A blank rewarded video: ready unless a test clears Advertisement.Ready; a shown video reports Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Test hook: whether a video is ready to show (default true).
        public static bool Ready = true;

        // Test hook: number of videos shown.
        public static int ShowCount;

        public static bool IsReady(string placementId) { return Ready; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = ShowResult.Failed;
            if (Ready)
            {
                ShowCount++;
                result = ShowResult.Finished;
            }
            Debug.Log("Advertisement: Show " + placementId + " -> " + result);
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(result);
        }

        internal static void Reset()
        {
            Ready = true;
            ShowCount = 0;
        }
    }
}
