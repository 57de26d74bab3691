/*
 * SetListner removes the listeners added from code, then adds the one action.
 */
using UnityEngine.Events;

public static class UnityEventExtensions
{
    public static void SetListner(this UnityEvent unityEvent, UnityAction action)
    {
        unityEvent.RemoveAllListeners();
        unityEvent.AddListener(action);
    }
}
