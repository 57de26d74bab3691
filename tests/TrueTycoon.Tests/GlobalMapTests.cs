/*
 * Each test drives the game as a player would, in a load context of its own, where its static
 * state starts anew. It opens Pineville past the tutorial, adds currency to the current city
 * through `EconomyController`, taps objects by their path in the hierarchy and then checks the
 * current window, the text `Engine.Look` gives and the state of the world. The helpers at the end
 * chain these steps. `BuyClayville` must follow `Game.Open`, and it leaves the global map open.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class GlobalMapTests
{
    [Fact]
    public void TheMapShowsTheGlobalBankAndTheCitiesOneByOneAndTheCrossClosesIt()
    {
        // In the default context `Fresh.Run` runs this test anew in its own context and returns
        // true, so the body is skipped. Inside that context it returns false, and the body runs
        // there.
        if (Fresh.Run(this, nameof(TheMapShowsTheGlobalBankAndTheCitiesOneByOneAndTheCrossClosesIt))) return;
        Game.Open(99);
        // The expected 1234 below means the global bank already holds 1000 soft once the city has
        // opened.
        Earn(234, Currency.Soft);
        Game.Tap("GlobalMapButton");
        Assert.Equal(WindowName.Global, UiController.CurrentWindow.Name);
        Assert.Contains("[" + BigNumber.Get(1234) + "]", Engine.Look(Engine.Find("GlobalMapScreen/GlobalBank")));
        // The thumbnails come over later frames. None is there on the frame of the tap.
        Assert.Null(Engine.Find("City2"));
        Assert.True(Game.RunUntil(() => Engine.Find("City0") != null, 1f), "no thumbnail is shown");
        // City2 is still missing while City0 is shown, so the thumbnails appear one at a time, not
        // all together.
        Assert.Null(Engine.Find("City2"));
        Assert.True(Game.RunUntil(() => Engine.Find("City2") != null, 1f), "the last thumbnail is not shown");
        Assert.NotNull(Engine.Find("City0/Buttons/ActiveButton"));
        Assert.NotNull(Engine.Find("City1/Buttons/LockedButton"));

        // After the close, `Engine.Find` finds no active screen or thumbnail.
        Game.Tap("GlobalMapScreen/CloseButton");
        Assert.Null(UiController.CurrentWindow);
        Assert.Null(Engine.Find("GlobalMapScreen"));
        Assert.Null(Engine.Find("City0"));
    }

    [Fact]
    public void TheCurrentCitysScreenShowsItAndEnterClosesTheWindows()
    {
        if (Fresh.Run(this, nameof(TheCurrentCitysScreenShowsItAndEnterClosesTheWindows))) return;
        Game.Open(99);
        // One house is built first, so the city screen can be checked for a count of 1.
        Build(new Vector3(4, 0.5f, 4));
        OpenMap();
        Game.Tap("City0/Buttons/ActiveButton");
        Assert.Equal(WindowName.City, UiController.CurrentWindow.Name);
        var look = Engine.Look(Engine.Find("CityScreen"));
        Assert.Contains("[Pineville]", look);
        Assert.Contains("BuildingsCount [1]", look);
        Assert.Contains("[" + BigNumber.Get(World.CurrentCity.Bank.SoftAmount) + "]", look);

        // Entering the city that is already current must keep the same `City` instance and its
        // built house, not load it again.
        var city = World.CurrentCity;
        Game.Tap("CityScreen/EnterButton");
        // One second of frames passes before the windows are checked.
        Engine.Run(1f);
        Assert.Null(UiController.CurrentWindow);
        Assert.Null(Engine.Find("GlobalMapScreen"));
        Assert.Same(city, World.CurrentCity);
        Assert.Single(BuildController.HouseBuildingList);
    }

    [Fact]
    public void ACityBeyondTheImplementedOnesIsComingSoon()
    {
        if (Fresh.Run(this, nameof(ACityBeyondTheImplementedOnesIsComingSoon))) return;
        Game.Open(99);
        OpenMap();
        // City2 lies beyond the implemented cities. Its locked button shows a shared popup instead
        // of the locked-city screen, and the popup's button goes back to the map.
        Game.Tap("City2/Buttons/LockedButton");
        Assert.Equal(WindowName.NotImplemented, UiController.CurrentWindow.Name);
        Assert.Contains("[" + Localization.GetString("NotImplementedScreen.City.Text") + "]", Engine.Look(Engine.Find("SharedPopupTemplate(Clone)")));
        Game.Tap("SharedPopupTemplate(Clone)/DefButton");
        Assert.Equal(WindowName.Global, UiController.CurrentWindow.Name);
        Assert.NotNull(Engine.Find("City2/Buttons/LockedButton"));
    }

    [Fact]
    public void BuyingACityTakesItsPriceFromTheGlobalBankOnceEveryPriceIsReached()
    {
        if (Fresh.Run(this, nameof(BuyingACityTakesItsPriceFromTheGlobalBankOnceEveryPriceIsReached))) return;
        Game.Open(99);
        bool unlocked = false;
        // The handler is subscribed before the purchase so that the `CityUnlocked` event is
        // caught.
        Events.CityUnlocked.Subscribe(p => unlocked = true);
        var clayville = City.GetByID(1);
        // 1000 + 1500 = 2500 soft is enough for Clayville's soft price of 2000. Bread is still
        // missing, so the inactive button shows in place of the buy button.
        Earn(1500, Currency.Soft);
        OpenMap();
        Game.Tap("City1/Buttons/LockedButton");
        Assert.Equal(WindowName.LockedCity, UiController.CurrentWindow.Name);
        Assert.Contains("[Clayville]", Engine.Look(Engine.Find("LockedCityScreen")));
        // There are two progress bars, one for each currency of the price.
        Assert.Equal(2, Engine.Find("LockedCityScreen/Wallets").GetComponentsInChildren<ProgressBarLayeredView>().Length);
        Assert.Null(Engine.Find("BuyCityButton"));
        Assert.NotNull(Engine.Find("UnactiveButton"));

        Earn(150, Currency.Bread);
        // One frame lets the screen see the bread and show the buy button.
        Engine.Frame();
        Assert.NotNull(Engine.Find("BuyCityButton"));
        Game.Tap("BuyCityButton");
        Assert.True(unlocked && clayville.IsUnlocked, "Clayville is not unlocked");
        Assert.Equal(WindowName.Global, UiController.CurrentWindow.Name);
        Assert.NotNull(Engine.Find("City1/Buttons/ActiveButton"));
        Assert.Null(Engine.Find("City1/Buttons/LockedButton"));
        var pineville = City.GetByID(0).Bank;
        // Worked prices: soft 2500 − 2000 = 500 and bread 150 − 100 = 50 are left in Pineville.
        // The global bank holds Pineville's soft plus whatever Clayville holds itself.
        Assert.Equal(2500 - 2000, pineville.GetWallet(Currency.Soft).Amount);
        Assert.Equal(150 - 100, pineville.GetWallet(Currency.Bread).Amount);
        Assert.Equal(2500 - 2000 + clayville.Bank.SoftAmount, World.Instance.GlobalBank.GetWallet(Currency.Soft).Amount);
        Assert.Contains("[" + BigNumber.Get(2500 - 2000 + clayville.Bank.SoftAmount) + "]", Engine.Look(Engine.Find("GlobalMapScreen/GlobalBank")));
    }

    [Fact]
    public void SwitchingCitySavesTheOldOneClearsItAndOpensTheNewOne()
    {
        if (Fresh.Run(this, nameof(SwitchingCitySavesTheOldOneClearsItAndOpensTheNewOne))) return;
        var folder = Game.Open(99);
        Build(new Vector3(4, 0.5f, 4));
        // `BuyClayville` leaves the map open with City1 active, so the tap below needs no
        // `OpenMap`.
        BuyClayville();
        int cleared = 0;
        City changedTo = null;
        Events.LevelCleared.Subscribe(() => cleared++);
        Events.CityChanged.Subscribe(p => changedTo = p[0] as City);

        Game.Tap("City1/Buttons/ActiveButton");
        Assert.Contains("[Clayville]", Engine.Look(Engine.Find("CityScreen")));
        Game.Tap("CityScreen/EnterButton");
        // The city changes over several frames, so up to 3 seconds are allowed.
        Assert.True(Game.RunUntil(() => changedTo != null, 3f), "the city has not changed");
        // Exactly one clear, of Pineville's level, comes with the change.
        Assert.Equal(1, cleared);
        Assert.Same(City.GetByID(1), changedTo);
        Assert.Same(changedTo, World.CurrentCity);
        Assert.Empty(BuildController.HouseBuildingList);
        Assert.NotNull(Engine.Find("ClayvilleGround(Clone)"));
        Assert.Null(Engine.Find("PinevilleGround(Clone)"));
        // The scene's house list is empty, but Pineville's own data keeps its one building, and
        // its save file has been written.
        Assert.Single(City.GetByID(0).Buildings);
        Assert.True(File.Exists(Path.Combine(folder, "PinevilleData.txt")));
        Engine.Run(1f);
        Assert.Null(UiController.CurrentWindow);
        Assert.Equal(State.idle, StateController.CurrentState);

        OpenMap();
        Game.Tap("City0/Buttons/ActiveButton");
        Assert.Contains("BuildingsCount [1]", Engine.Look(Engine.Find("CityScreen")));
        Game.Tap("CityScreen/EnterButton");
        // Coming back rebuilds the saved house from Pineville's data into the scene.
        Assert.True(Game.RunUntil(() => World.CurrentCity == City.GetByID(0), 3f), "the city has not changed back");
        Assert.Single(BuildController.HouseBuildingList);
    }

    /// <summary>
    /// A currency whose wallet in the current city is locked, as Bread is in the purchase test, is
    /// unlocked before it is added.
    /// </summary>
    static void Earn(long amount, Currency currency)
    {
        if (!World.CurrentCity.Bank.GetWallet(currency).IsUnlocked)
            EconomyController.Instance.SetCurrencyLockState(currency, true);
        EconomyController.Instance.Add(new Cash(amount, currency));
    }

    static void Build(Vector3 point)
    {
        Game.Drag(point);
        // A house counts as built only once the list holds it and the state is back to idle.
        Assert.True(Game.RunUntil(() => BuildController.HouseBuildingList.Count > 0 && StateController.CurrentState == State.idle, 2f), "the house is not built");
    }

    static void OpenMap()
    {
        Game.Tap("GlobalMapButton");
        // City2 is the last thumbnail, so waiting for it leaves every thumbnail tappable.
        Assert.True(Game.RunUntil(() => Engine.Find("City2") != null, 1f), "the map is not shown");
    }

    /// <summary>
    /// Pays exactly Clayville's price: 2000 soft and 100 bread on top of the 1000 soft the city
    /// starts with.
    /// </summary>
    static void BuyClayville()
    {
        Earn(2000, Currency.Soft);
        Earn(100, Currency.Bread);
        OpenMap();
        Game.Tap("City1/Buttons/LockedButton");
        Game.Tap("BuyCityButton");
    }
}
