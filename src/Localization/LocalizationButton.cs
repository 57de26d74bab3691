/*
 * Shows the current language's flag sprite on this object's Image; when pressed, it switches to
 * the next language and updates the flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class LocalizationButton : MonoBehaviour
{
    private Image image;
    public LanguageData[] LanguageData;

    /// <summary>
    /// Linear search that throws when LanguageData has no entry for the language, so each language
    /// that has a localization file needs an entry here.
    /// </summary>
    LanguageData dataByLanguage(SystemLanguage lang)
    {
        for (int i = 0; i < LanguageData.Length; i++)
        {
            if (LanguageData[i].Name == lang)
                return LanguageData[i];
        }

        throw new Exception("Language Data not found");
    }

    void Awake()
    {
        image = GetComponent<Image>();
        image.sprite = dataByLanguage(LocalizationModel.Languages.Current).FlagSprite;
    }

    public void OnButtonPressed()
    {
        Localization.SwitchToNextLanguage();
        image.sprite = dataByLanguage(LocalizationModel.Languages.Current).FlagSprite;
    }
}
