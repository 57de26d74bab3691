/*
 * Runs a per-city automation countdown whose state lives on a Bank. OnAutomationTriggered starts a
 * timer or extends a running one, each tick while the city is open writes the remaining time back
 * to the bank, and release clears the automated flag. Initialize must be called first, since every
 * path reads bank.
 */
using System;
using UnityEngine;

public class AutomationController : MonoBehaviour {
    [Bind] public AutomationTimerView view;
    public TimerController Timer;
    public Action OnCityOpened;
    public Action OnCityClosed;
    private Bank bank { get; set; }

    bool _isVisiale;
    /// <summary>
    /// Showing also loads the saved time into the view and calls Timer.SetOnTick, so Timer must be
    /// set before the city is opened.
    /// </summary>
    bool isVisible {
        get {
            return _isVisiale;
        }
        set {
            _isVisiale = value;
            view.SetState(value);

            if (value) {
                view.Initialize(bank.CurrentAutomationTime);
                Timer.SetOnTick(onTimerTick);
            } else {
                Timer.SetOnTick(null);
            }
        }
    }

    private void OnDestroy() {
        Events.AutomationInfinityApplied.Unsubscribe(OnAutomationInfinityApplied);
        Dispose();
    }

    private void Dispose() {
    }

    void onTimerRelease() {
        bank.Automated = false;

        // Hides the view directly, leaving isVisible and the tick handler as they are.
        if (isVisible) {
            view.SetState(false);
            Events.CurrentCityAutomationExpired.Publish();
        }

        Dispose();
    }

    void onTimerTick(float currentTime) {
        bank.CurrentAutomationTime = currentTime;
        view.UpdateElements(currentTime);
    }

    void onFocusBack(float currentTime) {
    }

    public void onCityOpened() {
        isVisible = true;
    }

    public void onCityClosed() {
        isVisible = false;
    }

    void CreateTimer() {
        Timer = TimerService.New;
        Timer.Initialize(
            Settings.Data.AutomationDuration * Settings.SecondsPerHour,
            () => { onTimerRelease(); },
            isCycled: false,
            currentTime: bank.CurrentAutomationTime
        );
        Timer.SetOnFocusBack(onFocusBack);
    }

    public void OnAutomationTriggered() {
        if (!bank.Automated) {
            bank.Automated = true;
            bank.CurrentAutomationTime = Settings.Data.AutomationDuration * Settings.SecondsPerHour;
            CreateTimer();
            isVisible = true;
            Events.CurrentCityAutomationStarted.Publish();
        } else {
            var currTime = Timer.GetCurrentTime();
            var extTime = Settings.Data.AutomationExtendDuration * Settings.SecondsPerHour;
            var maxTime = Settings.Data.AutomationMaxDuration * Settings.SecondsPerHour;

            // Extension is capped at the maximum: with 2 h left, a 1 h extension and a 3 h maximum
            // the timer goes to 3 h, and with 2.5 h left it is also clamped to 3 h.
            Timer.SetCurrentTime(Math.Min(currTime + extTime, maxTime));
        }
    }

    void OnAutomationInfinityApplied() {
        // Callbacks become no-ops so later city opens or closes do not show the timer again.
        OnCityOpened = () => { };
        OnCityClosed = () => { };
        Cancel();
    }

    public void Initialize(Bank bank) {
        this.bank = bank;

        if (bank.AutomatedSelf) {
            CreateTimer();
        }

        OnCityOpened = onCityOpened;
        OnCityClosed = onCityClosed;

        Events.AutomationInfinityApplied.Subscribe(OnAutomationInfinityApplied);
    }

    public void Cancel() {
        // Without a timer, the bank's automated flag is left unchanged.
        if (Timer != null) {
            Timer.Dispose();
            bank.Automated = false;
        }
    }

    public void SaveTime() {
        bank.CurrentAutomationTime = Timer.GetCurrentTime();
    }
}
