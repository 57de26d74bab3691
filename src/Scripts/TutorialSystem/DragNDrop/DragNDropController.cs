/*
 * Tutorial step that guides a drag-and-drop build. It adjusts the hint path, forces the matching
 * item into the item picker, locks touch on the picker and shows an animated hand. While the step
 * is active, the tutorial model is restricted to the step's structure type, and also to its
 * currency for anything but a market. Each BlockBuilded event ends the step once the
 * ConditionContainer confirms, and moving to another city fails it. Dispose undoes the hint, locks
 * and subscriptions.
 */
using UnityEngine;

public class DragNDropController : StepController
{
    [Bind] private ObjectItemController _objectItemController;

    private DragNDropModel model;

    private DragNDropView view
    {
        get { return DragNDropView.Instance; }
    }

    public override void StartStep(StepModel stepModel)
    {
        model = stepModel as DragNDropModel;

        Events.BlockBuilded.Subscribe(onBlockBuilded);

        // An optional PathModifier retargets the path before the view reads it, so it must run
        // before Initialize.
        var pathModifier = model.GetComponent<PathModifier>();

        if (pathModifier != null)
        {
            pathModifier.ModifyPath(model.Path);
        }

        view.Initialize(model.Path, model.ItemSprite);
        LockTouch(true);
        ForcePickItem();

        view.Display(true);

        Events.CityChanged.Subscribe(onCityChanged);
        
        _tutorialModel.HasLockedGridObjectTypes = true;
        _tutorialModel.AvailableStructureType = model.ObjectType;
        
        // For markets only the structure type is restricted, and specialization stays open.
        if (model.ObjectType != StructureTypes.Market)
        {
            _tutorialModel.AvailableSpecialization = model.ItemCurrency;
            _tutorialModel.HasLockedSpecializations = true;
        }
    }

    private void onCityChanged(object[] parameters)
    {
        var city = parameters[0] as City;

        // Any change to a city other than the step's city fails the step.
        if (city.ID != model.CityID)
        {
            FailStep();
        }
    }

    private void ForcePickItem()
    {
        switch (model.ObjectType)
        {
            case StructureTypes.House:
                // The picker is switched only when its current item differs: by currency for
                // houses and by type for markets. Other types leave it untouched.
                if (_objectItemController.CurrentItem.Specialization != model.ItemCurrency)
                {
                    _objectItemController.SetCurrentItemByCurrency(model.ItemCurrency);
                }
                break;

            case StructureTypes.Market:

                if (_objectItemController.CurrentItem.Type != model.ObjectType)
                {
                    _objectItemController.SetCurrentItemByType(model.ObjectType);
                }
                break;
        }
    }

    private void LockTouch(bool value)
    {
        _objectItemController.LockTouch(value);
    }

    public override void Dispose()
    {
        Events.BlockBuilded.UnsubscribeDelayed(onBlockBuilded);
        view.Display(false);
        LockTouch(false);

        _tutorialModel.HasLockedGridObjectTypes = false;
        _tutorialModel.HasLockedSpecializations = false;

        Events.CityChanged.Unsubscribe(onCityChanged);
    }

    private void onBlockBuilded()
    {
        if (isConfirmed())
        {
            EndStep();
        }
    }

    /// <summary>
    /// Subclasses can override this to change the completion test.
    /// </summary>
    protected virtual bool isConfirmed()
    {
        return (baseModel as DragNDropModel).ConditionContainer.Confirm();
    }
}
