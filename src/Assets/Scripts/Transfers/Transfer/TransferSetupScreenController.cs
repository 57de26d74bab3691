/*
 * Prepares the transfer setup window when it is invoked: parameter 0 picks the tab, and for the
 * amount tab parameter 1 must be the currency whose image is set before the tab is shown.
 */
using UnityEngine;

public class TransferSetupScreenController : WindowController
{
	public override void Invoke()
	{
		var tab = (Transfer.SetupTabs)InitialParameters[0];

		switch (tab)
		{
			case Transfer.SetupTabs.Currency:
				break;
			case Transfer.SetupTabs.Amount:
				var currency = (Currency)InitialParameters[1];
				(view as TransferSetupScreenView).SetCurrentCurrency(currency);
				break;
			default:
				break;
		}
		(view as TransferSetupScreenView).DisplayTab(tab);
		base.Invoke();
	}

	public override void Close()
	{
		base.Close();
	}
}
