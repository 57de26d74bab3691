/*
 * A pointer-down trigger forwards its event to the controller, which sets IsSwiping and shows the
 * swipe trail.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SipeCollectionTrigger : MonoBehaviour, IPointerDownHandler
{
    public Action OnPointerDownEvent;

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPointerDownEvent?.Invoke();
    }
}

public class SwipeCollectionController : MonoBehaviour
{
    [Bind]
    private BuildController buildController;

    [Bind]
    private SwipeTrailView swipeTrail;

    [SerializeField]
    private SipeCollectionTrigger swipeCollectionTrigger;

    private bool prevIsSwiping;
    private bool isSwiping;
    public bool IsSwiping
    {
        get => isSwiping;
        set
        {
            // The comparison with prevIsSwiping means the trail toggles only on a change, so
            // repeated pointer downs while swiping show nothing new.
            if (value != prevIsSwiping)
            {
                if (value)
                {
                    onSwipeEnable();
                }
                else
                {
                    OnSwipeDisable();
                }
                prevIsSwiping = value;
            }
            isSwiping = value;
        }
    }

    void onSwipeEnable()
    {
        swipeTrail.gameObject.SetActive(true);
    }

    void OnSwipeDisable()
    {
        swipeTrail.gameObject.SetActive(false);
    }

    void Awake()
    {
        // The handler is assigned, not added, so the trigger drives only this controller.
        swipeCollectionTrigger.OnPointerDownEvent = OnPointerDown;
    }

    void OnPointerDown()
    {
        IsSwiping = true;
    }
}
