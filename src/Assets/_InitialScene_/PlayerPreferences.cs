[System.Serializable]
public class PlayerPreferences
{
    public bool SoundsEnabled;
    public bool NotificationsEnabled;
    public bool CloudsEnabled;
    public bool RoadsUpdateEnabled;
    public bool BlockAnimationEnabled;
    public int QualityLevel;

    public PlayerPreferences() { }
}
