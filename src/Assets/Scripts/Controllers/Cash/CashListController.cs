/*
 * Builds one cash controller per currency on top of a CashListView and indexes them by currency.
 * The constructor gets a widget from the view for each cash and wraps it in a controller chosen
 * from the widget and cash type. Callers then fetch controllers by currency and turn all
 * subscriptions on or off together.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CashListController
{
    private CashListView cashListView;
    private Dictionary<Currency, CashController> controllersDict;

    public CashListController(ICash[] cashes, CashListView cashListView) {
        this.cashListView = cashListView;
        // Rebuilding on a view that already holds widgets clears them first, so the list does not
        // collect duplicates.
        if (cashListView.IsInitialized)
        {
            cashListView.ClearList();
        }

        controllersDict = new Dictionary<Currency, CashController>();
        for (int i = 0; i < cashes.Length; i++)
        {
            CashView cashView = cashListView.Add(cashes[i]);
            CashController controller = getCashController(cashes[i], cashView);
            // Dictionary.Add throws on a second cash with the same currency, so each currency may
            // appear only once in the input.
            controllersDict.Add(cashes[i].Currency, controller);
        }
    }

    public CashController GetCashControllerBy(Currency currency) {
        return controllersDict[currency];
    }

    public void Dispose() {
        cashListView.Dispose();
    }

    private CashController getCashController(ICash cash, CashView cashView)
    {
        // Order decides the type: a widget carrying a ProgressBarLayeredView gets a progress
        // controller even when the cash is a Wallet. Otherwise a Wallet gets a WalletController,
        // and anything else gets the plain CashController.
        if (cashView.GetComponent<ProgressBarLayeredView>() != null)
        {
            return new CashProgressController(cash, cashView);
        }
        else if(cash is Wallet)
        {
            return new WalletController(cash, cashView);
        }
        else
        {
            return new CashController(cash, cashView);
        }
    }

    public void subscribeControllers()
    {
        foreach (var key in controllersDict.Keys)
        {
            controllersDict[key].Subscribe();
        }
    }

    public void unsubscribeControllers()
    {
        foreach (var key in controllersDict.Keys)
        {
            controllersDict[key].Unsubscribe(true);
        }
    }

}
