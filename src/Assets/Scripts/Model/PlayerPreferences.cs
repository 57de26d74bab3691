/// <summary>
/// Serializable player settings stored in PlayerData. QualityInitializer reads QualityLevel and
/// writes the rendering flags, and validate replaces a missing instance.
/// </summary>
[System.Serializable]
public class PlayerPreferences
{
    public bool SoundsEnabled;
    public bool SoundOff;
    public bool MusicOff;
    public bool NotificationsEnabled;
    public bool CloudsEnabled;
    public bool RoadsUpdateEnabled;
    public bool BlockAnimationEnabled;
    public int QualityLevel;
    public float Sensitivity;
    public float NotifySuggestionTime;
    public UnityEngine.SystemLanguage SelectedLanguage;

    public PlayerPreferences() { }
}
