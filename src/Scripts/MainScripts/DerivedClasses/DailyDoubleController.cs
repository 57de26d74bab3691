/*
 * Runs the welcome-back popup, which lists resources earned while away and offers to double them
 * after a rewarded ad. Invoke reads the wallets and away multiplier from InitialParameters.
 * Initialize turns each wallet's revenue into a Cash, binds the list and sizes the grid, and Close
 * restores the grid and unbinds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyDoubleController : WindowController {

    public static DailyDoubleController Instance;
    CashListController cashListController;
    float awayTimeDumped;
    Cash[] cashes;

    void Awake()
    {
        Instance = this;
    }

    public override void Invoke()
    {
        base.Invoke();
        Initialize(this.InitialParameters[0] as Wallet[], (float)this.InitialParameters[1]);
        World.CurrentCity.WelcomeScreenDisplayed = true;
    }

    public override void Close()
    {
        ((DailyDoubleView)View).RevertCashGrid();
        cashListController.unsubscribeControllers();
        base.Close();
    }

    public void Initialize( Wallet[] wallets, float awayTimeDumped)
    {
        this.awayTimeDumped = awayTimeDumped;
        this.cashes = getCashes(wallets);
        CashListView clv = this.View.GetComponent<CashListView>();
        ((DailyDoubleView)View).Initialize(World.CurrentCity.Name, mustSuggestDailyDouble, clv);
        cashListController = new CashListController(cashes, clv);
        cashListController.subscribeControllers();
        ((DailyDoubleView)View).SetupCashGrid();
    }

    bool mustSuggestDailyDouble
    {
        // Compares TimeService.Today with the DateTime built from the stored ticks.
        get { return TimeService.Today > new DateTime(World.CurrentCity.Bank.LastDailyDoubleDate); }
    }

    void AddDailyDouble()
    {
        for (int i = 0; i < cashes.Length; i++)
        {
            // The shown amount doubles, then half of it, the original amount, is credited: 150
            // becomes 300 and 150 is credited.
            cashes[i].Amount *= 2;
            EconomyController.Instance.Change(cashes[i].Amount/2,cashes[i].Currency);
        }

        // Stores the current ticks, so the offer stays hidden until Today passes this moment.
        World.CurrentCity.Bank.LastDailyDoubleDate = TimeService.Now.Ticks;

        ((DailyDoubleView)View).DisplayDailyDoubleButton(false);
    }
    Cash[] getCashes( Wallet[] wallets)
    {
        List<Cash> result = new List<Cash>();

        for (int i = 0; i < wallets.Length; i++)
        {
            // Wallets with zero revenue are skipped. The amount is truncated to long: revenue 2.5
            // × 100 gives 250.
            if (wallets[i].Revenue == 0) continue;
            result.Add(new Cash((long)(wallets[i].Revenue * awayTimeDumped), wallets[i].Currency));
        }

        return result.ToArray();
    }

    public void ShowRewardedVideo()
    {
        // AddDailyDouble runs only from the ad's reward callback.
        AdsService.ShowRewardedVideo(AdPlacement.DailyDouble, () => AddDailyDouble());
    }
    public void OnDailyButtonPressed()
    {
        ShowRewardedVideo();
    }
}
