/*
 * Loads translations from the Localization resources folder into a static dictionary when the
 * class is first used. The static constructor builds the cycle of available languages from the
 * resource file names and picks the saved language, falling back to English. The callback given to
 * Languages rebuilds the dictionary for a language and stores that language as the player's
 * choice; Localization.GetString then reads the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LocalizationModel
{
    /// <summary>
    /// Read through ProgressController.PlayerData, so player data must be loaded before this class
    /// is first touched.
    /// </summary>
    private static PlayerPreferences prefs => ProgressController.PlayerData.Prefs;

    static LocalizationModel()
    {
        Initialize();
    }

    private static LocalizedObject[] LocalizedObjects;
    private const SystemLanguage DefaultLanguage = SystemLanguage.English;
    private static TextAsset asset;

    public static CircularList<SystemLanguage> Languages;
    public static Dictionary<string, string> CurrentDictionary;


    private static void Initialize()
    {
        TextAsset[] assets = Resources.LoadAll<TextAsset>("Localization/");

        Languages = new CircularList<SystemLanguage>(value =>
        {
            // The previous language file is unloaded before the next one loads, so at most one
            // stays loaded.
            if (asset != null)
                Resources.UnloadAsset(asset);
            // For example, SystemLanguage.English loads "Localization/English".
            asset = Resources.Load<TextAsset>("Localization/" + value);
            LocalizationContainer container =
                (LocalizationContainer) JsonUtility.FromJson(asset.text, typeof(LocalizationContainer));
            CurrentDictionary = new Dictionary<string, string>();
            List<LocalizedObject> objList = container.Objects.ToList();
            for (int j = 0; j < objList.Count; j++)
            {
                // The first occurrence of a key wins; later duplicates are logged and dropped.
                if (CurrentDictionary.ContainsKey(objList[j].Key) == false)
                {
                    CurrentDictionary.Add(objList[j].Key, objList[j].Value);
                }
                else
                {
                    Debug.LogError("CurrentDictionary already contains a key " + objList[j].Key);
                }
            }

            prefs.SelectedLanguage = value;
        });

        foreach (var item in assets)
        {
            // Each TextAsset name in the folder must be a SystemLanguage name, or Enum.Parse
            // throws.
            SystemLanguage lang = (SystemLanguage) Enum.Parse(typeof(SystemLanguage), item.name);
            Languages.Add(lang);
        }

        // Only the names were needed here; a language's text is loaded again by the callback.
        assets.ToList().ForEach(x => { Resources.UnloadAsset(x); });

        // Getting a Saved language
        SystemLanguage savedLanguage = prefs.SelectedLanguage;
        Languages.Current = Languages.Contains(savedLanguage) ? savedLanguage : DefaultLanguage;
    }
}
