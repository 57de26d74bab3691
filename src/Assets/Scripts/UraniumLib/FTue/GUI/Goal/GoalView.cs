/*
 * Shows one goal GameObject at a time and plays goal animations on its Animator. After each
 * animation it waits a fixed 1.3 seconds before idling. For exit animations it then hides the goal
 * and calls the controller's completion callback. Play requests made while the component is
 * inactive are queued and run on enable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Singleton;

public class GoalView : MonoBehaviour
{
    [SerializeField]
    private GoalController controller;

    Action onEnable;

    public TextTypeGoalView textTypeGoalView;
    public ProgressTypeGoalView progressTypeGoalView;
    public ProgressTypeGoalStagedView progressTypeGoalStagedView;

    public Animator Animator;

    public GameObject[] GoalsGOs = new GameObject[3];
    GameObject ActiveGoalGO;

    public static GoalView Instance;
    public void Awake()
    {
        Instance = this;
    }

    public void DisplayGoalGO(string name)
    {
        foreach (GameObject GO in GoalsGOs)
        {
            if (GO.name == name)
            {
                GO.SetActive(true);
                ActiveGoalGO = GO;
            }
            else
            {
                GO.SetActive(false);
            }
        }
    }

    public void HideActiveGoalGO()
    {
        ActiveGoalGO.SetActive(false);
    }

    public void PlayAnIdle()
    {
        int currentStepID = Singleton<TutorialModel>.Instance.CurrentStepModel.ID;

        // Step IDs are used as indexes into Steps. With ID 3 and five steps it checks Steps[4],
        // and it idles only if that next step has no complete animation.
        if ((currentStepID + 1) < Singleton<TutorialModel>.Instance.Steps.Length && !Singleton<TutorialModel>.Instance.Steps[currentStepID + 1].hasCompleteAnimation)
            Animator.Play("Idle");
    }

    System.Collections.IEnumerator PlayAndWaitForEnd(string animationName, bool mayCompleteStep = false)
    {
        Animator.Play(animationName);
        yield return new WaitForSeconds(1.3f);
        
        PlayAnIdle();

        if (mayCompleteStep)
        {
            HideActiveGoalGO();
            controller.OnGoalCompleted();
        }
    }


    public void Play(string animName, bool mayCompleteStep = false)
    {
        Action handler = () =>
        {
            // Stopping earlier coroutines cancels any pending completion callback. If several Play
            // calls were queued while inactive, only the last one's coroutine survives.
            StopAllCoroutines();
            StartCoroutine(PlayAndWaitForEnd(animName, mayCompleteStep));
        };

        if (isActiveAndEnabled)
        {
            handler();
        }
        else
        {
            onEnable += handler;
        }
    }

    void OnEnable()
    {
        if (onEnable != null)
        {
            onEnable();
            onEnable = null;
        }
    }
}
