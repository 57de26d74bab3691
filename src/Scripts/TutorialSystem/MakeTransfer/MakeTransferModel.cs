/*
 * Step data for a transfer: source and target city IDs, currency, goal type and an input-lock
 * flag.
 */
using System.Collections.Generic;

public class MakeTransferModel : StepModel
{
    public override List<TutorialDemand> GetDemands()
    {
        var demands = base.GetDemands();
        
        // An empty source wallet adds a NotEnoughCurrency demand for 5 of the currency in the From
        // city, on top of the base demands.
        if (City.GetByID(From).Bank.GetWallet(ResourceToTransfer).Amount == 0)
        {
            const long minTransferAmount = 5;
            
            var demand = new TutorialDemand
            {
                DemandType = Tutorial.TutorialDemandType.NotEnoughCurrency,
                CityID = From,
                Cash = new Cash(minTransferAmount, ResourceToTransfer)
            };
        
            demands.Add(demand);
        }
        
        return demands;
    }

    public int From;
    public int To;

    public bool LockInput;
        
    public enum TransferGoalTypes
    {
        Send,
        Deliver,
        Claim
    }

    public Currency ResourceToTransfer;

    public TransferGoalTypes TransferGoalType;
}
