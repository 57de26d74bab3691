/*
 * Runs the settings window. On first Invoke it loads the player's stored preferences into the
 * view's sliders, toggles and switches. On Close it writes back only the values that changed and
 * publishes one event per change. The sound and music switches differ: they save and publish as
 * soon as they are clicked. Listeners are added in Awake and removed in OnDestroy, so the view
 * must be available when Awake runs.
 */
using UnityEngine;

public class SettingsScreenController : WindowController
{
    public static SettingsScreenController Instance;
    bool isInitialized;

    #region Get

    /// <summary>
    /// Read on each access, so it reflects the player data current at that moment.
    /// </summary>
    PlayerPreferences prefs { get { return ProgressController.PlayerData.Prefs; } }
    SettingsScreenView sView { get { return this.View as SettingsScreenView; } }
    #endregion

    void Awake()
    {
        Instance = this;
        AddListners();
    }

    private void OnDestroy()
    {
        RemoveListners();
    }

    void onRateUsButtonClick()
    {
        UiController.ShowWindow(WindowName.RateUs);
    }

    public void OnSettingsButtonPressed()
    {
        UiController.ShowWindow(WindowName.Settings);
    }

    public void Initialize()
    {
        // Runs once per controller. Later Invokes keep what the view already shows, which still
        // matches prefs because changes are saved on click or on Close.
        if (isInitialized)
            return;

        sView.QualitySlider.value = prefs.QualityLevel;
        sView.SensitivitySlider.value = prefs.Sensitivity;

        sView.BlocksAnimatesToggle.isOn = prefs.BlockAnimationEnabled;
        sView.RoadsUpdatesToggle.isOn = prefs.RoadsUpdateEnabled;
        sView.CloudsToggle.isOn = prefs.CloudsEnabled;

        // The switches show "on" while prefs store "off", so the values are inverted both here and
        // in the switch handlers.
        sView.SoundSwitch.isOn = !prefs.SoundOff;
        sView.MusicSwitch.isOn = !prefs.MusicOff;

        sView.AppVersion.text = Application.version;

        isInitialized = true;
    }

    void AddListners()
    {
        sView.RateUsButton.onClick.AddListener(onRateUsButtonClick);
        sView.SoundSwitch.OnClick.AddListener(onSoundSwitched);
        sView.MusicSwitch.OnClick.AddListener(onMusicSwitched);
    }

    void RemoveListners()
    {
        sView.RateUsButton.onClick.RemoveListener(onRateUsButtonClick);
        sView.SoundSwitch.OnClick.RemoveListener(onSoundSwitched);
        sView.MusicSwitch.OnClick.RemoveListener(onMusicSwitched);
    }

    void onSoundSwitched(bool value)
    {
        prefs.SoundOff = !value;
        Events.SoundToggleSwithced.Publish(value);
    }

    void onMusicSwitched(bool value)
    {
        Events.MusicToggleSwitched.Publish(value);
        prefs.MusicOff = !value;
    }

    public override void Invoke()
    {
        base.Invoke();
        Initialize();
    }

    public override void Close()
    {
        // Each block compares the view with prefs and saves and publishes only on a difference, so
        // closing without changes fires no events.
        if (sView.RoadsUpdatesToggle.isOn != prefs.RoadsUpdateEnabled)
        {
            prefs.RoadsUpdateEnabled = sView.RoadsUpdatesToggle.isOn;
            Events.RoadUpdateToggleSwithed.Publish(sView.RoadsUpdatesToggle.isOn);
        }

        if (sView.BlocksAnimatesToggle.isOn != prefs.BlockAnimationEnabled)
        {
            Debug.Log("sView.BlocksAnimatesToggle.isOn != prefs.BlockAnimationEnabled");
            prefs.BlockAnimationEnabled = sView.BlocksAnimatesToggle.isOn;
            Events.BlocksAnimationToggleSwithed.Publish(sView.BlocksAnimatesToggle.isOn);
        }

        if (sView.CloudsToggle.isOn != prefs.CloudsEnabled)
        {
            prefs.CloudsEnabled = sView.CloudsToggle.isOn;
            Events.CloudsToggleSwithed.Publish(sView.CloudsToggle.isOn);
        }

        // The slider value is truncated to int before comparing. For example, 2.7 counts as 2, so
        // moving from 2 to 2.7 publishes nothing.
        if ((int)sView.QualitySlider.value != prefs.QualityLevel)
        {
            prefs.QualityLevel = (int)sView.QualitySlider.value;
            Events.QualityLevelSelected.Publish((int)sView.QualitySlider.value);
        }

        // Sensitivity is compared as a float, so any movement publishes, together with the screen
        // diagonal from UiModel.
        if (sView.SensitivitySlider.value != prefs.Sensitivity)
        {
            prefs.Sensitivity = sView.SensitivitySlider.value;
            Events.SensitivityLevelSelected.Publish(sView.SensitivitySlider.value, Singleton.Singleton<UiModel>.Instance.actualScreenDiagonal);
        }

        base.Close();
    }
}
