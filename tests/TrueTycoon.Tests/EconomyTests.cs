/*
 * Tests of the economy: collecting from houses, the rules that refuse a city wallet change,
 * revenue and background earnings of other cities, and the global bank that splits a spend over
 * unlocked cities. They also cover unlock price rows, the market's boost, buying specializations
 * and giving one to a house. Each test ends at once when Fresh.Run returns true, then opens save
 * 99 and builds through the HUD with Build and BuildMarket. The helpers find market and building
 * cards by title, leaving out template views.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EconomyTests
{
    [Fact]
    public void TappingAWaitingHouseCollectsItsCoinsAndStartsANewCycle()
    {
        if (Fresh.Run(this, nameof(TappingAWaitingHouseCollectsItsCoinsAndStartsANewCycle))) return;
        Game.Open(99);
        var house = Build(5, 5);
        long soft = Amount(Currency.Soft);
        var fill = Fill(house);

        // Half a cycle should fill the progress bar to about half.
        Engine.Run(house.CollectTime / 2f);
        Assert.Equal(BuildingDashboard.ResourceState.Processing, house.Dashboard.State);
        Assert.InRange(fill.fillAmount, 0.4f, 0.6f);
        // A tap on a processing house neither collects nor opens a window.
        Engine.Tap(house.GO);
        Assert.Equal(soft, Amount(Currency.Soft));
        Assert.Null(UiController.CurrentWindow);

        Assert.True(Game.RunUntil(() => house.Dashboard.State == BuildingDashboard.ResourceState.Wait, house.CollectTime), "the house is not waiting");
        Assert.Equal(1f, fill.fillAmount, 2);
        Engine.Tap(house.GO);
        // One frame lets the collect and the HUD label update before they are read.
        Engine.Frame();
        Assert.Equal(soft + house.CollectAmount, Amount(Currency.Soft));
        Assert.Equal(BuildingDashboard.ResourceState.Processing, house.Dashboard.State);
        Assert.InRange(fill.fillAmount, 0f, 0.1f);
        Assert.Contains("[" + BigNumber.Get(Amount(Currency.Soft)) + "]", Engine.Look(IngameController.Instance.GetCashView(Currency.Soft).gameObject));
    }

    [Fact]
    public void ChangingACityWalletIsRefusedBelowZeroWithRanOutOfMoney()
    {
        if (Fresh.Run(this, nameof(ChangingACityWalletIsRefusedBelowZeroWithRanOutOfMoney))) return;
        Game.Open(99);
        var economy = EconomyController.Instance;
        City pineville = World.CurrentCity, clayville = World.Instance.AllCities[1];
        int changed = 0, ranOut = 0;
        Action onChanged = () => changed++, onRanOut = () => ranOut++;
        Events.CashAmountChanged(Currency.Soft).Subscribe(onChanged);
        Events.RanOutOfMoney.Subscribe(onRanOut);
        long soft = Amount(Currency.Soft);

        // A change that would go below zero returns false and changes nothing. It raises
        // RanOutOfMoney but not CashAmountChanged.
        Assert.False(economy.Change(-(soft + 1), Currency.Soft));
        Assert.Equal(soft, Amount(Currency.Soft));
        Assert.Equal(new[] { 0, 1 }, new[] { changed, ranOut });
        // Subtracting exactly the whole amount succeeds and leaves 0.
        Assert.True(economy.Sub(new Cash(soft, Currency.Soft), pineville));
        Assert.Equal(0, Amount(Currency.Soft));
        Assert.Equal(new[] { 1, 1 }, new[] { changed, ranOut });
        Assert.Contains("[0]", Engine.Look(IngameController.Instance.GetCashView(Currency.Soft).gameObject));

        long claySoft = clayville.Bank.SoftAmount;
        // A transfer above the source's amount fails with both cities untouched; this failure
        // makes the second RanOutOfMoney.
        Assert.False(economy.TransferImmediately(new Cash(claySoft + 1, Currency.Soft), clayville, pineville));
        Assert.Equal(new[] { claySoft, 0 }, new[] { clayville.Bank.SoftAmount, Amount(Currency.Soft) });
        Assert.True(economy.TransferImmediately(new Cash(claySoft, Currency.Soft), clayville, pineville));
        Assert.Equal(new[] { 0, claySoft }, new[] { clayville.Bank.SoftAmount, Amount(Currency.Soft) });
        Assert.Equal(2, ranOut);

        Action onThrow = () => { throw new InvalidOperationException(); };
        Events.RanOutOfMoney.Subscribe(onThrow);
        // An exception thrown by a RanOutOfMoney handler comes back out of Change.
        Assert.Throws<InvalidOperationException>(() => economy.Change(-1, Currency.Bread));
        Events.RanOutOfMoney.Unsubscribe(onThrow);
        // The list is refused as a whole: the affordable soft part is not taken because the Bread
        // part cannot be paid.
        Assert.False(economy.Sub(new List<Cash> { new Cash(claySoft, Currency.Soft), new Cash(1, Currency.Bread) }));
        Assert.Equal(claySoft, Amount(Currency.Soft));
        // The throwing call and the refused list each counted one more ran-out event, reaching 4.
        Assert.Equal(4, ranOut);
    }

    [Fact]
    public void RevenueSumsTheHousesAndOtherAutomatedCitiesEarnInTheBackground()
    {
        if (Fresh.Run(this, nameof(RevenueSumsTheHousesAndOtherAutomatedCitiesEarnInTheBackground))) return;
        Game.Open(99);
        var houses = new[] { Build(5, 5), Build(8, 6), Build(9, 9) };
        EconomyController.Instance.UpdateRevenue();
        // After UpdateRevenue, the soft revenue equals the sum of the three houses' revenue.
        Assert.Equal(houses.Sum(h => (long)h.Revenue), World.CurrentCity.Bank.GetWallet(Currency.Soft).Revenue);
        Assert.Equal(0, World.CurrentCity.Bank.GetWallet(Currency.Bread).Revenue);

        City clayville = World.Instance.AllCities[1], stonehill = World.Instance.AllCities[2];
        foreach (var city in new[] { clayville, stonehill })
        {
            city.IsUnlocked = true;
            city.Bank.GetWallet(Currency.Soft).Revenue = 3;
        }
        clayville.Bank.Automated = true;
        long claySoft = clayville.Bank.SoftAmount, stoneSoft = stonehill.Bank.SoftAmount, soft = Amount(Currency.Soft);
        // Only the unlocked, automated Clayville earns: 3 per second over MinResourceCollectTime.
        // Stonehill is not automated, and Pineville's houses wait for taps.
        Engine.Run(Settings.Data.MinResourceCollectTime + 0.2f);
        Assert.Equal(claySoft + 3 * (long)Settings.Data.MinResourceCollectTime, clayville.Bank.SoftAmount);
        Assert.Equal(stoneSoft, stonehill.Bank.SoftAmount);
        Assert.Equal(soft, Amount(Currency.Soft));
    }

    [Fact]
    public void AGlobalSpendTakesFromEachUnlockedCityInProportionToItsShare()
    {
        if (Fresh.Run(this, nameof(AGlobalSpendTakesFromEachUnlockedCityInProportionToItsShare))) return;
        Game.Open(99);
        City pineville = World.CurrentCity, clayville = World.Instance.AllCities[1], stonehill = World.Instance.AllCities[2];
        clayville.IsUnlocked = true;
        pineville.Bank.SoftAmount = 1000;
        clayville.Bank.SoftAmount = 500;
        stonehill.Bank.SoftAmount = 700;
        var global = EconomyController.Instance.GlobalBank.GetWallet(Currency.Soft);
        // Only unlocked cities count towards the global amount: 1000 + 500, with locked
        // Stonehill's 700 left out.
        Assert.Equal(1500, global.Amount);

        Assert.False(EconomyController.Instance.ChangeGlobal(-1501, Currency.Soft));
        Assert.Equal(new long[] { 1000, 500 }, new[] { pineville.Bank.SoftAmount, clayville.Bank.SoftAmount });
        // 1000 is taken by share: Pineville pays 1000 * 1000 / 1500 ≈ 667, keeping 333 or 334.
        Assert.True(EconomyController.Instance.ChangeGlobal(-1000, Currency.Soft));
        Assert.Equal(500, global.Amount);
        Assert.InRange(pineville.Bank.SoftAmount, 333, 334);
        Assert.Equal(700, stonehill.Bank.SoftAmount);
        Assert.True(EconomyController.Instance.ChangeGlobal(-500, Currency.Soft));
        Assert.Equal(new long[] { 0, 0 }, new[] { pineville.Bank.SoftAmount, clayville.Bank.SoftAmount });

        Assert.True(EconomyController.Instance.ChangeGlobal(300, Currency.Soft));
        EconomyController.Instance.ResetGlobal(Currency.Soft);
        // On an empty wallet, a further Change(-1) or Substruct(1) leaves everything at zero.
        global.Change(-1);
        global.Substruct(1);
        Assert.Equal(new long[] { 0, 0, 0 }, new[] { global.Amount, pineville.Bank.SoftAmount, clayville.Bank.SoftAmount });
        pineville.Bank.SoftAmount = 100;
        clayville.Bank.SoftAmount = 200;
        // 10 split 1:2 gives 3.33 and 6.67, rounded to 3 and 7, leaving 97 and 193.
        global.Substruct(10);
        Assert.Equal(new long[] { 97, 193 }, new[] { pineville.Bank.SoftAmount, clayville.Bank.SoftAmount });
    }

    [Fact]
    public void UnlockPriceRowsFillAgainstTheGlobalBankAndReportEachReachedPriceOnce()
    {
        if (Fresh.Run(this, nameof(UnlockPriceRowsFillAgainstTheGlobalBankAndReportEachReachedPriceOnce))) return;
        Game.Open(99);
        var clayville = World.Instance.AllCities[1];
        int reached = 0;
        Action onReached = () => reached++;
        Events.AccesableCashAmountReached.Subscribe(onReached);
        World.CurrentCity.Bank.SoftAmount = 500;
        UiController.ShowWindow(WindowName.LockedCity, clayville);
        Engine.Frame();

        var view = UiController.CurrentWindow.View.GetComponent<CashListView>();
        // The locked city window shows one price row per unlock cash.
        Assert.Equal(clayville.UnlockCashes.Length, view.AdditionalCashesCount);
        Assert.Equal(0, reached);
        EconomyController.Instance.Change(1500, Currency.Soft);
        // The second soft change passes no newly reached price, so the count stays 1.
        EconomyController.Instance.Change(10, Currency.Soft);
        Assert.Equal(1, reached);
        // 100 Bread reaches a second price, reported once.
        EconomyController.Instance.Change(100, Currency.Bread);
        Assert.Equal(2, reached);
    }

    [Fact]
    public void AMarketBoostsTheHousesWithinItsRadius()
    {
        if (Fresh.Run(this, nameof(AMarketBoostsTheHousesWithinItsRadius))) return;
        Game.Open(99);
        EconomyController.Instance.Change(10000, Currency.Soft);
        var near = Build(7, 6);
        var edge = Build(9, 5);
        var far = Build(9, 9);
        long unboosted = far.CollectAmount;
        Assert.Equal(unboosted, near.CollectAmount);
        var market = BuildMarket(5, 5);

        Assert.True(near.CollectAmount > unboosted, "a near house is not boosted");
        Assert.Equal(near.CollectAmount, edge.CollectAmount);
        // 9,5 and 5,9 are four cells along one axis and are boosted, while 9,9 is four along both
        // and is not.
        Assert.Equal(unboosted, far.CollectAmount);
        Assert.Equal(near.CollectAmount, Build(5, 9).CollectAmount);
    }

    [Fact]
    public void TappingAMarketOpensTheMarketplaceWithACardPerSpecialization()
    {
        if (Fresh.Run(this, nameof(TappingAMarketOpensTheMarketplaceWithACardPerSpecialization))) return;
        Game.Open(99);
        EconomyController.Instance.Change(10000, Currency.Soft);
        var market = BuildMarket(5, 5);
        World.CurrentCity.Bank.SoftAmount = 400;
        int opened = 0;
        Action onOpened = () => opened++;
        Events.MarketScreenOpened.Subscribe(onOpened);

        Engine.Tap(market.GO);
        Assert.Equal(WindowName.MarketPlace, UiController.CurrentWindow.Name);
        Assert.Equal(1, opened);
        var cards = Cards("MarketScreen");
        // With 400 soft, only the 300 Bakery card shows the available button.
        Assert.Equal(new[] { "Bakery 300 True", "Quarry 1000 False", "Sawmill 500 False" }, cards.Select(c => c.Title.text + " " + c.PriceField.text + " " + (c.BtnIMG.sprite == c.AvailableBtnSprite)).OrderBy(s => s));
        Assert.Contains("[400]", Engine.Look(Engine.Find("MarketScreen/Wallet")));
    }

    [Fact]
    public void BuyingASpecializationUnlocksItsWalletAndLaterStepsRaiseItsRevenue()
    {
        if (Fresh.Run(this, nameof(BuyingASpecializationUnlocksItsWalletAndLaterStepsRaiseItsRevenue))) return;
        string folder = Game.Open(99);
        EconomyController.Instance.Change(10000, Currency.Soft);
        var market = BuildMarket(5, 5);
        var upgraded = new List<string>();
        Action<object[]> onUpgraded = p => upgraded.Add(string.Join(" ", p));
        Events.SpecializationUpgraded.Subscribe(onUpgraded);
        var bread = World.CurrentCity.Bank.GetWallet(Currency.Bread);
        Engine.Tap(market.GO);

        long soft = Amount(Currency.Soft);
        TapCard("MarketScreen", "Bakery");
        Assert.Equal(soft - 300, Amount(Currency.Soft));
        Assert.True(bread.IsUnlocked && IngameController.Instance.GetCashView(Currency.Bread).gameObject.activeSelf, "the Bread wallet is locked");
        Assert.Contains(World.CurrentCity.Market.BuildingItems, i => i.Specialization == Currency.Bread);
        // The first purchase unlocks the Bread wallet and its HUD view at multiplier 1.
        Assert.Equal(1f, bread.SpecRevenueMultiplier);
        var next = Cards("MarketScreen").Single(c => c.Title.text.StartsWith("Bakery"));
        Assert.Equal(new[] { "Bakery Lvl 1", "750" }, new[] { next.Title.text, next.PriceField.text });

        TapCard("MarketScreen", "Bakery");
        // 300 for the purchase plus 750 for level 1 gives 1050 spent.
        Assert.Equal(soft - 1050, Amount(Currency.Soft));
        Assert.Equal(1.5f, bread.SpecRevenueMultiplier);
        Assert.Equal(new[] { "Pineville Bakery 1", "Pineville Bakery 2" }, upgraded);

        World.CurrentCity.Bank.SoftAmount = 100;
        TapCard("MarketScreen", "Bakery");
        // With 100 soft the next step is refused: nothing is charged and no upgrade event is
        // raised.
        Assert.Equal(100, Amount(Currency.Soft));
        Assert.Equal(2, upgraded.Count);

        Engine.Quit();
        // The save is an encrypted JSON City per city file; after the two purchases it holds step
        // 3 and multiplier 1.5.
        var saved = JsonUtility.FromJson<City>(CryptographyService.Decrypt(File.ReadAllText(Path.Combine(folder, "PinevilleData.txt"))));
        Assert.Equal(3, saved.Market.SpecItems.Single(i => i.Specialization == Currency.Bread).Step);
        Assert.Equal(1.5f, saved.Bank.Wallets.Single(w => w.Currency == Currency.Bread).SpecRevenueMultiplier);
    }

    [Fact]
    public void GivingAHouseABoughtSpecializationMakesItABakery()
    {
        if (Fresh.Run(this, nameof(GivingAHouseABoughtSpecializationMakesItABakery))) return;
        Game.Open(99);
        EconomyController.Instance.Change(10000, Currency.Soft);
        var market = BuildMarket(5, 5);
        Engine.Tap(market.GO);
        TapCard("MarketScreen", "Bakery");
        Game.Tap("MarketScreen/CloseButton");
        var house = Build(9, 9);
        var assigned = new List<string>();
        Action<object[]> onAssigned = p => assigned.Add(string.Join(" ", p));
        Events.SpecializationAssigned.Subscribe(onAssigned);

        Engine.Tap(house.GO);
        Assert.Equal(WindowName.Building, UiController.CurrentWindow.Name);
        Assert.Contains("SpecializationTitle [Coins]", Engine.Look(Engine.Find("BuildingScreen")));
        var card = Cards("BuildingScreen").Single();
        // The price shown is GetPriceI applied to the specialization's BaseSettingPrice.
        int price = house.GetPriceI(Specialization.SpecByCurrency[Currency.Bread].BaseSettingPrice);
        Assert.Equal(new[] { "Bakery", BigNumber.Get(price) }, new[] { card.Title.text, card.PriceField.text });

        long soft = Amount(Currency.Soft);
        TapCard("BuildingScreen", "Bakery");
        Assert.Equal(soft - price, Amount(Currency.Soft));
        Assert.Equal(Currency.Bread, house.Currency);
        Assert.Contains("SpecializationTitle [Bakery]", Engine.Look(Engine.Find("BuildingScreen")));
        // Once the house is a bakery, the only card offered is Coins, to switch it back.
        Assert.Equal(new[] { "Coins" }, Cards("BuildingScreen").Select(c => c.Title.text));
        Assert.Empty(assigned);
        Game.Tap("BuildingScreen/CloseButton");
        // The assignment is reported only when the Building screen closes.
        Assert.Equal(new[] { "Pineville Bakery 1" }, assigned);

        Assert.True(Game.RunUntil(() => house.Dashboard.State == BuildingDashboard.ResourceState.Wait, house.CollectTime + 1f), "the bakery is not waiting");
        Engine.Tap(house.GO);
        // A bakery collects CollectAmount less a third, with integer division; for example, 100
        // collected gives 100 - 33 = 67.
        Assert.Equal(house.CollectAmount - house.CollectAmount / 3, Amount(Currency.Bread));
        Assert.Equal(BuildingDashboard.ResourceState.Processing, house.Dashboard.State);
    }

    static long Amount(Currency currency)
    {
        return World.CurrentCity.Bank.GetWallet(currency).Amount;
    }

    static Image Fill(Building building)
    {
        return building.Dashboard.transform.Find("IdleField/ProcessingField/ProgressBack/ProgressBar").GetComponent<Image>();
    }

    // Drags a block of the selected item from the HUD onto the ground at x, z and returns its building.
    static Building Build(int x, int z)
    {
        Game.Drag(new Vector3(x, 0.5f, z));
        Engine.Run(0.2f);
        var block = SP.Get<Grid>().Get<Block>(x, 1, z);
        Assert.True(block != null, "no block built at " + x + "," + z);
        return block.Building;
    }

    static Building BuildMarket(int x, int z)
    {
        // Switches the HUD item to the market, builds it, then switches back to houses so later
        // Build calls place houses.
        Pick("Item_Market");
        var market = Build(x, z);
        Pick("Item_Soft");
        return market;
    }

    static void Pick(string item)
    {
        Game.Tap("ObjectItem");
        // Waits 0.5 s for the radial menu to open before tapping the entry.
        Engine.Run(0.5f);
        Game.Tap(item);
    }

    static ItemView[] Cards(string screen)
    {
        return Engine.Find(screen).GetComponentsInChildren<ItemView>().Where(v => !v.name.EndsWith("_template")).ToArray();
    }

    static void TapCard(string screen, string title)
    {
        // Taps the first card whose title starts with the given text, for example "Bakery" also
        // matching "Bakery Lvl 1".
        Engine.Tap(Cards(screen).First(c => c.Title.text.StartsWith(title)).BtnIMG.gameObject);
    }
}
