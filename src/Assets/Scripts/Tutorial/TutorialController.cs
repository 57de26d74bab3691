/*
 * Runs the tutorial one step at a time. Run initializes the model, then resolves the current step;
 * a fresh start on step 0 waits 1.3 seconds first. Resolving a step goes through three checks in
 * order: a ComponentTag may skip or complete the step, the step's first demand may be turned into
 * a generated "dynamic" step or fixed directly and retried, and finally the step starts. To start
 * a step, any existing StepController components on the first child object are replaced with a new
 * controller for that step. OnStepShown, OnStepSucced and OnStepFailded feed results back into
 * this loop. The current step itself is stored in TutorialModel.
 */
using System;
using System.Linq;
using DI;
using Tutorial;
using Singleton;
using UnityEngine;

public class TutorialController : Singleton<TutorialController>
{
    /// <summary>
    /// Seconds to wait before resolving step 0 when Run starts on the first step.
    /// </summary>
    private const float FirstStepDelayTime = 1.3f;
    /// <summary>
    /// resolveDeapth counts the ResolveStep passes that reach the demand check. It is reset to 0
    /// only when a step with no demands starts. Once the count exceeds 15, the step starts even if
    /// demands remain.
    /// </summary>
    private const int maxResolveDeapth = 15;
	private int resolveDeapth;
	public TutorialModel model;
    /// <summary>
    /// First child of this object. It holds the single active StepController component; the first
    /// child of that object (dynamicStepModel) holds the generated dynamic step.
    /// </summary>
    private GameObject stepController;
    private GameObject dynamicStepModel;
    private TagHandler tagHandler;
   
    [HideInInspector]
    public TutorialView View;
    
    /// <summary>
    /// The current step lives in the model, so TutorialModel.Initialize decides where the tutorial
    /// resumes.
    /// </summary>
    private StepModel currentStep
    {
        get { return model.CurrentStepModel; }
        set { model.CurrentStepModel = value; }
    }
    
    private StepModel nextStep
    {
        // Indexing by ID + 1 depends on each step's ID matching its index in Steps, which
        // cacheStepsInfo sets.
        get { return IsLast(currentStep) ? null : model.Steps[currentStep.ID + 1]; }
    }
    
    /// <summary>
    /// Finishes the tutorial on the last step. Otherwise it resolves currentStep, which
    /// OnStepSucced may already have advanced.
    /// </summary>
    public void OnStepShown(StepModel shownStep)
    {
        if (IsLast(shownStep))
        {
            FinishTutorial();
        }
        else
        {
            ResolveStep(currentStep);
        }
    }

    public void OnStepSucced(StepModel step)
    {
        // Dynamic steps stop here, so completing them publishes nothing and leaves the main step
        // index unchanged.
        if (step.StepType != StepTypes.Default)
        {
            return;
        }

        PrintStepInfo(step);
        Events.TutorialStepCompleted.Publish(step.ID);
        
        // MoveNext only changes currentStep; it does not resolve or start the new step.
        if (!IsLast(step))
        {
            MoveNext();
        }
    }
    
    private bool IsLast(StepModel step)
    {
        // With 10 steps, only the step with ID 9 counts as last.
        return step.ID + 1 == model.Steps.Length;
    }

    public bool IsFirst(StepModel step)
    {
        return step.ID == 0;
    }
    
    public void Run()
    {
        initialize();
        
        // If saved progress already points at the last step, nothing is resolved.
        if (IsLast(currentStep))
        {
            return;
        }

        if (IsFirst(currentStep))
        {
            CoroutineUtils.Start(() =>
            {
                ResolveStep(currentStep);
            }, FirstStepDelayTime, true);
        }
        else
        {
            ResolveStep(currentStep);
        }
    }

    private void initialize()
    {
        View = TutorialView.Instance;
        // Requires a child at index 0 and a grandchild at index 0, because GetChild throws
        // otherwise. These objects must be set before ResolveStep or StartStep run.
        stepController = transform.GetChild(0).gameObject;
        dynamicStepModel = stepController.transform.GetChild(0).gameObject;
        tagHandler = new TagHandler();
        model.Initialize();
    }

    /// <summary>
    /// A failed step is resolved again, so its demands and tag are checked afresh.
    /// </summary>
    public void OnStepFailded()
    {
        ResolveStep(currentStep);
    }

    private void MoveNext() 
	{
		move(1);
    }

	private void moveBack()
	{
		move(-1);
	}

	private void move(int offset)
	{
		// There is no bounds check here; callers use IsLast and IsFirst before moving forward or
		// back.
		int nextStepIndex = currentStep.ID + offset;
		currentStep = model.Steps[nextStepIndex];
	}

    private void ResolveStep(StepModel step)
    {
        // The tag is checked before demands, so a skipped or completed step never has its demands
        // resolved.
        var tag = step.GetComponent<ComponentTag>();
        if (tag != null)
        {
            var handeResult = tagHandler.Handle(tag);
            switch (handeResult)
            {
                case Tutorial.HandleResult.SkipStep:
                    // A SkipStep on the last step returns without starting anything.
                    if (IsLast(currentStep))
                        return;
                    MoveNext();
                    // Consecutive skipped steps are resolved through recursion, one call per skip.
                    ResolveStep(currentStep);
                    return;
                case Tutorial.HandleResult.CompleteStep:
                    // OnStepSucced advances the index but starts nothing here.
                    OnStepSucced(step);
                    return;
            }
        }

        ++resolveDeapth;
        // For example, a demand that AutoResolve cannot satisfy is retried on every pass, and the
        // 16th pass starts the step anyway.
        if (resolveDeapth > maxResolveDeapth)
        {
            Debug.LogErrorFormat("Out of max resolve range.");
            StartStep(step);
            return;
        }

        // Only a step with no demands resets the counter.
        if (!step.HasDemands())
        {
            resolveDeapth = 0;
            StartStep(step);
        }
        else
        {
            // Only the first demand is handled on each pass; remaining demands come up on later
            // passes after the retry.
            Debug.Log("Resolve Step has Demand " + step.GetDemands().FirstOrDefault().DemandType);
            var demand = step.GetDemands().FirstOrDefault();
            // If the demand maps to a dynamic step, the player carries it out through that step.
            // Otherwise the game satisfies the demand directly and resolves the same step again.
            var dynamicStep = GetDynamicStep(demand);
            if (dynamicStep != null)
            {
                StartStep(dynamicStep);
            }
            else
            {
                AutoResolve(demand);
                ResolveStep(step);
            }
        }
    }

    /// <summary>
    /// Satisfies a demand directly. Demand types without a case here change nothing, so the retry
    /// in ResolveStep repeats until the depth limit forces the step to start.
    /// </summary>
    private void AutoResolve(TutorialDemand demand)
    {
        switch (demand.DemandType)
        {
            case Tutorial.TutorialDemandType.NotEnoughCurrency:
                EconomyController.Instance.Add(demand.Cash, City.GetByID(demand.CityID));
                break;
            case Tutorial.TutorialDemandType.CityLocked:
                World.SetCityUnlocked(demand.CityID);
                break;
            case Tutorial.TutorialDemandType.BuildingNotExist:
                BuildController.Instance.SpawnSingletone(demand.GridObjectType);
                break;
            case Tutorial.TutorialDemandType.FeatureLocked:
                StepModel.GetFeatureAction(demand.Feature, true).Invoke();
                break;
        }
    }

    /// <summary>
    /// Only WrongCurrentCity and NotEnoughCurrencyForCity produce a step; every other demand type
    /// returns null.
    /// </summary>
    private StepModel GetDynamicStep(TutorialDemand demand)
    {
        StepModel step;
        switch (demand.DemandType)
        {
            case Tutorial.TutorialDemandType.WrongCurrentCity:
                var goToCity = AddDynamicModel<GoToCityModel>();
                goToCity.To = demand.CityID;
                goToCity.Worldwide = true;
                step = goToCity;
                break;
            case Tutorial.TutorialDemandType.NotEnoughCurrencyForCity:
                var collectCurrency = AddDynamicModel<CollectCurrencyModel>();
                collectCurrency.RequiredValue = demand.Cash.Amount;
                collectCurrency.Currency = demand.Cash.Currency;
                collectCurrency.isGoalVisiable = true;
                collectCurrency.isProgressBarTextVisible = true;
                collectCurrency.hasShowUpAnimation = true;
                collectCurrency.hasCompleteAnimation = true;
                collectCurrency.Worldwide = true;
                step = collectCurrency;
                break;
            default:
                return null;
        }

        // Marking the step Dynamic makes OnStepSucced ignore its completion. It also receives the
        // shared DynamicStepID instead of a Steps index.
        step.StepType = StepTypes.Dynamic;
        step.DynamicDemand = demand;
        step.ID = StepModel.DynamicStepID;
        step.name = "Dynamic_Step_Model";

        return step;
    }

    private T AddDynamicModel<T>() where T : StepModel
    {
        // Removes earlier dynamic steps first, so the host object keeps only the newest one once
        // Unity's deferred Destroy has run.
        var oldSteps = dynamicStepModel.GetComponents<StepModel>();
        if (oldSteps != null)
        {
            oldSteps.ToList().ForEach(x=>Destroy(x));
        }
        
        return dynamicStepModel.AddComponent<T>();
    }
    
    private void StartStep(StepModel stepModel)
    {
        try
        {
            // Selecting and running the controller are both inside the try, so a missing
            // controller mapping is also caught and logged.
            var controller = SelectController(stepModel);
            controller.RunStep(stepModel);
        }
        catch(Exception ex)
        {
            Debug.LogException(ex);
            handleStepException(ex);
        }
    }

	private void handleStepException(Exception ex)
    {
        // On the first step a failure is only logged. Otherwise the tutorial falls back one step
        // and resolves it, repeating until a step starts or step 0 is reached.
        if (IsFirst(currentStep))
            return;
        moveBack();
        ResolveStep(currentStep);
    }
    
    private StepController SelectController(StepModel stepModel)
    {
        // Old controllers are destroyed before the new one is added, so only one step controller
        // stays active.
        var oldControllers = stepController.GetComponents<StepController>();
        if (oldControllers != null)
        {
            oldControllers.ToList().ForEach(x=>Destroy(x));
        }
        
        // Throws KeyNotFoundException for a model type that has no entry; StartStep catches it.
        var controllerType = model.ResolveController(stepModel.GetType());

        return stepController.AddComponent(controllerType, DISources.Scene) as StepController;
    }

    private void FinishTutorial()
    {
        
    }

    private void PrintStepInfo(StepModel step)
    {
    }
}
