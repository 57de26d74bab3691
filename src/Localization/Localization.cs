/*
 * Static access to translated strings in LocalizationModel's current dictionary, and language
 * cycling that notifies listeners through LanguageChanged.
 */
using UnityEngine;

public static class Localization
{
    public static string GetString(string key)
    {
        string result = string.Empty;
        // A null key logs an error and returns an empty string instead of throwing.
        if (key == null)
        {
            Debug.LogErrorFormat("key is null!");
            return result;
        }

        if (LocalizationModel.CurrentDictionary.TryGetValue(key, out result) == false)
        {
            Debug.LogErrorFormat("key \"{0}\" is missing!", key);
            return result;
        }

        return result;
    }

    public static void SwitchToNextLanguage()
    {
        LocalizationModel.Languages.GoNext();
        Events.LanguageChanged.Publish();
    }
}
