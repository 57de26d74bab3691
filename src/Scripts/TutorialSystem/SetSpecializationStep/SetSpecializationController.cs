/*
 * Step that ends when a BuildingItem with the model's specialization is bought. It listens to
 * ItemBought from StartStep and unsubscribes before ending.
 */
using UnityEngine;

public class SetSpecializationController : StepController 
{
    protected SetSpecializationModel model;

    protected void onItemBought(object[] parameters)
    {
        var item = parameters[0] as Item;
        if(item is BuildingItem)
        {
            var buildItem = item as BuildingItem;
            if(buildItem.Specialization == model.Specialization)
            {
                // This runs inside the ItemBought callback, so the delayed form is used.
                Events.ItemBought.UnsubscribeDelayed(onItemBought);
                EndStep();
            }
        }
    }

    public override void StartStep(StepModel stepModel)
    {
        model = stepModel as SetSpecializationModel;
        Events.ItemBought.Subscribe(onItemBought);
    }
}
