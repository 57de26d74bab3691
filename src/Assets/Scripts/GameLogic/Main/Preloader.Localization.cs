/*
 * Loads the English localization table from Resources into the dictionary. A later duplicate key
 * overwrites an earlier one. The hint label is set only if the table has the hint key.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Preloader
{
    private const string HintKey = "Preloader.Hint";

    private void SetupLocalization()
    {
        localization = new Dictionary<string, string>();
        var asset = Resources.Load<TextAsset>("Localization/" + SystemLanguage.English);
        foreach (var item in JsonUtility.FromJson<LocalizationContainer>(asset.text).Objects)
        {
            localization[item.Key] = item.Value;
        }

        string hint;
        if (localization.TryGetValue(HintKey, out hint))
        {
            HintText.text = hint;
        }
    }
}
