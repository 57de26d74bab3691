/*
 * A market upgrade for one specialization at a given step, priced in soft currency. Name and
 * sprites come from the specialization table. Buying publishes ItemBought, then the market screen
 * replaces the item with the next step. Finally it publishes SpecializationUpgraded with the city
 * name, the specialization's item name and the step. Each step is worth a profit bonus of 0.5.
 */
using System;
using UnityEngine;
  [Serializable]
public class SpecItem : UpgradableItem
{
      public Currency Specialization;

      private const float multiplier = 2.5f;
      private const float profitBonusMultiplier = 0.5f;

      public SpecItem(Currency specialization, int step)
      {
        Currency = Currency.Soft;
        Step = step;
        Price = GetPrice(specialization, Step);
        Specialization = specialization;
        BonusType = "Specializations.BonusType.Profit";
      }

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
        MarketScreenController.Instance.BuyItem(this);
        Events.SpecializationUpgraded.Publish(World.CurrentCity.Name, global::Specialization.SpecByCurrency[Specialization].ItemName, Step);
      }

      public override float GetBonusMultiplier()
      {
        return profitBonusMultiplier;
      }

      public static int GetPrice(Currency spec, int step)
      {
        var level = (step - 1);
        // Step 1 gives the base price. With a base of 100, step 3 gives 100 * 2.5^2 = 625. The
        // cast drops any fraction.
        return (int)(global::Specialization.SpecByCurrency[spec].BaseMarketPrice * Math.Pow(multiplier, level));
      }
}
