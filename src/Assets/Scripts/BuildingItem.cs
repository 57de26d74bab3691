/*
 * A market item for buying a building of one specialization. It is always priced in soft currency.
 * Its name and sprites come from the specialization table, keyed by that currency, and a
 * successful purchase also tells the building screen which specialization was bought.
 */
using UnityEngine;

[System.Serializable]
public class BuildingItem : Item
{
    public Currency Specialization;

    public BuildingItem(Currency specialization)
    {
       Currency = Currency.Soft;
       Specialization = specialization;
    }

    /// <summary>
    /// The setter writes the base property, but the getter never reads it back and always uses the
    /// specialization table.
    /// </summary>
    public override string Name
    {
        get
        {
            return global::Specialization.SpecByCurrency[Specialization].LocalizedName;
        }
        set
        {
            base.Name = value;
        }
    }
    public override Sprite IconSprite
    {
        get
        {
            return global::Specialization.SpecByCurrency[Specialization].MarketItemSprite;
        }
        set
        {
            base.IconSprite = value;
        }
    }

    public override Sprite HeaderSprite
    {
        get
        {
            return global::Specialization.SpecByCurrency[Specialization].MarketItemHeaderSprite;
        }
    }

    protected override void buy()
    {
        base.buy();
        BuildingScreenController.Instance.OnItemBuy(Specialization);
    }

    public void SetPrice(Building building)
    {
        // The constructor never sets Price, so it stays 0 until this runs. The building's
        // GetPriceI receives the specialization's base setting price.
        Price = building.GetPriceI(global::Specialization.SpecByCurrency[Specialization].BaseSettingPrice);
    }
}
