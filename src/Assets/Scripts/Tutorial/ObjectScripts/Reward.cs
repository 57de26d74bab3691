/*
 * Holds a reward's type, amount and where it is granted, built from a Cash by mapping its currency
 * to a reward type.
 */
using UnityEngine;

public class Reward
{
    public RewardPlacement Placement;
    public RewardType Type;
    public long Amount;

    public Reward(Cash cash, RewardPlacement placement)
    {
        Type = cash.Currency.ToRewardType();
        Amount = cash.Amount;
        Placement = placement;
    }
    /// <summary>
    /// AutomationSeconds is the only type that returns false; every other type, including any not
    /// listed, counts as a resource.
    /// </summary>
    public bool IsResourceReward()
    {
        switch (Type)
        {
            case RewardType.Soft:
            case RewardType.Hard:
            case RewardType.Bread:
            case RewardType.Wood:
            case RewardType.Stone:
                return true;
            case RewardType.AutomationSeconds:
                return false;
            default:
                return true;
        }
    }
}
