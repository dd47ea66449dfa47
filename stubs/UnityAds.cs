// Stand-in for the Unity Ads plug-in, an ad service that cannot be had here: every placement is
// ready, and showing one logs that the video played and reports it finished.
using System;

namespace UnityEngine.Advertisements {

    public enum ShowResult {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        public static bool IsReady(string placementId) {
            return true;
        }

        public static void Show(string placementId, ShowOptions options) {
            Debug.Log("Video played: " + placementId);
            options.resultCallback(ShowResult.Finished);
        }
    }
}
