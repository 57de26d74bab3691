// Stand-in for Unity Ads 3 (UnityEngine.Advertisements): every video plays at once and is watched to the end.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public class MetaData
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public MetaData(string category) { this.category = category; }

        public string category { get; }

        public void Set(string key, object value) => values[key] = value;

        public override string ToString() => category + " " + Debug.Format(values);
    }

    public static class Advertisement
    {
        static bool ready = true;
        static ShowResult result = ShowResult.Finished;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("Advertisement: initialized " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static bool IsReady(string placementId) => ready;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement: " + placementId + " shown, " + result);
            showOptions?.resultCallback?.Invoke(result);
        }

        public static void SetMetaData(MetaData metaData) => Debug.Log("Advertisement: metadata " + metaData);

        // Test-only: whether a video is ready, and how the videos shown end (by default ready and watched to the end).
        public static void SetForTest(bool isReady, ShowResult showResult) { ready = isReady; result = showResult; }
    }
}
