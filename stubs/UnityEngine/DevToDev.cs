// Stand-in for the DevToDev analytics SDK (DevToDev, DTDEditor): events are kept and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DevToDev
{
    public class CustomEventParams
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void AddParam(string key, string value) => values[key] = value;
        public void AddParam(string key, int value) => values[key] = value;
        public void AddParam(string key, long value) => values[key] = value;
        public void AddParam(string key, double value) => values[key] = value;

        public override string ToString() => Debug.Format(values);
    }

    public static class Analytics
    {
        public static readonly List<(string Name, CustomEventParams Parameters)> SentEvents =
            new List<(string Name, CustomEventParams Parameters)>();

        public static void Tutorial(int step) => Debug.Log("DevToDev: tutorial step " + step);

        public static void CustomEvent(string eventName) => CustomEvent(eventName, null);

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            // The real SDK sends events to its analytics service; here an event is only kept in
            // SentEvents and written to the log.
            SentEvents.Add((eventName, eventParams));
            Debug.Log("DevToDev: " + eventName + (eventParams == null ? "" : " " + eventParams));
        }
    }
}

namespace DTDEditor
{
    public class DevToDevSDK : MonoBehaviour
    {
        public DTDCredentials[] Credentials;
    }

    [Serializable]
    public class DTDCredentials
    {
    }
}
