/*
 * Tracks whether a long tap is held and reacts only when that state changes. The setter keeps the
 * previous value for the comparison. Showing the progress bar also requires building editing to be
 * enabled and places the bar at the current build cell. Start finds the view and hides it.
 */
using UnityEngine;

public class LongTapController : MonoBehaviour
{
    private LongTapView view;

    private bool isLongTapPressing;
    private bool isLongTapPressingInPreviousFrame;

    public bool IsLongTapPressing
    {
        get
        {
            return isLongTapPressing;
        }
        set
        {
            isLongTapPressingInPreviousFrame = isLongTapPressing;
            isLongTapPressing = value;
            
            if (isLongTapPressing != isLongTapPressingInPreviousFrame)
            {
                if (value)
                {
                    if (!BuildController.EditingEnabled) return;
                    view.ShowProgressBar(BuildController.Instance.CurrentCell.Pos);
                }
                else 
                    view.HideProgressBar();
            }
        }
    }

    void Start()
    {
        view = FindObjectOfType<LongTapView>();
        view.gameObject.SetActive(false);
    }
}
