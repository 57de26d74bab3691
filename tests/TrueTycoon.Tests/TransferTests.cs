/*
 * Exercises money transfers between two cities on the global map. The steps are choosing a
 * currency, a source with stock and a destination, and setting the amount on a slider. After
 * sending, the tests cut the time with ads, cancel, close the map, claim the delivered marker and
 * resume across restarts. OpenMapWithTwoCities gives every test the same start, with funds added
 * and the second city bought. Send walks the whole setup for Soft from Node0 to Node1 at a given
 * slider share. The restart test hands its checks to static methods that Game.Restart runs by
 * name, with the arguments passed after that name.
 */
using System;
using Transfer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TransferTests
{
    static TransferController Transfers { get { return TransferController.Instance; } }
    static Wallet Soft(int city) { return City.GetByID(city).Bank.GetWallet(Currency.Soft); }

    [Fact]
    public void TheTransferButtonTurnsTheMapToTheGraphAndAsksForTheCurrency()
    {
        if (Fresh.Run(this, nameof(TheTransferButtonTurnsTheMapToTheGraphAndAsksForTheCurrency))) return;
        OpenMapWithTwoCities();
        // Tapping Transfer switches the map to its graph view, hides the global bank and the city
        // model, and opens the currency step.
        Game.Tap("TransferButton");
        Assert.Equal(GlobalMapController.GlobalMapStates.Graph, GlobalMapController.Instance.State);
        Assert.Equal(TransferStates.SetupCurrency, Transfers.State);
        Assert.Equal(WindowName.TransferSetup, UiController.CurrentWindow.Name);
        Assert.NotNull(Engine.Find("TransferSetupScreen/CurrencyTab/TransferItem_Soft"));
        Assert.NotNull(Engine.Find("GlobalMapScreen/TransferLayer/Nodes/Node1"));
        Assert.Null(Engine.Find("GlobalMapScreen/GlobalBank"));
        Assert.Null(Engine.Find("City0"));
    }

    [Fact]
    public void TheSourceMustHaveStockTappingItAgainDeselectsItAndTheSliderShowsAmountAndTime()
    {
        if (Fresh.Run(this, nameof(TheSourceMustHaveStockTappingItAgainDeselectsItAndTheSliderShowsAmountAndTime))) return;
        OpenMapWithTwoCities();
        EconomyController.Instance.Add(new Cash(400, Currency.Bread), City.GetByID(0));
        Game.Tap("TransferButton");
        // Choosing Bread moves on to picking the source; only a city holding Bread shows an
        // Amount, here 400 at Node0.
        Game.Tap("TransferItem_Bread");
        Assert.Equal(TransferStates.SetupFrom, Transfers.State);
        Assert.Equal(WindowName.Global, UiController.CurrentWindow.Name);
        Assert.Contains("Amount [400]", Engine.Look(Engine.Find("Node0")));
        Assert.DoesNotContain("Amount", Engine.Look(Engine.Find("Node1")));

        // Node1 holds no Bread, so tapping it is ignored; tapping the chosen source again drops
        // back to SetupFrom and shows hint 1.
        Game.Tap("Node1");
        Assert.Equal(TransferStates.SetupFrom, Transfers.State);
        Game.Tap("Node0");
        Assert.Equal(TransferStates.SetupTo, Transfers.State);
        Game.Tap("Node0");
        Assert.Equal(TransferStates.SetupFrom, Transfers.State);
        Assert.Contains("[" + Localization.GetString("GlobalMap.Transfer.Hint.Text.1") + "]", Engine.Look(Engine.Find("TransferHint")));
        Game.Tap("Node0");
        Game.Tap("Node1");
        Assert.Equal(TransferStates.SetupAmount, Transfers.State);
        Assert.Equal(WindowName.TransferSetup, UiController.CurrentWindow.Name);
        var slider = Engine.Find("AmountSlider").GetComponent<Slider>();
        // Traced: 0.025 of 400 is 10, shown as 10/400 with 10s of travel; the full 400 takes 2m
        // 0s.
        slider.value = 0.025f;
        Assert.Equal("10/400", Engine.Find("AmountText").GetComponent<Text>().text);
        Assert.Equal("10s", Engine.Find("TimeText").GetComponent<Text>().text);
        slider.value = 1f;
        Assert.Equal("400/400", Engine.Find("AmountText").GetComponent<Text>().text);
        Assert.Equal("2m 0s", Engine.Find("TimeText").GetComponent<Text>().text);
    }

    [Fact]
    public void SendingTakesTheCashFromTheSourceAndMovesTheMarkerAlongThePath()
    {
        if (Fresh.Run(this, nameof(SendingTakesTheCashFromTheSourceAndMovesTheMarkerAlongThePath))) return;
        OpenMapWithTwoCities();
        bool sent = false;
        Events.Transfer.Sent.Subscribe(p => sent = true);
        long before = Soft(0).Amount;
        // Sending half the Soft charges the source at once and places a marker carrying that
        // amount within 5% of the path length from the source.
        Send(0.5f);
        Assert.True(sent, "Transfer.Sent is not published");
        Assert.Equal(TransferStates.Processing, Transfers.State);
        Assert.Equal(before / 2, Soft(0).Amount);
        Assert.Equal(WindowName.Global, UiController.CurrentWindow.Name);
        Assert.NotNull(Engine.Find("CancelTransferButton"));
        var marker = Engine.Find("TransferLayer/Marker");
        Assert.Contains("[" + BigNumber.Get(before / 2) + "]", Engine.Look(marker));
        var from = Engine.Find("Node0").transform.position;
        var to = Engine.Find("Node1").transform.position;
        Assert.True((marker.transform.position - from).magnitude < 0.05f * (from - to).magnitude, "the marker does not start at the source");

        // After 19.5 s, about 30.5 s are left, so half the Soft takes about 50 s; the timer text
        // shows the time left plus one second, and the marker is more than a fifth of the path
        // from both ends.
        Engine.Run(19.5f);
        Assert.InRange(CurrentTime(), 30f, 31f);
        Assert.Equal(SecondsToString.GetShortString(CurrentTime() + 1, 2), Engine.Find("TransferHint/TimerTab/TimerText").GetComponent<Text>().text);
        Assert.True((marker.transform.position - from).magnitude > 0.2f * (from - to).magnitude, "the marker does not move");
        Assert.True((marker.transform.position - to).magnitude > 0.2f * (from - to).magnitude, "the marker is already there");
    }

    [Fact]
    public void AnAdCutsTheTimeByARoundedShareAndSkipsTheRestWhenItIsShort()
    {
        if (Fresh.Run(this, nameof(AnAdCutsTheTimeByARoundedShareAndSkipsTheRestWhenItIsShort))) return;
        OpenMapWithTwoCities();
        int reduced = 0;
        bool delivered = false;
        Events.Transfer.TimeReduced.Subscribe(() => reduced++);
        Events.Transfer.Delivered.Subscribe(p => delivered = true);
        Send(0.5f);
        // The hint offers a 20 s cut for the 50 s transfer.
        Assert.Contains("ReduceAmount [- 20s]", Engine.Look(Engine.Find("TransferHint")));
        Game.Tap("ReduceButton");
        Engine.Run(2.5f);
        Assert.Equal(1, reduced);
        Assert.False(delivered);
        // After one ad, the time left is at most MinReduceTime and the button shows a SkipField;
        // the next ad delivers the transfer within 2.5 s instead of cutting it again.
        Assert.InRange(CurrentTime(), 50f - 20f - 1f, Settings.Data.MinReduceTime);
        Assert.NotNull(Engine.Find("ReduceButton/SkipField"));

        Game.Tap("ReduceButton");
        Assert.True(Game.RunUntil(() => delivered, 2.5f), "the rest is not skipped");
        Assert.Equal(2, reduced);
        Assert.Equal(TransferStates.Finished, Transfers.State);
    }

    [Fact]
    public void CancellingAfterConfirmationRefundsTheSource()
    {
        if (Fresh.Run(this, nameof(CancellingAfterConfirmationRefundsTheSource))) return;
        OpenMapWithTwoCities();
        bool cancelled = false;
        Events.Transfer.Cancelled.Subscribe(() => cancelled = true);
        long before = Soft(0).Amount;
        Send(0.5f);
        // Cancelling asks for confirmation in a shared popup whose default button confirms; one
        // second later, the full amount is back at the source and the marker and cancel button are
        // gone.
        Game.Tap("CancelTransferButton");
        Assert.Equal(WindowName.TransferCancel, UiController.CurrentWindow.Name);
        Game.Tap("SharedPopupTemplate(Clone)/DefButton");
        Engine.Run(1f);
        Assert.True(cancelled, "Transfer.Cancelled is not published");
        Assert.Equal(before, Soft(0).Amount);
        Assert.Equal(TransferStates.Idle, Transfers.State);
        Assert.Equal(GlobalMapController.GlobalMapStates.Normal, GlobalMapController.Instance.State);
        Assert.Equal(WindowName.Global, UiController.CurrentWindow.Name);
        Assert.Null(Engine.Find("Marker"));
        Assert.Null(Engine.Find("CancelTransferButton"));
    }

    [Fact]
    public void TheCrossAbortsAnUnfinishedSetupButARunningTransferGoesOn()
    {
        if (Fresh.Run(this, nameof(TheCrossAbortsAnUnfinishedSetupButARunningTransferGoesOn))) return;
        OpenMapWithTwoCities();
        long before = Soft(0).Amount;
        Game.Tap("TransferButton");
        // Closing during setup, at the currency step or after a source is chosen, aborts it
        // without charging anything.
        Game.Tap("TransferSetupScreen/CloseButton");
        Assert.Equal(WindowName.Global, UiController.CurrentWindow.Name);
        Assert.Equal(GlobalMapController.GlobalMapStates.Normal, GlobalMapController.Instance.State);
        Game.Tap("TransferButton");
        Game.Tap("TransferItem_Soft");
        Game.Tap("Node0");
        Game.Tap("GlobalMapScreen/CloseButton");
        Assert.Equal(TransferStates.Idle, Transfers.State);
        Assert.Equal(GlobalMapController.GlobalMapStates.Normal, GlobalMapController.Instance.State);
        Assert.Equal(WindowName.Global, UiController.CurrentWindow.Name);
        Assert.Equal(before, Soft(0).Amount);

        Send(0.5f);
        // With a transfer running, the first close only leaves the graph view and keeps the timer
        // tab, and the second closes the map window; the timer keeps counting, so 5 s of running
        // takes 5 s ± 0.2 off.
        Game.Tap("GlobalMapScreen/CloseButton");
        Assert.Equal(GlobalMapController.GlobalMapStates.Normal, GlobalMapController.Instance.State);
        Assert.Equal(TransferStates.Processing, Transfers.State);
        Assert.NotNull(Engine.Find("GlobalMapScreen/TransferHint/TimerTab"));
        Game.Tap("GlobalMapScreen/CloseButton");
        Assert.Null(UiController.CurrentWindow);
        float left = CurrentTime();
        Engine.Run(5f);
        Assert.InRange(CurrentTime(), left - 5.2f, left - 4.8f);
    }

    [Fact]
    public void ASliderAtZeroSendsNothing()
    {
        if (Fresh.Run(this, nameof(ASliderAtZeroSendsNothing))) return;
        OpenMapWithTwoCities();
        long before = Soft(0).Amount;
        // A zero share is refused: nothing is charged, and the setup stays at the amount step
        // showing 0 of the full balance.
        Send(0f);
        Assert.Equal(before, Soft(0).Amount);
        Assert.Equal(TransferStates.SetupAmount, Transfers.State);
        Assert.Equal("0/" + BigNumber.Get(before), Engine.Find("AmountText").GetComponent<Text>().text);
    }

    [Fact]
    public void TappingTheDeliveredMarkerAddsTheCashToTheDestination()
    {
        if (Fresh.Run(this, nameof(TappingTheDeliveredMarkerAddsTheCashToTheDestination))) return;
        OpenMapWithTwoCities();
        bool delivered = false, claimed = false;
        Events.Transfer.Delivered.Subscribe(p => delivered = true);
        Events.Transfer.Claimed.Subscribe(p => claimed = true);
        long before = Soft(1).Amount;
        // A 0.01 share must arrive within MinTransferTime plus 1 s; the amount then waits on the
        // marker at Node1, and city 1 is unchanged until the marker is tapped.
        Send(0.01f);
        Assert.True(Game.RunUntil(() => delivered, Settings.Data.MinTransferTime + 1f), "not delivered");
        Assert.Equal(TransferStates.Finished, Transfers.State);
        Assert.Contains("[" + Localization.GetString("GlobalMap.Transfer.Hint.Text.5") + "]", Engine.Look(Engine.Find("TransferHint")));
        Engine.Run(1f);
        Assert.True((Engine.Find("Node1").transform.position - Engine.Find("Marker").transform.position).magnitude < 0.01f, "the marker is not at the destination");
        Assert.Equal(before, Soft(1).Amount);

        // Claiming adds the 10 carried, clears the saved transfer and returns both the controller
        // and the map to their idle states.
        Game.Tap("Marker");
        Assert.True(claimed, "Transfer.Claimed is not published");
        Assert.Equal(before + 10, Soft(1).Amount);
        Assert.Null(ProgressController.PlayerData.Transfer);
        Assert.Equal(TransferStates.Idle, Transfers.State);
        Assert.Equal(GlobalMapController.GlobalMapStates.Normal, GlobalMapController.Instance.State);
        Assert.Null(Engine.Find("Marker"));
    }

    [Fact]
    public void ATransferResumesAfterARestartWithoutChargingTheSourceAgainOrIsDeliveredIfTheTimeIsOver()
    {
        if (Fresh.Run(this, nameof(ATransferResumesAfterARestartWithoutChargingTheSourceAgainOrIsDeliveredIfTheTimeIsOver))) return;
        // The save folder is kept so the game can restart on the same save.
        var folder = OpenMapWithTwoCities();
        Send(0.5f);
        long left = Soft(0).Amount;
        long quit = DateTime.Now.Ticks;
        Engine.Quit();
        // Game.Restart reopens that folder with 10f and runs ResumedTransferGoesOn, whose args are
        // the folder, the Soft left in city 0 and the quit time in ticks, in that order.
        Game.Restart(folder, 10f, typeof(TransferTests), nameof(ResumedTransferGoesOn), folder, left, quit);
    }

    static void ResumedTransferGoesOn(object[] args)
    {
        long left = (long)args[1];
        Assert.Equal(TransferStates.Processing, Transfers.State);
        Assert.Equal(left, Soft(0).Amount);
        float real = Game.Since(new DateTime((long)args[2]));
        // Traced: 50 s less the 10 given to Game.Restart is the upper bound; the lower bound also
        // takes off the real time since quitting, Time.time since the restart and 2 s of slack.
        Assert.InRange(CurrentTime(), 50f - 10f - real - Time.time - 2f, 50f - 10f);
        Game.Tap("GlobalMapButton");
        Game.Tap("TransferButton");
        var marker = Engine.Find("Marker");
        Engine.Run(1f);
        // The marker must keep moving along the path rather than start again at the source.
        Assert.True((marker.transform.position - Engine.Find("Node0").transform.position).magnitude > 0.1f, "the marker stays at the source");
        Engine.Quit();
        // Restarting with 60, more than the at most 40 s left, must finish the transfer while the
        // game is closed; only the Soft left is passed on.
        Game.Restart((string)args[0], 60f, typeof(TransferTests), nameof(TransferOverWhileAwayIsDelivered), left);
    }

    static void TransferOverWhileAwayIsDelivered(object[] args)
    {
        Assert.Equal(TransferStates.Finished, Transfers.State);
        // The source must not be charged again, and claiming adds the 500 that the half share
        // carried to city 1.
        Assert.Equal((long)args[0], Soft(0).Amount);
        long before = Soft(1).Amount;
        Game.Tap("GlobalMapButton");
        Game.Tap("TransferButton");
        Game.Tap("Marker");
        Assert.Equal(before + 500, Soft(1).Amount);
    }

    /// <summary>
    /// Seconds left on the current transfer, counting down as the engine runs.
    /// </summary>
    static float CurrentTime()
    {
        return Transfers.GetCurrentTransfer().CurrentTime;
    }

    static string OpenMapWithTwoCities()
    {
        // After Open(99), this adds 2000 Soft and 100 Bread, changes Bread's lock state, opens the
        // global map and buys City1 through its locked button, so the two cities appear as Node0
        // and Node1.
        var folder = Game.Open(99);
        EconomyController.Instance.SetCurrencyLockState(Currency.Bread, true);
        EconomyController.Instance.Add(new Cash(2000, Currency.Soft));
        EconomyController.Instance.Add(new Cash(100, Currency.Bread));
        Game.Tap("GlobalMapButton");
        Assert.True(Game.RunUntil(() => Engine.Find("City1/Buttons/LockedButton") != null, 1f), "the map is not shown");
        Game.Tap("City1/Buttons/LockedButton");
        Game.Tap("BuyCityButton");
        Assert.True(City.GetByID(1).IsUnlocked, "Clayville is not bought");
        return folder;
    }

    /// <summary>
    /// Runs the whole setup for Soft from Node0 to Node1; share is the slider value, a fraction of
    /// the source's Soft, and the last tap applies it.
    /// </summary>
    static void Send(float share)
    {
        Game.Tap("TransferButton");
        Game.Tap("TransferItem_Soft");
        Game.Tap("Node0");
        Game.Tap("Node1");
        Engine.Find("AmountSlider").GetComponent<Slider>().value = share;
        Game.Tap("ApplyAmountButton");
    }
}
