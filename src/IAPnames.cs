public enum IAPnames
{
    Undefined,
    InfinityAutomation,
    SubscriptionPremium
}
