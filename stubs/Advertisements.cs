// Stand-in for Unity's ad service, which is not rebuilt here: every placement is ready,
// and Show reports the ad watched to its end.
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
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options) => options.resultCallback(ShowResult.Finished);
    }
}
