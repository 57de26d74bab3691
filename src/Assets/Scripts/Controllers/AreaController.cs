/*
 * Manages the clickable entrance for one purchasable area of a city. Create builds a hidden object
 * under a shared root with a Button and Text child, then either shows the price or resumes a
 * running countdown. Clicking a locked area opens the Area window with onBuy. Buying moves the
 * model from Locked to Proceccing and counts down from UnlockTime. When the timer releases, the
 * area becomes Unlocked, is hidden, and the unlock is published. Display shows the entrance only
 * while the area is not unlocked and the area before it by Id is unlocked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AreaController : MonoBehaviour
{
    private const string EntranceRootName = "AreaEntrances";

    private AreaModel model;
    private Text label;
    private TimerController timer;

    public static Transform GetEntranceRootTransform
    {
        get
        {
            // Finds the root by name and creates it on first use, so all entrances share one
            // parent. GameObject.Find only sees active objects.
            var root = GameObject.Find(EntranceRootName);
            if (root == null)
            {
                root = new GameObject(EntranceRootName);
            }
            return root.transform;
        }
    }

    public static AreaController FirstElement
    {
        get
        {
            // Returns the first area in list order that has an entrance and is still locked or
            // counting down, or null.
            var area = World.CurrentCity.Areas.Find(x => x.Controller != null && x.Model.TimeState != TimeState.Unlocked);
            return area == null ? null : area.Controller;
        }
    }

    public static AreaController Create(AreaModel model)
    {
        var go = new GameObject("Area" + model.Id);
        go.transform.SetParent(GetEntranceRootTransform, false);
        // Starts inactive; Display decides when it shows.
        go.SetActive(false);

        var buttonGO = new GameObject("AreaButton");
        buttonGO.transform.SetParent(go.transform, false);

        var controller = go.AddComponent<AreaController>();
        controller.model = model;
        controller.label = buttonGO.AddComponent<Text>();
        buttonGO.AddComponent<Button>().onClick.AddListener(controller.onButtonClick);

        if (model.TimeState == TimeState.Proceccing)
        {
            controller.startTimer();
        }
        else
        {
            controller.label.text = BigNumber.Get(model.Price);
        }
        return controller;
    }

    public void Display(bool value)
    {
        if (value && model.EntranceWall != null)
        {
            transform.position = model.EntranceWall.transform.position;
        }
        // Areas open in Id order. Area 3 shows only once area 2 is unlocked, and area 0 is always
        // reachable.
        gameObject.SetActive(value && model.TimeState != TimeState.Unlocked && isReachable);
    }

    public void SaveTimer()
    {
        model.CurrentTime = timer.GetCurrentTime();
    }

    private bool isReachable
    {
        // Relies on index Id - 1 of Areas holding the previous area.
        get { return model.Id == 0 || model.City.Areas[model.Id - 1].Model.TimeState == TimeState.Unlocked; }
    }

    private void onButtonClick()
    {
        if (model.TimeState == TimeState.Locked)
        {
            UiController.ShowWindow(WindowName.Area, model, (Action)onBuy);
        }
    }

    private void onBuy()
    {
        UiController.Instance.CloseWindow(WindowName.NotEnoughMoney);
        UiController.Instance.CloseWindow(WindowName.Area);
        // Both windows close first. A repeated buy on an area already counting down or unlocked
        // then does nothing.
        if (model.TimeState != TimeState.Locked)
        {
            return;
        }
        model.TimeState = TimeState.Proceccing;
        // A purchase starts from the full UnlockTime. startTimer passes CurrentTime, so the same
        // path resumes a saved countdown in Create.
        model.CurrentTime = model.UnlockTime;
        startTimer();
    }

    private void startTimer()
    {
        timer = TimerService.New;
        timer.Initialize(model.UnlockTime, onTimerRelease, currentTime: model.CurrentTime);
        timer.SetOnTick(onTimerTick);
    }

    private void onTimerTick(float currentTime)
    {
        model.CurrentTime = currentTime;
        label.text = SecondsToString.GetShortString(currentTime, 2);
    }

    private void onTimerRelease()
    {
        timer = null;
        // Hides the entrance first and updates the environment only for the city on screen. Then
        // it publishes the unlock and notifies cleanup.
        model.TimeState = TimeState.Unlocked;
        model.CurrentTime = 0;
        Display(false);

        if (model.City.IsCurrent)
        {
            EnvironmentController.Instance.SetAreaState(model, true);
        }

        Events.AreaUnlocked.Publish(model);
        CleanupController.Instance.OnAreaUnlocked(model);
    }
}
