/*
 * Drives the on-screen tutorial goal for each step. It picks one of three goal views from the step
 * model, shows that view's GameObject through GoalView, plays the show-up and exit animations, and
 * forwards progress to progress-bar views. StartGoal must run before UpdateProgress or
 * OnLocalizationChanged, because both act on the view it selected. CompleteGoal stores the
 * completion callback, and GoalView invokes it through this controller once the exit animation has
 * waited out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Singleton;

public class GoalController : MonoBehaviour
{
    public static GoalController Instance;
    GoalView view;

    TextTypeGoalView textTypeGoalView;
    ProgressTypeGoalView progressTypeGoalView;
    ProgressTypeGoalStagedView progressTypeGoalStagedView;

    GoalBaseView currentView;
    List<GoalBaseView> goalViews = new List<GoalBaseView>();

    public Action OnGoalCompleted;

    void Awake()
    {
        // view is read from GoalView.Instance, so GoalView's Awake must have run first or view
        // stays null.
        Instance = this;

        view = GoalView.Instance;

        textTypeGoalView = view.textTypeGoalView;
        progressTypeGoalView = view.progressTypeGoalView;
        progressTypeGoalStagedView = view.progressTypeGoalStagedView;

        goalViews.AddRange(textTypeGoalView, progressTypeGoalView, progressTypeGoalStagedView);
    }

    public bool IsGoalAccesable()
    {
        if (Singleton<TutorialModel>.Instance.CurrentStepModel.isGoalVisiable)
            return true;

        return false;
    }

    void InitializeCurrentView(StepModel stepModel)
    {
        // A ProgressStepModel with bar text visible gets the staged view showing
        // "current/required". Other ProgressStepModels get the plain bar, and any other step gets
        // the text view.
        if (stepModel is ProgressStepModel)
        {
            var progressStepModel = stepModel as ProgressStepModel;

            if (stepModel.isProgressBarTextVisible)
            {
                progressTypeGoalStagedView.Initialize(progressStepModel.GetGoalText(), progressStepModel.RequiredValue);
                // GoalView matches by GameObject name, so each goal GameObject must be named
                // exactly after its view class.
                view.DisplayGoalGO(nameof(ProgressTypeGoalStagedView));
                currentView = progressTypeGoalStagedView;
            }
            else
            {
                progressTypeGoalView.Initialize(progressStepModel.GetGoalText(), progressStepModel.RequiredValue);
                view.DisplayGoalGO(nameof(ProgressTypeGoalView));
                currentView = progressTypeGoalView;
            }
        }
        else
        {
            textTypeGoalView.Initialize(stepModel.GetGoalText());
            view.DisplayGoalGO(nameof(TextTypeGoalView));
            currentView = textTypeGoalView;        
        }
    }

    public void UpdateProgress(long currentProgress)
    {
        // Only the progress views implement IUpgradable, so for a text goal the update is dropped.
        if (currentView is IUpgradable)
            (currentView as IUpgradable).UpdateProgress(currentProgress);
    }

    public void StartGoal(StepModel stepModel)
    {
        if (!stepModel.isGoalVisiable)
            return;

        InitializeCurrentView(stepModel);

        if (!stepModel.hasShowUpAnimation)
            return;

        if (currentView is IUpgradable)
        {
            view.Play("ProgressTypeGoalShowUp");
        }
        else
        {
            view.Play("TextTypeGoalShowUp");
        }
    }

    public void CompleteGoal(StepModel stepModel, Action onGoalCompleted)
    {
        // The callback is stored before any branch because the animated path completes later, when
        // GoalView reads this field after the exit animation.
        OnGoalCompleted = onGoalCompleted;

        if (!stepModel.isGoalVisiable)
        {
            OnGoalCompleted();
            return;
        }

        if (!stepModel.hasCompleteAnimation)
        {
            view.HideActiveGoalGO();
            OnGoalCompleted();
            return;
        }

        SoundController.Instance.OnTutorialStepCompleted();

        if (currentView is IUpgradable)
        { 
            view.Play("ProgressTypeGoalExit", true);
        }
        else
        {
            view.Play("TextTypeGoalExit", true);
        }
    }

    public void OnLocalizationChanged(StepModel stepModel)
    {
        if (stepModel.isGoalVisiable)
        {
            currentView.displayTextField(stepModel.GetGoalText());
        }
    }
}
