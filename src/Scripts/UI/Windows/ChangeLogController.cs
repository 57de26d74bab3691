/*
 * Runs the change-log window, whose single button closes the current window through UiController.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChangeLogController : WindowController
{
    private void Start()
    {
        (view as ChangeLogView).Button.onClick.AddListener(onButtonClick);
    }

    private void onButtonClick()
    {
        UiController.Instance.CloseCurrentWindow();
    }
}
