/*
 * Holds the settings window's controls, which SettingsScreenController reads and fills directly.
 */
using UnityEngine.UI;
using TMPro;

public class SettingsScreenView : FullScreenView
{
    public Toggle RoadsUpdatesToggle;
    public Toggle BlocksAnimatesToggle;
    public Toggle CloudsToggle;
    public Slider QualitySlider;
    public Slider SensitivitySlider;
    public Button RateUsButton;
    public Switch SoundSwitch;
    public Switch MusicSwitch;
    public TextMeshProUGUI AppVersion;
}
