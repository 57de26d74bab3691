/*
 * Shows exactly one of the automation button and this timer view with SetState, or shows or hides
 * both together with Display.
 */
using UnityEngine.UI;

public class AutomationTimerView : TimerView
{
    public Button AutomationButton;
    public Button PlusButton;
    
    public void SetState(bool value)
    {
        AutomationButton.gameObject.SetActive(!value);
        this.gameObject.SetActive(value);
    }

    public void Display(bool value)
    {
        AutomationButton.gameObject.SetActive(value);
        this.gameObject.SetActive(value);
    }
}
