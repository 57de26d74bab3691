/*
 * Applies balance changes to city and global wallets, recomputes per-currency revenue, and pays
 * automated income to unlocked cities other than the current one. A successful visible change
 * publishes CashAmountChanged for its currency. A change that would go below zero is refused and
 * publishes RanOutOfMoney instead. Update drives a timer set from the settings' collect time. Each
 * time the timer elapses, background cities are credited and, when the global window is current,
 * the global wallet displays are refreshed one by one.
 */
using System.Collections;
using GameEvents;
using System.Collections.Generic;
using UnityEngine;
using Singleton;
using System;

public class EconomyController : Singleton<EconomyController>
{
	private GlobalBank globalBank;
	private float currentTime;
	private float collectTime;
	public static GameObject AutomationTimersGO;

	public GlobalBank GlobalBank {
		get 
		{
			if (globalBank == null) 
			{
				globalBank = Singleton<World>.Instance.GlobalBank;
			}
			return globalBank;
		}
	}

	private List<City> accesableCities {
		get
		{
			List<City> accesableCities = new List<City>();
			List<City> allCities= Singleton<World>.Instance.AllCities;
			for (int i = 0; i < allCities.Count; i++) {
				if (allCities[i].IsUnlocked) {
					accesableCities.Add(allCities[i]);
				}
			}
			return accesableCities;
		}
	}
	private void Awake(){
		AutomationTimersGO = GameObject.Find("AutomationTimerControllers");
	}

	private void Start() 
	{
		collectTime = Settings.Data.MinResourceCollectTime;
	}

	private void OnDestroy(){
	}

	private void Update() 
	{
		updateAccesableBanks();
	}

	public bool Change(long amount, Currency currency)
	{
		return Change(amount,currency,World.CurrentCity);
	}

	public bool ChangeInvisible(long amount, Currency currency, City city)
	{
		return Change(amount, currency, city, false);
	}

	public bool Change(long amount, Currency currency, City city, bool visible = true)
	{
		Wallet wallet = city.Bank.GetWallet (currency);

		// Example: with 100 held, a change of -150 gives -50, so nothing is written, RanOutOfMoney
		// fires and false is returned. A change of -100 leaves 0 and succeeds.
		if(wallet.Amount+amount >= 0)
		{
			wallet.Amount += amount;
			if (visible) {
				Events.CashAmountChanged(currency).Publish();
			}
			return true;
		}
		else
		{
			Events.RanOutOfMoney.Publish();
			return false;
		}
	}

    
	public bool Change(Cash cash, City city)
	{
		return Change(cash.Amount,cash.Currency,city);
	}
	public bool Sub(Cash cash,City city)
	{
		return Change(-cash.Amount,cash.Currency,city);
	}
	public bool Add(Cash cash,City city)
	{
		return Change(cash.Amount,cash.Currency,city);
	}

	public bool Add(Cash cash) 
	{
		return Change(cash.Amount,cash.Currency,World.CurrentCity);
	}

	public bool TransferImmediately(Cash cash, City from, City To)
	{
		// The debit runs first and the credit only when the debit succeeded, so a failed transfer
		// touches neither city.
		bool sucsess = Change(-cash.Amount, cash.Currency, from);

		if (sucsess) 
		{
			Change(cash.Amount,cash.Currency,To);
		}

		return sucsess;
	}

	public void Add(List<Cash> cashes)
	{
		Change(cashes,true);
	}
	public bool Sub(List<Cash> cashes)
	{
		return Change(cashes,false);
	}
	public bool Change(List<Cash> cashes,bool operateType)
	{
		int sign = operateType ? 1 : -1;
		foreach (Cash cash in cashes) 
		{
			// Each change goes to the current city. If one fails, the entries before it are
			// applied again with the opposite sign; for example, adding [A, B, C] where C fails
			// subtracts A and B back.
			if (!Change(cash.Amount * sign, cash.Currency)) 
			{
				Change(cashes.GetRange(0, cashes.IndexOf(cash)), !operateType);
				return false;
			}
		}

		return true;
	}

	public void ResetCurrentCity() 
	{
		foreach (Wallet wallet in World.CurrentCity.Bank.Wallets) 
		{
			wallet.Reset();
			Events.CashAmountChanged(wallet.Currency).Publish();
			
		}
	}

	public void ResetGlobal(Currency currency)
	{
		this.GlobalBank.GetWallet(currency).Reset();
	}

	public void Refresh() 
	{
		foreach (Currency currency in Enum.GetValues(typeof(Currency)))
		{
			Events.CashAmountChanged(currency).Publish();
		}
	}

	public void InvokeDailyDouble() 
	{
		// The check runs one second after the call, through a coroutine.
		StartCoroutine(CoroutineUtils.DelaySeconds(ShowDailyDouble, 1f));	
	}

	private void ShowDailyDouble() 
	{
		// The window is skipped when no away time was recorded, the welcome screen has been shown,
		// or input is locked.
		if (World.CurrentCity.Bank.AwayTimeDumped==0||World.CurrentCity.WelcomeScreenDisplayed||Singleton<UiModel>.Instance.IsInputLocked) 
		{
			return;
		}
		UiController.ShowWindow(WindowName.DailyDouble, World.CurrentCity.Bank.Wallets, World.CurrentCity.Bank.AwayTimeDumped);
	}

	public void UpdateRevenue() 
	{ 
		foreach (Wallet wallet in World.CurrentCity.Bank.Wallets) 
		{
			wallet.Revenue = 0;
		}
		// Revenues are rebuilt from zero on each call, so only house buildings' revenue, cast to
		// whole numbers, ends up in the wallets.
		this.UpdateBuildingListRevenue<Building>(BuildController.HouseBuildingList);
	}

	public void IncreaseRevenue(ref float revenueMultiplier,float multiplier)
	{
		// The caller's multiplier variable is changed through the ref parameter, and then
		// listeners are told a boost was applied.
		revenueMultiplier += multiplier;
		Events.ProfitBoostApplied.Publish();
	}

	private void UpdateBuildingListRevenue<T>(List<T> buildingList) where T : Building 
	{
		if (buildingList.Count != 0) {
			for (int i = 0; i < buildingList.Count;i++) {
				Building building = buildingList [i];
				AddRevenueOf (building);
			}
		}
	}

	private void AddRevenueOf(Building building) 
	{
		World.CurrentCity.Bank.GetWallet (building.Currency).Revenue += (long)building.Revenue;
	}

	public void SetCurrencyLockState(Currency currency, bool state) {
		World.CurrentCity.Bank.GetWallet(currency).IsUnlocked = state;
        IngameController.Instance.GetCashView(currency).Display(state);
    }

	public bool ChangeGlobal(long amount, Currency currency, bool displayView = true)
	{
		GlobalWallet wallet = GlobalBank.GetWallet (currency);

		if(wallet.Amount+amount >= 0)
		{
			wallet.Change(amount);
			if (displayView) {
				Events.CashAmountChanged(currency).Publish();
			}
			return true;
		}
		else
		{
			Events.RanOutOfMoney.Publish();
			return false;
		}
	}

	private void updateAccesableBanks() 
	{
		// Time accumulates until it reaches collectTime, and the timer then restarts from zero.
		if (currentTime < collectTime) {
			currentTime += Time.deltaTime;
		} else {
			currentTime = 0;
			for (int i = 0; i < accesableCities.Count; i++)
			{
				// The current city is skipped, so only other unlocked cities receive background
				// income here.
				if (accesableCities[i] == World.CurrentCity) 
				{
                    continue;
				}
				updateCityBank(ref accesableCities[i].Bank);
			}
            
            if(UiController.Instance.WindowsQueue.Count != 0)
            {
                // Global wallet displays are refreshed only while some window is queued and the
                // current window is the global one.
                if(UiController.CurrentWindow.Name == WindowName.Global )
                {
                    StartCoroutine(UpdateWalletsGradually());
                }
            }
		}

	}
	private IEnumerator UpdateWalletsGradually()
	{
			for (int i = 0; i < GlobalBank.Wallets.Length;i++)
			{
				if (GlobalBank.Wallets[i].Revenue > 0 && GlobalBank.Wallets[i].IsAutomated) 
				{
					Events.CashAmountChanged (GlobalBank.Wallets[i].Currency).Publish ();
				}
				// The 0.1 second wait follows every wallet, including skipped ones, so ten wallets
				// take about a second.
				yield return new WaitForSeconds(0.1f);
			}
	}

	private void updateCityBank(ref Bank bank) {
		for (int i = 0; i < bank.Wallets.Length; i++)
		{
			// A bank that is not automated returns before any wallet changes.
			if (!bank.Automated)
			{
				return;
			}
			
			// Each wallet gains its revenue times collectTime truncated to a whole number; with
			// revenue 5 and collectTime 2.5 it gains 5 × 2 = 10.
			bank.Wallets[i].Amount += bank.Wallets[i].Revenue*(long)collectTime;	
		}
	}



	public static long getUnitsRevenue() {
		long revenue = 0;
		foreach (GlobalWallet wallet in Singleton<EconomyController>.Instance.GlobalBank.Wallets)
		{						
			revenue+= EconomyController.ToUnits(wallet.Currency, wallet.Revenue);
		}
		return revenue;
	}

	public static long ToUnits(Cash from) {
		// The ratio is this currency's base price over Soft's; base prices of 50 and 10 give 5, so
		// 3 of this currency count as 15 Soft units.
		float ratio = Specialization.SpecByCurrency[from.Currency].BaseSettingPrice / Specialization.SpecByCurrency[Currency.Soft].BaseSettingPrice;
		return (long)(from.Amount*ratio);
		
	}
	public static long ToUnits(Currency fromCurrency, long fromValue) {
		float ratio = Specialization.SpecByCurrency[fromCurrency].BaseSettingPrice / Specialization.SpecByCurrency[Currency.Soft].BaseSettingPrice;
		return (long)(fromValue*ratio);
	}
}
