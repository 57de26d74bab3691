/*
 * Builds default player preferences: sensitivity 0.5, English, and a starting quality set by
 * QualityInitializer.
 */
using UnityEngine;

public partial class ProgressController
{
    private static PlayerPreferences GetInitialPrefs()
    {
        var prefs = new PlayerPreferences
        {
            Sensitivity = 0.5f,
            SelectedLanguage = SystemLanguage.English
        };
        QualityInitializer.SetInitialQuality(prefs);
        return prefs;
    }
}
