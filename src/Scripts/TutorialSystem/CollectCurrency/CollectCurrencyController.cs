/*
 * Tutorial step that finishes once a wallet for the model's currency reaches RequiredValue; the
 * wallet is in the step's city, or in the global bank when Worldwide. StartStep reports progress
 * and may end the step at once. When the hint is visible and the current city's bank is not
 * automated, it points a hand at the last cell of the first building producing that currency, once
 * that building's collect timer runs out. Each cash change updates progress, then either ends the
 * step or hides the hand for one collect cycle. Dispose removes the listeners, cancels a pending
 * hand display and hides the view.
 */
using System.Collections;
using UnityEngine;

public class CollectCurrencyController : StepController
{
    public static CollectCurrencyController Instance;

    private CollectCurrencyView _view;

    /// <summary>
    /// Found lazily under TutorialView on first use, including inactive children.
    /// </summary>
    private CollectCurrencyView view
    {
        get
        {
            if (_view == null)
            {
                _view = TutorialView.Instance.GetComponentInChildren<CollectCurrencyView>(true);
            }

            return _view;
        }
    }

    CollectCurrencyModel model;

    private Block block;

    bool isStopHand;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Added to waits so the hand appears just after a collect finishes. For example, CollectTime 5
    /// gives a 5.1 s hide.
    /// </summary>
    const float CollectDelayTime = 0.1f;

    public override bool IsCompleted()
    {
        return getCurrenctCash() >= model.RequiredValue;
    }

    private long getCurrenctCash()
    {
        if (model.Worldwide)
        {
            return World.Instance.GlobalBank.GetWallet(model.Currency).Amount;
        }

        return City.GetByID(baseModel.CityID).Bank.GetWallet(model.Currency).Amount;
    }

    private void OnCurrencyChanged()
    {
        GoalController.Instance.UpdateProgress(getCurrenctCash());
        if (IsCompleted())
        {
            EndStep();
        }
        else if (mayDisplayView)
        {
            // Hides the hand for a full collect cycle plus the delay, after which the view shows
            // it again.
            view.HideForSeconds(block.Building.CollectTime + CollectDelayTime);
        }
    }

    public override void StartStep(StepModel stepModel)
    {
       
        model = stepModel as CollectCurrencyModel;

        GoalController.Instance.UpdateProgress(getCurrenctCash());

        if (IsCompleted())
        {
            EndStep();
        }

        Events.CollectCurrencyStepStarted.Publish(model.Currency);

        if (mayDisplayView)
        {
            var currency = model.Currency;
            // The hand's target is the last cell, cast to Block, of the first building whose
            // Currency matches.
            block = BuildController.BuildingList.Find(building => building.Currency == currency).Cells.GetLast() as Block;

            view.Initialize(block.Pos);

            // Waits out the remaining collect time. For example, CollectTime 5 with 3 elapsed
            // gives 2.1 s.
            StartCoroutine(displayView(block.Building.CollectTime - block.Building.Dashboard.CurrentTime + CollectDelayTime));
        }

        (Events.CashAmountChanged(model.Currency)).Subscribe(OnCurrencyChanged);

        Events.CurrentCityAutomationStarted.Subscribe(onAutomationStarted);
    }

    private void onAutomationStarted()
    {
        view.Display(false);
    }

    public override void Dispose()
    {
        Events.CashAmountChanged(model.Currency).UnsubscribeDelayed(OnCurrencyChanged);

        Events.CurrentCityAutomationStarted.Unsubscribe(onAutomationStarted);
        StopHand();
        if (mayDisplayView)
        {
            view.Display(false);
        }

        base.Dispose();
    }

    private void StopHand()
    {
        isStopHand = true;
    }

    IEnumerator displayView(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        // A stop requested during the wait consumes the flag and skips the display.
        if (isStopHand)
        {
            isStopHand = false;
            yield break;
        }

        view.Display(true);
    }

    private bool mayDisplayView
    {
        // Checks the current city's bank, not necessarily the step's city.
        get { return model.IsVisible && !World.CurrentCity.Bank.Automated; }
    }

    private void OnDestroy()
    {
    }

}
