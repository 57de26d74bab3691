// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are kept and logged.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<(string Name, IDictionary<string, object> Parameters)> SentEvents =
            new List<(string Name, IDictionary<string, object> Parameters)>();

        public static void CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        /// <summary>
        /// Returns void here; Unity's CustomEvent returns an AnalyticsResult and sends the event.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parameters = eventData == null ? null : new Dictionary<string, object>(eventData);
            SentEvents.Add((customEventName, parameters));
            Debug.Log("Analytics: " + customEventName + (parameters == null ? "" : " " + Debug.Format(parameters)));
        }
    }
}
