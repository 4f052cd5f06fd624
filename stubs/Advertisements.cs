// Stand-in for Unity's ads service (UnityEngine.Advertisements): always ready; no video plays,
// and each ad is reported as finished.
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
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Ad \"" + placementId + "\": no video plays here");
            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
