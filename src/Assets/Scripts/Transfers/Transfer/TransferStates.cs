/*
 * Transfer flow states, from Idle through setup steps to Processing and Finished.
 */
namespace Transfer
{
    public enum TransferStates
    {
        Idle,
        SetupCurrency,
        SetupFrom,
        SetupTo,
        SetupAmount,
        Processing,
        Finished
    }
}
