/*
 * Converts a currency to the reward type with the same name, for Soft, Hard, Bread, Wood and
 * Stone. Any other currency, such as Meat, Steel, Def or neutral, throws ArgumentException.
 */
using System;

public static class CurrencyExtensions
{
    public static RewardType ToRewardType(this Currency currency)
    {
        switch (currency)
        {
            case Currency.Soft:
                return RewardType.Soft;
            case Currency.Hard:
                return RewardType.Hard;
            case Currency.Bread:
                return RewardType.Bread;
            case Currency.Wood:
                return RewardType.Wood;
            case Currency.Stone:
                return RewardType.Stone;
            default:
                throw new ArgumentException("No reward type for " + currency);
        }
    }
}
