/*
 * Shows an area's title and formatted price and forwards buy and reward clicks to the given
 * callbacks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AreaScreenView : PopupView
{
    [SerializeField]
    private Text TitleField;

    [SerializeField]
    private Text PriceField;
    
    [SerializeField]
    private Button buyButton;

    [SerializeField]
    private Button RewardedButton;

    private System.Action action;
    
    public void Initialize(string titleText, int price)
    {
        TitleField.text = titleText;
        PriceField.text = BigNumber.Get(price);
    }

    /// <summary>
    /// Listeners are added rather than replaced, so each call adds another handler per button.
    /// AreaScreenController calls this once, from Start.
    /// </summary>
    public void AddCallbacks(System.Action onBuyButtonClick, System.Action onRewardedButtonClick)
    {
        buyButton.onClick.AddListener(()=> {onBuyButtonClick();});
        RewardedButton.onClick.AddListener(() => {onRewardedButtonClick();});
    }
}
