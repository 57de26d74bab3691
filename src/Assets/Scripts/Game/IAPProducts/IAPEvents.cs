/*
 * Groups three payload-carrying purchase events, reached through Events.IAPS.
 */
using GameEvents;
using UnityEngine;

public class IAPEvents
{
    public EventArg Bought = new EventArg();
    public EventArg Proceeded = new EventArg();
    public EventArg Failed = new EventArg();
}
