/*
 * Holds the transfer events reached through Events.Transfer. Sent, Delivered and Claimed carry an
 * object[] payload; the others are the argument-less Event type.
 */
using GameEvents;

public class TransferEvents
{
    public Event SetupCurrencyStarted = new Event();
    public Event SetupFromStarted = new Event();
    public Event SetupToStarted = new Event();
    public Event SetupAmountStarted = new Event();

    public EventArg Sent = new EventArg();
    public EventArg Delivered = new EventArg();
    public EventArg Claimed = new EventArg();
    public Event Cancelled = new Event();
    public Event TimeReduced = new Event();
    public Event NodeSelected = new Event();
}
