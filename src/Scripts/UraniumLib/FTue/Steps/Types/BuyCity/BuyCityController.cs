/*
 * Guides the player to unlock the city model.To. It points a TapOnTargetView at the button to
 * press in whichever window is focused, re-aiming on each WindowFocused event. It polls every
 * frame until the city is unlocked, then ends the step. Dispose hides the pointer and
 * unsubscribes.
 */
using UnityEngine;
using Singleton;

public class BuyCityController : StepController
{
    private BuyCityModel model;
    private TapOnTargetView tapOnTargetView;

    [SerializeField]
    private WindowName currentWindowName;

    public override void StartStep(StepModel model)
    {
        // The true argument lets it find the pointer view even while that view is inactive.
        tapOnTargetView = Singleton<TutorialController>.Instance.View.GetComponentInChildren<TapOnTargetView>(true);
        this.model = model as BuyCityModel;
        enabled = true;
        // The state is checked immediately, so an already unlocked city ends the step during
        // StartStep.
        handleCityState();
        displayPointerInWindow(UiController.Instance.CurrentWindowName);

        Events.WindowFocused.Subscribe(onWindowFocused);
    }

    void onWindowFocused(object[] parameters)
    {
        var window = (WindowName)parameters[0];
        displayPointerInWindow(window);
    }

    void displayPointerInWindow(WindowName name)
    {
        currentWindowName = name;

        GameObject link = getLink(name);
        // With no link, the pointer is left as it was, neither hidden nor moved.
        if (link != null)
        {
            tapOnTargetView.Display(true);
            tapOnTargetView.Initialize(null, link).Setup(Vector3.zero, 0, false);
        }
    }

    private void Update()
    {
        handleCityState();
    }

    void handleCityState()
    {
        // Update can run before StartStep assigns the model, and the null check covers that case.
        if (model != null)
        {
            if (City.GetByID(model.To).IsUnlocked)
            {
                EndStep();
            }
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
            case WindowName.City:
                return GetCityScreenLink();
            // With no window open, the pointer goes to the global map button.
            case WindowName.None:
                return IngameController.Instance.ingameView.GlobalMapBtn;
            case WindowName.LockedCity:
                return GetLockedCityScreenLink();
        }
        return null;
    }

    private GameObject GetGlobalScreenLink()
    {
        var cityView = Singleton<SelectionController>.Instance.cities[model.To].view;
        // On the global map, the locked city's button is the target. Once the city is unlocked
        // there is nothing to point at.
        if (!City.GetByID(model.To).IsUnlocked)
        {
            return cityView.GetLockedCityButton();
        }
        else
        {
            return null;
        }
    }

    private GameObject GetCityScreenLink()
    {
        var screen = (UiController.CurrentWindow as CityScreenController);
        if (screen != null)
        {
            // In the target city's screen the action button is the target. In another city's
            // screen the close button leads back.
            if (screen.pickedCity.ID == model.To)
            {
                return screen.GetActionButton();
            }
            else
            {
                return UiController.Instance.GetCloseBtn();
            }
        }
        return null;
    }
    private GameObject GetLockedCityScreenLink()
    {
        var screen = (UiController.CurrentWindow as LockedCityScreenController);
        if (screen != null)
        {
            if (screen.pickedCity.ID == model.To)
            {
                return screen.GetActionButton();
            }
            else
            {
                return UiController.Instance.GetCloseBtn();
            }
        }
        return null;
    }
}
