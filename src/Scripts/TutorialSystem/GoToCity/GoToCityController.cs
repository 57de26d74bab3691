/*
 * Tutorial step that ends as soon as the current city is the model's To city, checked at start and
 * every frame while enabled. It points a tap hint at what leads there from the focused window.
 * That is the global map button when no window is open, and the target's button on the global map.
 * On a city or locked-city screen it is the action button or the close button. The pointer is
 * refreshed at start and on each WindowFocused event. Dispose stops the per-frame check, hides the
 * hint and unsubscribes.
 */
using UnityEngine;

public class GoToCityController : StepController
{
    private GoToCityModel model;

    private TapOnTargetView tapOnTargetView;
    
    [SerializeField]
    private WindowName currentWindowName;


    public override void StartStep(StepModel model)
    {
        tapOnTargetView = TutorialController.Instance.View.GetComponentInChildren<TapOnTargetView>(true);
        
        
        this.model = model as GoToCityModel;
        // Enables Update, which polls handleCity until Dispose disables it again.
        enabled = true;
        
        handleCity();
        
        displayPointerInWindow(UiController.Instance.CurrentWindowName);

        
        Events.WindowFocused.Subscribe(onWindowFocused);
    }

    private void onWindowFocused(object[] parameters)
    {
        var windowName = (WindowName) parameters[0];
        
        displayPointerInWindow(windowName);
    }

    private void displayPointerInWindow(WindowName name)
    {
        currentWindowName = name;
        
        var link = getLink(name);

        // A window with no link leaves the hint as it was, neither shown nor hidden.
        if (link != null)
        {
            tapOnTargetView.Display(true);
            tapOnTargetView.Initialize(null, link, false).Setup(Vector3.zero, 0f, false);
            
        }
    }
    
    

    private void Update()
    {
        handleCity();
    }

    private void handleCity()
    {
        // model is null before the first StartStep, so Update does nothing until then.
        if (model != null && model.To == World.CurrentCity.ID)
        {
            EndStep();
        }
    }

    public override void Dispose()
    {
        enabled = false;
        tapOnTargetView.Display(false);
        Events.WindowFocused.Unsubscribe(onWindowFocused);
    }

    private GameObject getLink(WindowName window)
    {
        switch (window)
        {
            case WindowName.Global:
                return GetGlobalScreenLink();

            case WindowName.LockedCity:
                return GetLockedCityScreenLink();

            case WindowName.City:
                return GetCityScreenLink();

            case WindowName.None:
                return IngameController.Instance.ingameView.GlobalMapBtn.gameObject;

            default:
                return null;
        }
    }

    private GameObject GetGlobalScreenLink()
    {
        var cityView = SelectionController.Instance.cities[model.To].view;

        // Unlocked and locked cities expose different buttons on their map view.
        if (City.GetByID(model.To).IsUnlocked)
        {
            return cityView.GetUnlockedCityButton();
        }
        else
        {
            return cityView.GetLockedCityButton();
        }
    }

    private GameObject GetLockedCityScreenLink()
    {
        // The cast yields null for any other window type, which leaves no link.
        var lockedCityController = UiController.CurrentWindow as LockedCityScreenController;

        if (lockedCityController != null)
        {
            // On another city's screen the hint points at close, leading the player back to the
            // map.
            if (lockedCityController.pickedCity.ID == model.To)
            {
                return lockedCityController.GetActionButton();
            }


            return UiController.Instance.GetCloseBtn();
        }

        return null;
    }
    
    private GameObject GetCityScreenLink()
    {
        var cityScreenController = UiController.CurrentWindow as CityScreenController;

        if (cityScreenController != null)
        {
            Debug.Log("CityScren != null");
            if (cityScreenController.pickedCity.ID == model.To)
            {
                return cityScreenController.GetActionButton();
            }


            return UiController.Instance.GetCloseBtn();
        }

        return null;
    }
}
