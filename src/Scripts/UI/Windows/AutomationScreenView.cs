/*
 * Holds the automation window's widgets. Initialize fills every text, including button labels
 * taken from each button's child Text. SwitchTab shows exactly one of the two tabs. Both methods
 * return the view so calls can be chained.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AutomationScreenView : PopupView
{
    public Text TitleText;
    public Text ContentText;
    
    public Button AdsButton;
    public Button InappButton;
    
    public Text DurationText;
    public TextMeshProUGUI TimerText;

    public GameObject TimerTab;
    public GameObject SignTab;
    
    public AutomationScreenView Initialize(string durationText, string titleText, string upperText, string adsButtonText, string inappText)
    {
        DurationText.text = durationText;
        TitleText.text = titleText;
        ContentText.text = upperText;
        
        // Writes to the first Text found on the button or its children.
        AdsButton.GetComponentInChildren<Text>().text = adsButtonText;
        InappButton.GetComponentInChildren<Text>().text = inappText;
        
        return this;
    }

    /// <summary>
    /// Passing true shows the timer tab; passing false shows the sign tab.
    /// </summary>
    public AutomationScreenView SwitchTab(bool value)
    {
        TimerTab.SetActive(value);
        SignTab.SetActive(!value);
        return this;
    }
}
