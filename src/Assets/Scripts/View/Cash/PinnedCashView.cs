/*
 * A cash widget tagged with the currency it is reserved for in CashListView.
 */
using UnityEngine;

public class PinnedCashView : CashView
{
    public Currency Currency;
}
