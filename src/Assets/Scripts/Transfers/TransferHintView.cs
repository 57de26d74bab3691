/*
 * Map hint panel that shows either a hint text or a delivery timer with its time-reduction offer.
 * Its setters return the view so calls can chain, as TransferController does with Display,
 * DisplayTimer and SetHint.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransferHintView : MonoBehaviour
{
    [SerializeField]
    GameObject timerTab;

    [SerializeField]
    GameObject hintTab;

    [SerializeField]
    Text hintText;

    [SerializeField]
    Text reduceAmountField;

    [SerializeField]
    GameObject reduceContainer;

    [SerializeField]
    GameObject skipField;

    [SerializeField]
    GameObject reduceField;

    [SerializeField]
    GameObject particles;

    [SerializeField]
    Text timerField;

    string cachedValue;

    public TransferHintView Display(bool value)
    {
        gameObject.SetActive(value);
        return this;
    }

    /// <summary>
    /// The timer and hint tabs are exclusive, and the particles follow the timer.
    /// </summary>
    public TransferHintView DisplayTimer(bool value)
    {
        timerTab.SetActive(value);
        hintTab.SetActive(!value);
        particles.SetActive(value);
        return this;
    }

    public void SetTime(float time)
    {
        // The timer is set every frame, so the bounce plays only when the formatted text changes,
        // which cachedValue tracks.
        var currentValue = SecondsToString.GetShortString(time, 2);
        if (currentValue != cachedValue)
        {
            timerField.gameObject.Bounce();
	    } 
        cachedValue = currentValue;
        timerField.text = cachedValue;
    }

    public void SetHint(string key)
    {
        // Each hint change bounces the panel and shows the localized text for the key.
        gameObject.Bounce();
        hintText.text = Localization.GetString(key);

    }

    public void SetReduceTime(long time)
    {
        reduceAmountField.text = "- " + SecondsToString.GetShortString(time, 2);
    }

    public void DisplaySkip(bool value)
    {
        skipField.SetActive(value);
        reduceField.SetActive(!value);
    }
}
