/*
 * Hides BubbleGO when its animation ends or when a UI state starts.
 */
using UnityEngine;

public class BubbleScript : MonoBehaviour
{
    public GameObject BubbleGO;
    
    void Start()
    {
        Events.UiStateStarted.Subscribe(onUimodeStarted);
    }
    
    public void OnAnimationEnded()
    {
        SetInvisible();
    }
    
    private void SetInvisible()
    {
        BubbleGO.SetActive(false);
    }

    private void onUimodeStarted()
    {
        SetInvisible();
    }
    
    /// <summary>
    /// Unsubscribing here stops UiStateStarted from calling into a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        Events.UiStateStarted.Unsubscribe(onUimodeStarted);
    }
}
