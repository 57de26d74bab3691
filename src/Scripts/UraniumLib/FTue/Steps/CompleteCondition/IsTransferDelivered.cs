/*
 * Completes when the transfer controller's state is Finished.
 */
using UnityEngine;
using Singleton;

public class IsTransferDelivered : Condition
{
    public override bool isCompleted()
    {
        return Singleton<TransferController>.Instance.State == Transfer.TransferStates.Finished;
    }
}
