/*
 * Runs the locked-city window, which is opened with a City as its first parameter. It counts
 * AccesableCashAmountReached events and enables the buy button once the count equals the length of
 * the city's UnlockCashes. BuyCity deducts each unlock cash from the global economy, closes the
 * window and unlocks the city through SelectionController. Close resets the count and drops the
 * subscription, so a reopened window starts from zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedCityScreenController : WindowController {

	CashListController cashListController;


	public City pickedCity;

	int ReachedCashes;

	public override void Invoke() {
		base.Invoke();

		Events.AccesableCashAmountReached.Subscribe(onCashReached);

		// Cast with as, so a parameter that is not a City leaves pickedCity null.
		pickedCity = (InitialParameters[0] as City);

		Initialize(pickedCity);
	}

	public override void Close() {

		ReachedCashes = 0;

		Events.AccesableCashAmountReached.Unsubscribe(onCashReached);

		cashListController.unsubscribeControllers();

		base.Close();
	}


	void Initialize(City pickedCity) {

		(View as LockedCityView).Initialize( "City." + pickedCity.Name);
		var cashViewGroup = View.GetComponent<CashListView>();
		cashListController = new CashListController( pickedCity.UnlockCashes, cashViewGroup);


		//Check, if cash is already reached
		SetState();
	}

	void onCashReached() {
		ReachedCashes++;
		Debug.Log("ReachedCashes is "+ReachedCashes);
		SetState();
	}

	void SetState() {
		(View as LockedCityView).SetState( ReachedCashes == pickedCity.UnlockCashes.Length );
	}

	public void BuyCity() {

		for (var i = 0; i < pickedCity.UnlockCashes.Length; i++) {
			Cash cash = pickedCity.UnlockCashes[i];

			// Each cash is deducted in its own currency; the amount is negated to make it a debit.
			Singleton.Singleton<EconomyController>.Instance.ChangeGlobal(-cash.Amount, cash.Currency, true);
		}

		// The window closes before the city is marked unlocked and the economy is refreshed.
		UiController.Instance.CloseCurrentWindow();

		Singleton.Singleton<SelectionController>.Instance.onCityUnlocked(pickedCity.ID);
		Singleton.Singleton<EconomyController>.Instance.Refresh();
	}


	public GameObject GetActionButton() {
		return (View as LockedCityView).GetCurrentButton();
	}

}
