// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are kept and logged.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static readonly List<(string Name, IDictionary<string, object> Parameters)> SentEvents =
            new List<(string Name, IDictionary<string, object> Parameters)>();

        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parameters = eventData == null ? null : new Dictionary<string, object>(eventData);
            SentEvents.Add((customEventName, parameters));
            Debug.Log("Analytics: " + customEventName +
                (parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}"));
            return AnalyticsResult.Ok;
        }
    }
}
