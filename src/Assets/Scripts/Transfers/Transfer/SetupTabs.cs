/*
 * Transfer setup tabs: one for choosing currency, one for amount.
 */
namespace Transfer
{
    public enum SetupTabs
    {
        Currency,
        Amount
    }
}
