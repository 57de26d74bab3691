/*
 * Dashboard for the market building. It pays collections in Hard currency, leaves its currency
 * icons unchanged, and controls the button that opens the market screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarketBuilding_Dashboard_Script : BuildingDashboard
{
    public GameObject MarketPlaceBtnGO;
    Button MarketPlaceBtn;

    private void Awake()
    {
        baseAwake();
    }

    private void OnDisable()
    {
        baseOnDisable();
    }

    public override void Initialize(Building building)
    {
        base.Initialize(building);

        Events.MarketScreenUnlocked.Subscribe(OnMarketScreenUnlocked);
        Events.BlockMoved.Subscribe(OnBlockMoved);

        if (TutorialModel.Instance && !TutorialModel.Instance.IsMarketPlaceUnlocked)
        {
            // The button stays hidden until MarketScreenUnlocked fires, but only when a
            // TutorialModel exists.
            MarketPlaceBtnGO.SetActive(false);
        }

        // Initialize ends with the dashboard inactive.
        gameObject.SetActive(false);
    }

    protected override void sendCash()
    {
        EconomyController.Instance.Change(building.CollectAmount, Currency.Hard);
    }

    public override void SetCurrency(Currency cur)
    {
    }

    public void OpenMarketScreen( bool value)
    {
        if (StateController.CurrentState != global::State.build)
        {
            // Opens only outside build state, and only when the market is unlocked or
            // building.IsLocked is true.
            if (TutorialModel.Instance.IsMarketPlaceUnlocked || building.IsLocked) UiController.ShowWindow(WindowName.MarketPlace);
        }
    }

    void OnBlockMoved()
    {
        UpdateFields();
    }

    public override void Dispose()
    {
        // Events are dropped before base.Dispose returns the object to its pool.
        Events.MarketScreenUnlocked.Unsubscribe(OnMarketScreenUnlocked);
        Events.BlockMoved.Unsubscribe(OnBlockMoved);
        base.Dispose();
    }

    void OnMarketScreenUnlocked()
    {
        MarketPlaceBtnGO.SetActive(true);
    }
}
