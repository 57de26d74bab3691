/*
 * Locks dragging of the first item at step start and releases it at step end.
 */
using UnityEngine;

public class LockItemDrag : StepAction
{
    public override void OnStepEnd()
    {
        IngameController.Instance.LockFirstItemDrag(false);
    }

    public override void OnStepStart()
    {
        IngameController.Instance.LockFirstItemDrag(true);
    }
}
