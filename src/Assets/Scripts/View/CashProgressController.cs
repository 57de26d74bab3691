/*
 * Progress bar toward a target amount. It compares the global wallet balance for the model's
 * currency with the model's amount, publishes a one-time event once the target is reached, and
 * then stops listening.
 */
using UnityEngine;

public class CashProgressController : CashController
{
    private ProgressBarLayeredView progressBarView;
    public CashProgressController(ICash model, CashView view) : base(model, view)
    {
         // Subscribing happens in the constructor, so the bar updates on every amount change for
         // this currency.
         Subscribe();
        progressBarView = view.GetComponent<ProgressBarLayeredView>();
        progressBarView.UpdateFillRate(getFillAmount());
    }

    private float getFillAmount()
    {
        float fillRate;
        var Accamulated = Singleton.Singleton<World>.Instance.GlobalBank.GetWallet(model.Currency).Amount;
        if (model.Amount != 0)
        {
            // Example: a global balance of 300 against a target of 1200 fills 0.25.
            fillRate = (float)Accamulated / model.Amount;
            if (fillRate >= 1)
            {
                Debug.Log("fillRate >= 1"); 
                PublishProgressGained();
                // A delayed unsubscribe, since this can run inside the event's own handler; it can
                // also happen during the constructor.
                Unsubscribe(false);
            }
        }
        else
            fillRate = 0;

        return fillRate;
    }

    public override void Update()
    {
        base.Update();
        progressBarView.UpdateFillRate(getFillAmount());
    }

    private bool isProgressGained;
    
    private void PublishProgressGained()
    {
        // Guards against publishing twice.
        if (isProgressGained)
            return;

        Events.AccesableCashAmountReached.Publish();        
        isProgressGained = true;
    }
}
