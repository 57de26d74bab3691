/*
 * Dashboard for house buildings. It routes Unity callbacks to the BuildingDashboard helpers, pays
 * CollectAmount in the building's own currency, and updates the amount when a profit boost
 * applies.
 */
using UnityEngine;
using UnityEngine.UI;

public class HouseBuilding_Dashboard_script : BuildingDashboard
{

    protected override void sendCash()
    {
        EconomyController.Instance.Change(building.CollectAmount, building.Currency);
    }

    #region MonoBehaviour
    void Awake()
    {
        baseAwake();
    }

    void OnDisable()
    {
        baseOnDisable();
    }

    public override void Initialize(Building building)
    {
        base.Initialize(building);
        Events.ProfitBoostApplied.Subscribe(OnProfitBoostBought);
    }

    void Update()
    {
        baseUpdate();
    }

    public override void Dispose()
    {
        base.Dispose();
        Events.ProfitBoostApplied.Unsubscribe(OnProfitBoostBought);
    }

    void OnDestroy()
    {
        Dispose();
    }

    #endregion

    void OnProfitBoostBought()
    {
        // Recomputes the amount first, so UpdateFields shows the boosted value.
        building.SetCollectAmount();
        UpdateFields();
    }
}
