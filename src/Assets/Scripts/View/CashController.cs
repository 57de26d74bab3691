/*
 * Binds an ICash model to a CashView. The constructor sets up the view and shows the current
 * amount. Once subscribed, Update refreshes the view on every amount-changed event for that
 * currency.
 */
using System;
using UnityEngine;

public class CashController
{
    protected CashView view;
    protected ICash model;

    protected static int DebugID = 0;

    protected int InstanceID = 0;
    protected bool Subscribed = false;

    public CashController(ICash model, CashView view)
    {
        // The static counter gives each controller a distinct id that appears in the
        // double-subscribe log.
        DebugID++;
        InstanceID = DebugID;
        this.view = view;
        this.model = model;
        view.Initialize(model.Currency);
        view.UpdateField(model.Amount);        
    }

    public CashView GetCashView()
    {
        return view;
    }

    public virtual void Update()
    {
        view.UpdateField(model.Amount);
    }

    public void Subscribe()
    {
        // A second Subscribe only logs and returns, so the handler is never registered twice.
        if(Subscribed)
        {
            Debug.LogException(new Exception(InstanceID + " is Already Subscribed"));
            return;
        }


        Events.CashAmountChanged(model.Currency).Subscribe(Update);
        Subscribed = true;

    }

    public void Unsubscribe(bool Immediately =true)
    {
        if(Immediately)
        Events.CashAmountChanged(model.Currency).Unsubscribe(Update);
        else
        Events.CashAmountChanged(model.Currency).UnsubscribeDelayed(Update);

        Subscribed = false;

    }

}
