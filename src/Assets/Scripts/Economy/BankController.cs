/*
 * Component that connects a Bank model to time passing. Initialize builds the bank's lookup,
 * credits earnings for time spent offline, attaches an AutomationController, and listens for
 * focus-in to credit the time spent away. The city open and close hooks are passed on only when
 * the bank itself is automated.
 */
using System;
using UnityEngine;

public class BankController : MonoBehaviour
{
    private Bank model;
    [HideInInspector]
    public AutomationController Automation;

    public void Initialize(Bank model)
    {
        this.model = model;
        // Must come before Advance, which reads Automated and the wallets.
        model.Initialize();
        Advance((float)Singleton.Singleton<ProgressController>.Instance.GetOfflineTime().TotalSeconds);
        Automation = gameObject.AddComponent<AutomationController>(DI.DISources.Scene);
        Automation.Initialize(model);

        Events.OnApplicationFocusIn.Subscribe(onApplicationFocusIn);
    }

    void OnDestroy()
    {
        // Removes the subscription made in Initialize, so a destroyed component gets no more focus
        // events.
        Events.OnApplicationFocusIn.Unsubscribe(onApplicationFocusIn);
    }

    public void OnCityOpened()
    {
        if (model.AutomatedSelf)
            Automation.OnCityOpened();
    }

    public void OnCityClosed()
    {
        if (model.AutomatedSelf)
            Automation.OnCityClosed();
    }

    private void onApplicationFocusIn(object[] obj)
    {
        var timeSpan = (TimeSpan)obj[0];

        Advance((float)timeSpan.TotalSeconds);
    }

    /// <summary>
    /// Example: with 60 s of own automation left, 100 s away and no bonus, 60 s are credited and
    /// automation ends. With factor 0.5, dumped time is 30 s, so a wallet with revenue 3 gains 90.
    /// </summary>
    private void Advance(float timeSpan)
    {
        if (model.Automated)
        {
            float AwayTime;
            if (model.AutomatedSelf)
            {
                if (timeSpan > model.CurrentAutomationTime)
                {
                    AwayTime = ProgressController.PlayerData.PlayerBonuses.IsAutomated ? timeSpan : model.CurrentAutomationTime;
                    // AwayTime is already captured, so this setter zeroing CurrentAutomationTime
                    // does not change the credit.
                    model.Automated = false;
                }
                else
                {
                    AwayTime = timeSpan;
                    model.CurrentAutomationTime -= timeSpan;

                }
            }
            else
            {
                AwayTime = timeSpan;
            }
            model.AwayTimeDumped = AwayTime * Settings.Data.AwayFactor;
            foreach (var wallet in model.Wallets)
            {
                // Each wallet's gain is truncated to a whole amount.
                wallet.Amount += (long)(wallet.Revenue * model.AwayTimeDumped);
            }

        }
    }
}
