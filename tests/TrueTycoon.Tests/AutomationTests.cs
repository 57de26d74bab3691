/*
 * Tests for city automation: watching an ad starts a timer, and while it runs the houses collect
 * their own coins. Each ad adds hours up to a cap, and away income is paid only while automated
 * and only up to the time left on the timer. After a restart the automation carries on and a
 * welcome-back window offers to double the away income once a day. Each test ends at once when
 * Fresh.Run returns true, then opens save 99 and drives the game through taps and simulated time.
 * The restart test passes its data to WelcomeBack through Game.Restart as an argument array.
 */
using System;
using UnityEngine;
using Xunit;

public class AutomationTests
{
    /// <summary>
    /// Timer values, away spans and bank times are all in seconds, so one ad's 4 * Hour is 14400.
    /// </summary>
    const float Hour = 3600f;

    [Fact]
    public void TheAutomateAdStartsTheTimerAndBuildingsCollectByThemselves()
    {
        if (Fresh.Run(this, nameof(TheAutomateAdStartsTheTimerAndBuildingsCollectByThemselves))) return;
        Game.Open(99);
        var house = BuildHouse();
        var bank = World.CurrentCity.Bank;
        // One full cycle plus a second leaves the house full and uncollected, so soft is read
        // before any automatic collect.
        Engine.Run(house.CollectTime + 1f);
        long soft = bank.SoftAmount;
        Assert.Equal(BuildingDashboard.ResourceState.Wait, house.Dashboard.State);

        Game.Tap("AutomateButton");
        Assert.Equal(WindowName.Automation, UiController.CurrentWindow.Name);
        Assert.Contains("4 hours", Engine.Look(Engine.Find("AutomationScreen")));
        bool started = false;
        // The handler is subscribed before the ad is tapped so the start event cannot be missed.
        Events.CurrentCityAutomationStarted.Subscribe(() => started = true);
        Game.Tap("AdsButton");
        // The 1.2 s covers the ad and lets the timer drop below 4 h, which is why both labels read
        // 3h 59m and not 4h 00m.
        Engine.Run(1.2f);

        Assert.True(started && bank.AutomatedSelf && house.Dashboard.IsAutomated);
        // The range allows up to 2 s to have passed since the 4 hours were granted.
        Assert.InRange(Automation.Timer.GetCurrentTime(), 4 * Hour - 2f, 4 * Hour);
        Assert.Contains("[3h 59m]", Engine.Look(Engine.Find("AutomationScreen/TimerTab")));
        // While automation runs, the HUD shows the AutomationTimer in place of the automate
        // button.
        Assert.Null(Engine.Find("AutomateButton"));
        Assert.Contains("[3h 59m", Engine.Look(Engine.Find("AutomationTimer")));
        Game.Tap("AutomationScreen/CloseButton");

        // A further cycle lets the waiting house collect by itself. That adds exactly one
        // CollectAmount and puts the house back into Processing.
        Engine.Run(house.CollectTime + 0.5f);
        Assert.Equal(soft + house.CollectAmount, bank.SoftAmount);
        Assert.Equal(BuildingDashboard.ResourceState.Processing, house.Dashboard.State);
        // A tap on the processing house adds nothing, so the coins were not left for a manual
        // collect.
        Engine.Tap(house.GO);
        Assert.Equal(soft + house.CollectAmount, bank.SoftAmount);
    }

    [Fact]
    public void ExtendingAddsItsHoursUpToTheMaximumAndTheInAppButtonOffersTheSubscription()
    {
        if (Fresh.Run(this, nameof(ExtendingAddsItsHoursUpToTheMaximumAndTheInAppButtonOffersTheSubscription))) return;
        Game.Open(99);
        Game.Tap("AutomateButton");
        Game.Tap("AdsButton");
        Engine.Run(0.2f);
        Game.Tap("AutomationScreen/CloseButton");
        // The 2 s here mean the timer is already below 4 h when it is extended.
        Engine.Run(2f);

        Game.Tap("PlusButton");
        Assert.Equal(WindowName.Automation, UiController.CurrentWindow.Name);
        // Plus reopens the same Automation window without queueing a second one.
        Assert.Single(UiController.Instance.WindowsQueue);
        Game.Tap("AdsButton");
        Engine.Run(0.2f);
        // The new 4 h is added to what is left: about 4 h less 2.4 s, plus 4 h. That falls inside
        // 8h-4 .. 8h-1.
        Assert.InRange(Automation.Timer.GetCurrentTime(), 8 * Hour - 4f, 8 * Hour - 1f);
        Game.Tap("AdsButton");
        Engine.Run(0.2f);
        Game.Tap("AdsButton");
        // Two more ads would reach about 16 h, but the timer stops at 12 h. The earlier lost
        // seconds are therefore gone and the range ends at 12 h exactly.
        Engine.Run(1.2f);
        Assert.InRange(Automation.Timer.GetCurrentTime(), 12 * Hour - 2f, 12 * Hour);
        Assert.Contains("[11h 59m]", Engine.Look(Engine.Find("AutomationScreen/TimerTab")));

        Game.Tap("InappButton");
        Assert.Equal(WindowName.Subscription, UiController.CurrentWindow.Name);
        Assert.True(Engine.Find("SubscriptionScreen") != null, "the subscription screen is hidden");
    }

    [Fact]
    public void OnlyAnAutomatedCityEarnsWhileAwayAndTheTimerCapsIt()
    {
        if (Fresh.Run(this, nameof(OnlyAnAutomatedCityEarnsWhileAwayAndTheTimerCapsIt))) return;
        Game.Open(99);
        var house = BuildHouse();
        var bank = World.CurrentCity.Bank;
        var wallet = bank.GetWallet(Currency.Soft);
        // AwayFactor turns seconds spent away into paid seconds.
        float factor = Settings.Data.AwayFactor;
        long soft = bank.SoftAmount;
        Engine.Pause();
        // An hour away with no automation: the house has revenue, but the bank must stay
        // unchanged.
        Engine.Away(Hour);
        Engine.Resume();
        Assert.True(wallet.Revenue > 0, "the house has no revenue");
        Assert.Equal(soft, bank.SoftAmount);

        Game.Tap("AutomateButton");
        Game.Tap("AdsButton");
        Engine.Run(0.2f);
        Game.Tap("AutomationScreen/CloseButton");
        // Wall time taken by Pause, Away and Resume widens the accepted ranges through Game.Since.
        var paused = DateTime.Now;
        Engine.Pause();
        soft = bank.SoftAmount;
        float left = Automation.Timer.GetCurrentTime();
        Engine.Away(Hour);
        Engine.Resume();
        float real = Game.Since(paused);
        // At least Revenue * Hour * factor is paid; the upper bound adds the real seconds and one
        // more Revenue. For example, Revenue 5 and factor 0.5 give at least 5 * 3600 * 0.5 = 9000.
        Assert.InRange(bank.SoftAmount - soft, (long)(wallet.Revenue * (Hour * factor)), (long)(wallet.Revenue * ((Hour + real) * factor)) + wallet.Revenue);
        Assert.InRange(Automation.Timer.GetCurrentTime(), left - Hour - real - 1f, left - Hour);
        // The bank's stored CurrentAutomationTime must fall by the same hour as the live timer.
        Assert.InRange(bank.CurrentAutomationTime, left - Hour - real - 1f, left - Hour);

        bool expired = false;
        Events.CurrentCityAutomationExpired.Subscribe(() => expired = true);
        Engine.Pause();
        soft = bank.SoftAmount;
        left = bank.CurrentAutomationTime;
        // Ten hours away exceeds the time left (under 4 h), so the pay stops at Revenue * left *
        // factor exactly.
        Engine.Away(10 * Hour);
        Engine.Resume();
        Assert.Equal(soft + (long)(wallet.Revenue * (left * factor)), bank.SoftAmount);
        // The 1.5 s lets expiry be processed, which raises the event and clears both automation
        // flags.
        Engine.Run(1.5f);
        Assert.True(expired && !bank.Automated && !house.Dashboard.IsAutomated);
        Assert.NotNull(Engine.Find("AutomateButton"));
        Assert.Null(Engine.Find("AutomationTimer"));

        // With the player-wide IsAutomated bonus set, all 10 h are paid even though no timer runs.
        ProgressController.PlayerData.PlayerBonuses.IsAutomated = true;
        paused = DateTime.Now;
        Engine.Pause();
        soft = bank.SoftAmount;
        Engine.Away(10 * Hour);
        Engine.Resume();
        real = Game.Since(paused);
        Assert.InRange(bank.SoftAmount - soft, (long)(wallet.Revenue * (10 * Hour * factor)), (long)(wallet.Revenue * ((10 * Hour + real) * factor)) + wallet.Revenue);
    }

    [Fact]
    public void AfterARestartTheAutomationGoesOnAndTheWelcomeBackWindowDoublesTheAwayIncomeOnceADay()
    {
        if (Fresh.Run(this, nameof(AfterARestartTheAutomationGoesOnAndTheWelcomeBackWindowDoublesTheAwayIncomeOnceADay))) return;
        var saveFolder = Game.Open(99);
        BuildHouse();
        Game.Tap("AutomateButton");
        Game.Tap("AdsButton");
        Engine.Run(2f);
        var bank = World.CurrentCity.Bank;
        // Dating the last doubling to yesterday makes the doubling available again after the
        // restart.
        bank.LastDailyDoubleDate = TimeService.Now.AddDays(-1).Ticks;
        // The wall-clock ticks at quit let WelcomeBack measure real seconds since then.
        long quit = DateTime.Now.Ticks;
        Engine.Quit();
        Assert.True(bank.GetWallet(Currency.Soft).Revenue > 0, "the house has no revenue");
        // The game restarts with 2 h treated as away and calls WelcomeBack with the time left and
        // the quit ticks.
        Game.Restart(saveFolder, 2 * Hour, typeof(AutomationTests), nameof(WelcomeBack), bank.CurrentAutomationTime, quit);
    }

    static void WelcomeBack(object[] args)
    {
        // left is the time held at quit less the 2 h away; real is the wall seconds elapsed since
        // quit.
        float left = (float)args[0] - 2 * Hour, real = Game.Since(new DateTime((long)args[1]));
        var bank = World.CurrentCity.Bank;
        Assert.True(bank.AutomatedSelf && BuildController.HouseBuildingList[0].Dashboard.IsAutomated);
        // The lower bound also subtracts Time.time, the seconds played since the restart.
        Assert.InRange(Automation.Timer.GetCurrentTime(), left - real - Time.time - 1f, left);
        Assert.NotNull(Engine.Find("AutomationTimer"));
        // AwayTimeDumped holds the paid away seconds, at least 2 h times AwayFactor.
        Assert.InRange(bank.AwayTimeDumped, 2 * Hour * Settings.Data.AwayFactor, (2 * Hour + real) * Settings.Data.AwayFactor);
        // For example, revenue 4 with 3600 paid seconds gives 14400 to show on the screen.
        long earned = (long)(bank.GetWallet(Currency.Soft).Revenue * bank.AwayTimeDumped);

        Assert.True(Game.RunUntil(() => UiController.CurrentWindow != null && UiController.CurrentWindow.Name == WindowName.DailyDouble, 2f), "no welcome back");
        var screen = Engine.Find("DailyDoubleScreen");
        Assert.Contains("[" + BigNumber.Get(earned) + "]", Engine.Look(screen));
        // The confirm button stays hidden until the doubling has been taken.
        Assert.Null(Engine.Find("DailyDoubleScreen/ConfirmButton"));
        long soft = bank.SoftAmount;
        Game.Tap("DailyDoubleButton");
        Engine.Run(0.2f);
        // Doubling pays earned a second time; the label then shows twice earned and the button is
        // gone.
        Assert.Equal(soft + earned, bank.SoftAmount);
        Assert.Contains("[" + BigNumber.Get(earned * 2) + "]", Engine.Look(screen));
        Assert.Null(Engine.Find("DailyDoubleButton"));
        // Stamping today's date stops the doubling from being offered again the same day.
        Assert.Equal(TimeService.Today, new DateTime(bank.LastDailyDoubleDate).Date);
        Game.Tap("DailyDoubleScreen/ConfirmButton");
        Assert.Equal(WindowName.Subscription, UiController.CurrentWindow.Name);
    }

    /// <summary>
    /// The controller is resolved through SP on every access, so it follows the current city, also
    /// after a restart.
    /// </summary>
    static AutomationController Automation
    {
        get { return SP.Get<WorldController>().CurrentCity.Bank.Automation; }
    }

    /// <summary>
    /// Builds one house at ground cell 6,6 and checks it is the only house; this assumes the city
    /// had none before.
    /// </summary>
    static Building BuildHouse()
    {
        Game.Drag(new Vector3(6f, 0.5f, 6f));
        Engine.Run(0.5f);
        Assert.Single(BuildController.HouseBuildingList);
        return BuildController.HouseBuildingList[0];
    }
}
