/*
 * Adds a currency demand to the base demands when the global bank cannot pay the city's unlock
 * cost.
 */
using System.Collections.Generic;
using UnityEngine;
using Singleton;

public class BuyCityModel : StepModel
{
    public int To;

    public override List<TutorialDemand> GetDemands()
    {
        var demands = base.GetDemands();

        var cashes = City.GetByID(To).UnlockCashes;
        bool hasEnough = true;
        Cash demandCash = null;

        foreach (var cash in cashes)
        {
            var has = Singleton<World>.Instance.GlobalBank.GetWallet(cash.Currency).Amount;

            if (cash.Amount > has)
            {
                hasEnough = false;
                demandCash = cash;
                // Only the first short entry is reported. For example, costs of 100 soft and 5
                // hard against holdings of 150 soft and 2 hard yield a demand for 5 hard.
                break;
            }
        }

        if (!hasEnough)
            demands.Add(new TutorialDemand() { DemandType = Tutorial.TutorialDemandType.NotEnoughCurrencyForCity, CityID = To, Cash = demandCash });

        return demands;
    }
}
