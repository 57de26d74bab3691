/*
 * Locks touching of the first item at step start and releases it at step end.
 */
using UnityEngine;

public class LockItemTouch : StepAction
{
    public override void OnStepEnd()
    {
        IngameController.Instance.LockFirstItemTouch(false);
    }

    public override void OnStepStart()
    {
        IngameController.Instance.LockFirstItemTouch(true);
    }
}
