/*
 * Shows the premium subscription offer with its localized price and boost multiplier, and starts
 * the purchase when the button is pressed. Without internet it shows the no-connection window
 * instead. Otherwise it closes this window before calling Buy.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubscriptionScreenController : WindowController
{
    [Bind]
    IAPController IAP;

    SubscriptionScreenView _view;

    void Start()
    {
        // Invoke needs _view, which is set only here.
        _view = this.View as SubscriptionScreenView;
        _view.Button.onClick.AddListener(OnButtonClick);
    }

    public override void Invoke()
    {
        _view.Initialize(Localization.GetString("Subscription.Hint").Replace("<SubscriptionPrice>", IAP.GetLocalizedPrice(IAPnames.SubscriptionPremium)),
           Localization.GetString("Subscription.Item.2").Replace("<Multiplier>", Settings.Data.TransferSpeedBoost.ToString()));
        base.Invoke();
    }

    void OnButtonClick()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            UiController.ShowWindow(WindowName.NoInternetConnection);
        else
        {
            UiController.Instance.CloseCurrentWindow();
            IAP.Buy(IAPnames.SubscriptionPremium);
        }
    }
}
