/*
 * Hands out TimerController components, each added to one shared GameObject that is created on
 * first use and kept across scene loads.
 */
using UnityEngine;

public static class TimerService
{
    private static GameObject _timerServiceContainer;
    private static GameObject timerServiceContainer
    {
        get
        {
            // Unity's overloaded null check is also true for a destroyed container, so a new one
            // is made in that case.
            if (_timerServiceContainer == null)
            {
                var go = new GameObject("TimerServiceContainer")
                {
                };
                Object.DontDestroyOnLoad(go);

                _timerServiceContainer = go;
            }

            return _timerServiceContainer;
        }
    }

    /// <summary>
    /// Each read adds a fresh component, so read this once per timer.
    /// </summary>
    public static TimerController New
    {
        get
        {
            return timerServiceContainer.AddComponent<TimerController>();
        }
    }
}
