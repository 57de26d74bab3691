/*
 * A singleton controller for the market window. Initialize must run first to capture the current
 * city and fill the view. Invoke shows the window, refreshes the soft wallet, listens for
 * purchases so it can refresh again, and announces that the market opened. Close stops listening.
 * BuyItem swaps a bought SpecItem for its next step and spawns a card for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MarketScreenController : WindowController
{
    public static MarketScreenController Instance;

    private City currentCity;

    private void Awake()
    {
        Instance = this;
    }

    public override void Invoke()
    {
        base.Invoke();
        (View as MarketScreenView).UpdateWalletView(currentCity.Bank.SoftAmount);
        Events.ItemBought.Subscribe(OnItemBought);
        Events.MarketScreenOpened.Publish();
    }

    public override void Close()
    {
        Events.ItemBought.Unsubscribe(OnItemBought);
        base.Close();
    }

    public void Initialize()
    {
        currentCity = World.CurrentCity;
        (View as MarketScreenView).Initialize(currentCity.Market.SpecItems);
    }

    public void BuyItem(SpecItem item)
    {
        currentCity.Market.SpecItems.Remove(item);
        var newItem = new SpecItem(item.Specialization, item.Step + 1);
        currentCity.Market.SpecItems.Add(newItem);
        (View as MarketScreenView).SpawnItem(newItem);

        // The first purchase of a specialization unlocks its currency and adds a building item to
        // the market. Each later step raises that wallet's revenue multiplier by the item's bonus.
        if (item.Step == 1)
        {
            EconomyController.Instance.SetCurrencyLockState(item.Specialization, true);
            BuildingItem buildingItem = new BuildingItem(item.Specialization);
            World.CurrentCity.Market.BuildingItems.Add(buildingItem);
        }
        else
        {
            EconomyController.Instance.IncreaseRevenue(ref currentCity.Bank.GetWallet(item.Specialization).SpecRevenueMultiplier, item.GetBonusMultiplier());
        }

    }

    public void Clear()
    {
        (View as MarketScreenView).Clear();
    }

    private void OnItemBought(params object[] parameters)
    {
        (View as MarketScreenView).UpdateWalletView(currentCity.Bank.SoftAmount);
    }

}
