// Stand-in for Unity Analytics (UnityEngine.Analytics): events are accepted and dropped (nothing is sent).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static bool enabled { get; set; } = true;
        public static AnalyticsResult CustomEvent(string customEventName) => enabled ? AnalyticsResult.Ok : AnalyticsResult.AnalyticsDisabled;
    }

    public static class AnalyticsEvent
    {
        /// <summary>
        /// eventData and, for LevelStart, levelName are dropped here, while Unity sends them as
        /// event parameters.
        /// </summary>
        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null) => Analytics.CustomEvent(eventName);
        public static AnalyticsResult LevelStart(string levelName, IDictionary<string, object> eventData = null) => Analytics.CustomEvent("level_start");
    }

    public static class DataPrivacy
    {
        // Fetching the URL needs Unity's servers: with no network it fails.
        public static void FetchPrivacyUrl(System.Action<string> success, System.Action<string> failure = null) => failure?.Invoke("Cannot resolve destination host");
    }

    public static class PerformanceReporting
    {
        public static bool enabled { get; set; }
    }
}
