// Stand-in for the Unbiased Time plugin (global UnbiasedTime): the device clock, DateTime.Now plus the host's away time.
using System;

public class UnbiasedTime
{
    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now() => UnityEngine.Engine.Now;
}
