/*
 * Holds the subscription window's button and text fields. Initialize receives strings that are
 * already localized and filled in.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SubscriptionScreenView : FullScreenView
{
    public Button Button;
    public Text HintText;
    public TMP_Text ItemText;

    public void Initialize(string hintText, string itemText)
    {
        HintText.text = hintText;
        ItemText.text = itemText;
    }
}
