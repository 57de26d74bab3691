/*
 * Runs coroutines and delayed actions on one shared host object so static code can start them.
 * Host creates that object on first use, keeps it across scene loads with DontDestroyOnLoad, and
 * recreates it if it was destroyed. The delayed Start waits in scaled time or, with realtime, in
 * time unaffected by Time.timeScale.
 */
using System;
using System.Collections;
using UnityEngine;

public static class CoroutineUtils
{
    private static CoroutineUtilsHost host;

    private static CoroutineUtilsHost Host
    {
        get
        {
            if (host == null)
            {
                var go = new GameObject("CoroutineUtils");
                UnityEngine.Object.DontDestroyOnLoad(go);
                host = go.AddComponent<CoroutineUtilsHost>();
            }
            return host;
        }
    }

    public static Coroutine Start(IEnumerator routine)
    {
        return Host.StartCoroutine(routine);
    }

    public static Coroutine Start(Action action, float delay, bool realtime)
    {
        return Host.StartCoroutine(realtime ? DelaySecondsRealtime(action, delay) : DelaySeconds(action, delay));
    }

    public static void Reset(Coroutine coroutine)
    {
        // Uses the field, not Host, so stopping never creates a host.
        if (coroutine != null && host != null)
        {
            host.StopCoroutine(coroutine);
        }
    }

    public static IEnumerator DelaySeconds(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    private static IEnumerator DelaySecondsRealtime(Action action, float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        action();
    }
}
