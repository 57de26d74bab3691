/*
 * A card for upgradable items that adds a bonus line and a level suffix to the title.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradableItemView : ItemView
{
    public Text BonusTitle;

    private UpgradableItem upgItem;

    public override void Initialize(Item item, BehaviorScroll scroll)
    {
        // Assigned before base.Initialize, because that call runs the overridden displayTextField,
        // which reads upgItem.
        upgItem = item as UpgradableItem;
        base.Initialize(item, scroll);
    }

    protected override void displayTextField()
    {
        base.displayTextField();
        // The bonus percent is the multiplier * 100 * Step, so 0.5 at step 3 shows +150%. The
        // level shown is Step - 1.
        BonusTitle.text = Localization.GetString(upgItem.BonusType) + " +" + (upgItem.GetBonusMultiplier() * 100 * upgItem.Step) + "%";
        Title.text += " " + Localization.GetString("IngameScreen.BuildingDashboard.Lvl.Text") + (upgItem.Step - 1);
    }

    private void Start() 
    {
        Events.LanguageChanged.Subscribe(displayTextField);
    }

    private void OnDestroy()
    {
        Events.LanguageChanged.Unsubscribe(displayTextField);
    }
}
