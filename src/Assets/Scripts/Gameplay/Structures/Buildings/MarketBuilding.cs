/*
 * Represents a market structure. When placed, it registers itself in the shared market list,
 * derives its collect amount from its height and cell count, and attaches a RegionBooster whose
 * range and radius grow with its size. The booster is set up again on every block change, and it
 * is removed together with the list entry on destroy. The build price scales with the number of
 * markets in that list, so each new market raises the price of the next.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Singleton;

public class MarketBuilding : Building
{
	private static SettingsData settings;

	private const float lvlPower = 1.5f; // how much does lvl affect the resources' collect

	private const float blockPower = 1.35f; // how much does number of blocks affect the resources' collect

	// radius of market booster that is applying to other buildings.
	private const float MarketBoostRange = .25f;

	private const int StartRadius = 3;

	private RegionBooster regionBooster;

    public MarketBuilding(Block block) : base(block) {
		Type = StructureTypes.Market;

		DashboardOffset = new Vector3(0, -.55f, 0);

		this.Currency = Currency = Currency.Hard;

		// The market joins the list before any pricing, so the count used by GetPriceMultiplier
		// already includes this market.
		BuildController.MarketBuildingList.Add(this);
		GO.name = "MarketGO";

		SetCollectAmount();
		regionBooster = GO.AddComponent<RegionBooster>();
		regionBooster.Initialize().Setup(getRange(), getRadius());
	}

	static MarketBuilding()
	{
		settings = Settings.Data;
	}

	public override void Destroy()
	{
		base.Destroy();

		UnityEngine.Object.Destroy(regionBooster);
		BuildController.MarketBuildingList.Remove(this);
	}

	public override void SetCollectAmount()
	{
		// The value is truncated to int after adding 1, so it is at least 1 for non-negative
		// terms. With HighPoint 2, one cell and a weight of 10, it is 2.83 * 1 * 10 + 1 = 29.28,
		// which becomes 29.
		CollectAmount = (int) ( Math.Pow(HighPoint, lvlPower) * Math.Pow(Cells.Count, blockPower) * settings.MarketBoosterWeight + 1 );
		setCollectTime(CollectAmount);
	}

	public override int GetPriceI(int baseBuildPrice = 0)
	{
		int lvlPrice = (int)Math.Pow(Math.E, HighPoint);
		return Specialization.BaseSettingPrice * (int)Math.Pow(lvlPrice, 3) * (int)Math.Pow(Cells.Count, 2) * (BuildController.MarketBuildingList.Count * 4);
	}

	public override int GetPriceMultiplier()
	{
		// With HighPoint 1, two cells and one market, e^1 truncates to 2, so the price is
		// BaseSettingPrice * 8 * 4 * 4 = 128 * BaseSettingPrice.
		int lvlPrice = (int)Math.Pow(Math.E, HighPoint);
		return Specialization.BaseSettingPrice * (int)Math.Pow(lvlPrice, 3) * (int)Math.Pow(Cells.Count, 2) * (BuildController.MarketBuildingList.Count * 4);
	}


	public override System.Collections.Generic.List<Cash> GetPrice()
	{
		int total = GetPriceMultiplier();
		var cost = new Cash(total,global::Currency.Soft);
		var result = new System.Collections.Generic.List<Cash>
		{
			cost
		};
		return result;
	}

	public override void OnSuccessfulBuild()
    {
		base.OnSuccessfulBuild();

		Events.MarketPlaced.Publish(World.CurrentCity.Name, BuildController.MarketBuildingList.Count);
    }

    public override void onBlockChange(Vector3 changedBlockPos)
	{
		base.onBlockChange(changedBlockPos);

		regionBooster.Setup(getRange(), getRadius());
	}

	private int getRadius()
	{
		// Two cells at Lvl 2 give a radius of 3 + 4 = 7.
		return StartRadius + Cells.Count * Lvl;
	}

	private float getRange()
	{
		// Cells.Count * Lvl is an int product before the division by 3f. Two cells at Lvl 2 give
		// .25 * (1 + 4/3), about 0.58.
		return MarketBoostRange * (1 + Cells.Count * Lvl / 3f);
	}

	public override void OnTouch(Cell cell)
	{
		if (Singleton<TutorialModel>.Instance.IsMarketPlaceUnlocked)
		{
			Opened.Publish();
			UiController.ShowWindow(WindowName.MarketPlace);
		}
	}
}
