/*
 * Locks editing through the tutorial flag at step start and unlocks it at step end.
 */
using UnityEngine;
using Singleton;

public class LockEditing : StepAction
{
    public override void OnStepEnd()
    {
        Singleton<TutorialModel>.Instance.IsEditingUnlocked = true;
    }

    public override void OnStepStart()
    {
        Singleton<TutorialModel>.Instance.IsEditingUnlocked = false;
    }
}
