/*
 * Base for tutorial step components. RunStep stores the step model, runs its muting and start
 * actions, shows its goal if visible, and then calls the subclass's StartStep. EndStep and
 * FailStep share finish, which does its work only once per component. finish disables the
 * component through Dispose and runs the end and unmuting actions. After that, EndStep runs the
 * unlocking actions, reports success and reports the step shown, after the goal completes if one
 * is visible. FailStep reports failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class StepController : MonoBehaviour
{
    [Bind] protected TutorialModel _tutorialModel;

    protected StepModel baseModel;

    private bool isCompleted;
    private bool isFinished;

    public abstract void StartStep(StepModel stepModel);

    public virtual void Dispose()
    {
        enabled = false;
    }

    public virtual bool IsCompleted()
    {
        return isCompleted;
    }

    public void RunStep(StepModel stepModel)
    {
        baseModel = stepModel;

        invoke(baseModel.MutingActions);
        baseModel.MiscActions.ForEach(x => x.onStartBase());

        if (baseModel.isGoalVisiable)
        {
            GoalController.Instance.StartGoal(baseModel);
            GoalController.Instance.UpdateProgress(0);
        }

        StartStep(baseModel);
    }

    public void EndStep()
    {
        // A second EndStep, or an EndStep after FailStep, stops here, so each step reports one
        // outcome.
        if (!finish())
        {
            return;
        }

        // Set before the unlocking actions run, so IsCompleted already reads true inside them.
        isCompleted = true;
        var step = baseModel;
        invoke(step.UnlockingActions(true));

        TutorialController.Instance.OnStepSucced(step);

        if (step.isGoalVisiable)
        {
            GoalController.Instance.CompleteGoal(step, () => TutorialController.Instance.OnStepShown(step));
        }
        else
        {
            TutorialController.Instance.OnStepShown(step);
        }
    }

    protected void FailStep()
    {
        if (finish())
        {
            TutorialController.Instance.OnStepFailded();
        }
    }

    private bool finish()
    {
        if (isFinished)
        {
            return false;
        }

        isFinished = true;
        Dispose();
        baseModel.MiscActions.ForEach(x => x.onEndBase());
        invoke(baseModel.UnmutingActions);
        return true;
    }

    /// <summary>
    /// Null entries in an action list are skipped.
    /// </summary>
    private static void invoke(List<Action> actions)
    {
        foreach (var action in actions)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
