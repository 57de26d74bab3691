/// <summary>
/// Step that ends when the market SpecItem for the model's specialization, in the step's city,
/// reaches RequiredValue. StartStep finds that item and checks it once. After that, each ItemBought
/// for a matching SpecItem, while that city is current, reports progress and rechecks.
/// </summary>
public class UpgradeSpecializationController : StepController 
{
    UpgradeSpecializationModel model;

    private TapOnTargetView tapOnTargetView;
    private TapOn3DTargetView tapOn3dView;

    private SpecItem specItem;

    public override void StartStep(StepModel stepModel)
    {
        model = stepModel as UpgradeSpecializationModel;

        tapOnTargetView = TutorialController.Instance.View.GetComponentInChildren<TapOnTargetView>(true);

        specItem = City.GetByID(model.CityID).Market.SpecItems.Find(item => item.Specialization == model.Specialization);

        UnityEngine.Debug.Log("specItem is " + specItem + ". Item Specialization is " + model.Specialization);

        Events.ItemBought.Subscribe(onItemBought);

        checkItem(specItem, false);
    }

    protected void onItemBought(object[] parameters)
    {
        // Purchases made while another city is current are ignored.
        if(World.CurrentCity.ID != model.CityID)
        {
            return;
        }

        var item = parameters[0] as Item;
        if (item is SpecItem)
        {
            var upgradedItem = item as SpecItem;
            
            if (upgradedItem.Specialization == model.Specialization)
            {
                UnityEngine.Debug.Log("SpecItem.Step is " + upgradedItem.Step);
                UnityEngine.Debug.Log("upgradeSpecializationModel.UpgradeIndex is " + model.RequiredValue);
 
                checkItem(upgradedItem);
            }
        }
    }

    void checkItem(SpecItem item, bool isBoughtItem = true)
    {
        // At start the item's Step is reduced by one, while a bought item's Step is used as is.
        // For example, Step 3 counts as 2 at start but as 3 after a purchase.
        int boughtItemOffset = isBoughtItem ? 0 : 1;

        var nowCount = item.Step - boughtItemOffset;
        
        GoalController.Instance.UpdateProgress(nowCount);
        
        if (nowCount >= model.RequiredValue)
        {
            Events.ItemBought.UnsubscribeDelayed(onItemBought);
            EndStep();
        }
    }
}
