/*
 * Drives area buying and unlocking through taps, engine time and Engine.Look's text of the scene.
 * Each test returns at once when Fresh.Run gives true, then opens the game with Game.Open(99). The
 * restart test passes StillUnlocking and Unlocked to Game.Restart by name, with their arguments,
 * and AssertGround is shared to check an area's collider, material and entrance wall.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AreaTests
{
    [Fact]
    public void OnlyTheNextLockedAreaIsOfferedAndLockedGroundIsGreyAndClosed()
    {
        if (Fresh.Run(this, nameof(OnlyTheNextLockedAreaIsOfferedAndLockedGroundIsGreyAndClosed))) return;
        Game.Open(99);
        var entrances = Engine.Look(Engine.Find("AreaEntrances"));
        // Area0's entrance must show its price of 500 on AreaButton, and no later area may be
        // offered yet.
        Assert.Contains("Area0\n    AreaButton [500]", entrances);
        Assert.DoesNotContain("Area1", entrances);
        Assert.DoesNotContain("Area2", entrances);
        foreach (var area in World.CurrentCity.Areas)
            AssertGround(area.Model, false);
        Assert.True(Engine.Find("Ground_InitialArea").GetComponentInChildren<Collider>().enabled, "the town's ground is closed");
        // Areas of the second city in AllCities must stay inactive while this city is open.
        var otherCity = World.Instance.AllCities[1].Areas[0].Controller;
        Assert.False(otherCity.gameObject.activeSelf, "another city's area is offered");
    }

    [Fact]
    public void BuyingAnAreaPaysItsPriceThenItsTimerUnlocksItAndOffersTheNext()
    {
        if (Fresh.Run(this, nameof(BuyingAnAreaPaysItsPriceThenItsTimerUnlocksItAndOffersTheNext))) return;
        Game.Open(99);
        var bank = World.CurrentCity.Bank;
        var area = World.CurrentCity.Areas[0].Model;
        long soft = bank.SoftAmount;
        Game.Tap("AreaButton");
        Assert.Equal(WindowName.Area, UiController.CurrentWindow.Name);
        var screen = Engine.Look(Engine.Find("AreaScreen"));
        Assert.Contains("TitleField [Forest]", screen);
        Assert.Contains("PriceField [500]", screen);
        Game.Tap("AreaScreen/BuyButton");
        // Buying takes exactly the area's price, closes the window and starts the timer.
        Assert.Equal(soft - area.Price, bank.SoftAmount);
        Assert.Null(UiController.CurrentWindow);
        Assert.Equal(TimeState.Proceccing, area.TimeState);

        Engine.Run(2.5f);
        // With the countdown started, 2.5 s leaves roughly UnlockTime - 2.5; if UnlockTime were
        // 60, CurrentTime must lie between 57 and 58.
        Assert.InRange(area.CurrentTime, area.UnlockTime - 3f, area.UnlockTime - 2f);
        Assert.Contains("AreaButton [" + SecondsToString.GetShortString(area.CurrentTime, 2) + "]", Engine.Look(Engine.Find("AreaEntrances")));
        // Tapping while the timer runs must open no window and charge nothing more.
        Game.Tap("AreaButton");
        Assert.Null(UiController.CurrentWindow);
        Assert.Equal(soft - area.Price, bank.SoftAmount);

        AreaModel unlocked = null;
        Events.AreaUnlocked.Subscribe(p => unlocked = (AreaModel)p[0]);
        Engine.Pause();
        // Time spent away while paused must be enough to finish the timer; the 1.5 s run gives the
        // game frames to apply it.
        Engine.Away(area.UnlockTime);
        Engine.Resume();
        Engine.Run(1.5f);
        Assert.Same(area, unlocked);
        Assert.Equal(TimeState.Unlocked, area.TimeState);
        AssertGround(area, true);
        var entrances = Engine.Look(Engine.Find("AreaEntrances"));
        Assert.DoesNotContain("Area0", entrances);
        // Once Area0 is open, the next entrance, Area1 at 2000, is offered.
        Assert.Contains("Area1\n    AreaButton [2000]", entrances);
    }

    [Fact]
    public void WithoutTheMoneyAVideoUnlocksTheArea()
    {
        if (Fresh.Run(this, nameof(WithoutTheMoneyAVideoUnlocksTheArea))) return;
        Game.Open(99);
        var bank = World.CurrentCity.Bank;
        var area = World.CurrentCity.Areas[0].Model;
        // Sets the balance to one below the price: with 800 and a price of 500, the change is
        // -301, leaving 499.
        EconomyController.Instance.Change(area.Price - 1 - bank.SoftAmount, Currency.Soft);
        Game.Tap("AreaButton");
        Game.Tap("AreaScreen/BuyButton");
        Assert.Equal(WindowName.NotEnoughMoney, UiController.CurrentWindow.Name);
        Assert.Equal(area.Price - 1, bank.SoftAmount);
        Assert.Equal(TimeState.Locked, area.TimeState);

        // The reward video starts the timer without spending currency and leaves no queued
        // windows.
        Game.Tap("RewardButton");
        Engine.Run(0.2f);
        Assert.Equal(TimeState.Proceccing, area.TimeState);
        Assert.Equal(area.Price - 1, bank.SoftAmount);
        Assert.Empty(UiController.Instance.WindowsQueue);
    }

    [Fact]
    public void AnUnlockingAreaKeepsItsTimerAcrossARestartAndOpensIfTheTimeAwayCoveredIt()
    {
        if (Fresh.Run(this, nameof(AnUnlockingAreaKeepsItsTimerAcrossARestartAndOpensIfTheTimeAwayCoveredIt))) return;
        var saveFolder = Game.Open(99);
        var area = World.CurrentCity.Areas[0].Model;
        Game.Tap("AreaButton");
        Game.Tap("AreaScreen/BuyButton");
        Engine.Run(10f);
        // The quit moment is passed to StillUnlocking so that it can measure the real time elapsed
        // since then.
        long quit = DateTime.Now.Ticks;
        Engine.Quit();
        float left = area.CurrentTime;
        // The copy lets the second restart start from the same saved files as the first.
        var copy = saveFolder + "-copy";
        Directory.CreateDirectory(copy);
        foreach (var file in Directory.GetFiles(saveFolder))
            File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));

        // 20 s away does not cover the remaining time, so the area must still be unlocking.
        Game.Restart(saveFolder, 20f, typeof(AreaTests), nameof(StillUnlocking), left, quit);
        // One second more than the remaining time must unlock the area.
        Game.Restart(copy, left + 1f, typeof(AreaTests), nameof(Unlocked));
    }

    static void StillUnlocking(object[] args)
    {
        var area = World.CurrentCity.Areas[0].Model;
        Assert.Equal(TimeState.Proceccing, area.TimeState);
        float real = Game.Since(new DateTime((long)args[1]));
        // The upper bound removes only the 20 s away; the lower bound also subtracts the real time
        // since quitting, Time.time and 1 s of slack. With 50 left, 2 s real and Time.time 1, the
        // range is 26 to 30.
        Assert.InRange(area.CurrentTime, (float)args[0] - 20f - real - Time.time - 1f, (float)args[0] - 20f);
        Assert.Contains("Area0\n    AreaButton [" + SecondsToString.GetShortString(area.CurrentTime, 2) + "]", Engine.Look(Engine.Find("AreaEntrances")));
        AssertGround(area, false);
    }

    static void Unlocked(object[] args)
    {
        var area = World.CurrentCity.Areas[0].Model;
        Assert.Equal(TimeState.Unlocked, area.TimeState);
        AssertGround(area, true);
        var entrances = Engine.Look(Engine.Find("AreaEntrances"));
        Assert.DoesNotContain("Area0", entrances);
        Assert.Contains("Area1\n    AreaButton [2000]", entrances);
    }

    /// <summary>
    /// An unlocked area has an enabled collider, the unlockedGround material and a hidden entrance
    /// wall, and a locked one has the reverse.
    /// </summary>
    static void AssertGround(AreaModel area, bool unlocked)
    {
        Assert.Equal(unlocked, area.GroundGO.GetComponentInChildren<Collider>().enabled);
        Assert.Equal(unlocked ? "unlockedGround" : "lockedGround", area.GroundGO.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal(!unlocked, area.EntranceWall.activeSelf);
    }
}
