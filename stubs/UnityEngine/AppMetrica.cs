// Stand-in for the Yandex AppMetrica SDK (global AppMetrica): reported events are kept and logged.
using System.Collections.Generic;
using UnityEngine;

public class AppMetrica
{
    public static AppMetrica Instance { get; } = new AppMetrica();

    public static readonly List<(string Name, Dictionary<string, object> Parameters)> SentEvents =
        new List<(string Name, Dictionary<string, object> Parameters)>();

    public void ReportEvent(string message) => ReportEvent(message, null);

    public void ReportEvent(string message, Dictionary<string, object> parameters)
    {
        parameters = parameters == null ? null : new Dictionary<string, object>(parameters);
        SentEvents.Add((message, parameters));
        Debug.Log("AppMetrica: " + message + (parameters == null ? "" : " " + Debug.Format(parameters)));
    }
}
