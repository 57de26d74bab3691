/*
 * Runs the city bank automation window. Invoke reads the current city's bank and shows the extend
 * state if the bank is already automated, otherwise the sign-up state. The extend state subscribes
 * once to the automation timer and shows a live countdown. Close removes those subscriptions.
 * Watching a rewarded video triggers automation and switches the window to the extend state, and
 * the timer's release switches it back.
 */
using TMPro;
using UnityEngine;

public class AutomationScreenController : WindowController
{
    private AutomationScreenView _view;
    private PlayerData playerData{ get { return ProgressController.PlayerData; } }
    /// <summary>
    /// Fields marked [Bind] are not assigned anywhere in this class.
    /// </summary>
    [Bind]
    private WorldController _world;
    private TimerController timer;
    
    [Bind]
    private SettingsData _settings;
    
    private Bank _bank;
    
    [Bind]
    private AutomationTimerView _ingameTimerView;
    
    private void Start()
    {
        _view = View as AutomationScreenView;
        _view.AdsButton.onClick.AddListener(OnAutomateButtonClick);
        _view.InappButton.onClick.AddListener(OnInappButtonClick);
        // The plus button on the in-game timer reopens this same window.
        _ingameTimerView.PlusButton.onClick.AddListener(onPlusButtonClick);
        
        // Hides the in-game timer view when the player's bonuses already mark them as automated.
        if (playerData.PlayerBonuses.IsAutomated)
        {
            _ingameTimerView.Display(false);
        }
    }

    public override void Invoke()
    {
        base.Invoke();
        Debug.Log(_world.CurrentCity);
        Debug.Log(_world.CurrentCity.model);
        
        _bank = _world.CurrentCity.model.Bank;
        
        SetState(_bank.AutomatedSelf);
    }

    private void SetState(bool isExtend)
    {
        // Replaces the placeholder with the configured automation duration.
        var durationText = Localization.GetString("Automation.Text").Replace("<AutomationDuration>",
            _settings.AutomationDuration.ToString());
        var titleKey = isExtend ? "Automation.Extend.Title" :  "Automation.Title";
        var upperText = isExtend ? "Automation.Extend.UpperText" : "Automation.UpperText";
        var buttonText = isExtend ? "Automation.Extend.Button" : "Automation.Button";
        var inappText = "Automation.InappButton";

        if (isExtend)
        {
            // Subscribes only once per opening. Close sets timer back to null, so reopening
            // subscribes again.
            if (timer == null)
            {
                timer = _world.CurrentCity.Bank.Automation.Timer;
                timer.AddOnTick(OnTimerTick);
                timer.AddOnRelease(OnTimerRelease);
            }
            // An immediate tick fills the timer text before the first real tick arrives.
            OnTimerTick(timer.GetCurrentTime());
        }
        _view.Initialize(durationText, Localization.GetString(titleKey), Localization.GetString(upperText), Localization.GetString(buttonText), Localization.GetString(inappText));
        _view.SwitchTab(isExtend);
    }

    public override void Close()
    {
        if (timer != null)
        {
            timer.RemoveOnTick(OnTimerTick);
            timer.RemoveOnRelease(OnTimerRelease);
        }
        timer = null;
        
        base.Close();
    }


    private void OnTimerRelease()
    {
        // When the timer is released, the window switches back to the sign-up state.
        SetState(false);
    }

    private void OnTimerTick(float value)
    {
        _view.TimerText.text = SecondsToString.GetShortString(value, 2);
        Util.Bounce(_view.TimerText.gameObject, 1.07f);
    }

    private void OnInappButtonClick()
    {
        UiController.ShowWindow(WindowName.Subscription);
    }
    
    private void onPlusButtonClick()
    {
        UiController.ShowWindow(Name);
    }
    
    public void OnAutomateButtonClick()
    {
        AdsService.ShowRewardedVideo(AdPlacement.Automation, onVideoFinish);
    }
    
    private void onVideoFinish()
    {
        _world.CurrentCity.Bank.Automation.OnAutomationTriggered();
        
        SetState(true);
    }
}
