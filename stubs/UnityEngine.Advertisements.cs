// Stand-in for the video ad service (no ads are fetched): zones are ready once initialised, and a
// shown video answers Finished unless a test sets another answer.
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
        public static ShowResult answer;
        static bool initialized;

        internal static void Reset()
        {
            initialized = false;
            answer = ShowResult.Finished;
        }

        public static void Initialize(string gameId)
        {
            initialized = true;
            Debug.Log("ads initialised: " + gameId);
        }

        public static bool IsReady(string zoneId)
        {
            return initialized;
        }

        public static void Show(string zoneId)
        {
            Show(zoneId, null);
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            Debug.Log("video shown: " + zoneId);
            options?.resultCallback(answer);
        }
    }
}
