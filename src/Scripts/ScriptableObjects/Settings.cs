/*
 * Lazily loads the SettingsData asset from Resources, choosing the debug or production asset by
 * Debug.isDebugBuild, and initializes it on first access.
 */
using Homebrew;
using UnityEngine;

public static class Settings
{
    private static SettingsData instance;

	public const string DebugSettings = "Debug Settings";
	public const string ProductionSettings = "Production Settings";

	public const int SecondsPerHour = 3600;

	private static string CurrentSettingsName { get { return Debug.isDebugBuild ? DebugSettings : ProductionSettings; } }

	public static SettingsData Data
    {
        get
        {
            // Initialize runs only on the first load. A missing asset makes Resources.Load return
            // null, and the Initialize call then throws.
            if (instance == null)
            {
                instance = Resources.Load<SettingsData>("PermanentData/Settings/" + CurrentSettingsName);
                instance.Initialize();
            }

            return instance;
        }
    }

    public const string T_Ground = "Ground";
    public const string T_Block = "Block";
    public const string T_Roof = "Roof";
}
