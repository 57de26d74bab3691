/*
 * Step data for collecting a currency, with goal text and target resolved at runtime. GetGoalText
 * fills localized templates for dynamic steps (amount, currency sprite, city name) and for
 * worldwide steps, and otherwise defers to ProgressStepModel. RequiredValue starts from the
 * serialized value. A CollectAmountReplacer on the same object replaces it, and a
 * CollectMultiplier goal then replaces that, so the multiplier wins when both are attached.
 */
using UnityEngine;

public class CollectCurrencyModel : ProgressStepModel
{
	public Currency Currency;

	public bool IsVisible;
	
    public override string GetGoalText()
    {
        if(StepType == Tutorial.StepTypes.Dynamic)
        {
            const string key = "Tutorial.Goal.CollectToBuyCity.Text";

            var text = Localization.GetString(key);

            text = text.Replace("<Amount>", BigNumber.Get(RequiredValue));

            // The currency placeholder becomes an inline sprite tag naming that currency's sprite
            // asset.
            text = text.Replace("<Currency>", string.Format("<sprite=\"SpriteAsset_{0}\" index=0>", Currency));

            // The city name is itself looked up as a localization key built from the demand's
            // city.
            var cityName = Localization.GetString("City." + City.GetByID(DynamicDemand.CityID).Name);

            text = text.Replace("<CityName>", cityName);

            return text;
        }
        else if(Worldwide)
        {
            const string key = "Tutorial.Goal.CollectWorldwide";

            var text = Localization.GetString(key);

            text = text.Replace("<Amount>", BigNumber.Get(RequiredValue));

            text = text.Replace("<Currency>", string.Format("<sprite=\"SpriteAsset_{0}\" index=0>", Currency));
            
            return text;
        }
        return base.GetGoalText();
    }

    public override long RequiredValue
    {
        get
        {
            var resultValue = base.RequiredValue;

            var component = GetComponent<CollectAmountReplacer>();
            if (component != null)
            {
                resultValue = component.Value;
            }

            var multiplier = GetComponent<CollectMultiplier>();
            if(multiplier != null)
            {
                resultValue = GetSmartGoalValue(multiplier);
            }

            return resultValue;
        }
        set { base.RequiredValue = value; }
    }

    /// <summary>
    /// Returns the cached goal for the multiplier's ID when one exists. Otherwise it derives a goal
    /// from the current cash and stores it, so later reads do not follow cash changes.
    /// </summary>
    private long GetSmartGoalValue(CollectMultiplier multiplier)
    {
        long goalValue;

        if (ProgressController.PlayerData.Tutorial.HasGoal(multiplier.ID))
        {
            goalValue = ProgressController.PlayerData.Tutorial.GetCachedGoal(multiplier.ID);
        }
        else
        {
            var currenctCash = Worldwide ? EconomyController.Instance.GlobalBank.GetWallet(Currency).Amount : City.GetByID(CityID).Bank.GetWallet(Currency).Amount;
            // For example, cash 4,700 with Multiplier 3 rounds to 5,000 and gives 15,000.
            goalValue = multiplier.MultiplyValue(currenctCash);

            ProgressController.PlayerData.Tutorial.AddCachedGoal(goalValue);
        }
        return goalValue;
    }
}
