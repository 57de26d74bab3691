/*
 * Treats the text authored on its Text or TextMeshProUGUI component as a localization key. It
 * replaces that text with the translation at start, and again on each LanguageChanged event until
 * the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Localizator : MonoBehaviour
{
    Text text;
    TextMeshProUGUI tmpText;
    string key;
    bool isTMP;

    void Start()
    {
        Events.LanguageChanged.Subscribe(LocalizeText);

        text = GetComponent<Text>();
        tmpText = GetComponent<TextMeshProUGUI>();
        if (text != null)
        {
            key = text.text;
        }

        // When both components exist, the TextMeshPro text supplies the key and receives the
        // translations.
        if (tmpText != null)
        {
            isTMP = true;
            key = tmpText.text;
        }

        LocalizeText();
    }

    void LocalizeText()
    {
        string value = Localization.GetString(key);
        if (isTMP)
        {
            tmpText.text = value;
        }
        else
        {
            text.text = value;
        }
    }

    void OnDestroy()
    {
        Events.LanguageChanged.Unsubscribe(LocalizeText);
    }
}
