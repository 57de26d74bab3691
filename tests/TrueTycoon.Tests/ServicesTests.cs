/*
 * Exercises the game's store, timer, subscription offer, rewarded video, consent, notification and
 * pool services end to end, through taps, engine time steps and the recorded analytics and
 * notification lists. Each test in these files returns at once when Fresh.Run reports true.
 * Otherwise it opens a game, either through Game.Open or through the local Open helper, which
 * seeds a save and an optional encrypted city file. A purchase is made to succeed by first passing
 * its product to StandardPurchasingModule.MarkPaidForTest, and one left unmarked is declined.
 * Results are read back from ProgressController.PlayerData, World.CurrentCity and UiController.
 */
using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using UnityAnalytics = UnityEngine.Analytics.Analytics;

public class ServicesTests
{
    [Fact]
    public void PurchasesAnswerUnpaidAndOfflineOnesAreRefused()
    {
        if (Fresh.Run(this, nameof(PurchasesAnswerUnpaidAndOfflineOnesAreRefused))) return;
        Game.Open(99);
        var player = ProgressController.PlayerData;
        Game.Tap("AutomateButton");
        Game.Tap("AutomationScreen/InappButton");
        // No product was marked paid, so the subscription purchase is declined: the error popup
        // shows, the processing overlay is gone and the last analytics event carries
        // PaymentDeclined.
        Game.Tap("SubscribeButton");
        Assert.Equal(WindowName.SomethingWentWrong, UiController.CurrentWindow.Name);
        Assert.Null(Engine.Find("ProcessingRoot"));
        Assert.Equal("PaymentDeclined", UnityAnalytics.SentEvents.Last().Parameters["FailReason"]);
        Game.Tap("SomethingWentWrongPopup/CloseButton");

        // With reachability forced off, the offline popup opens on top while the subscription
        // offer stays showing underneath it.
        Application.SetReachabilityForTest(NetworkReachability.NotReachable);
        Game.Tap("AutomationScreen/InappButton");
        Game.Tap("SubscribeButton");
        Assert.Equal(WindowName.NoInternetConnection, UiController.CurrentWindow.Name);
        Assert.True(UiController.IsShowing(WindowName.Subscription), "the offer closed without a purchase");
        // Buy is also called on IAPController directly, so the offline refusal is checked below
        // the UI as well, with NoConnection as the reason.
        UnityEngine.Object.FindObjectOfType<IAPController>().Buy(IAPnames.InfinityAutomation);
        Assert.Equal("NoConnection", UnityAnalytics.SentEvents.Last().Parameters["FailReason"]);
        // Neither refusal may grant a bonus or record a purchase.
        Assert.False(player.PlayerBonuses.IsAutomated || player.PlayerBonuses.TransferBooseted, "a bonus without a purchase");
        Assert.Empty(player.PurchasedIAPs);
    }

    [Fact]
    public void ATimerWithoutCallbacksTakesChangesOfItsTimeAndEndsAtZero()
    {
        if (Fresh.Run(this, nameof(ATimerWithoutCallbacksTakesChangesOfItsTimeAndEndsAtZero))) return;
        Game.Start();
        int errors = 0;
        // Counts exceptions from any source, so a timer running with no callbacks set must not
        // throw while it ticks or when it ends.
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) errors++; };
        var timer = TimerService.New;
        timer.Initialize(10f);
        timer.ChangeTime(5f);
        // Initialize(10) followed by ChangeTime(5) gives 15, so ChangeTime adds to the time that
        // is left.
        Assert.Equal(15f, timer.GetCurrentTime());
        timer.ReduceTime(5f, 0.5f);
        Engine.Run(1f);
        Assert.Equal(0, errors);
        Engine.Run(10f);
        // Compared with == rather than Assert.Null because Unity's overloaded equality reports a
        // destroyed object as null; the 11 s of running reach zero only if ReduceTime takes its 5
        // s off the 15.
        Assert.True(timer == null, "the timer does not end at zero");
    }

    [Fact]
    public void PaidPurchasesGrantPermanentAutomationAndThePremiumBonuses()
    {
        if (Fresh.Run(this, nameof(PaidPurchasesGrantPermanentAutomationAndThePremiumBonuses))) return;
        Game.Open(99);
        var player = ProgressController.PlayerData;
        var model = UnityEngine.Object.FindObjectOfType<IAPModel>();
        Game.Tap("AutomateButton");
        // Marking the product paid makes the following Buy succeed.
        StandardPurchasingModule.MarkPaidForTest(model.GetProduct(IAPnames.InfinityAutomation).ProductId);
        UnityEngine.Object.FindObjectOfType<IAPController>().Buy(IAPnames.InfinityAutomation);
        // Permanent automation sets both the player bonus and the city bank flag, closes the
        // automation window, removes the running automation timer and does not grant the transfer
        // boost.
        Assert.True(player.PlayerBonuses.IsAutomated && World.CurrentCity.Bank.Automated, "not automated");
        Assert.False(UiController.IsShowing(WindowName.Automation), "the automation window is open");
        Assert.Null(Engine.Find("AutomationTimer"));
        Assert.Equal(WindowName.IAPCompleted, UiController.CurrentWindow.Name);
        Assert.False(player.PlayerBonuses.TransferBooseted);
        Game.Tap("IAPCompletedPopup/CloseButton");

        // The subscription is bought through the offer window's button; afterwards PurchasedIAPs
        // holds only the subscription, so the automation purchase is not listed there.
        StandardPurchasingModule.MarkPaidForTest(model.GetProduct(IAPnames.SubscriptionPremium).ProductId);
        UiController.ShowWindow(WindowName.Subscription);
        Game.Tap("SubscribeButton");
        Assert.True(player.PlayerBonuses.TransferBooseted, "no transfer boost");
        Assert.Equal(new[] { IAPnames.SubscriptionPremium }, player.PurchasedIAPs);
        Assert.Equal(WindowName.IAPCompleted, UiController.CurrentWindow.Name);
        Assert.Contains(UnityAnalytics.SentEvents, e => e.Name == "IAPBought");
    }

    [Fact]
    public void ASubscriptionNotRenewedIsRevokedWhenTheStoreStarts()
    {
        if (Fresh.Run(this, nameof(ASubscriptionNotRenewedIsRevokedWhenTheStoreStarts))) return;
        // The save claims an active subscription and both bonuses, but the product is never marked
        // paid; once the store starts, the list and the bonuses are cleared and the bank is no
        // longer automated.
        Open(data =>
        {
            data.PurchasedIAPs.Add(IAPnames.SubscriptionPremium);
            data.PlayerBonuses = new PlayerBonuses { IsAutomated = true, TransferBooseted = true };
        });
        var player = ProgressController.PlayerData;
        Assert.Empty(player.PurchasedIAPs);
        Assert.False(player.PlayerBonuses.IsAutomated || player.PlayerBonuses.TransferBooseted, "the bonuses are kept");
        Assert.False(World.CurrentCity.Bank.Automated);
    }

    [Fact]
    public void TheSubscriptionIsOfferedOnALaterSessionOncePerSuggestionTime()
    {
        if (Fresh.Run(this, nameof(TheSubscriptionIsOfferedOnALaterSessionOncePerSuggestionTime))) return;
        long before = DateTime.Now.Ticks;
        // SessionId 1 makes this a later session, so the offer opens at start, shows the transfer
        // speed boost and stamps LastSubscriptionShowDate within this test's time span.
        Open(data => data.SessionId = 1);
        Assert.Equal(WindowName.Subscription, UiController.CurrentWindow.Name);
        Assert.Contains(Settings.Data.TransferSpeedBoost.ToString(), ((SubscriptionScreenView)UiController.CurrentWindow.View).ItemText.text);
        Assert.InRange(ProgressController.PlayerData.LastSubscriptionShowDate, before, TimeService.Now.Ticks);
        Game.Tap("SubscriptionScreen/CloseButton");

        var offer = UnityEngine.Object.FindObjectOfType<SubscriptionController>();
        // Traced: after SubscriptionSuggestionTime - 60 away, the suggestion time has not yet
        // passed and Initialize shows nothing; 120 more makes it SubscriptionSuggestionTime + 60,
        // and the offer shows again.
        Engine.Away(Settings.Data.SubscriptionSuggestionTime - 60f);
        offer.Initialize();
        Assert.Null(UiController.CurrentWindow);
        Engine.Away(120f);
        offer.Initialize();
        Assert.Equal(WindowName.Subscription, UiController.CurrentWindow.Name);
    }

    [Fact]
    public void ARewardedVideoGivesItsRewardOnceWatchedAndEveryServiceHearsOfIt()
    {
        if (Fresh.Run(this, nameof(ARewardedVideoGivesItsRewardOnceWatchedAndEveryServiceHearsOfIt))) return;
        Game.Open(99);
        Game.Tap("AutomateButton");
        // The ads button plays a rewarded video: the bank becomes self-automated, the state
        // returns to idle and the processing overlay goes.
        Game.Tap("AutomationScreen/AdsButton");
        Assert.True(World.CurrentCity.Bank.AutomatedSelf, "no reward");
        Assert.Equal(State.idle, StateController.CurrentState);
        Assert.Null(Engine.Find("ProcessingRoot"));
        // Unity Analytics must get exactly VideoStarted and then VideoWatched, both with placement
        // Automation, while DevToDev and AppMetrica each get two video events.
        var expected = new[] { ("VideoStarted", "Automation"), ("VideoWatched", "Automation") };
        Assert.Equal(expected, UnityAnalytics.SentEvents.Where(e => e.Name.StartsWith("Video")).Select(e => (e.Name, e.Parameters["placement"].ToString())));
        Assert.Equal(2, DevToDev.Analytics.SentEvents.Count(e => e.Name.StartsWith("Video")));
        Assert.Equal(2, AppMetrica.SentEvents.Count(e => e.Name.StartsWith("Video")));
    }

    [Fact]
    public void WithoutConsentNoAnalyticsEventIsSent()
    {
        if (Fresh.Run(this, nameof(WithoutConsentNoAnalyticsEventIsSent))) return;
        Game.Start();
        // Waits up to 5 s for the consent dialog, declines it, then waits up to 10 s for the city
        // to open in the idle state.
        Assert.True(Game.RunUntil(() => Engine.Find("Decline") != null, 5f), "the GDPR dialog is not shown");
        Game.Tap("Decline");
        Assert.True(Game.RunUntil(() => World.IsInitialized && StateController.CurrentState == State.idle, 10f), "the city has not opened");
        Engine.Run(1f);
        // These settings taps give the services something to report; after declining, none of the
        // three may receive any event.
        Game.Tap("SettingsButton");
        Game.Tap("CloudsToggle");
        Game.Tap("SettingsScreen/CloseButton");
        Assert.Empty(UnityAnalytics.SentEvents);
        Assert.Empty(DevToDev.Analytics.SentEvents);
        Assert.Empty(AppMetrica.SentEvents);
    }

    [Fact]
    public void PauseSchedulesTheComeBackAndAutomationNotificationsAndResumeCancelsThem()
    {
        if (Fresh.Run(this, nameof(PauseSchedulesTheComeBackAndAutomationNotificationsAndResumeCancelsThem))) return;
        // The city file names city 0 Pineville, so notification messages and callback data can be
        // matched to it.
        Open(data => { }, "{\"ID\":0,\"Name\":\"Pineville\",\"IsUnlocked\":true,\"Buildings\":[{\"Type\":0,\"Currency\":0,\"BlockPositions\":[{\"x\":4.0,\"y\":1.0,\"z\":4.0}]}]}");
        Game.Tap("AutomateButton");
        Game.Tap("AutomationScreen/AdsButton");
        Engine.Pause();

        var scheduled = NotificationManager.Scheduled;
        // Id 500 is the automation notification; its delay must match AutomationDuration in hours,
        // to within 0.01 h below it.
        var automation = scheduled.Single(n => n.Id == 500);
        Assert.InRange(automation.Delay.TotalHours, Settings.Data.AutomationDuration - 0.01, Settings.Data.AutomationDuration);
        Assert.Contains("Pineville", automation.Message);
        Assert.Equal(0, NotifData.FromJson(automation.CallbackData).EnterID);
        // Ids 0 to 10 are eleven come-back reminders, due at 1 to 7, 14, 30, 60 and 90 days, each
        // naming the city.
        var common = scheduled.Where(n => n.Id < 11).ToList();
        Assert.Equal(Enumerable.Range(0, 11), common.Select(n => n.Id).OrderBy(id => id));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 14, 30, 60, 90 }, common.Select(n => (int)n.Delay.TotalDays));
        Assert.All(common, n => Assert.Contains("Pineville", n.Message));
        // Resuming must cancel every scheduled notification.
        Engine.Resume();
        Assert.Empty(NotificationManager.Scheduled);
    }

    [Fact]
    public void PoolsHandOutTheirObjectsTakeThemBackAndGrowWhenEmpty()
    {
        if (Fresh.Run(this, nameof(PoolsHandOutTheirObjectsTakeThemBackAndGrowWhenEmpty))) return;
        Game.Open(99);
        var pools = PoolController.Instance;
        // The current prefab list holds more than the UI prefabs, and every path in it has a pool
        // in PoolTable.
        Assert.True(pools.CurrentPrefabList.Count > pools.UiPrefabList.Count, "no country prefabs");
        Assert.All(pools.CurrentPrefabList, path => Assert.NotNull(pools.PoolTable[path]));
        string cube = pools.UiPrefabList[0];
        var pool = pools.PoolTable[cube];
        int size = pool.PoolSize, free = pool.Objects.Count;

        var first = pools.GetObject(cube);
        Assert.True(first.activeSelf);
        Assert.Equal(free - 1, pool.Objects.Count);
        first.GetComponent<PoolObject>().Push();
        Assert.False(first.activeSelf);
        // A pushed object is deactivated and is the next one handed out.
        Assert.Same(first, pools.GetObject(cube));
        // Traced: after the second GetObject, free - 1 objects remain, so the free calls in this
        // loop empty the pool and the last call makes it grow by one, to size + 1.
        for (int i = 0; i < free; i++)
            pools.GetObject(cube);
        Assert.Equal(size + 1, pool.PoolSize);
    }

    // Starts the game over a returning player's save past the tutorial, changed by the test; with a saved Pineville if given.
    static void Open(Action<PlayerData> change, string pineville = null)
    {
        // The folder callback writes the city file into the save folder as PinevilleData.txt,
        // encrypted through CryptographyService; when pineville is null, nothing is written.
        Game.Open(change, folder =>
        {
            if (pineville != null)
                File.WriteAllText(Path.Combine(folder, "PinevilleData.txt"), CryptographyService.Encrypt(pineville));
        });
    }
}
