/*
 * Holds the tutorial's steps, current position and unlock flags. Initialize collects every active
 * StepModel under this object in hierarchy order and numbers them by index. It then pairs each
 * StepModel subclass with the StepController subclass whose name matches once suffixes are
 * stripped. The starting step comes from the first-run flag, then the saved step name, then the
 * saved index clamped into range. Finally, the unlocking actions of every earlier step are run
 * again so that unlock state matches progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Singleton;
using UnityEngine;

public class TutorialModel : Singleton<TutorialModel>
{
    /// <summary>
    /// TutorialController reads and writes this field through its currentStep property.
    /// </summary>
    public StepModel CurrentStepModel;
    [SerializeField]
    private bool isNavigationUnlocked;
    [SerializeField]
    private bool isEditingUnlocked;
    
    public StepModel[] Steps;
    public bool IsFirstFloorAllowed;
    public bool IsDragNDropEnabled;
    public bool IsMarketPlaceUnlocked;
    private bool isMarketBlockUnlocked;
    public bool IsBuildingScreenUnlocked;
    public bool IsItemSelectUnlocked;
    public bool IsGlobalMapUnlocked;
    public bool IsResourceCollectionUnlocked;

    public bool HasLockedGridObjectTypes;
    public bool HasLockedSpecializations;
    public StructureTypes AvailableStructureType;
    public Currency AvailableSpecialization;
    
    /// <summary>
    /// Maps a StepModel type to its StepController type. It is built in initBase and read by
    /// ResolveController.
    /// </summary>
    private Dictionary<Type, Type> controllerByModel;

    public bool IsMarketBlockUnlocked
    {
        get
        {
            return isMarketBlockUnlocked;
        }
        set
        {
            isMarketBlockUnlocked = value;
        }
    }

    public bool IsNavigationUnlocked
    {
        get { return isNavigationUnlocked; }
        set { isNavigationUnlocked = value; }
    }

    public bool IsEditingUnlocked
    {
        get { return isEditingUnlocked; }
        set { isEditingUnlocked = value; }
    }

    public override void OnInitialize()
    {
    }

    public void Initialize()
    {
        initBase();
        
        if (ProgressController.IsFirstRun)
        {
            // Throws if no step exists under this object.
            CurrentStepModel = Steps[0];
        }
        else
        {
            var playerData = ProgressController.PlayerData;
            
            StepModel step;
            // The saved name is tried first; the saved index is used only if no step has that
            // name.
            if (TryGetStep(playerData.Tutorial.StepName, out step))
            {
                CurrentStepModel = step;
            }
            else
            {
                int stepIndex = playerData.Tutorial.StepID;
                // For example, a saved index of 12 with 10 steps becomes 9, and -1 becomes 0.
                stepIndex = Mathf.Clamp(stepIndex, 0, Steps.Length - 1);
                CurrentStepModel = Steps[stepIndex];
            }
        }

        // Runs only the steps before the current one, in order, so the current step's own unlocks
        // are not applied.
        for (int i = 0; i < CurrentStepModel.ID; i++)
        {
            var actions = Steps[i].UnlockingActions(true);
            if (actions != null)
            {
                foreach (var action in actions)
                {
                    action();
                }
            }
        }
    }

    private void initBase()
    {
        // This overload skips inactive objects, and its hierarchy order sets every step's ID.
        Steps = gameObject.GetComponentsInChildren<StepModel>();
        controllerByModel = initControllerByModel();
        cacheStepsInfo();
    }

    private void cacheStepsInfo()
    {
        for (int i = 0; i < Steps.Length; i++)
        {
            // Setting each ID equal to its index keeps Steps[step.ID] == step, which IsLast, move
            // and nextStep rely on.
            Steps[i].ID = i;
            
            // A step with no CityPointer above it gets city 0.
            int cityIndex = 0;
            if (Steps[i].GetComponentInParent<CityPointer>() != null)
            {
                cityIndex = Steps[i].GetComponentInParent<CityPointer>().CityIndex;
            }
            
            Steps[i].CityID = cityIndex;
                
        }
    }

    /// <summary>
    /// Queries the hierarchy directly rather than Steps, so it works before Initialize. It returns
    /// true when zero or one step object has the name.
    /// </summary>
    public bool IsUnique(string name)
    {
        int count = 0;
        var steps = gameObject.GetComponentsInChildren<StepModel>();
        foreach (var step in steps)
        {
            if (step.gameObject.name == name)
            {
                count++;
            }
        }

        return count <= 1;
    }

    private bool TryGetStep(string name, out StepModel step)
    {
        // The name goes through VersionResolver first. The first matching step in Steps order
        // wins.
        name = VersionResolver.Instance.ResolveTutorialStep(name);
        for (int i = 0; i < Steps.Length; i++)
        {
            if (Steps[i].gameObject.name == name)
            {
                step = Steps[i];
                return true;
            }
        }

        step = null;
        return false;
    }

    private Dictionary<Type,Type> initControllerByModel()
    {
        var dict = new Dictionary<Type, Type>();
        var models = this.getSubclasses<Type>(typeof(StepModel));
        var controllers = this.getSubclasses<Type>(typeof(StepController));
        foreach (var model in models)
        {
            // Pairs models and controllers by stripped name. For example, GoToCityModel and
            // GoToCityController both reduce to "GoToCity". When no controller matches, Find
            // stores null for that model.
            dict.Add(model, controllers.Find(x => getEntityName(x.Name) == getEntityName(model.Name)));
        }

        return dict;
    }

    private string getEntityName(string name)
    {
        var result = name;
        // Every occurrence of each keyword is removed; for example "CollectCurrencyModel" becomes
        // "CollectCurrency". A name with no keyword logs an exception and is returned unchanged.
        string[] keyWords = {"Controller", "Model", "Data", "Manager", "Behaviour"};
        foreach (var keyWord in keyWords)
        {
            if (name.Contains(keyWord))
            {
                result = result.Replace(keyWord, string.Empty);                
            }
        }

        if (result == name)
        {
            Debug.LogException(new Exception("entityName parse exception: " + result));
        }
        
        return result;
    }

    public Type ResolveController(Type model)
    {
        return controllerByModel[model];
    }

    private List<Type> getSubclasses<T>(T type) where T : Type
    {
        // Searches only the assembly that declares the given type. IsSubclassOf also matches
        // indirect subclasses, including abstract ones.
        var query = from t in Assembly.GetAssembly(type).GetTypes()
            where t.IsSubclassOf(type)
            select t;

        return query.ToList();
    }
}
