/// <summary>
/// Registers with IAPController through SP.Get. Once the store is ready, it shows the subscription
/// offer if input is unlocked, SessionId is above zero, premium is not owned and the suggestion
/// interval has passed, then records the show time.
/// </summary>
public class SubscriptionController : UnityEngine.MonoBehaviour, IStoreExternalListner
{
    private PlayerData playerData => ProgressController.PlayerData;

    public void Initialize()
    {
        SP.Get<IAPController>().Subscribe(this);
    }

    public void OnInitialized()
    {
        if (Singleton.Singleton<UiModel>.Instance.IsInputLocked) return;

        if (playerData.SessionId > 0 &&
            playerData.PurchasedIAPs.Contains(IAPnames.SubscriptionPremium) == false &&
            TimeService.Since(playerData.LastSubscriptionShowDate).IsPassedMoreThan(Settings.Data
                .SubscriptionSuggestionTime))
        {
            UiController.ShowWindow(WindowName.Subscription);
            playerData.LastSubscriptionShowDate = TimeService.Now.Ticks;
        }
    }
}
