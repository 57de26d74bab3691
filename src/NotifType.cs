public enum NotifType
{
    Empty,
    Common,
    TransferDelivered,
    TransferSkipped,
    AreaUnlocked,
    Automation
}
